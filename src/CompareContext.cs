/*
 * Specializes the generic compare context for models keyed by a version-interval and
 * engine-edition divisor. Its constructor builds name comparers, ignored properties, ignored
 * children and a name mapper from the source and target models and the options, and hands them to
 * the base class. It also picks the compare type set for the divisor and chooses which list
 * filters system-named constraints. A pair model bound to this context and the shared
 * PairModelContext is built on demand.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Objects;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.ObjectSystemType;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Utils;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Common.Mapping;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.Types;
using Quest.Schema.Common.Types.Common;
using Quest.Schema.MSSQL.Base;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Utils;
using Quest.Shared.Filtering;
using Quest.Shared.Memorizing;

namespace Quest.Schema.MSSQL.Compare
{
	public sealed class CompareContext : CompareContext<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext>
	{

		#region Fields

		/// <summary>
		/// Comes from the same generator call as PairModelContext.GetTypeSet, so for a given
		/// divisor both return the set that generator yields.
		/// </summary>
		private readonly CompareTypeSet<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>> m_set;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FilterList<TypeInfo, PropertyInfo> m_filterIsSystemNamedList;
		/// <summary>
		/// Holds a factory that captures this context, so the pair model is only built once
		/// FakePairModel is read rather than during construction.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ThreadSafeObjectHolder<SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>> m_fakePairModel;

		#endregion

		#region Constructors

		/// <summary>
		/// Defaults the excluded states to IsGoingToBeCreated | IsGoingToBeDropped, so by default
		/// properties in either state are left out.
		/// </summary>
		public CompareContext(
			TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> divisor, 
			SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> source, 
			SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> target, 
			OptionsStorage options)
			: this(divisor, source, target, options, PropertyContextStates.IsGoingToBeCreated | PropertyContextStates.IsGoingToBeDropped)
		{
		}

		/// <summary>
		/// The ignore lists come from the options together with each model's own divisor, so the
		/// source and target versions or editions can both change what is ignored.
		/// </summary>
		public CompareContext(
			TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> divisor, 
			SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> source, 
			SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> target, 
			OptionsStorage options, 
			PropertyContextStates excludePropertyContextStates)
			:
			base(divisor, source, target, options,
			NameMSSQL.Instance,
			CompareHelper.GetNameComparers(source, target),
			CompareHelper.GenerateIgnoreProperties(options, source.Divisor, target.Divisor),
			CompareHelper.GenerateIgnoreChildren(options, source.Divisor, target.Divisor),
			CompareHelper.GetNameMapper(source, target),
			excludePropertyContextStates)
		{
			// This check runs only after the base initializer and the CompareHelper calls have
			// already received options.
			if (ReferenceEquals(options, null))
				throw new ArgumentNullException("options");
			// Type set.
			m_set = SetGenerators.PairModelGenerator.Value.GetSet(divisor);

			// Pairs this context with the PairModelContext singleton, which supplies the type set,
			// mapping rules and node names for the fake model.
			m_fakePairModel = new ThreadSafeObjectHolder<SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>>(
				() =>
				new SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>(this, PairModelContext.Instance));

			// When IgnoreSystemConstraintNames is true the filter includes everything; otherwise
			// the system-named constructor's ignore list is used.
			if (options.Get<bool>(Interfaces.Options.Model.Compare.IgnoreSystemConstraintNames))
				m_filterIsSystemNamedList = FilterList<TypeInfo, PropertyInfo>.IncludeAll;
			else
				m_filterIsSystemNamedList = Declarations.PairConstructors.Constructors.SystemNamedPairConstructor.IgnoredLists.IsSystemNamedIgnoreList;
		}

		#endregion  
		#region Properties

		public CompareTypeSet<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext>> Set
		{
			[DebuggerStepThrough]
			get
			{
				return m_set;
			}
		}

		public FilterList<TypeInfo, PropertyInfo> FilterIsSystemNamedList
		{
			[DebuggerStepThrough]
			get { return m_filterIsSystemNamedList; }
		}

		/// <summary>
		/// The first read runs the factory set up in the constructor; further reads return the
		/// holder's Value.
		/// </summary>
		public SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, Compare.CompareContext> FakePairModel
		{
			[DebuggerStepThrough]
			get
			{
				return m_fakePairModel.Value;
			}
		}

		#endregion

	}
}
