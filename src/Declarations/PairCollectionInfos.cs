/*
 * Defines a fixed set of PairCollectionInfo descriptors, one static field per kind of object
 * collection, all bound to one shared PairCollectionInfoDictionary. Each descriptor is built
 * through CreateInfo from a numeric index in the nested IndexInfos constants, a name, a tree group
 * from ObjTreeGroups, and an optional list of type indexes wrapped in an ItemsIndex. Several
 * descriptors share one group and differ only by their type lists. All the fields are static
 * initializers, so they are created in declaration order when the class is initialized, and the
 * shared dictionary has to exist before the first of them.
 */
using Quest.Schema.MSSQL.Declarations.Types.Common;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;

namespace Quest.Schema.MSSQL.Compare.Declarations
{
    /// <summary>
    /// Has no instance state, since every member is static. The Dictionary reference is the only
    /// field that is not readonly.
    /// </summary>
    static class PairCollectionInfos
    {
        /// <summary>
        /// This field sits above every descriptor field because static field initializers run from
        /// top to bottom. If it were moved below any CreateInfo call, that descriptor would receive
        /// a null dictionary.
        /// </summary>
        public static PairCollectionInfoDictionary Dictionary = new PairCollectionInfoDictionary("MSPairCollectionSet");

        /// <summary>
        /// The index parameter is a short, but the IndexInfos values are int constants. The calls
        /// compile only because a constant int that fits in the short range converts implicitly, so
        /// those values must stay constants between -32768 and 32767. When a caller passes no type
        /// indexes, params supplies an empty array rather than null.
        /// </summary>
        static PairCollectionInfo CreateInfo(short index, string name, Common.Interfaces.Tree.Groups.GroupInfo group, params int[] typeIndexes)
        {
            // Each call builds a new ItemsIndex, so no two descriptors share one, even when they
            // use the same group.
            return new PairCollectionInfo(index, name, Dictionary, new ItemsIndex(group, typeIndexes));
        }


