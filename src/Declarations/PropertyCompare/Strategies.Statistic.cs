/*
 * Compares the columns of a statistic as lists of search levels through the shared
 * CompareSearchLevelsList, ignoring case, with the pair controller and context passed through
 * unchanged.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using System.Collections.Generic;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
        public static class Statistic
		{
			#region Property Columns

			public static CompareStatuses Columns(PropertyValue<List<SearchLevels>> source, PropertyValue<List<SearchLevels>> target,
			                                      PairController controller, CompareContext context)
			{
				return CompareSearchLevelsList(source: source.Value, target: target.Value, controller: controller, context: context, isCaseSensitive: false);
			}

			#endregion
		}
	}
}
