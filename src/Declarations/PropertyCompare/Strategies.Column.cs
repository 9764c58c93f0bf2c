/*
 * Compares column properties: the body goes through the partial-body comparison, while the default
 * resolves both sides' search levels, checks whether each last level is a DRI default, and then
 * compares either the bodies of the resolved DRI objects or the level paths themselves. A mismatch
 * in kind ends the comparison early as Different.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Interfaces;
using static Quest.Schema.MSSQL.Interfaces.ObjProperty;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class Column
		{
			#region Property Body

			public static CompareStatuses Body(PropertyValue<string> source, PropertyValue<string> target,
			                                   PairController controller, CompareContext context)
			{
				return CompareBodyPartMethod(controller: controller, source: source.Value, target: target.Value,
				                             context: context, parentLevel: 3);
			}

			#endregion

			#region Property Default

			public static CompareStatuses Default(PropertyValue<SearchLevels> source, PropertyValue<SearchLevels> target,
			                                      PairController controller, CompareContext context)
			{
				// Each side is converted with its own converter, because the levels are later
				// resolved against context.Source and context.Target respectively.
				PropertyValue<SearchLevels<string>> sourceLevel = context.SourceConverter.Convert(source);
				PropertyValue<SearchLevels<string>> targetLevel = context.TargetConverter.Convert(target);

				var isSourceDri = BitWorker.ContainsBitMask(maskParent: sourceLevel.Value.LastLevel.TypeIndex, maskChildAgainstParent: ObjType.Infos.DefaultDRI);
				var isTargetDri = BitWorker.ContainsBitMask(maskParent: targetLevel.Value.LastLevel.TypeIndex, maskChildAgainstParent: ObjType.Infos.DefaultDRI);

				// A DRI default on one side and a non-DRI default on the other never match, so no
				// objects are looked up.
				if (isSourceDri != isTargetDri)
					return CompareStatuses.Different;

				if (isSourceDri && isTargetDri)
				{
					var srcDRI = context.Source.GetObject(modelType: sourceLevel.Value);
					var trgDRI = context.Target.GetObject(modelType: targetLevel.Value);

					// The body is read from the resolved DRI default objects, not from the column,
					// and handed to the DefaultDRI body strategy.
					PropertyValue<string> sourceBodyForDefault = (PropertyValue<string>)srcDRI.Properties.GetProperty<string>(name: Infos.Body);
					PropertyValue<string> targetBodyForDefault = (PropertyValue<string>)trgDRI.Properties.GetProperty<string>(name: Infos.Body);

					return DefaultDRI.Body(source: sourceBodyForDefault, target: targetBodyForDefault, controller: controller, context: context);
				}

				// Neither side is a DRI default here, so the result rests on the converted level
				// paths alone.
				return CompareLevels(source: sourceLevel, target: targetLevel, context: context);
			}

			#endregion
		}
	}
}
