/*
 * Exercises a compared pair model through its storage mapping, node naming, multi-pair loading and
 * a pre-initialization step. Each test builds schemas with the Schema helper, compares or loads
 * them into a pair model, and then asserts the rows, names or statuses it reads back. The mapping
 * test applies a mapping and then the context's clear mapping, in that order, so the status of one
 * index goes from Conflict to Equal and back to Conflict. The pre-initialization test loads the
 * assemblies into a separate collectible load context, so its generator set starts unbuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Model.Pair.Single.Mapping;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Sources;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Multi.Tree;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.MSSQL.Compare.Single;
using Quest.Schema.MSSQL.Interfaces;
using Xunit;
using Infos = Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos;
using Options = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;

namespace Quest.Schema.MSSQL.Compare.Tests
{
	public class StorageMappingTests
	{
		/// <summary>
		/// Joins the mapping values with commas and appends the default value. For example, PRIMARY
		/// and FG1 with default PRIMARY give "SRV1.DB1.PRIMARY,SRV1.DB1.FG1 default
		/// SRV1.DB1.PRIMARY".
		/// </summary>
		static string Names(MappingValues values)
		{
			return string.Join(",", values.Values.Select(v => v.Value)) + " default " + values.DefaultValue.Value;
		}

		[Fact]
		public void Mapping_rows_values_and_mappings_of_file_groups()
		{
			// Keeps the file group each side built, keyed by the build's source flag, so the
			// mapping applied later can pair the source's FG1 with the target's FG2.
			var groups = new Dictionary<bool, SearchLevels>();
			var model = Schema.Compare((x, source) =>
			{
				// PRIMARY is the only group that has the same name on both sides, and it is marked
				// as default, so the asserted default on each side is PRIMARY.
				var primary = x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup, "PRIMARY", 3).Set(Infos.IsDefault, true).GetSearchLevels();
				var own = x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup, source ? "FG1" : "FG2", 3).GetSearchLevels();
				// FS is added with 5 rather than 3. The Dataspace values asserted below leave it
				// out, while the FilestreamDataspace values of the target list only this group.
				x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup, "FS", 5);
				// The source scheme lists its own group twice and the target scheme lists it once,
				// which shapes the FileGroups default traced below.
				var scheme = x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.PartitionScheme, "PS").Set(Infos.FileGroups, source ? new List<SearchLevels> { own, own } : new List<SearchLevels> { own }).GetSearchLevels();
				var table = x.Table("T", "a").Set(Infos.LOBDataspace, primary);
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "IX").Set(Infos.Dataspace, own);
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "IXP").Set(Infos.Dataspace, scheme);
				groups[source] = own;
			});

			// Exactly two rows are expected: IX's Dataspace, FG1 to FG2, and the table's
			// LOBDataspace, PRIMARY to PRIMARY. IXP, whose dataspace is the scheme, adds no row
			// here.
			var rows = model.GetMappingRows();
			Assert.Equal(new[] { "SRV1.DB1.dbo.T.IX Dataspace FG1>FG2 default PRIMARY", "SRV1.DB1.dbo.T LOBDataspace PRIMARY>PRIMARY default PRIMARY" },
				rows.Select(r => string.Format("{0} {1} {2}>{3} default {4}", r.Path, r.Info.Property, ((SearchLevels)r.Source.Value).LastLevel.Index,
					((SearchLevels)r.Target.Value).LastLevel.Index, ((SearchLevels)r.DefaultValue.Value).LastLevel.Index)));
			// Fills the two out values with each side's candidate dataspaces, PRIMARY then the
			// side's own group, with PRIMARY as default.
			MappingProperties.Dataspace.GetValues(model, out var source, out var target);
			Assert.Equal("SRV1.DB1.PRIMARY,SRV1.DB1.FG1 default SRV1.DB1.PRIMARY", Names(source));
			Assert.Equal("SRV2.DB2.PRIMARY,SRV2.DB2.FG2 default SRV2.DB2.PRIMARY", Names(target));
			var partitionScheme = model.GetObject(model.Find("PS").Item);
			// Calls the private static method by reflection with the FileGroups property, the
			// scheme pair, both sides' lists and a default list that holds only the target's
			// default group. The resulting default, FG2 then PRIMARY, has two entries like the
			// source list, although the target list holds only FG2.
			var fileGroupsRow = (MappingRow<string>)typeof(MappingProperties).GetMethod("GetMappingRowFileGroupsMethod", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { MappingProperties.FileGroups, partitionScheme,
				partitionScheme.Source.Properties.GetProperty<List<SearchLevels>>(Infos.FileGroups), partitionScheme.Target.Properties.GetProperty<List<SearchLevels>>(Infos.FileGroups), new PropertyValue<List<SearchLevels>>(new List<SearchLevels> { (SearchLevels)target.DefaultValue.Value }) });
			Assert.Equal("FG2,PRIMARY", string.Join(",", ((List<SearchLevels>)fileGroupsRow.DefaultValue.Value).Select(s => s.LastLevel.Index)));
			MappingProperties.FilestreamDataspace.GetValues(model, out source, out target);
			Assert.Equal("SRV2.DB2.FS", string.Join(",", target.Values.Select(v => v.Value)));

			// IX is a Conflict before any mapping because its dataspace is FG1 on one side and FG2
			// on the other.
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "T", "IX").Status);
			// Maps the source's FG1 to the target's FG2 for the Dataspace property only, and that
			// is enough to make IX compare Equal.
			model.ApplyMapping(new ObjectCompareMapping
			{
				{ Infos.Dataspace, new List<KeyValuePair<IPropertyValue, IPropertyValue>> { new KeyValuePair<IPropertyValue, IPropertyValue>(new PropertyValue<SearchLevels>(groups[true]), new PropertyValue<SearchLevels>(groups[false])) } }
			});
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "T", "IX").Status);
			// Applying the context's clear mapping brings the Conflict back, so an applied mapping
			// can be undone.
			model.ApplyMapping(model.ModelContext.ClearMapping);
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "T", "IX").Status);
		}

		[Fact]
		public void Nodes_are_named_by_one_name_or_source_and_target()
		{
			var model = Schema.Compare((x, source) =>
			{
				// The check is named CK_1 on the source and CK_2 on the target but is system
				// named. With IgnoreSystemConstraintNames the two still pair, which is why CK_1
				// finds a pair below.
				x.Table("T", "a").Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, source ? "CK_1" : "CK_2").Set(Infos.IsSystemNamed, true);
				if (source)
					x.Table("Only", "a");
			}, Options.IgnoreSystemConstraintNames);
			// A pair gets one name when both sides agree, and source and target joined by <> when
			// they differ. An object that only the source holds gets the source name alone, and
			// the database pair shows DB1<>DB2.
			var names = model.GetNameGenerator(new Log());

			Assert.Equal("dbo.T", names.GenerateName(model.Find("dbo", "T").Item));
			Assert.Equal("dbo.T.CK_1<>dbo.T.CK_2", names.GenerateName(model.Find("dbo", "T", "CK_1").Item));
			Assert.Equal("dbo.Only", names.GenerateName(model.Find("dbo", "Only").Item));
			Assert.Equal("DB1<>DB2", names.GenerateName(model.Db().Item));
		}
	}

	public class MultiPairCompareTests
	{
		/// <summary>
		/// Single throws when no child or more than one child has the name, so each lookup also
		/// checks that the object appears exactly once in the merged tree.
		/// </summary>
		static Item<string, PairTreeMainType, MultiPairTreeContent> Child(Item<string, PairTreeMainType, MultiPairTreeContent> item, string name)
		{
			return item.Children.All.Cast<Item<string, PairTreeMainType, MultiPairTreeContent>>().Single(c => c.Index == name);
		}

		[Fact]
		public void One_tree_holds_each_object_once_with_each_pair_status()
		{
			// The four schemas form two pairs, A1 with A2 and B1 with B2. Only B2 makes column b a
			// bigint, and only B1 holds table X.
			var schemas = new[] { new Schema("A1", "DA1"), new Schema("A2", "DA2"), new Schema("B1", "DB1"), new Schema("B2", "DB2") };
			foreach (var x in schemas)
			{
				var t = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "T");
				// Column b is added first but gets order index 1, and a gets 0. The merged tree is
				// expected to list a before b.
				t.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "b").Set(Infos.OrderIndex, 1).Set(Infos.Body, x == schemas[3] ? "bigint" : "int");
				t.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "a").Set(Infos.OrderIndex, 0);
			}
			schemas[2].Table("X", "a");
			var infos = new SourceInfoCollection { new SourceInfo(schemas[0].Model, schemas[1].Model), new SourceInfo(schemas[2].Model, schemas[3].Model) };

			// The loader merges both pairs into one tree. Objects are reached through the first
			// pair's server and database names, and this includes X, which only B1 holds.
			var model = new Multi.MultiPairModelLoader(infos, new OptionsStorage()).Load(new Log());

			var dbo = Child(Child(Child(model.Root, "A1"), "DA1"), "dbo");
			var table = Child(dbo, "T");
			Assert.Equal(new[] { "T", "X" }, dbo.Children.All.Select(c => c.Index));
			// Statuses has one entry per pair, in SourceInfo order. T is Equal in the first pair
			// and a Conflict in the second because of bigint. X is null where neither side has it
			// and SourceOnly in the second pair.
			Assert.Equal(new CompareStatuses?[] { CompareStatuses.Equal, CompareStatuses.Conflict }, model.GetObject(table).Statuses);
			Assert.Equal(new CompareStatuses?[] { null, CompareStatuses.SourceOnly }, model.GetObject(Child(dbo, "X")).Statuses);
			Assert.Equal(new[] { "a", "b" }, table.Children.All.Select(c => c.Index));
			Assert.Equal("dbo.T.b", model.GetNameGenerator(new Log()).GenerateName(Child(table, "b")));
		}
	}

	public class PreInitializationTests
	{
		[Fact]
		public void Running_the_pre_initialization_builds_the_type_set()
		{
			// A fresh load of the assemblies, so that no other test has built the set yet.
			var context = new AssemblyLoadContext("PreInitialization", true);
			// Loads the stub and library assemblies again inside this context, so their static
			// state is apart from the copies the other tests use.
			var stubs = context.LoadFromAssemblyPath(typeof(PreInitializationService).Assembly.Location);
			var library = context.LoadFromAssemblyPath(typeof(CompareContext).Assembly.Location);
			// The generator holder comes from this context's copy of the library, so its
			// IsValueCreated flag is read by reflection rather than through the compiled-in type.
			var holder = library.GetType(typeof(SetGenerators).FullName).GetProperty("PairModelGenerator").GetValue(null);
			Func<bool> built = () => (bool)holder.GetType().GetProperty("IsValueCreated").GetValue(holder);
			// Gets the PreInitializationService for all provider platforms through this context's
			// GlobalServices.Get. The enum value is converted to this context's enum type first.
			var service = stubs.GetType(typeof(GlobalServices).FullName).GetMethod("Get").MakeGenericMethod(stubs.GetType(typeof(PreInitializationService).FullName))
				.Invoke(null, new[] { Enum.ToObject(stubs.GetType(typeof(Quest.Shared.ProviderPlatforms).FullName), Quest.Shared.ProviderPlatforms.All) });

			// Initialize on its own must leave the set unbuilt. Only Run, called with a null
			// argument, is expected to build it.
			library.GetType(typeof(DependencyInjectionInitializer).FullName).GetMethod("Initialize").Invoke(null, null);
			Assert.False(built());
			service.GetType().GetMethod("Run").Invoke(service, new object[] { null });
			Assert.True(built());
			// Releases the collectible context and the assemblies loaded into it.
			context.Unload();
		}
	}
}
