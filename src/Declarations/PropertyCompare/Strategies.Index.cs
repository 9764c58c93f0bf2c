/*
 * Compares index properties. Fill factor normalises zero before comparing, indexed columns match
 * on sort direction plus column levels, included columns use the shared search-level list
 * comparison, and partitions use the plain list comparison; all list comparisons here ignore case.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Interfaces;
using System;
using System.Collections.Generic;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class Index
		{
			#region Property FillFactor

			public static CompareStatuses FillFactor(PropertyValue<byte> source, PropertyValue<byte> target,
			                                         PairController controller, CompareContext context)
			{
				// A stored fill factor of 0 is treated as 100, so 0 against 100 gives Same, while
				// 0 against 90 compares 100 with 90 and gives Different.
				byte? left = source.Value == 0 ? (byte?)100 : source.Value;
				byte? right = target.Value == 0 ? (byte?)100 : target.Value;

				if (left != right)
					return CompareStatuses.Different;

				return CompareStatuses.Same;
			}

			#endregion

			#region Property IndexedColumns

			public static CompareStatuses IndexedColumns(PropertyValue<System.Collections.Generic.List<Schema.MSSQL.Interfaces.IndexColumn>> source,
			                                              PropertyValue< System.Collections.Generic.List<Schema.MSSQL.Interfaces.IndexColumn>> target,
			                                              PairController controller, CompareContext context)
			{

				// Two indexed columns are equal only when their sort directions match and
				// EqualsLevels finds their column levels equal under this context.
				return CompareListMethod<Schema.MSSQL.Interfaces.IndexColumn>(source: source.Value, target: target.Value,
					isCaseSensitive: false,
					eqFunc: ((x, y) => x.SortDirection == y.SortDirection && EqualsLevels(x.Column, y.Column, context)));
			}

			#endregion

			#region Property IncludedColumns

			public static CompareStatuses IncludedColumns(PropertyValue<List<SearchLevels>> source, PropertyValue<List<SearchLevels>> target,
			                                              PairController controller, CompareContext context)
			{
				return CompareSearchLevelsList(source: source.Value, target: target.Value, controller: controller, context: context, isCaseSensitive: false);
			}

			#endregion

			#region Property Partitions

			public static CompareStatuses Partitions(PropertyValue<List<Schema.MSSQL.Interfaces.Partition>> source, PropertyValue<List<Schema.MSSQL.Interfaces.Partition>> target,
			                                              PairController controller, CompareContext context)
			{
				// Partitions are passed with no custom equality function, leaving element matching
				// to CompareListMethod.
				return CompareListMethod<Schema.MSSQL.Interfaces.Partition>(source: source.Value, target: target.Value, eqFunc: null, isCaseSensitive: false);
			}

			#endregion
		}
	}
}
