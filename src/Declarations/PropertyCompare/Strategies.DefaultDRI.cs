/*
 * Compares the body text of DRI defaults with the shared partial-body comparison at parent level
 * 3; Column.Default also calls this after resolving both sides to DRI default objects.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class DefaultDRI
		{
			#region Property Body

			public static CompareStatuses Body(PropertyValue<string> source, PropertyValue<string> target,
			                                   PairController controller, CompareContext context)
			{
				return CompareBodyPartMethod(controller: controller, source: source.Value, target: target.Value,
				                             context: context, parentLevel: 3);
			}

			#endregion
		}
	}
}
