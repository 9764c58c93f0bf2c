// Stands in for the product's Quest.Schema.MSSQL.Interfaces and Quest.Schema.MSSQL.Base assemblies: SQL Server types, properties, tree groups, divisors and options.
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model.Pair.Single.Mapping;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.MSSQL.Interfaces
{
	/// <summary>Passed as the context type of SQL Server models.</summary>
	public sealed class PropertyHolderContext
	{
	}

	/// <summary>SQL Server engine editions, as the server reports them.</summary>
	public enum ServerEngineEditions
	{
		Personal = 1,
		Standard = 2,
		Enterprise = 3,
		Express = 4,
		Azure = 5
	}

	/// <summary>The CLR sub-type bits of a type index.</summary>
	public enum ClrElementSubtypeTypes
	{
		ClrUserDefinedTypes = 0x100,
		Mask = 0xF00
	}

	public enum IndexSortDirections
	{
		Ascending,
		Descending
	}

	public sealed record TriggerEvent(string Name);

	public sealed record IndexColumn(SearchLevels Column, IndexSortDirections SortDirection);

	public sealed record Partition(int Number, string DataCompression);

	/// <summary>SQL Server object types: main type in the high bits of a type index.</summary>
	public class ObjType
	{
		public static class Infos
		{
			public static readonly Dictionary<int, TypeInfo> Dictionary = new Dictionary<int, TypeInfo>();

			private static TypeInfo Create(int index, string name)
			{
				var type = new TypeInfo(index, name);
				Dictionary.Add(index, type);
				return type;
			}

			public static readonly TypeInfo Tree = Create(0x10000, "Tree");
			public static readonly TypeInfo Server = Create(0x20000, "Server");
			public static readonly TypeInfo Database = Create(0x30000, "Database");
			public static readonly TypeInfo Owner = Create(0x40000, "Owner");
			public static readonly TypeInfo Schema = Create(0x50000, "Schema");
			public static readonly TypeInfo Column = Create(0x60000, "Column");
			public static readonly TypeInfo Parameter = Create(0x70000, "Parameter");
			public static readonly TypeInfo Assembly = Create(0x80000, "Assembly");
			public static readonly TypeInfo AssemblyFile = Create(0x90000, "AssemblyFile");
			public static readonly TypeInfo AsymmetricKey = Create(0xA0000, "AsymmetricKey");
			public static readonly TypeInfo Certificate = Create(0xB0000, "Certificate");
			public static readonly TypeInfo PartitionFunction = Create(0xC0000, "PartitionFunction");
			public static readonly TypeInfo PartitionParameter = Create(0xD0000, "PartitionParameter");
			public static readonly TypeInfo PermissionHolder = Create(0xE0000, "PermissionHolder");
			public static readonly TypeInfo PermissionAction = Create(0xF0000, "PermissionAction");
			public static readonly TypeInfo ServerPrincipal = Create(0x100000, "ServerPrincipal");
			public static readonly TypeInfo Type = Create(0x110000, "Type");
			public static readonly TypeInfo XMLCollection = Create(0x120000, "XMLCollection");
			public static readonly TypeInfo Credential = Create(0x130000, "Credential");
			public static readonly TypeInfo FileGroup = Create(1310720, "FileGroup");
			public static readonly TypeInfo ExtendedProperty = Create(0x150000, "ExtendedProperty");
			public static readonly TypeInfo FullTextCatalog = Create(0x160000, "FullTextCatalog");
			public static readonly TypeInfo FullTextStopList = Create(0x170000, "FullTextStopList");
			public static readonly TypeInfo PartitionScheme = Create(1572864, "PartitionScheme");
			public static readonly TypeInfo FullTextStopLanguage = Create(0x190000, "FullTextStopLanguage");
			public static readonly TypeInfo FullTextStopWord = Create(0x1A0000, "FullTextStopWord");
			public static readonly TypeInfo FullTextIndex = Create(0x1B0000, "FullTextIndex");
			public static readonly TypeInfo FullTextIndexColumn = Create(0x1C0000, "FullTextIndexColumn");
			public static readonly TypeInfo Federation = Create(0x1D0000, "Federation");
			public static readonly TypeInfo FederationDistribution = Create(0x1E0000, "FederationDistribution");
			public static readonly TypeInfo DDLTrigger = Create(2228224, "DDLTrigger");
			public static readonly TypeInfo DMLTrigger = Create(2359296, "DMLTrigger");
			public static readonly TypeInfo Default = Create(4259840, "Default");
			public static readonly TypeInfo Function = Create(4325376, "Function");
			public static readonly TypeInfo Procedure = Create(4456448, "Procedure");
			public static readonly TypeInfo Rule = Create(4718592, "Rule");
			public static readonly TypeInfo Synonym = Create(5242880, "Synonym");
			public static readonly TypeInfo Table = Create(6291456, "Table");
			public static readonly TypeInfo View = Create(8454144, "View");
			public static readonly TypeInfo Check = Create(8650752, "Check");
			public static readonly TypeInfo Key = Create(9437184, "Key");
			public static readonly TypeInfo ForeignKey = Create(10485760, "ForeignKey");
			public static readonly TypeInfo Index = Create(12582912, "Index");
			public static readonly TypeInfo DatabasePrincipal = Create(17039360, "DatabasePrincipal");
			public static readonly TypeInfo Statistic = Create(16908288, "Statistic");
			public static readonly TypeInfo RoleMember = Create(41943040, "RoleMember");
			public static readonly TypeInfo DefaultDRI = Create(50331648, "DefaultDRI");
			public static readonly TypeInfo DatabasePrincipalAlias = Create(67239936, "DatabasePrincipalAlias");
			public static readonly TypeInfo NumberedProcedure = Create(67371008, "NumberedProcedure");
			public static readonly TypeInfo Aggregate = Create(67633152, "Aggregate");
			public static readonly TypeInfo Sequence = Create(402653184, "Sequence");
		}
	}

	/// <summary>SQL Server object properties and the type of their values.</summary>
	public class ObjProperty
	{
		public static class Infos
		{
			public static readonly PropertyInfo<string> Name = new PropertyInfo<string>(1, "Name", true);
			public static readonly PropertyInfo<string> Body = new PropertyInfo<string>(2, "Body");
			public static readonly PropertyInfo<byte> FillFactor = new PropertyInfo<byte>(3, "FillFactor");
			public static readonly PropertyInfo<bool> AnsiNulls = new PropertyInfo<bool>(4, "AnsiNulls");
			public static readonly PropertyInfo<bool> QuotedIdentifier = new PropertyInfo<bool>(5, "QuotedIdentifier");
			public static readonly PropertyInfo<string> Collation = new PropertyInfo<string>(6, "Collation");
			public static readonly PropertyInfo<SearchLevels> Dataspace = new PropertyInfo<SearchLevels>(7, "Dataspace");
			public static readonly PropertyInfo<string> PartitionColumn = new PropertyInfo<string>(8, "PartitionColumn");
			public static readonly PropertyInfo<SearchLevels> LOBDataspace = new PropertyInfo<SearchLevels>(9, "LOBDataspace");
			public static readonly PropertyInfo<SearchLevels> FilestreamDataspace = new PropertyInfo<SearchLevels>(10, "FilestreamDataspace");
			public static readonly PropertyInfo<int> OrderIndex = new PropertyInfo<int>(11, "OrderIndex");
			public static readonly PropertyInfo<long> Seed = new PropertyInfo<long>(12, "Seed");
			public static readonly PropertyInfo<long> Increment = new PropertyInfo<long>(13, "Increment");
			public static readonly PropertyInfo<int> SubType = new PropertyInfo<int>(14, "SubType");
			public static readonly PropertyInfo<string> Login = new PropertyInfo<string>(15, "Login");
			public static readonly PropertyInfo<string> AsymmetricKey = new PropertyInfo<string>(16, "AsymmetricKey");
			public static readonly PropertyInfo<string> Certificate = new PropertyInfo<string>(17, "Certificate");
			public static readonly PropertyInfo<long> SequenceCurrentValue = new PropertyInfo<long>(18, "SequenceCurrentValue");
			public static readonly PropertyInfo<List<Partition>> Partitions = new PropertyInfo<List<Partition>>(19, "Partitions");
			public static readonly PropertyInfo<bool> IsNotTrusted = new PropertyInfo<bool>(20, "IsNotTrusted");
			public static readonly PropertyInfo<SearchLevels> ReferencedIndex = new PropertyInfo<SearchLevels>(21, "ReferencedIndex");
			public static readonly PropertyInfo<bool> IsSystemNamed = new PropertyInfo<bool>(22, "IsSystemNamed");
			public static readonly PropertyInfo<byte[]> SID = new PropertyInfo<byte[]>(23, "SID");
			public static readonly PropertyInfo<List<SearchLevels>> FileGroups = new PropertyInfo<List<SearchLevels>>(24, "FileGroups");
			public static readonly PropertyInfo<List<string>> Range = new PropertyInfo<List<string>>(25, "Range");
			public static readonly PropertyInfo<byte[]> Content = new PropertyInfo<byte[]>(26, "Content");
			public static readonly PropertyInfo<byte[]> SHACash = new PropertyInfo<byte[]>(27, "SHACash");
			public static readonly PropertyInfo<byte[]> PublicKey = new PropertyInfo<byte[]>(28, "PublicKey");
			public static readonly PropertyInfo<List<TriggerEvent>> TriggerEvents = new PropertyInfo<List<TriggerEvent>>(29, "TriggerEvents");
			public static readonly PropertyInfo<List<SearchLevels>> Columns = new PropertyInfo<List<SearchLevels>>(30, "Columns");
			public static readonly PropertyInfo<List<SearchLevels>> RefColumns = new PropertyInfo<List<SearchLevels>>(31, "RefColumns");
			public static readonly PropertyInfo<SearchLevels> Default = new PropertyInfo<SearchLevels>(32, "Default");
			public static readonly PropertyInfo<List<IndexColumn>> IndexedColumns = new PropertyInfo<List<IndexColumn>>(33, "IndexedColumns");
			public static readonly PropertyInfo<List<SearchLevels>> IncludedColumns = new PropertyInfo<List<SearchLevels>>(34, "IncludedColumns");
			public static readonly PropertyInfo<SearchLevels> ReferencedColumn = new PropertyInfo<SearchLevels>(35, "ReferencedColumn");
			public static readonly PropertyInfo<SearchLevels> DependedKey = new PropertyInfo<SearchLevels>(36, "DependedKey");
			public static readonly PropertyInfo<bool> IsFileTableConstraint = new PropertyInfo<bool>(37, "IsFileTableConstraint");
			public static readonly PropertyInfo<bool> IsDefault = new PropertyInfo<bool>(38, "IsDefault");
		}
	}

	/// <summary>The groups a node's children are held in.</summary>
	public static class ObjTreeGroups
	{
		public static readonly GroupInfo Assemblies = new GroupInfo(1, "Assemblies");
		public static readonly GroupInfo AssemblyFiles = new GroupInfo(2, "AssemblyFiles");
		public static readonly GroupInfo AsymmetricKeys = new GroupInfo(3, "AsymmetricKeys");
		public static readonly GroupInfo Certificates = new GroupInfo(4, "Certificates");
		public static readonly GroupInfo Databases = new GroupInfo(5, "Databases");
		public static readonly GroupInfo ExtendedProperties = new GroupInfo(6, "ExtendedProperties");
		public static readonly GroupInfo PartitionFunctions = new GroupInfo(7, "PartitionFunctions");
		public static readonly GroupInfo PermissionActions = new GroupInfo(8, "PermissionActions");
		public static readonly GroupInfo PermissionHolders = new GroupInfo(9, "PermissionHolders");
		public static readonly GroupInfo Schemas = new GroupInfo(10, "Schemas");
		public static readonly GroupInfo Servers = new GroupInfo(11, "Servers");
		public static readonly GroupInfo Columns = new GroupInfo(12, "Columns");
		public static readonly GroupInfo DatabasePrincipals = new GroupInfo(13, "DatabasePrincipals");
		public static readonly GroupInfo Parameters = new GroupInfo(14, "Parameters");
		public static readonly GroupInfo ServerPrincipals = new GroupInfo(15, "ServerPrincipals");
		public static readonly GroupInfo Types = new GroupInfo(16, "Types");
		public static readonly GroupInfo XMLCollections = new GroupInfo(17, "XMLCollections");
		public static readonly GroupInfo DDLTriggers = new GroupInfo(18, "DDLTriggers");
		public static readonly GroupInfo Credentials = new GroupInfo(19, "Credentials");
		public static readonly GroupInfo DMLTriggers = new GroupInfo(20, "DMLTriggers");
		public static readonly GroupInfo Owners = new GroupInfo(21, "Owners");
		public static readonly GroupInfo Dataspaces = new GroupInfo(22, "Dataspaces");
		public static readonly GroupInfo Constraints = new GroupInfo(23, "Constraints");
		public static readonly GroupInfo IndexesAndStatistics = new GroupInfo(24, "IndexesAndStatistics");
		public static readonly GroupInfo Objects = new GroupInfo(25, "Objects");
		public static readonly GroupInfo NumberedProcedures = new GroupInfo(26, "NumberedProcedures");
		public static readonly GroupInfo RoleMembers = new GroupInfo(27, "RoleMembers");
		public static readonly GroupInfo DatabasePrincipalAliases = new GroupInfo(28, "DatabasePrincipalAliases");
		public static readonly GroupInfo FullTextCatalogs = new GroupInfo(29, "FullTextCatalogs");
		public static readonly GroupInfo FullTextStopLists = new GroupInfo(30, "FullTextStopLists");
		public static readonly GroupInfo FullTextStopLanguages = new GroupInfo(31, "FullTextStopLanguages");
		public static readonly GroupInfo FullTextStopWords = new GroupInfo(32, "FullTextStopWords");
		public static readonly GroupInfo FullTextIndexes = new GroupInfo(33, "FullTextIndexes");
		public static readonly GroupInfo FullTextIndexColumns = new GroupInfo(34, "FullTextIndexColumns");
		public static readonly GroupInfo Federations = new GroupInfo(35, "Federations");
		public static readonly GroupInfo FederationDistributions = new GroupInfo(36, "FederationDistributions");
	}

	/// <summary>Type index masks that select nodes of a group.</summary>
	public static class ObjTreeTypes
	{
		public const int Table = 6291456;
		/// <summary>Objects that hold indexes: tables.</summary>
		public const int Index = Table;
		/// <summary>Objects that hold indexes below a table level: views.</summary>
		public const int SubTable = 8454144;
		public const int LocalIndex = 12582912;
		public const int PartitionedIndex = 12582912 | 0x1000;
		public const int LocalPartitionedIndex = 12582912 | 0x2000;
		public const int AlignedPartitionedIndex = 12582912 | 0x4000;
		public const int PartitionSchemeData = 1572864;
	}
}

