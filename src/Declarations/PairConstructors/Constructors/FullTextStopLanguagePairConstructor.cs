/*
 * Builds the pair-tree child for a full-text stop language under a divisor made of a version
 * interval and an engine-edition array. The shared pair constructor calls this override, and the
 * override lets a dedicated comparer match the child collections of the source and target items.
 */
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Shared.Filtering;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors
{
	internal sealed class FullTextStopLanguagePairConstructor
		: PairConstructor<Divisor, PropertyHolderContext, CompareContext>
	{
		/// <summary>
		/// Adds one child under the given controller for the source and target items and passes the
		/// filtered property list through unchanged; the compare context is not read here.
		/// </summary>
		protected override PairController<Divisor, PropertyHolderContext, CompareContext>
			CreatePairChild(PairController<Divisor, PropertyHolderContext, CompareContext> controller,
				ITreeItem<string> source, ITreeItem<string> target, CompareContext context,
				FilterList<TypeInfo, PropertyInfo> filterProperties)
		{
			// The child's sub-items are paired by the full-text stop language comparer, and the
			// new child controller is returned to the caller.
			return controller.AddChild(source, target, filterProperties,
				CustomCollectionComparers.FullTextStopLanguageChildrenComparer);
		}
	}
}