        /// <summary>
        /// Entries that pass no type indexes, like this one, get an ItemsIndex made from the group
        /// and an empty type list.
        /// </summary>
        public static readonly PairCollectionInfo Assemblies = CreateInfo(IndexInfos.Assemblies, "Assemblies", ObjTreeGroups.Assemblies);
        public static readonly PairCollectionInfo AssemblyFiles = CreateInfo(IndexInfos.AssemblyFiles, "AssemblyFiles", ObjTreeGroups.AssemblyFiles);
        public static readonly PairCollectionInfo AsymmetricKeys = CreateInfo(IndexInfos.AsymmetricKeys, "AsymmetricKeys", ObjTreeGroups.AsymmetricKeys);
        public static readonly PairCollectionInfo Certificates = CreateInfo(IndexInfos.Certificates, "Certificates", ObjTreeGroups.Certificates);
        public static readonly PairCollectionInfo Databases = CreateInfo(IndexInfos.Databases, "Databases", ObjTreeGroups.Databases);
        public static readonly PairCollectionInfo ExtendedProperties = CreateInfo(IndexInfos.ExtendedProperties, "ExtendedProperties", ObjTreeGroups.ExtendedProperties);
        public static readonly PairCollectionInfo PartitionFunctions = CreateInfo(IndexInfos.PartitionFunctions, "PartitionFunctions", ObjTreeGroups.PartitionFunctions);
        public static readonly PairCollectionInfo PermissionActions = CreateInfo(IndexInfos.PermissionActions, "PermissionActions", ObjTreeGroups.PermissionActions);
        public static readonly PairCollectionInfo PermissionHolders = CreateInfo(IndexInfos.PermissionHolders, "PermissionHolders", ObjTreeGroups.PermissionHolders);
        public static readonly PairCollectionInfo Schemas = CreateInfo(IndexInfos.Schemas, "Schemas", ObjTreeGroups.Schemas);
        public static readonly PairCollectionInfo Servers = CreateInfo(IndexInfos.Servers, "Servers", ObjTreeGroups.Servers);
        public static readonly PairCollectionInfo Columns = CreateInfo(IndexInfos.Columns, "Columns", ObjTreeGroups.Columns);
        /// <summary>
        /// DatabasePrincipals uses the same group as Users, Roles and ApplicationRoles below but
        /// passes no type indexes. Its ItemsIndex therefore differs from theirs only in having an
        /// empty type list.
        /// </summary>
        public static readonly PairCollectionInfo DatabasePrincipals = 
            CreateInfo(IndexInfos.DatabasePrincipals, "DatabasePrincipals", ObjTreeGroups.DatabasePrincipals);
        /// <summary>
        /// Users passes four literal type indexes instead of ObjType.Infos members. They go
        /// unchanged into the ItemsIndex in the order written here.
        /// </summary>
        public static readonly PairCollectionInfo Users = 
            CreateInfo(IndexInfos.Users, "Users", ObjTreeGroups.DatabasePrincipals, 17039363, 17039365, 17039372, 17039370);
        /// <summary>
        /// Roles and ApplicationRoles each pass a single literal type index within the
        /// DatabasePrincipals group.
        /// </summary>
        public static readonly PairCollectionInfo Roles = 
            CreateInfo(IndexInfos.Roles, "Roles", ObjTreeGroups.DatabasePrincipals, 17039366);
        public static readonly PairCollectionInfo ApplicationRoles = 
            CreateInfo(IndexInfos.ApplicationRoles, "ApplicationRoles", ObjTreeGroups.DatabasePrincipals, 17039377);
        public static readonly PairCollectionInfo Parameters = CreateInfo(IndexInfos.Parameters, "Parameters", ObjTreeGroups.Parameters);
        public static readonly PairCollectionInfo ServerPrincipals = CreateInfo(IndexInfos.ServerPrincipals, "ServerPrincipals", ObjTreeGroups.ServerPrincipals);
        public static readonly PairCollectionInfo Types = CreateInfo(IndexInfos.Types, "Types", ObjTreeGroups.Types);
        public static readonly PairCollectionInfo XMLCollections = CreateInfo(IndexInfos.XMLCollections, "XMLCollections", ObjTreeGroups.XMLCollections);
        public static readonly PairCollectionInfo DDLTriggers = CreateInfo(IndexInfos.DDLTriggers, "DDLTriggers", ObjTreeGroups.DDLTriggers);
        public static readonly PairCollectionInfo Credentials = CreateInfo(IndexInfos.Credentials, "Credentials", ObjTreeGroups.Credentials);
        public static readonly PairCollectionInfo DMLTriggers = CreateInfo(IndexInfos.DMLTriggers, "DMLTriggers", ObjTreeGroups.DMLTriggers);
        public static readonly PairCollectionInfo Owners = CreateInfo(IndexInfos.Owners, "Owners", ObjTreeGroups.Owners);
        /// <summary>
        /// FileGroups and PartitionSchemes share the Dataspaces group, so their ItemsIndex values
        /// differ only in the ObjType.Infos value passed.
        /// </summary>
        public static readonly PairCollectionInfo FileGroups = 
            CreateInfo(IndexInfos.FileGroups, "FileGroups", ObjTreeGroups.Dataspaces, ObjType.Infos.FileGroup);
        public static readonly PairCollectionInfo PartitionSchemes = 
            CreateInfo(IndexInfos.PartitionSchemes, "PartitionSchemes", ObjTreeGroups.Dataspaces, ObjType.Infos.PartitionScheme);
        /// <summary>
        /// Checks, DRIDefaults and ForeignKeys all use the Constraints group with one type index
        /// each. ForeignKeys is declared further down, after Sequences.
        /// </summary>
        public static readonly PairCollectionInfo Checks = 
            CreateInfo(IndexInfos.Checks, "Check", ObjTreeGroups.Constraints, ObjType.Infos.Check);
        public static readonly PairCollectionInfo DRIDefaults = 
            CreateInfo(IndexInfos.DRIDefaults, "DRIDefaults", ObjTreeGroups.Constraints, ObjType.Infos.DefaultDRI);
        /// <summary>
        /// Indexes and Statistics share the IndexesAndStatistics group and are told apart only by
        /// their single type index.
        /// </summary>
        public static readonly PairCollectionInfo Indexes = 
            CreateInfo(IndexInfos.Indexes, "Indexes", ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Index);
        public static readonly PairCollectionInfo Statistics = 
            CreateInfo(IndexInfos.Statistics, "Statistics", ObjTreeGroups.IndexesAndStatistics, ObjType.Infos.Statistic);
        /// <summary>
        /// Tables is the first of nine entries in ObjTreeGroups.Objects. Views, Functions,
        /// Aggregates, Procedures, Synonyms, Sequences, Rules and Defaults use the same group, each
        /// with its own single ObjType.Infos value.
        /// </summary>
        public static readonly PairCollectionInfo Tables = 
            CreateInfo(IndexInfos.Tables, "Tables", ObjTreeGroups.Objects, ObjType.Infos.Table);
        public static readonly PairCollectionInfo Views = CreateInfo(IndexInfos.Views, "Views", ObjTreeGroups.Objects, ObjType.Infos.View);
        public static readonly PairCollectionInfo Functions = 
            CreateInfo(IndexInfos.Functions, "Functions", ObjTreeGroups.Objects, ObjType.Infos.Function);
        public static readonly PairCollectionInfo Aggregates = 
            CreateInfo(IndexInfos.Aggregates, "Aggregates", ObjTreeGroups.Objects, ObjType.Infos.Aggregate);
        public static readonly PairCollectionInfo Procedures = 
            CreateInfo(IndexInfos.Procedures, "Procedures", ObjTreeGroups.Objects, ObjType.Infos.Procedure);
        /// <summary>
        /// NumberedProcedures has its own group instead of Objects, yet it still passes a type
        /// index as the Objects entries do.
        /// </summary>
        public static readonly PairCollectionInfo NumberedProcedures = 
            CreateInfo(IndexInfos.NumberedProcedures, "NumberedProcedures", ObjTreeGroups.NumberedProcedures, ObjType.Infos.NumberedProcedure);
        public static readonly PairCollectionInfo Synonyms = 
            CreateInfo(IndexInfos.Synonyms, "Synonyms", ObjTreeGroups.Objects, ObjType.Infos.Synonym);
        public static readonly PairCollectionInfo Sequences = 
            CreateInfo(IndexInfos.Sequences, "Sequences", ObjTreeGroups.Objects, ObjType.Infos.Sequence);
        public static readonly PairCollectionInfo ForeignKeys = 
            CreateInfo(IndexInfos.ForeignKeys, "ForeignKeys", ObjTreeGroups.Constraints, ObjType.Infos.ForeignKey);
        public static readonly PairCollectionInfo Rules = 
            CreateInfo(IndexInfos.Rules, "Rules", ObjTreeGroups.Objects, ObjType.Infos.Rule);
        public static readonly PairCollectionInfo Defaults = 
            CreateInfo(IndexInfos.Defaults, "Defaults", ObjTreeGroups.Objects, ObjType.Infos.Default);
        /// <summary>
        /// RoleMembers and DatabasePrincipalAliases each pair a group of their own with one type
        /// index.
        /// </summary>
        public static readonly PairCollectionInfo RoleMembers = 
            CreateInfo(IndexInfos.RoleMembers, "RoleMembers", ObjTreeGroups.RoleMembers, ObjType.Infos.RoleMember);
        public static readonly PairCollectionInfo DatabasePrincipalAliases = CreateInfo(IndexInfos.DatabasePrincipalAliases, "DatabasePrincipalAliases", ObjTreeGroups.DatabasePrincipalAliases, ObjType.Infos.DatabasePrincipalAlias);
        /// <summary>
        /// The full-text and federation entries from here to the end pass only a group, like most
        /// of the entries at the top.
        /// </summary>
        public static readonly PairCollectionInfo FullTextCatalogs = 
            CreateInfo(IndexInfos.FullTextCatalogs, "FullTextCatalogs", ObjTreeGroups.FullTextCatalogs);
        public static readonly PairCollectionInfo FullTextStopLists = 
            CreateInfo(IndexInfos.FullTextStopLists, "FullTextStopLists", ObjTreeGroups.FullTextStopLists);
        public static readonly PairCollectionInfo FullTextStopLanguages = 
            CreateInfo(IndexInfos.FullTextStopLanguages, "FullTextStopLanguages", ObjTreeGroups.FullTextStopLanguages);
        public static readonly PairCollectionInfo FullTextStopWords = 
            CreateInfo(IndexInfos.FullTextStopWords, "FullTextStopWords", ObjTreeGroups.FullTextStopWords);
        public static readonly PairCollectionInfo FullTextIndexes = 
            CreateInfo(IndexInfos.FullTextIndexes, "FullTextIndexes", ObjTreeGroups.FullTextIndexes);
        public static readonly PairCollectionInfo FullTextIndexColumns = 
            CreateInfo(IndexInfos.FullTextIndexColumns, "FullTextIndexColumns", ObjTreeGroups.FullTextIndexColumns);
        public static readonly PairCollectionInfo Federations = 
            CreateInfo(IndexInfos.Federations, "Federations", ObjTreeGroups.Federations);
        public static readonly PairCollectionInfo FederationDistributions = 
            CreateInfo(IndexInfos.FederationDistributions, "FederationDistributions", ObjTreeGroups.FederationDistributions);

