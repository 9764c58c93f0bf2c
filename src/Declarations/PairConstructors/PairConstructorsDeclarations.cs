/*
 * Pins the generic pair-constructor declarations to the version and engine-edition divisor,
 * PropertyHolderContext and this assembly's CompareContext.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.Types.Common;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
    internal abstract partial class PairConstructorsDeclarations : PairConstructorsDeclarations<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
    {
        #region Constructors

        /// <summary>
        /// It is protected, so only derived constructor declarations can create instances.
        /// </summary>
        protected PairConstructorsDeclarations()
        {
        }

        #endregion

    }
}
