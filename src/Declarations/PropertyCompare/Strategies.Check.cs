/*
 * Compares the body text of check constraints by passing the raw string values to the shared
 * partial-body comparison in the base Strategies class, with parent level 3 and the context's
 * comment and whitespace option.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class Check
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
