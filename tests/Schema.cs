/*
 * Test helpers that build single schema models and compare them into pair models. Schema creates a
 * model whose root holds one server, one database and a dbo owner, with a divisor fixed to one
 * version and one edition. Table and the Set extension add content, and Compare turns two schemas
 * into a pair model through CompareContext and SinglePairModelLoader. Log collects the load's
 * messages, and the Find extensions walk the resulting pair tree by name, starting from the
 * database pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.Model.Tree;
using Quest.Schema.Common.Model.Types;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.MSSQL.Compare.Single;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Tests
{
	using ServerDivisor = TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>;
	using Obj = ModelObject<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext>;
	using Pair = PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;
	using PairModel = SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;

	/// <summary>A schema model built as a caller builds one: a server, a database and dbo.</summary>
	sealed class Schema
	{
		public readonly SingleModel<ServerDivisor, PropertyHolderContext> Model;
		public readonly Obj Server, Database, Dbo;

		/// <summary>
		/// Version defaults to 15 and edition to Enterprise, and the version is given as a whole
		/// major number only.
		/// </summary>
		public Schema(string server, string database, int version = 15, ServerEngineEditions edition = ServerEngineEditions.Enterprise)
		{
			Model = new SingleModel<ServerDivisor, PropertyHolderContext>(Divisor(version, edition), ObjType.Infos.Tree);
			Server = Model.Root.Add(ObjTreeGroups.Servers, ObjType.Infos.Server, server);
			Database = Server.Add(ObjTreeGroups.Databases, ObjType.Infos.Database, database);
			Dbo = Database.Add(ObjTreeGroups.Owners, ObjType.Infos.Owner, "dbo");
		}

		public static ServerDivisor Divisor(int version, ServerEngineEditions edition)
		{
			// Both ends of the interval are the same version, so 15 gives 15.0 to 15.0 and the
			// divisor covers one version and one edition.
			return new ServerDivisor(new IntervalDivisor<Version>(new Version(version, 0), new Version(version, 0)), new ArrayDivisor<ServerEngineEditions>(edition));
		}

		/// <summary>A dbo table whose columns are int, in the order given.</summary>
		public Obj Table(string name, params string[] columns)
		{
			var table = Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, name);
			// Each column takes its loop index as its order index. Table("T", "a", "b") gives a at
			// 0 and b at 1, both with body int.
			for (var i = 0; i < columns.Length; i++)
				table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, columns[i]).Set(ObjProperty.Infos.Body, "int").Set(ObjProperty.Infos.OrderIndex, i);
			return table;
		}

		/// <summary>Compares two schemas through CompareContext and SinglePairModelLoader.</summary>
		public static PairModel Compare(Schema source, Schema target, Log log = null, params string[] options)
		{
			var storage = new OptionsStorage();
			// Each option name passed in is switched on. Names not passed are left as a new
			// storage holds them.
			foreach (var option in options)
				storage.Set(option, true);
			// The target's divisor is the one passed to CompareContext. A null log is replaced by
			// a fresh Log, whose messages the caller cannot then read.
			return new SinglePairModelLoader(new CompareContext(target.Model.Divisor, source, target, storage), log ?? new Log()).Load();
		}

		/// <summary>Builds a source and a target schema with the same code, told which side it builds.</summary>
		public static PairModel Compare(Action<Schema, bool> build, params string[] options)
		{
			// The sides are always SRV1.DB1 and SRV2.DB2. The build runs on the source first with
			// true, then on the target with false.
			var source = new Schema("SRV1", "DB1");
			var target = new Schema("SRV2", "DB2");
			build(source, true);
			build(target, false);
			return Compare(source, target, null, options);
		}

		/// <summary>
		/// Lets a Schema be passed wherever its SingleModel is expected, as in the CompareContext
		/// and SourceInfo calls.
		/// </summary>
		public static implicit operator SingleModel<ServerDivisor, PropertyHolderContext>(Schema schema)
		{
			return schema.Model;
		}
	}

	/// <summary>Collects messages and leaves names as they are.</summary>
	sealed class Log : IMessageContainer<SearchLevels<string>>, ISearchLevelsLocalizer
	{
		public readonly List<string> Messages = new List<string>();

		public void Add(SearchLevels<string> key, string message)
		{
			// Each message is stored after its key's text, so tests can match a message by the
			// path at its start, such as "SRV1.DB1.dbo.Broken: ".
			Messages.Add(key + ": " + message);
		}

		public SearchLevels<string> Localize(SearchLevels<string> levels)
		{
			// Returns the levels unchanged, so generated names keep the names as they were built.
			return levels;
		}
	}

	static class SchemaExtensions
	{
		public static Obj Set<T>(this Obj obj, PropertyInfo<T> property, T value)
		{
			obj.Properties.Set(property, value);
			// Returns the same object so that Add and Set calls can chain.
			return obj;
		}

		/// <summary>The pair of the two current databases.</summary>
		public static Pair Db(this PairModel model)
		{
			// Takes the controller of the current item at level 3, which the tests treat as the
			// database pair. Its Parent is then the server pair.
			return model.GetCurrentByLevel(3).Controller;
		}

		/// <summary>Follows children by pair name; null when a name is not found.</summary>
		public static Pair Find(this Pair pair, params string[] names)
		{
			foreach (var name in names)
				pair = pair == null ? null : pair.Children.FirstOrDefault(c => c.Item.Index == name);
			return pair;
		}

		public static Pair Find(this PairModel model, params string[] names)
		{
			// Paths start below the database pair, so Find("dbo", "T") reaches a table and
			// Find("PS") reaches a database-level object.
			return model.Db().Find(names);
		}
	}
}
