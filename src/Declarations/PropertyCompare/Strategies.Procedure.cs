/*
 * Compares procedure bodies through the base full-body comparison, passing the Procedure type as
 * owner to select the comparison mode and parent level 3 for the case-insensitive name comparer.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class Procedure
		{
			#region Property Body
			public static CompareStatuses Body(PropertyValue<string> source, PropertyValue<string> target,
			                                   PairController controller, CompareContext context)
			{
				return CompareBodyFullMethod(controller: controller, source: source.Value, target: target.Value, context: context, parentLevel: 3, ownerType: ObjType.Infos.Procedure);
			}
			#endregion
		}
	}
}
