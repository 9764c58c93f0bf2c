/*
 * Checks how the compare pairs child objects whose names or cases differ between the two sides.
 * Each test gives Schema.Compare a builder that receives a schema and a source flag. The flag
 * gives the two sides different names, cases or properties. Each test then looks up nodes by their
 * name path and asserts their status, their children or their property statuses.
 */
using System.Linq;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.MSSQL.Interfaces;
using Xunit;
using Infos = Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos;
using Options = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;

namespace Quest.Schema.MSSQL.Compare.Tests
{
	public class PairConstructorsTests
	{
		/// <summary>
		/// Gives each side a system-named check with the same body on table T and on function F.
		/// Only the name suffix differs: the source gets 1A and the target gets 2B.
		/// </summary>
		static void ServerNamedChecks(Schema x, bool source)
		{
			var suffix = source ? "1A" : "2B";
			x.Table("T", "a").Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, "CK__T__" + suffix).Set(Infos.Body, "([a]>(0))").Set(Infos.IsSystemNamed, true);
			x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Function, "F")
				.Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, "CK__F__" + suffix).Set(Infos.Body, "([b]>(0))").Set(Infos.IsSystemNamed, true);
		}

		[Fact]
		public void Server_named_constraints_pair_by_content()
		{
			var ignoring = Schema.Compare(ServerNamedChecks, Options.IgnoreSystemConstraintNames);
			var plain = Schema.Compare(ServerNamedChecks);

			// With IgnoreSystemConstraintNames the table checks pair by body, so both the check
			// and table T are Equal. Without the option they split into a SourceOnly node and a
			// TargetOnly node, yet the function's checks still pair.
			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "T", "CK__T__1A").Status);
			Assert.Equal(CompareStatuses.Equal, ignoring.Find("dbo", "T").Status);
			Assert.Equal(CompareStatuses.SourceOnly, plain.Find("dbo", "T", "CK__T__1A").Status);
			Assert.Equal(CompareStatuses.TargetOnly, plain.Find("dbo", "T", "CK__T__2B").Status);
			Assert.Equal(CompareStatuses.Equal, plain.Find("dbo", "F", "CK__F__1A").Status);
		}

		[Fact]
		public void Key_indexes_bring_their_keys_and_FileTable_system_objects_are_left_out()
		{
			var model = Schema.Compare((x, source) =>
			{
				var table = x.Table("T", "a");
				var key = table.Add(ObjTreeGroups.Constraints, ObjType.Infos.Key, "PK_T");
				table.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "PK_T", 6).Set(Infos.DependedKey, key.GetSearchLevels());
				var files = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, "FileTable", 5);
				files.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "stream_id");
				files.Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, "CK_FT").Set(Infos.IsFileTableConstraint, true);
				files.Add(ObjTreeGroups.Constraints, ObjType.Infos.Check, "CK_User").Set(Infos.Body, "(1=1)");
				var fileKey = files.Add(ObjTreeGroups.Constraints, ObjType.Infos.Key, "PK_FT").Set(Infos.IsFileTableConstraint, true);
				files.Add(ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index, "PK_FT", 6).Set(Infos.DependedKey, fileKey.GetSearchLevels());
			});

			var table = model.Find("dbo", "T");
			// T's children are column a, then key PK_T, then index PK_T, in that order. The index
			// points at the key through DependedKey, and the key pair is Equal.
			Assert.Equal(new[] { "a", "PK_T", "PK_T" }, table.Children.Select(c => c.Item.Index));
			Assert.Equal(CompareStatuses.Equal, table.Children.Single(c => c.Type.TypeInfo == ObjType.Infos.Key).Status);
			// Only CK_User is left under FileTable. The column stream_id, both constraints marked
			// IsFileTableConstraint and the index on PK_FT are all absent.
			Assert.Equal(new[] { "CK_User" }, model.Find("dbo", "FileTable").Children.Select(c => c.Item.Index));
		}

		[Fact]
		public void DRI_defaults_pair_by_column()
		{
			var model = Schema.Compare((x, source) =>
			{
				foreach (var systemNamed in new[] { false, true })
				{
					var table = x.Dbo.Add(ObjTreeGroups.Objects, ObjType.Infos.Table, systemNamed ? "Generated" : "Named");
					var column = table.Add(ObjTreeGroups.Columns, ObjType.Infos.Column, "a");
					table.Add(ObjTreeGroups.Constraints, ObjType.Infos.DefaultDRI, source ? "DF_1" : "DF_2")
						.Set(Infos.ReferencedColumn, column.GetSearchLevels()).Set(Infos.IsSystemNamed, systemNamed).Set(Infos.Body, "((0))");
				}
			});

			// The defaults have different names on each side but reference the same column, so
			// they still form one pair. The pair is a Conflict only for Named, whose defaults are
			// not system named, and there the Name property is Different.
			Assert.Equal(CompareStatuses.Conflict, model.Find("dbo", "Named", "DF_1").Status);
			Assert.Equal(CompareStatuses.Different, model.Find("dbo", "Named", "DF_1").PropertyStatuses[Infos.Name]);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "Generated", "DF_1").Status);
		}

		[Fact]
		public void Stop_words_pair_without_case_in_a_case_sensitive_database()
		{
			var model = Schema.Compare((x, source) =>
			{
				x.Database.IsCaseSensitive = !source;
				var list = x.Database.Add(ObjTreeGroups.FullTextStopLists, ObjType.Infos.FullTextStopList, "SL");
				list.Add(ObjTreeGroups.FullTextStopLanguages, ObjType.Infos.FullTextStopLanguage, source ? "english" : "English");
				list.Add(ObjTreeGroups.FullTextStopLanguages, ObjType.Infos.FullTextStopLanguage, "French")
					.Add(ObjTreeGroups.FullTextStopWords, ObjType.Infos.FullTextStopWord, source ? "Le" : "le");
			});

			// The target is case sensitive, so english finds no partner and stays SourceOnly. The
			// stop word Le still pairs with le, so French has a single child, and that child has a
			// target.
			Assert.Equal(CompareStatuses.SourceOnly, model.Find("SL", "english").Status);
			Assert.NotNull(model.Find("SL", "French", "Le").Target);
			Assert.Single(model.Find("SL", "French").Children);
		}

		[Fact]
		public void Only_CLR_types_compare_their_assembly()
		{
			var model = Schema.Compare((x, source) =>
			{
				foreach (var name in new[] { "Clr", "Alias" })
				{
					var type = x.Dbo.Add(ObjTreeGroups.Types, ObjType.Infos.Type, name, name == "Clr" ? (int)ClrElementSubtypeTypes.ClrUserDefinedTypes : 0);
					if (source)
						type.Add(ObjTreeGroups.Assemblies, ObjType.Infos.Assembly, "Asm");
				}
			});

			// Only the source gets the Asm child. The CLR type reports Asm as SourceOnly, while
			// Alias is Equal and shows no children at all.
			Assert.Equal(CompareStatuses.SourceOnly, model.Find("dbo", "Clr", "Asm").Status);
			Assert.Equal(CompareStatuses.Equal, model.Find("dbo", "Alias").Status);
			Assert.Empty(model.Find("dbo", "Alias").Children);
		}
	}
}
