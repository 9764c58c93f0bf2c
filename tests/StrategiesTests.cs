/*
 * Tests the property compare strategies, both through full compares and through direct calls to
 * Strategies members. Each direct call passes two property values. The last two arguments are
 * null, except in the referenced index case, which passes a CompareContext built from both
 * schemas. The cases cover bodies under the comment option, encryption and trigger rules,
 * single-value rules, column lists with sort direction, assembly files, column defaults and
 * system-named referenced indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.ObjectProperties;
using Xunit;
using Infos = Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos;
using Options = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;

namespace Quest.Schema.MSSQL.Compare.Tests
{
	public class StrategiesTests
	{
		static PropertyValue<T> Value<T>(T value)
		{
			// Wraps a value as a property value for the strategy calls. T follows the argument, so
			// Value<byte>(0) keeps a byte.
			return new PropertyValue<T>(value);
		}

		[Fact]
		public void Bodies_follow_the_comment_option_encryption_and_trigger_mode()
		{
			Action<Schema, bool> build = (x, source) =>
			{
				// The source view differs only by a block comment, a line comment, a line break
				// and extra spaces. Only IgnoreCommentsAndWhitespaces makes V Equal.
				x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.View, "V").Set(Infos.Body, source ? "CREATE VIEW V AS\n/* note */ SELECT  1 -- one" : "CREATE VIEW V AS SELECT 1");
				// The source procedure has the encrypted body default, which gives Encrypted for
				// the body rather than Different.
				x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Procedure, "P").Set(Infos.Body, source ? PropertyDefaults.EncryptedBody.Value : "CREATE PROCEDURE P AS SELECT 1");
				// The DML trigger names its table T on one side and dbo.T on the other and still
				// compares Equal with no options. The DDL trigger's DATABASE against ALL SERVER
				// gives Different.
				x.Table("T", "a").Add(ObjTreeGroups.DMLTriggers, ObjType.Infos.DMLTrigger, "TR").Set(Infos.Body, (source ? "CREATE TRIGGER TR ON T" : "CREATE TRIGGER TR ON dbo.T") + " AFTER INSERT AS SELECT 1");
				x.Database.Add(ObjTreeGroups.DDLTriggers, ObjType.Infos.DDLTrigger, "DT").Set(Infos.Body, (source ? "CREATE TRIGGER DT ON DATABASE" : "CREATE TRIGGER DT ON ALL SERVER") + " FOR CREATE_TABLE AS SELECT 1");
			};

			var ignoring = Schema.Compare(build, Options.IgnoreCommentsAndWhitespaces);
			var plain = Schema.Compare(build);

			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "V").Status);
			Assert.Equal(CompareStatuses.Conflict, plain.Find("dbo", "V").Status);
			Assert.Equal(CompareStatuses.Encrypted, plain.Find("dbo", "P").PropertyStatuses[Infos.Body]);
			Assert.Equal(CompareStatuses.Equal, plain.Find("dbo", "T", "TR").Status);
			Assert.Equal(CompareStatuses.Different, plain.Find("DT").PropertyStatuses[Infos.Body]);
		}

		[Fact]
		public void Value_rules()
		{
			// A fill factor of 0 counts the same as 100 but not as 90.
			Assert.Equal(CompareStatuses.Same, Strategies.Index.FillFactor(Value<byte>(0), Value<byte>(100), null, null));
			Assert.Equal(CompareStatuses.Different, Strategies.Index.FillFactor(Value<byte>(0), Value<byte>(90), null, null));
			// SIDs compare by content, so two separate arrays with bytes 1, 2 are Same and 1, 2
			// against 1, 3 is Different.
			Assert.Equal(CompareStatuses.Same, Strategies.ServerPrincipal.SID(Value(new byte[] { 1, 2 }), Value(new byte[] { 1, 2 }), null, null));
			Assert.Equal(CompareStatuses.Different, Strategies.ServerPrincipal.SID(Value(new byte[] { 1, 2 }), Value(new byte[] { 1, 3 }), null, null));
			// Range lists compare Same when their values differ only in case, a against A, but
			// Different when their lengths differ.
			Assert.Equal(CompareStatuses.Same, Strategies.PartitionParameter.Range(Value(new List<string> { "a", "b" }), Value(new List<string> { "A", "b" }), null, null));
			Assert.Equal(CompareStatuses.Different, Strategies.PartitionParameter.Range(Value(new List<string> { "a", "b" }), Value(new List<string> { "a" }), null, null));
			var insert = new List<TriggerEvent> { new TriggerEvent("INSERT") };
			// Trigger events compare by event name across separate list instances and event
			// objects.
			Assert.Equal(CompareStatuses.Same, Strategies.TriggerEvents(Value(insert), Value(new List<TriggerEvent> { new TriggerEvent("INSERT") }), null, null));
			Assert.Equal(CompareStatuses.Different, Strategies.TriggerEvents(Value(insert), Value(new List<TriggerEvent> { new TriggerEvent("UPDATE") }), null, null));
		}

		[Fact]
		public void Column_lists_and_storage_compare_by_path_and_direction()
		{
			var model = Schema.Compare((x, source) =>
			{
				var table = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "T");
				// Each side's a and b are built from that side's own columns, so their paths hold
				// that side's server and database.
				var a = table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "a").GetSearchLevels();
				var b = table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "b").GetSearchLevels();
				// Same has one descending column on both sides. Turned differs in direction and in
				// which column it includes. ST lists a and b in the same order on both sides.
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "Same")
					.Set(Infos.IndexedColumns, new List<IndexColumn> { new IndexColumn(a, IndexSortDirections.Descending) });
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "Turned")
					.Set(Infos.IndexedColumns, new List<IndexColumn> { new IndexColumn(a, source ? IndexSortDirections.Ascending : IndexSortDirections.Descending) })
					.Set(Infos.IncludedColumns, new List<SearchLevels> { source ? a : b });
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Statistic, "ST").Set(Infos.Columns, new List<SearchLevels> { a, b });
				var group = x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup, source ? "FG1" : "FG2", 3).GetSearchLevels();
				x.Database.Add(ObjTreeGroups.Dataspaces, ObjType.Infos.PartitionScheme, "PS").Set(Infos.FileGroups, new List<SearchLevels> { group });
			});

			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "T", "Same").Status);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "T", "ST").Status);
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "T", "Turned").PropertyStatuses[Infos.IndexedColumns]);
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "T", "Turned").PropertyStatuses[Infos.IncludedColumns]);
			// PS names FG1 on one side and FG2 on the other, and its FileGroups compare Different.
			Assert.Equal(CompareStatuses.Different, model.Find("PS").PropertyStatuses[Infos.FileGroups]);
		}

		[Fact]
		public void An_assembly_file_under_both_low_bits_is_a_bad_container()
		{
			// The assembly file is added with 1 on the source and 2 on the target, with the same
			// one-byte content.
			var model = Schema.Compare((x, source) =>
				x.Database.Add(ObjTreeGroups.Assemblies, ObjType.Infos.Assembly, "A")
					.Add(ObjTreeGroups.AssemblyFiles, ObjType.Infos.AssemblyFile, "a.dll", source ? 1 : 2).Set(Infos.Content, new byte[] { 7 }));

			var file = model.Find("A", "a.dll");
			// The Name status is BadContainer while Content is Same, and the file as a whole is
			// still a Conflict.
			Assert.Equal(CompareStatuses.BadContainer, file.PropertyStatuses[Infos.Name]);
			Assert.Equal(CompareStatuses.Same, file.PropertyStatuses[Infos.Content]);
			Assert.Equal(CompareStatuses.Conflict, file.Status);
		}

		[Fact]
		public void Column_defaults_bound_against_DRI_differ_and_two_DRI_defaults_compare_by_body()
		{
			var model = Schema.Compare((x, source) =>
			{
				// Zero is a default object. Only column Mixed on the source uses it, and every
				// other column uses its own DRI default.
				var bound = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Default, "Zero").Set(Infos.Body, "0").GetSearchLevels();
				var table = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "T");
				foreach (var name in new[] { "Mixed", "Same", "Changed" })
				{
					var column = table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, name);
					// Each column gets a DRI default named DF_ plus the column name that
					// references it. Only Changed on the source has body ((1)); every other
					// default has ((0)).
					var dri = table.Add(ObjTreeGroups.Constraints, ObjType.Infos.DefaultDRI, "DF_" + name)
						.Set(Infos.ReferencedColumn, column.GetSearchLevels()).Set(Infos.Body, name == "Changed" && source ? "((1))" : "((0))");
					column.Set(Infos.Default, name == "Mixed" && source ? bound : dri.GetSearchLevels());
				}
			});

			// A bound default against a DRI default is Different. Same compares two ((0)) bodies,
			// and Changed compares ((1)) against ((0)).
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "T", "Mixed").PropertyStatuses[Infos.Default]);
			Assert.Equal(CompareStatuses.Same, model.Find("dbo", "T", "Same").PropertyStatuses[Infos.Default]);
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "T", "Changed").PropertyStatuses[Infos.Default]);
		}

		[Fact]
		public void Referenced_indexes_with_server_names_match_by_content()
		{
			var schemas = new[] { new Schema("SRV1", "DB1"), new Schema("SRV2", "DB2") };
			var indexes = new List<SearchLevels>();
			foreach (var x in schemas)
			{
				var table = x.Table("T", "a");
				// The suffix is the count of indexes so far, so the first schema gets PK__T__0 and
				// UQ_0, and the second gets PK__T__2 and UQ_2. The list fills as 0 and 1 from
				// SRV1, then 2 and 3 from SRV2.
				var suffix = indexes.Count.ToString();
				foreach (var name in new[] { "PK__T__" + suffix, "UQ_" + suffix })
				{
					// Only the PK keys are marked system named. Each index gets fill factor 80 and
					// refers to its key.
					var key = table.Add(ObjTreeGroups.Constraints, ObjType.Infos.Key, name).Set(Infos.IsSystemNamed, name.StartsWith("PK"));
					indexes.Add(table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, name, 6).Set(Infos.DependedKey, key.GetSearchLevels()).Set(Infos.FillFactor, (byte)80).GetSearchLevels());
				}
			}
			// Only the referenced index strategy is given a context here, built from both schemas
			// with no options set.
			var context = new CompareContext(schemas[1].Model.Divisor, schemas[0], schemas[1], new OptionsStorage());

			// The system-named PK indexes compare Same despite their different names. The
			// user-named UQ_0 and UQ_2 compare Different.
			Assert.Equal(CompareStatuses.Same, Strategies.ForeignKey.ReferencedIndex(Value(indexes[0]), Value(indexes[2]), null, context));
			Assert.Equal(CompareStatuses.Different, Strategies.ForeignKey.ReferencedIndex(Value(indexes[1]), Value(indexes[3]), null, context));
		}
	}
}