namespace Quest.Schema.MSSQL.Interfaces.ObjectProperties
{
	public static class PropertyDefaults
	{
		/// <summary>The body a model holds for a module whose text is encrypted.</summary>
		public static readonly PropertyValue<string> EncryptedBody = new PropertyValue<string>("/* encrypted */");
	}
}

namespace Quest.Schema.MSSQL.Interfaces.Divisors
{
	using ServerDivisor = TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>;

	public sealed class ExceptAzureConditions
	{
		/// <summary>Every server is version 10 (2008) or later and none is Azure.</summary>
		public readonly DivisorCondition<ServerDivisor> More10 = new DivisorCondition<ServerDivisor>(
			d => d.First.Min.Major >= 10 && !d.Second.Values.Contains(ServerEngineEditions.Azure));
	}

	public sealed class DivisorConditions : IDivisorConditions<ServerDivisor>
	{
		public readonly ExceptAzureConditions ExceptAzure = new ExceptAzureConditions();
	}

	public static class Divisors
	{
		public static readonly DivisorConditions Conditions = new DivisorConditions();
	}

	public static class TwoDivisors
	{
		/// <summary>One divisor for the servers of both: the versions of both intervals and the editions of both.</summary>
		public static ServerDivisor GetDivisor(ServerDivisor first, ServerDivisor second)
		{
			return new ServerDivisor(
				new IntervalDivisor<Version>(first.First.Min < second.First.Min ? first.First.Min : second.First.Min, first.First.Max > second.First.Max ? first.First.Max : second.First.Max),
				new ArrayDivisor<ServerEngineEditions>(first.Second.Values.Union(second.Second.Values).ToArray()));
		}
	}
}

