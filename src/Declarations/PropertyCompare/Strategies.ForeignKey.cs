/*
 * Compares foreign key properties. The referenced index is resolved in both models and checked in
 * stages: differing parents give Different, matching own search levels give Same, and otherwise
 * two indexes of the same type count as Same only if both are system named and the system-named
 * comparison finds them Equal. Column and referenced-column lists use the shared search-level list
 * comparison, ignoring case.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors;
using Quest.Schema.MSSQL.Interfaces;
using System.Collections.Generic;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class ForeignKey
		{
			#region Property ReferencedIndex

			public static CompareStatuses ReferencedIndex(PropertyValue<SearchLevels> source,
			                                              PropertyValue<SearchLevels> target, PairController controller,
			                                              CompareContext context)
			{
				var sourceObject = context.Source.GetObject(modelType: source.Value);
				var targetObject = context.Target.GetObject(modelType: target.Value);

				// The owning tables must match first; a referenced index on a different table is
				// Different whatever its own name.
				if (CompareSearchLevels(sourceLevels: sourceObject.Parent.GetSearchLevels(),
				                        targetLevels: targetObject.Parent.GetSearchLevels(), context: context) ==
				    CompareStatuses.Different)
				{
					return CompareStatuses.Different;
				}

				// Same parent and same own levels means the indexes line up directly.
				if (CompareSearchLevels(sourceLevels: sourceObject.GetSearchLevels(),
				                        targetLevels: targetObject.GetSearchLevels(), context: context) == CompareStatuses.Same)
				{
					return CompareStatuses.Same;
				}

				// Indexes of different types cannot be paired by the system-named fallback below.
				if (sourceObject.TypeIndex != targetObject.TypeIndex)
					return CompareStatuses.Different;

				// Special named
				bool isSourceSystemNamed = IndexesPairConstructor.IsIndexSystemNamed(sourceObject.TreeItem, context.Source);
				bool isTargetSystemNamed = IndexesPairConstructor.IsIndexSystemNamed(targetObject.TreeItem, context.Target);

				// The generated-name comparison is tried only when both sides are system named;
				// otherwise an index that failed the level match stays Different.
				if (isSourceSystemNamed)
				{
					if (isTargetSystemNamed)
					{
						// The name comparer comes from the parent's tree level; GetTestCompare
						// returning Equal maps to Same, and any other result maps to Different.
						var nameComparer = context.NameComparers.GetNameComparer(level: sourceObject.Parent.TreeItem.Level);
						return
							SystemNamedPairConstructor.GetTestCompare(context: context, parentComparer: nameComparer, source: sourceObject.TreeItem,
							                                          target: targetObject.TreeItem) == CompareStatuses.Equal ? CompareStatuses.Same : CompareStatuses.Different;
					}
				}

				return CompareStatuses.Different;
			}

			#endregion

			#region Property Columns

			/// <summary>
			/// Both column lists and referenced column lists are matched case-insensitively through
			/// CompareSearchLevelsList.
			/// </summary>
			public static CompareStatuses Columns(PropertyValue<List<SearchLevels>> source,
			                                      PropertyValue<List<SearchLevels>> target, PairController controller,
			                                      CompareContext context)
			{
                return CompareSearchLevelsList(source: source.Value, target: target.Value, controller: controller, context: context, isCaseSensitive: false);
            }

			#endregion

			#region Property RefColumns

			public static CompareStatuses RefColumns(PropertyValue<List<SearchLevels>> source,
			                                         PropertyValue<List<SearchLevels>> target, PairController controller,
			                                         CompareContext context)
			{
                return CompareSearchLevelsList(source: source.Value, target: target.Value, controller: controller, context: context, isCaseSensitive: false);
            }

			#endregion
		}
	}
}
