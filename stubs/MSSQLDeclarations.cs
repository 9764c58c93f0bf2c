// Stands in for the product's Quest.Schema.MSSQL.Declarations assembly: which types exist, the tree groups each holds, the properties each has.
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Shared.Memorizing;
using Infos = Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos;
using ServerDivisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;

namespace Quest.Schema.MSSQL.Declarations
{
	public static class TypeDeclarations
	{
		public static class PairModel
		{
			/// <summary>A common main type for every SQL Server type.</summary>
			public static void FillCommonMainTypes<TCommon>(IDivisorConditions<ServerDivisor> conditions, TypeSetGenerator<ServerDivisor, TCommon> generator)
				where TCommon : CommonMainType<ServerDivisor>, new()
			{
				foreach (var type in ObjType.Infos.Dictionary.Values)
					generator.GetCommonObject(type);
			}
		}
	}

	public static class PropertyDeclarations
	{
		public static class PairModel
		{
			private static void Add<TCommon>(TypeSetGenerator<ServerDivisor, TCommon> generator, TypeInfo type, params Quest.Schema.Common.Interfaces.ObjectProperties.PropertyInfo[] properties)
				where TCommon : CommonMainType<ServerDivisor>, new()
			{
				foreach (var property in properties)
					generator.GetCommonObject(type).AddProperty(property);
			}

			/// <summary>Each type's properties; a property that servers have only from a version on carries its condition.</summary>
			public static void FillMainTypes<TCommon>(IDivisorConditions<ServerDivisor> conditions, TypeSetGenerator<ServerDivisor, TCommon> generator)
				where TCommon : CommonMainType<ServerDivisor>, new()
			{
				var more10 = Interfaces.Divisors.Divisors.Conditions.ExceptAzure.More10;
				foreach (var type in ObjType.Infos.Dictionary.Values)
					Add(generator, type, Infos.Name);
				Add(generator, ObjType.Infos.Database, Infos.Collation);
				Add(generator, ObjType.Infos.Table, Infos.Dataspace, Infos.LOBDataspace, Infos.PartitionColumn, Infos.AnsiNulls, Infos.QuotedIdentifier);
				generator.GetCommonObject(ObjType.Infos.Table).AddProperty(Infos.FilestreamDataspace, more10);
				Add(generator, ObjType.Infos.Column, Infos.Body, Infos.OrderIndex, Infos.Collation, Infos.Seed, Infos.Increment, Infos.Default);
				foreach (var type in new[] { ObjType.Infos.View, ObjType.Infos.Procedure, ObjType.Infos.NumberedProcedure, ObjType.Infos.Function, ObjType.Infos.Rule, ObjType.Infos.Default, ObjType.Infos.DMLTrigger, ObjType.Infos.DDLTrigger })
					Add(generator, type, Infos.Body, Infos.AnsiNulls, Infos.QuotedIdentifier);
				Add(generator, ObjType.Infos.DMLTrigger, Infos.TriggerEvents);
				Add(generator, ObjType.Infos.DDLTrigger, Infos.TriggerEvents);
				Add(generator, ObjType.Infos.Check, Infos.Body, Infos.IsSystemNamed, Infos.IsNotTrusted);
				Add(generator, ObjType.Infos.DefaultDRI, Infos.Body, Infos.IsSystemNamed);
				Add(generator, ObjType.Infos.Key, Infos.IsSystemNamed);
				Add(generator, ObjType.Infos.ForeignKey, Infos.Columns, Infos.RefColumns, Infos.ReferencedIndex, Infos.IsSystemNamed, Infos.IsNotTrusted);
				Add(generator, ObjType.Infos.Index, Infos.FillFactor, Infos.IndexedColumns, Infos.IncludedColumns, Infos.Dataspace, Infos.PartitionColumn);
				generator.GetCommonObject(ObjType.Infos.Index).AddProperty(Infos.Partitions, more10);
				Add(generator, ObjType.Infos.Statistic, Infos.Columns);
				Add(generator, ObjType.Infos.PartitionScheme, Infos.FileGroups);
				Add(generator, ObjType.Infos.PartitionParameter, Infos.Range);
				Add(generator, ObjType.Infos.FileGroup, Infos.IsDefault);
				Add(generator, ObjType.Infos.AssemblyFile, Infos.Content);
				Add(generator, ObjType.Infos.Certificate, Infos.SHACash);
				Add(generator, ObjType.Infos.AsymmetricKey, Infos.SHACash, Infos.PublicKey);
				Add(generator, ObjType.Infos.ServerPrincipal, Infos.SID);
				Add(generator, ObjType.Infos.DatabasePrincipal, Infos.SubType, Infos.Login, Infos.AsymmetricKey, Infos.Certificate);
				Add(generator, ObjType.Infos.Sequence, Infos.SequenceCurrentValue);
			}
		}
	}
}

namespace Quest.Schema.MSSQL.Declarations.Tree
{
	/// <summary>The tree groups each type's node holds.</summary>
	public static class GroupsAndSupportedGroupsDeclarations
	{
		private static void Add<TCommon>(TypeSetGenerator<ServerDivisor, TCommon> generator, TypeInfo type, params GroupInfo[] groups)
			where TCommon : CommonMainType<ServerDivisor>, new()
		{
			foreach (var group in groups)
				generator.GetCommonObject(type).AddGroup(group);
		}