        /// <summary>
        /// Holds the int constants used as each descriptor's index. The values are not contiguous
        /// and are not in ascending order of declaration: FullTextCatalogs is 61, while the
        /// stop-list entries after it are 56 to 58. A value therefore cannot be inferred from its
        /// position in the list. Every value here is currently distinct, so any new value has to be
        /// checked against the whole list.
        /// </summary>
        internal static class IndexInfos
        {
            public const int Assemblies = 1;
            public const int AssemblyFiles = 2;
            public const int AsymmetricKeys = 3;
            public const int Certificates = 4;
            public const int Databases = 5;
            public const int ExtendedProperties = 6;
            public const int PartitionFunctions = 7;
            public const int PermissionActions = 8;
            public const int PermissionHolders = 9;
            public const int Schemas = 10;
            public const int Servers = 11;
            public const int Columns = 12;
            /// <summary>
            /// The numbering skips 13 here. Further gaps appear at 18, 21, 24 to 26, 39, 45, 46, 55
            /// and 62.
            /// </summary>
            public const int Parameters = 14;
            public const int ServerPrincipals = 15;
            public const int Types = 16;
            public const int XMLCollections = 17;
            public const int DDLTriggers = 19;
            public const int RefColumns = 20;
            public const int Credentials = 22;
            public const int DMLTriggers = 23;
            public const int Owners = 27;
            public const int FileGroups = 28;
            public const int PartitionSchemes = 29;
            public const int Checks = 30;
            public const int DRIDefaults = 31;
            public const int Indexes = 32;
            public const int Statistics = 33;
            public const int Tables = 34;
            public const int Views = 35;
            public const int Functions = 36;
            public const int Procedures = 37;
            public const int Synonyms = 38;
            public const int Keys = 40;
            public const int XMLIndexes = 41;
            public const int ForeignKeys = 42;
            public const int Rules = 43;
            public const int Defaults = 44;
            public const int Users = 47;
            public const int Roles = 48;
            public const int ApplicationRoles = 49;
            public const int NumberedProcedures = 50;
            public const int RoleMembers = 51;
            public const int DatabasePrincipalAliases = 52;
            public const int Aggregates = 53;
            public const int DatabasePrincipals = 54;
            /// <summary>
            /// Although declared first among the full-text constants, this has the highest
            /// full-text value, 61.
            /// </summary>
            public const int FullTextCatalogs = 61;
            public const int FullTextStopLists = 56;
            public const int FullTextStopLanguages = 57;
            public const int FullTextStopWords = 58;
            public const int FullTextIndexes = 59;
            public const int FullTextIndexColumns = 60;
            /// <summary>
            /// The highest value in the list is 65, for FederationDistributions. A new constant
            /// above it would also have to stay within the short range that CreateInfo accepts.
            /// </summary>
            public const int Sequences = 63;
            public const int Federations = 64;
            public const int FederationDistributions = 65;
        }
    }
}
