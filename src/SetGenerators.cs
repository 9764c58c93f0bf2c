/*
 * Holds two thread-safe holders that assemble MSSQL type-set generators: PairModelGenerator for
 * the full compare model and MultiPairModelGenerator for the pair tree. Each holder is given a
 * delegate that creates a fresh set. The delegate then passes that set, with the shared
 * Divisors.Conditions, through a series of Fill calls that each add declarations to the same set.
 * Both start with the same three steps: common main types, groups and supported groups, and the
 * pair-model-only tree. Only PairModelGenerator goes on to add fill-and-compare methods, pair
 * constructors, property declarations and property compare declarations.
 * DependencyInjectionInitializer triggers PairModelGenerator.Initialize from the
 * pre-initialization service.
 */
using Quest.Schema.Common.Events;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.Types.Interfaces.Tree;
using Quest.Schema.Common.Types.Interfaces.Properties;
using Quest.Schema.Common.Types.Interfaces.Properties.Common.Generators;
using Quest.Schema.Common.PairModel.Declarations.Types.Common.ChildrenGenerators.Directive;
using PairModelTypeSetGenerator = Quest.Schema.Common.PairModel.Declarations.Types.CompareTypeSetGenerator<
		Quest.Schema.Common.Interfaces.TwoPartDivisor<
			Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, 
			Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>
			>, 
		Quest.Schema.MSSQL.Compare.CompareContext, 
		Quest.Schema.Common.PairModel.Common.PairController<
			Quest.Schema.Common.Interfaces.TwoPartDivisor<
				Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, 
				Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>
			>, 
			Quest.Schema.MSSQL.Interfaces.PropertyHolderContext, 
			Quest.Schema.MSSQL.Compare.CompareContext
		>
	>;
using Quest.Schema.Common.Schema.Events.Args;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Events;
using Quest.Schema.Common.Interfaces.SystemDifferentiator;
using Memorizing = Quest.Shared.Memorizing;
using Quest.Shared.ProgressNotification.ProgressEventArgs;
using Quest.Schema.Common.Interfaces.NotificationSender;
using Quest.Shared.ProgressNotification;
using System.Diagnostics;


namespace Quest.Schema.MSSQL.Compare
{
    /// <summary>
    /// A static container only. All its state is the two readonly holder fields, which are set once
    /// when the class is initialized.
    /// </summary>
    public static class SetGenerators
    {
		/// <summary>
		/// Hidden from debugger variable windows; the PairModelGenerator property exposes the same
		/// holder.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Memorizing.ThreadSafeObjectHolder<PairModelTypeSetGenerator> ms_pairModelGenerator = new Memorizing.ThreadSafeObjectHolder<PairModelTypeSetGenerator>(
			delegate
				{
					// The set is created inside the delegate, so each run of the factory builds
					// its own set instead of sharing one.
					var set = new PairModelTypeSetGenerator();
					// Each Fill below receives the same set instance and the same
					// Divisors.Conditions. The returned set holds everything added, in this order:
					// main types, tree groups, pair-model-only tree, fill and compare methods,
					// pair constructors, properties, and property comparison.
					Quest.Schema.MSSQL.Declarations.TypeDeclarations.PairModel.FillCommonMainTypes(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Declarations.Tree.GroupsAndSupportedGroupsDeclarations.Fill(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Declarations.Tree.GroupsAndSupportedGroupsDeclarations.OnlyPairModelTree(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					// From here on the steps are specific to the compare model;
					// MultiPairModelGenerator stops after the three tree steps above.
					Declarations.FillAndCompareMethodsDeclarations.Fill(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Declarations.PairConstructors.PairConstructorsDeclarations.Fill(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Declarations.PropertyDeclarations.PairModel.FillMainTypes(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare.Declarations.Fill(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					// The filled set is the delegate's result, handed back to the holder.
					return set;
	            }
		);
		/// <summary>
		/// Returns the holder itself, not the generator. Callers go through the holder, as
		/// DependencyInjectionInitializer does with Initialize.
		/// </summary>
		public static Quest.Shared.Memorizing.ThreadSafeObjectHolder<PairModelTypeSetGenerator> PairModelGenerator
		{
			// DebuggerStepThrough makes the debugger step over this trivial getter.
			[DebuggerStepThrough]
			get
			{
				return ms_pairModelGenerator;
			}
		}

		/// <summary>
		/// Second holder, for a PairTreeTypeSetGenerator over PairTreeTypeSet and
		/// CommonPairTreeMainType, using the same divisor type as the compare generator.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Memorizing.ThreadSafeObjectHolder<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSetGenerator<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>,Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSet<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>,Quest.Schema.Common.PairModel.Declarations.Types.CommonPairTreeMainType<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>,Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>,Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>> ms_multiPairModelGenerator = new Memorizing.ThreadSafeObjectHolder<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSetGenerator<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSet<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.CommonPairTreeMainType<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>>(
			delegate
				{
					// Builds a new tree-only set. Unlike the compare generator, it receives no
					// method, constructor or property declarations.
					var set = new PairTreeTypeSetGenerator<
						Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSet<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.CommonPairTreeMainType<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>();
					// These three tree steps mirror the first three steps of the compare
					// generator, in the same order and with the same conditions.
					Quest.Schema.MSSQL.Declarations.TypeDeclarations.PairModel.FillCommonMainTypes(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Declarations.Tree.GroupsAndSupportedGroupsDeclarations.Fill(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					Quest.Schema.MSSQL.Declarations.Tree.GroupsAndSupportedGroupsDeclarations.OnlyPairModelTree(Quest.Schema.MSSQL.Interfaces.Divisors.Divisors.Conditions, set);
					return set;
	            }
		);
		/// <summary>
		/// Exposes the tree generator holder, with the same debugger attributes as
		/// PairModelGenerator.
		/// </summary>
		public static Quest.Shared.Memorizing.ThreadSafeObjectHolder<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSetGenerator<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeTypeSet<Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.CommonPairTreeMainType<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>, Quest.Schema.Common.PairModel.Declarations.Types.PairTreeMainType>> MultiPairModelGenerator
		{
			[DebuggerStepThrough]
			get
			{
				return ms_multiPairModelGenerator;
			}
		}

    }
}
