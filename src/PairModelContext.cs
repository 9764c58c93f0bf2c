/*
 * Provides the per-platform hooks a pair model needs: the clear mapping, the sync-status and
 * compare type sets, the mapping rules and a node name generator. One shared Instance is used, and
 * CompareContext passes it when it builds its fake pair model. Each hook either forwards to a
 * shared generator or static member, or builds a new object.
 */
using System;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Compare.IgnoreProperties;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Common.Mapping;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.Common.PairModel.Single.Tree;
using Quest.Schema.Common.PairModel.SyncStatus;
using Quest.Schema.Common.Tree.Viewer;
using Quest.Schema.Common.Types.Common;
using Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors;
using Quest.Schema.MSSQL.Compare.Single;
using Quest.Schema.MSSQL.Declarations.SyncStatus;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Divisors;

namespace Quest.Schema.MSSQL.Compare
{
    using Quest.Schema.Common.Interfaces.Viewer;

    internal sealed class PairModelContext :
        PairModelContext<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>
    {
        /// <summary>
        /// A single shared instance, because CompareContext passes it to every fake pair model it
        /// creates.
        /// </summary>
        public static readonly PairModelContext Instance = new PairModelContext();

        #region Properties and methods

        public override ObjectCompareMapping ClearMapping
        {
            get { return MappingProperties.ClearMapping; }
        }

        public override ITypeSet<MainType> GetSyncStatusSet(TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> sourceDivisor,
            TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> targetDivisor)
        {
            // Folds the source and target divisors into one divisor first, so the generator
            // chooses its set from both sides together.
            return SyncStatusAndMessageGenerator.Generator.Value.GetSet(Interfaces.Divisors.TwoDivisors.GetDivisor(sourceDivisor, targetDivisor));
        }

        public override CompareTypeSet<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>> GetTypeSet(
            TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> divisor)
        {
            // This is the same call CompareContext makes in its constructor for Set.
            return SetGenerators.PairModelGenerator.Value.GetSet(divisor);
        }

        public override SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>[] GetMappingRules()
        {
            // A new array is returned on each call, so callers may change it without affecting
            // others. IndexDataspace comes before TableLOBDataspace.
            return new SinglePairModelMappingRule<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>[]
            {
                MappingRules.IndexDataspace,
                MappingRules.TableLOBDataspace,
            };
        }

        public override NodeNameGenerator<string, CompareMainType<Compare.CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>>, SinglePairTreeContent> GetNameGenerator(
            SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext> model, ISearchLevelsLocalizer localizer)
        {
            // A new generator is created on each call, bound to the given model and localizer.
            return new SinglePairModelNodeNameGenerator(model, localizer);
        }

        #endregion
    }
}
