/*
 * Loads one schema pair. The caller supplies a ready compare context and a message container keyed
 * by string search levels, and both go directly to the base loader. The only override hands out
 * the model context.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.MSSQL.Interfaces;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;

namespace Quest.Schema.MSSQL.Compare.Single
{
	/// <summary>
	/// Single-pair loader that binds the generic loader to the SQL Server divisor, property
	/// context and compare context.
	/// </summary>
	public sealed class SinglePairModelLoader
		: global::Quest.Schema.Common.PairModel.Single.SinglePairModelLoader<Divisor, PropertyHolderContext, CompareContext>
	{
		/// <summary>
		/// Does no work of its own; both arguments are handed to the base constructor.
		/// </summary>
		public SinglePairModelLoader(CompareContext context, IMessageContainer<SearchLevels<string>> objMessages) : base(context, objMessages)
		{
		}

		/// <summary>
		/// Unlike the multi-pair loader, no compare context is built here, because one arrives
		/// through the constructor.
		/// </summary>
		public override PairModelContext<Divisor, PropertyHolderContext, CompareContext> ModelContext
		{
			get
			{
				return PairModelContext.Instance;
			}
		}
	}
}