		public static void Fill<TCommon>(IDivisorConditions<ServerDivisor> conditions, TypeSetGenerator<ServerDivisor, TCommon> generator)
			where TCommon : CommonMainType<ServerDivisor>, new()
		{
			var secured = new[] { ObjTreeGroups.ExtendedProperties, ObjTreeGroups.PermissionHolders };
			Add(generator, ObjType.Infos.Table, ObjTreeGroups.Columns, ObjTreeGroups.Constraints, ObjTreeGroups.IndexesAndStatistics, ObjTreeGroups.DMLTriggers, ObjTreeGroups.FullTextIndexes);
			Add(generator, ObjType.Infos.View, ObjTreeGroups.Columns, ObjTreeGroups.IndexesAndStatistics, ObjTreeGroups.DMLTriggers);
			Add(generator, ObjType.Infos.Function, ObjTreeGroups.Columns, ObjTreeGroups.Parameters, ObjTreeGroups.Constraints, ObjTreeGroups.IndexesAndStatistics);
			Add(generator, ObjType.Infos.Type, ObjTreeGroups.Columns, ObjTreeGroups.Constraints, ObjTreeGroups.IndexesAndStatistics, ObjTreeGroups.Assemblies);
			Add(generator, ObjType.Infos.Procedure, ObjTreeGroups.Parameters, ObjTreeGroups.NumberedProcedures);
			Add(generator, ObjType.Infos.NumberedProcedure, ObjTreeGroups.Parameters);
			Add(generator, ObjType.Infos.Aggregate, ObjTreeGroups.Parameters);
			Add(generator, ObjType.Infos.PartitionFunction, ObjTreeGroups.Parameters);
			Add(generator, ObjType.Infos.Assembly, ObjTreeGroups.AssemblyFiles);
			Add(generator, ObjType.Infos.PermissionHolder, ObjTreeGroups.PermissionActions);
			Add(generator, ObjType.Infos.DatabasePrincipal, ObjTreeGroups.RoleMembers, ObjTreeGroups.DatabasePrincipalAliases);
			Add(generator, ObjType.Infos.FullTextStopList, ObjTreeGroups.FullTextStopLanguages);
			Add(generator, ObjType.Infos.FullTextStopLanguage, ObjTreeGroups.FullTextStopWords);
			Add(generator, ObjType.Infos.FullTextIndex, ObjTreeGroups.FullTextIndexColumns);
			Add(generator, ObjType.Infos.Federation, ObjTreeGroups.FederationDistributions);
			foreach (var type in new[] { ObjType.Infos.Table, ObjType.Infos.View, ObjType.Infos.Function, ObjType.Infos.Type, ObjType.Infos.Procedure, ObjType.Infos.Aggregate,
				ObjType.Infos.Synonym, ObjType.Infos.Sequence, ObjType.Infos.Rule, ObjType.Infos.Default, ObjType.Infos.XMLCollection, ObjType.Infos.Assembly,
				ObjType.Infos.DatabasePrincipal, ObjType.Infos.Schema, ObjType.Infos.Certificate, ObjType.Infos.AsymmetricKey })
				Add(generator, type, secured);
			foreach (var type in new[] { ObjType.Infos.Column, ObjType.Infos.Parameter, ObjType.Infos.Index, ObjType.Infos.Check, ObjType.Infos.DefaultDRI, ObjType.Infos.ForeignKey, ObjType.Infos.Key, ObjType.Infos.DMLTrigger })
				Add(generator, type, ObjTreeGroups.ExtendedProperties);
		}

		/// <summary>The container levels that the pair tree walks down: tree, server, database and owner.</summary>
		public static void OnlyPairModelTree<TCommon>(IDivisorConditions<ServerDivisor> conditions, TypeSetGenerator<ServerDivisor, TCommon> generator)
			where TCommon : CommonMainType<ServerDivisor>, new()
		{
			Add(generator, ObjType.Infos.Tree, ObjTreeGroups.Servers);
			Add(generator, ObjType.Infos.Server, ObjTreeGroups.Databases, ObjTreeGroups.ServerPrincipals, ObjTreeGroups.Credentials, ObjTreeGroups.DDLTriggers);
			Add(generator, ObjType.Infos.Database, ObjTreeGroups.Owners, ObjTreeGroups.Schemas, ObjTreeGroups.Dataspaces, ObjTreeGroups.PartitionFunctions, ObjTreeGroups.DatabasePrincipals,
				ObjTreeGroups.Assemblies, ObjTreeGroups.AsymmetricKeys, ObjTreeGroups.Certificates, ObjTreeGroups.DDLTriggers, ObjTreeGroups.FullTextCatalogs, ObjTreeGroups.FullTextStopLists,
				ObjTreeGroups.Federations, ObjTreeGroups.ExtendedProperties, ObjTreeGroups.PermissionHolders);
			Add(generator, ObjType.Infos.Owner, ObjTreeGroups.Objects, ObjTreeGroups.Types, ObjTreeGroups.XMLCollections);
		}
	}
}

namespace Quest.Schema.MSSQL.Declarations.SyncStatus
{
	/// <summary>The types a pair of servers can synchronize.</summary>
	public static class SyncStatusAndMessageGenerator
	{
		public static readonly ThreadSafeObjectHolder<PairTreeTypeSetGenerator<ServerDivisor, PairTreeTypeSet<PairTreeMainType>, CommonPairTreeMainType<ServerDivisor, PairTreeMainType>, PairTreeMainType>> Generator =
			new ThreadSafeObjectHolder<PairTreeTypeSetGenerator<ServerDivisor, PairTreeTypeSet<PairTreeMainType>, CommonPairTreeMainType<ServerDivisor, PairTreeMainType>, PairTreeMainType>>(
				delegate
				{
					var generator = new PairTreeTypeSetGenerator<ServerDivisor, PairTreeTypeSet<PairTreeMainType>, CommonPairTreeMainType<ServerDivisor, PairTreeMainType>, PairTreeMainType>();
					Quest.Schema.MSSQL.Declarations.TypeDeclarations.PairModel.FillCommonMainTypes(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, generator);
					return generator;
				});
	}
}
