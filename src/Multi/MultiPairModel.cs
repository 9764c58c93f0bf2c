/*
 * Adapts the generic multi-pair comparison model to SQL Server by fixing its divisor type to a
 * version interval paired with an array of engine editions. The context singleton gets sync-status
 * sets from the single pair model's context. It builds tree type sets from divisors through a
 * shared generator, exposes the common order-index property, and creates node name generators. A
 * node name generator resolves a tree item to its model object, localizes that object's search
 * levels, and joins them into a full SQL Server name.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Multi;
using Quest.Schema.MSSQL.Base;
using Quest.Schema.MSSQL.Compare.Single;
using Quest.Schema.MSSQL.Interfaces;
using System.Linq;
using Quest.Schema.Common.PairModel.Multi.Tree;
using Quest.Schema.Common.PairModel.SyncStatus;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.Common.Tree.Viewer;


namespace Quest.Schema.MSSQL.Compare.Multi
{
	sealed class MultiPairModelNodeNameGenerator : NodeNameGenerator<string, PairTreeMainType, MultiPairTreeContent>
	{
		#region

		/// <summary>
		/// Looked up on every GenerateName call to find the object behind a tree item.
		/// </summary>
		private readonly MultiPairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>> m_model;
		private readonly ISearchLevelsLocalizer m_localizer;
		/// <summary>
		/// Set to the SQL Server full-name builder in the constructor, so every instance formats
		/// names the same way.
		/// </summary>
		private readonly Func<SearchLevels<string>, string> m_convertMethod;

		#endregion

		#region Public

		/// <summary>
		/// Names are the localized search levels of the objects, written as SQL Server names.
		/// </summary>
		public MultiPairModelNodeNameGenerator(MultiPairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>> model, ISearchLevelsLocalizer localizer)
		{
			m_model = model;
			m_localizer = localizer;
			m_convertMethod = NameMSSQL.Instance.GetFullName;
		}

		public override string GenerateName(Item<string, PairTreeMainType, MultiPairTreeContent> item)
		{
			// Nothing is cached, so each call reads the model's current object for the item and
			// localizes its search levels again.
			MultiPairModelObject<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>> obj = m_model.GetObject(item);
			return m_convertMethod(m_localizer.Localize(obj.GetSearchLevels()));
		}

		#endregion
	}

	sealed class MultiPairModelContext : MultiPairModelContext<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>>
	{
		#region

		/// <summary>
		/// Shared single instance; the class keeps no state of its own beyond this field.
		/// </summary>
		public static readonly MultiPairModelContext Instance = new MultiPairModelContext();

		#endregion

		#region Public

		public override ITypeSet<MainType> GetSyncStatusSet(TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> sourceDivisor, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> targetDivisor)
		{
			// Uses the single pair model's context, so both models derive statuses from the same
			// source and target divisor pair.
			return PairModelContext.Instance.GetSyncStatusSet(sourceDivisor, targetDivisor);
		}

		public override PairTreeTypeSet<PairTreeMainType> GetTypeSet(IEnumerable<Divisor> divisors)
		{
			// Cast throws if any divisor is not this SQL Server divisor type. ToArray evaluates
			// the sequence once before handing it to the shared generator.
			return SetGenerators.MultiPairModelGenerator.Value.GetSet(divisors.Cast<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>>().ToArray());
		}

		public override NodeNameGenerator<string, PairTreeMainType, MultiPairTreeContent> GetNameGenerator(MultiPairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>> model, ISearchLevelsLocalizer localizer)
		{
			// A new generator on every call, bound to the given model and localizer.
			return new MultiPairModelNodeNameGenerator(model, localizer);
		}

		public override PropertyInfo<int> OrderIndexPropertyInfo
		{
			get { return ObjProperty.Infos.OrderIndex; }
		}

		#endregion
	}
}
