/*
 * Drops a parent's children from pair comparison when the parent is missing or its TypeIndex
 * carries bit mask 5. Otherwise it defers to the standard PairConstructor child lookup.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.Compare;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.SystemDifferentiator;
using Quest.Schema.Common.Model;
using Quest.Shared;
using Quest.Shared.Collections;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.NameResolvers.Names;
using Quest.Schema.MSSQL.Interfaces.Precedence;
using Quest.Schema.MSSQL.Interfaces.Property;
using Quest.Schema.MSSQL.Interfaces.ObjectProperty;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Strings.Constants.Messages;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;



namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
	namespace Constructors
	{
		/// <summary>
		/// Plain PairConstructor over the MSSQL divisor, property-holder context and compare
		/// context; it changes only which children are offered for pairing.
		/// </summary>
		class WithoutFileTableColumnsPairConstructor : PairConstructor<Divisor, PropertyHolderContext, CompareContext>
		{
            protected override IDictionary<string, ITreeItem<string>> GetChildrenForCompare(SingleModel<Divisor, PropertyHolderContext> model, ITreeItem<string> parent, PairCollectionInfo collInfo, IEqualityComparer<string> comparer)
            {
                // The null check comes first, so TypeIndex is never read through a null reference.
                // Only then is ContainsBitMask tested against the fixed mask 5.
                if (ReferenceEquals(parent, null) || BitWorker.ContainsBitMask(parent.TypeIndex, 5))
                {
                    // Both cases return the shared NullDictionary instance in place of the base
                    // lookup, so no children of this parent are paired or compared.
                    return NullDictionary<string, ITreeItem<string>>.Instance;
                }
                // Any other parent gets the base class's children unchanged.
                return base.GetChildrenForCompare(model, parent, collInfo, comparer);
            }
		}
	}
}
