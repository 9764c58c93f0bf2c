/*
 * Declares static mapping rules for the single pair model, each covering one property whose values
 * refer to storage: index dataspaces, table LOB and filestream dataspaces, and partition scheme
 * filegroups. Each rule is built from its name, an integer, a path of tree item indexes that
 * selects the objects it applies to, and the mapping properties it covers.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.MSSQL.Base;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Single
{
	static class MappingRules
	{
		#region properties

		/// <summary>
		/// The path goes from owners, to indexes and sub-tables under objects, then to local,
		/// partitioned, local partitioned and aligned partitioned indexes under indexes and
		/// statistics.
		/// </summary>
		public static readonly SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> IndexDataspace = new SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
			(
				"IndexDataspace",
				3,
				new []
				{
					new ItemsIndex(ObjTreeGroups.Owners),
					new ItemsIndex(ObjTreeGroups.Objects, ObjTreeTypes.Index, ObjTreeTypes.SubTable),
					new ItemsIndex(ObjTreeGroups.IndexesAndStatistics, ObjTreeTypes.LocalIndex, ObjTreeTypes.PartitionedIndex, ObjTreeTypes.LocalPartitionedIndex, ObjTreeTypes.AlignedPartitionedIndex)
				},
				new []
				{
					MappingProperties.Dataspace
				}
			);

		/// <summary>
		/// Uses the same owner-then-table path as TableFilestreamDataspace. The two rules differ
		/// only in their name and mapped property.
		/// </summary>
		public static readonly SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> TableLOBDataspace = new SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
			(
				"TableLOBDataspace",
				3,
				new[]
				{
					new ItemsIndex(ObjTreeGroups.Owners),
					new ItemsIndex(ObjTreeGroups.Objects, ObjTreeTypes.Table)
				},
				new[]
				{
					MappingProperties.LOBDataspace
				}
			);

		public static readonly SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> TableFilestreamDataspace = new SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
			(
				"TableFilestreamDataspace",
				3,
				new[]
				{
					new ItemsIndex(ObjTreeGroups.Owners),
					new ItemsIndex(ObjTreeGroups.Objects, ObjTreeTypes.Table)
				},
				new[]
				{
					MappingProperties.FilestreamDataspace
				}
			);

		/// <summary>
		/// A single-level path with no owners step: partition scheme data directly under the
		/// dataspaces group.
		/// </summary>
		public static readonly SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> PartitionSchemeFileGroups = new SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
			(
				"PartitionSchemeFileGroups",
				3,
				new[] { new ItemsIndex(ObjTreeGroups.Dataspaces, ObjTreeTypes.PartitionSchemeData) },
				new[]
				{
					MappingProperties.FileGroups
				}
			);

		#endregion
	}
}