namespace Quest.Schema.MSSQL.Interfaces.Options.Model
{
	/// <summary>Names of the compare options.</summary>
	public static class Compare
	{
		public const string IgnoreFillFactor = "Compare.IgnoreFillFactor";
		public const string IgnoreAnsiNullsAndQuotedId = "Compare.IgnoreAnsiNullsAndQuotedId";
		public const string IgnoreCollation = "Compare.IgnoreCollation";
		public const string IgnoreDataspaces = "Compare.IgnoreDataspaces";
		public const string IgnoreColumnOrder = "Compare.IgnoreColumnOrder";
		public const string IgnoreIdentitySeedIncrement = "Compare.IgnoreIdentitySeedIncrement";
		public const string IgnoreUserSecurityMapping = "Compare.IgnoreUserSecurityMapping";
		public const string IgnoreSequenceCurrentValue = "Compare.IgnoreSequenceCurrentValue";
		public const string IgnorePartitions = "Compare.IgnorePartitions";
		public const string IgnorePermissions = "Compare.IgnorePermissions";
		public const string IgnoreExtendedProperties = "Compare.IgnoreExtendedProperties";
		public const string IgnoreStatistics = "Compare.IgnoreStatistics";
		public const string IgnoreSystemConstraintNames = "Compare.IgnoreSystemConstraintNames";
		public const string IgnoreCommentsAndWhitespaces = "Compare.IgnoreCommentsAndWhitespaces";
	}
}

