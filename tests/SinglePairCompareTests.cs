/*
 * Checks how a single-pair compare sets statuses, and how options, server versions and database
 * names change them. Each test builds a source and a target schema, compares them through
 * Schema.Compare and reads statuses back with Find. The cases cover pairing by name with statuses
 * rolling up to the root, a failing pair that is logged while the load goes on, options and
 * editions that leave properties or children out, paths across differently named servers, and each
 * database's case rule.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.MSSQL.Compare.Declarations;
using Quest.Schema.MSSQL.Interfaces;
using Xunit;
using Infos = Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos;
using Options = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;

namespace Quest.Schema.MSSQL.Compare.Tests
{
	public class SinglePairCompareTests
	{
		[Fact]
		public void Pairs_objects_by_name_and_rolls_differences_up()
		{
			var source = new Schema("SRV1", "DB1");
			var target = new Schema("SRV2", "DB2");
			source.Table("Same", "a", "b");
			target.Table("Same", "a", "b");
			source.Table("Changed", "a", "b");
			// Changed differs only in column b, whose body is bigint on the target. The Same
			// tables and the V views match exactly.
			target.Table("Changed", "a").Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "b").Set(Infos.Body, "bigint").Set(Infos.OrderIndex, 1);
			source.Table("OnlySource", "a");
			target.Table("OnlyTarget", "a");
			source.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.View, "V").Set(Infos.Body, "SELECT 1");
			target.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.View, "V").Set(Infos.Body, "SELECT 1");

			var model = Schema.Compare(source, target);

			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "Same").Status);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "V").Status);
			// One differing column makes Changed a Conflict, while its sibling column a stays
			// Equal. The Conflict then rolls up through the owner, database, server and root.
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "Changed").Status);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "Changed", "a").Status);
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "Changed", "b").Status);
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "Changed", "b").PropertyStatuses[Infos.Body]);
			// A table held by one side only gets SourceOnly or TargetOnly, and either one also
			// counts toward the Conflicts above it.
			Assert.Equal(CompareStatuses.SourceOnly, model.Find("dbo", "OnlySource").Status);
			Assert.Equal(CompareStatuses.TargetOnly, model.Find("dbo", "OnlyTarget").Status);
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo").Status);
			Assert.Equal(CompareStatuses.Conflict, model.Db().Status);
			Assert.Equal(CompareStatuses.Conflict, model.Db().Parent.Status);
			Assert.Equal(CompareStatuses.Conflict, model.Root.Status);
		}

		[Fact]
		public void A_pair_is_Equal_only_when_all_its_children_are()
		{
			var source = new Schema("SRV1", "DB1");
			var target = new Schema("SRV2", "DB2");
			source.Table("T", "a");
			target.Table("T", "a");
			// The extra column exists only on the source and has no body or order index set. It
			// alone makes T2 a Conflict.
			source.Table("T2", "a").Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "extra");
			target.Table("T2", "a");

			var model = Schema.Compare(source, target);

			// Root.Find needs the server and database names first, SRV1 and DB1 here, to reach the
			// same table that Find from the database pair reaches.
			Assert.Equal(CompareStatuses.Equal, model.Root.Find("SRV1", "DB1", "dbo", "T").Status);
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "T2").Status);
			Assert.Equal(CompareStatuses.SourceOnly, model.Find("dbo", "T2", "extra").Status);
		}

		[Fact]
		public void A_failing_compare_is_recorded_and_the_load_goes_on()
		{
			var source = new Schema("SRV1", "DB1");
			var target = new Schema("SRV2", "DB2");
			foreach (var schema in new[] { source, target })
			{
				// Both sides get the same two tables, so any difference in Broken comes from its
				// failing default and not from the table itself.
				schema.Table("Good", "a");
				var broken = schema.Table("Broken", "a");
				// The default names a column that does not exist, so pairing it fails.
				broken.Add(ObjTreeGroups.Constraints, ObjType.Infos.DefaultDRI, "DF").Set(Infos.ReferencedColumn, new SearchLevels(new[] { new SearchLevel<string>("Missing", ObjType.Infos.Column, 5) }));
			}
			var log = new Log();

			// The log is passed in so that its messages can be read after the load.
			var model = Schema.Compare(source, target, log);

			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "Good").Status);
			// Broken is marked a Conflict while Good still compares Equal. Exactly one message is
			// logged, and it is keyed by the source path of the table.
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "Broken").Status);
			Assert.Single(log.Messages);
			Assert.StartsWith("SRV1.DB1.dbo.Broken: ", log.Messages[0]);
		}
	}

	public class CompareOptionsTests
	{
		[Fact]
		public void Options_leave_properties_and_children_out_of_the_compare()
		{
			var source = new Schema("SRV1", "DB1");
			var target = new Schema("SRV2", "DB2");
			source.Table("Moved", "a", "b");
			// Moved has the same columns in the opposite order. Granted has a permission holder
			// only on the source.
			target.Table("Moved", "b", "a");
			source.Table("Granted", "a").Add(ObjTreeGroups.PermissionHolders, ObjType.Infos.PermissionHolder, "public");
			target.Table("Granted", "a");

			var plain = Schema.Compare(source, target);
			// The same two schemas are compared twice, the second time with IgnoreColumnOrder and
			// IgnorePermissions on.
			var ignoring = Schema.Compare(source, target, null, Options.IgnoreColumnOrder, Options.IgnorePermissions);

			// Without options, column a differs in order index, 0 against 1, and so does b.
			Assert.Equal(CompareStatuses.Conflict, plain.Find("dbo", "Moved", "a").Status);
			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "Moved", "a").Status);
			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "Moved").Status);
			Assert.Equal(CompareStatuses.Conflict, plain.Find("dbo", "Granted").Status);
			Assert.Equal(CompareStatuses.SourceOnly, plain.Find("dbo", "Granted", "public").Status);
			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "Granted").Status);
			// With IgnorePermissions the public holder is left out of the tree, so Find returns
			// null rather than a SourceOnly pair.
			Assert.Null(ignoring.Find("dbo", "Granted", "public"));
		}

		[Fact]
		public void A_property_that_one_server_version_lacks_is_not_compared()
		{
			var fileGroups = new[] { "FS1", "FS2" };
			var models = new List<Schema>();
			// Versions 9, 15 and 15 get FS1, FS2 and FS1 in turn through models.Count % 2, and
			// each group is set as T's filestream dataspace.
			foreach (var version in new[] { 9, 15, 15 })
			{
				var schema = new Schema("SRV", "DB", version);
				var group = schema.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup, fileGroups[models.Count % 2], 5);
				schema.Table("T", "a").Set(Infos.FilestreamDataspace, group.GetSearchLevels());
				models.Add(schema);
			}

			// Version 9 against 15 compares Equal despite FS1 against FS2. Two version 15 schemas
			// with FS1 and FS2 compare as a Conflict.
			Assert.Equal(CompareStatuses.Equal, Schema.Compare(models[0], models[1]).Find("dbo", "T").Status);
			Assert.Equal(CompareStatuses.Conflict, Schema.Compare(models[2], models[1]).Find("dbo", "T").Status);
		}

		[Fact]
		public void Ignore_lists_follow_options_and_servers()
		{
			var enterprise = Schema.Divisor(15, ServerEngineEditions.Enterprise);
			// The two divisors share version 15 and differ only in edition.
			var azure = Schema.Divisor(15, ServerEngineEditions.Azure);
			var options = new OptionsStorage();
			options.Set(Options.IgnoreColumnOrder, true);
			options.Set(Options.IgnoreStatistics, true);

			// Both lists are built for an Enterprise pair with only IgnoreColumnOrder and
			// IgnoreStatistics on.
			var properties = CompareHelper.GenerateIgnoreProperties(options, enterprise, enterprise);
			var children = CompareHelper.GenerateIgnoreChildren(options, enterprise, enterprise);

			// Order index is excluded for columns but not for parameters, and fill factor is kept.
			// The foreign key's referenced index and the check's IsNotTrusted are excluded even
			// with just these two options set.
			Assert.True(properties.IsExcluded(ObjType.Infos.Column, Infos.OrderIndex));
			Assert.False(properties.IsExcluded(ObjType.Infos.Parameter, Infos.OrderIndex));
			Assert.False(properties.IsExcluded(ObjType.Infos.Index, Infos.FillFactor));
			Assert.True(properties.IsExcluded(ObjType.Infos.ForeignKey, Infos.ReferencedIndex));
			Assert.True(properties.IsExcluded(ObjType.Infos.Check, Infos.IsNotTrusted));
			// Partitions are kept for Enterprise against Enterprise but excluded for Enterprise
			// against Azure, even when no options are set.
			Assert.False(properties.IsExcluded(ObjType.Infos.Index, Infos.Partitions));
			Assert.True(CompareHelper.GenerateIgnoreProperties(new OptionsStorage(), enterprise, azure).IsExcluded(ObjType.Infos.Index, Infos.Partitions));
			// Statistics children of tables are excluded. Permission holders are kept because
			// IgnorePermissions is off.
			Assert.True(children.IsExcluded(ObjType.Infos.Table, PairCollectionInfos.Statistics));
			Assert.False(children.IsExcluded(ObjType.Infos.Table, PairCollectionInfos.PermissionHolders));
		}
	}

	public class NamesAcrossServersTests
	{
		[Fact]
		public void Objects_pair_under_differently_named_servers_and_databases()
		{
			// The server and database names differ between the sides. Each index's included column
			// path is taken from its own side's column, so it carries that side's names.
			var source = new Schema("SRV1", "Shop");
			var target = new Schema("SRV2", "ShopCopy");
			foreach (var schema in new[] { source, target })
			{
				var table = schema.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "T");
				var column = table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "c");
				// The index names its column by a path that holds the server and database names.
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "IX")
					.Set(Infos.IncludedColumns, new List<SearchLevels> { column.GetSearchLevels() });
			}

			var model = Schema.Compare(source, target);

			// Level 3 still holds both a source and a target database, although the database names
			// differ.
			Assert.True(model.GetCurrentByLevel(3).HasSource && model.GetCurrentByLevel(3).HasTarget);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "T", "IX").Status);
			// The included columns compare Same even though the two paths differ in server and
			// database names.
			Assert.Equal(CompareStatuses.Same, model.Find("dbo", "T", "IX").PropertyStatuses[Infos.IncludedColumns]);
			Assert.Equal(CompareStatuses.Equal, model.Root.Status);
		}

		[Fact]
		public void Names_follow_the_case_rule_of_every_database()
		{
			var source = new Schema("SRV1", "DB1");
			var insensitive = new Schema("SRV2", "DB2");
			var sensitive = new Schema("SRV3", "DB3");
			// Only DB3 is case sensitive. T against t, and a against A, pair in DB2 but stay apart
			// in DB3.
			sensitive.Database.IsCaseSensitive = true;
			source.Table("T", "a");
			insensitive.Table("t", "A");
			sensitive.Table("t", "a");

			var paired = Schema.Compare(source, insensitive);
			var apart = Schema.Compare(source, sensitive);

			Assert.Equal(CompareStatuses.Equal, paired.Find("dbo", "T").Status);
			// In DB3 the two tables stay unpaired, each found under its own name with a one-sided
			// status.
			Assert.Equal(CompareStatuses.SourceOnly, apart.Find("dbo", "T").Status);
			Assert.Equal(CompareStatuses.TargetOnly, apart.Find("dbo", "t").Status);
		}
	}
}
