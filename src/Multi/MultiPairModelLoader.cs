/*
 * Loads several schema pairs at once by fixing the generic multi-pair loader to the SQL Server
 * divisor, property context and compare context. The source infos and options go straight to the
 * base loader. The overrides supply the model contexts and build one compare context for each
 * source and target model the base hands in.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Sources;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Multi;
using Quest.Schema.MSSQL.Interfaces;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;

namespace Quest.Schema.MSSQL.Compare.Multi
{
	public sealed class MultiPairModelLoader : global::Quest.Schema.Common.PairModel.Multi.MultiPairModelLoader<Divisor, PropertyHolderContext, CompareContext>
	{
		public MultiPairModelLoader(SourceInfoCollection sourceInfos, OptionsStorage options) : base(sourceInfos, options)
		{
		}

		/// <summary>
		/// Returns the static PairModelContext.Instance instead of creating a context for each
		/// loader.
		/// </summary>
		public override PairModelContext<Divisor, PropertyHolderContext, CompareContext> ModelContext
		{
			get
			{
				return PairModelContext.Instance;
			}
		}

		/// <summary>
		/// Returns the static MultiPairModelContext.Instance, which is typed on the divisor alone.
		/// </summary>
		public override MultiPairModelContext<Divisor> MultiModelContext
		{
			get
			{
				return MultiPairModelContext.Instance;
			}
		}

		public override CompareContext GetCompareContext(SingleModel<Divisor, PropertyHolderContext> source,
			SingleModel<Divisor, PropertyHolderContext> target, OptionsStorage options)
		{
			// The divisor comes from the target model, not the source, and both models and the
			// options are passed into the context as well.
			return new CompareContext(target.Divisor, source, target, options);
		}
	}
}