namespace Quest.Schema.MSSQL.Interfaces.Pair.Mapping
{
	public static class MappingPropertyInfos
	{
		public static readonly MappingPropertyInfo<SearchLevels> Dataspace = new MappingPropertyInfo<SearchLevels>(1, ObjProperty.Infos.Dataspace);
		public static readonly MappingPropertyInfo<List<SearchLevels>> FileGroups = new MappingPropertyInfo<List<SearchLevels>>(2, ObjProperty.Infos.FileGroups);
		public static readonly MappingPropertyInfo<SearchLevels> LOBDataspace = new MappingPropertyInfo<SearchLevels>(3, ObjProperty.Infos.LOBDataspace);
		public static readonly MappingPropertyInfo<SearchLevels> FilestreamDataspace = new MappingPropertyInfo<SearchLevels>(4, ObjProperty.Infos.FilestreamDataspace);
	}
}

namespace Quest.Schema.MSSQL.Base
{
	/// <summary>SQL Server object names.</summary>
	public sealed class NameMSSQL : IObjectNames
	{
		public static readonly NameMSSQL Instance = new NameMSSQL();

		/// <summary>Below the database, the names of the levels joined by dots; above it, the last name.</summary>
		public string GetFullName(SearchLevels<string> levels)
		{
			var below = levels.Levels.Where(l => l.Level > 3).Select(l => l.Index).ToList();
			return below.Count > 0 ? string.Join(".", below) : levels.Levels.Count > 0 ? levels.LastLevel.Index : string.Empty;
		}
	}
}
