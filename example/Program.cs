/*
 * Builds two small SQL Server schema models, loads their compare pair model and prints it as an
 * indented tree. The two models differ only in server name, database name, view body and check
 * constraint name. Build makes each model; Main sets two compare options from the command line,
 * runs dependency injection and pre-initialization, and hands both models with the options to the
 * pair loader. One Messages object both prints the loader's messages and passes search levels
 * through for naming, and Print walks the pair tree depth first.
 */
using System;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.MSSQL.Compare;
using Quest.Schema.MSSQL.Compare.Single;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Shared;
using Options = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;
using ServerDivisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;
using Model = Quest.Schema.Common.Model.SingleModel<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.MSSQL.Interfaces.PropertyHolderContext>;

// Compares two small schemas and prints the pair tree.
// Arguments: --ignore-system-names, --ignore-comments.
class Program
{
	/// <summary>
	/// Writes each message to the console as "!", the key and the message, and returns search
	/// levels unchanged, so displayed names come from the levels as they are.
	/// </summary>
	sealed class Messages : IMessageContainer<SearchLevels<string>>, ISearchLevelsLocalizer
	{
		public void Add(SearchLevels<string> key, string message) { Console.WriteLine("! " + key + ": " + message); }
		public SearchLevels<string> Localize(SearchLevels<string> levels) { return levels; }
	}

	static Model Build(string server, string database, string viewBody, string checkName)
	{
		// Minimum and maximum are both 15.0, so the divisor covers that single version, and it
		// lists only the Enterprise edition.
		var model = new Model(new ServerDivisor(new IntervalDivisor<Version>(new Version(15, 0), new Version(15, 0)), new ArrayDivisor<ServerEngineEditions>(ServerEngineEditions.Enterprise)), ObjType.Infos.Tree);
		// Each Add returns the child it creates, so the chain yields the database node under the
		// server node under the root.
		var db = model.Root.Add(ObjTreeGroups.Servers, ObjType.Infos.Server, server).Add(ObjTreeGroups.Databases, ObjType.Infos.Database, database);
		var dbo = db.Add(ObjTreeGroups.Owners, ObjType.Infos.Owner, "dbo");
		var orders = dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "Orders");
		var columns = new[] { "Id", "Amount" };
		for (var i = 0; i < columns.Length; i++)
		{
			var column = orders.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, columns[i]);
			// Id (i = 0) gets "int NOT NULL" and Amount (i = 1) gets "money"; OrderIndex keeps
			// their positions 0 and 1.
			column.Properties.Set(ObjProperty.Infos.Body, i == 0 ? "int NOT NULL" : "money");
			column.Properties.Set(ObjProperty.Infos.OrderIndex, i);
		}
		var check = orders.Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, checkName);
		check.Properties.Set(ObjProperty.Infos.Body, "([Amount]>(0))");
		// Both models mark their check as system-named, and the names Main passes in differ only
		// in the last segment.
		check.Properties.Set(ObjProperty.Infos.IsSystemNamed, true);
		dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.View, "OrderTotals").Properties.Set(ObjProperty.Infos.Body, viewBody);
		return model;
	}

	static void Main(string[] args)
	{
		// The two view bodies differ only by the comment line and the line breaks around it.
		var source = Build("SRV1", "Shop", "CREATE VIEW dbo.OrderTotals AS\n-- totals\nSELECT SUM(Amount) AS Total FROM dbo.Orders", "CK__Orders__Amount__1A2B");
		var target = Build("SRV2", "ShopCopy", "CREATE VIEW dbo.OrderTotals AS SELECT SUM(Amount) AS Total FROM dbo.Orders", "CK__Orders__Amount__7F3C");
		var options = new OptionsStorage();
		// Each flag is set to true only when that exact, case-sensitive argument is present;
		// otherwise false is stored.
		options.Set(Options.IgnoreSystemConstraintNames, args.Contains("--ignore-system-names"));
		options.Set(Options.IgnoreCommentsAndWhitespaces, args.Contains("--ignore-comments"));

		// Both steps run before the loader is built, and pre-initialization is given the target's
		// divisor.
		DependencyInjectionInitializer.Initialize();
		GlobalServices.Get<PreInitializationService>(ProviderPlatforms.All).Run(target.Divisor);

		var messages = new Messages();
		// The compare context carries the target's divisor, and the loader reports its messages to
		// the Messages object.
		var model = new SinglePairModelLoader(new CompareContext(target.Divisor, source, target, options), messages).Load();
		// The same Messages object is passed again here, this time as the localizer for generated
		// names.
		var names = model.GetNameGenerator(messages);
		Print(model.Root, names, 0);
	}

	static void Print(PairController<ServerDivisor, PropertyHolderContext, CompareContext> pair, Quest.Schema.Common.Tree.Viewer.NodeNameGenerator<string, Quest.Schema.Common.PairModel.Declarations.Types.CompareMainType<CompareContext, PairController<ServerDivisor, PropertyHolderContext, CompareContext>>, Quest.Schema.Common.PairModel.Single.Tree.SinglePairTreeContent> names, int depth)
	{
		// Indentation is two spaces per level, so depth 3 gives six spaces; each line shows the
		// type, the generated name of the pair's item and its status.
		Console.WriteLine("{0}{1} [{2}] {3}", new string(' ', depth * 2), pair.Type.TypeInfo, names.GenerateName(pair.Item), pair.Status);
		foreach (var child in pair.Children)
			Print(child, names, depth + 1);
	}
}
