/*
 * Compares the range values of a partition parameter as string lists through CompareObjectList,
 * case-insensitively; the pair controller is not used.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using System;
using System.Collections.Generic;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class PartitionParameter
		{
			#region Property Range

			public static CompareStatuses Range(PropertyValue<List<string>> source, PropertyValue<List<string>> target,
			                                    PairController controller, CompareContext context)
			{
				return CompareObjectList<string>(source: source.Value, target: target.Value, context: context, isCaseSensitive: false);
			}

			#endregion
		}
	}
}
