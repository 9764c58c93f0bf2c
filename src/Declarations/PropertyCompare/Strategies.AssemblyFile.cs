/*
 * Compares the Name property of assembly files by first running the shared name strategy from the
 * common base, then turning a Same result into BadContainer when the pair controller's combined
 * type index has both of its two lowest bits set.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		#region Assembly File

		public static class AssemblyFile
		{
			#region Property Name

			public static CompareStatuses Name(PropertyValue<string> source, PropertyValue<string> target,
			                                   PairController controller, CompareContext context)
			{
				CompareStatuses result = Schema.Common.PairModel.Declarations.PropertyCompareStrategies<CompareContext>.Name(source: source,
				                                     target: target, controller: controller, context: context);

				// Only a Same result is overridden; Different and every other status from the base
				// strategy is returned unchanged.
				if (result == CompareStatuses.Same &&
				    (controller.CombinedTypeIndex & 3) == 3)
				{
					return CompareStatuses.BadContainer;
				}

				return result;
			}

			#endregion
		}

		#endregion
	}
}
