/*
 * Filters the index children chosen by IndexesPairConstructor. It removes each index whose key
 * object, found through IndexesPairConstructor.GetKeyForIndex, has IsFileTableConstraint set to
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.Common.Interfaces.Precedence;
using Quest.Schema.MSSQL.Interfaces.NameResolvers.Names;
using Quest.Schema.MSSQL.Interfaces.ObjectProperty;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;



namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
	namespace Constructors
	{
		/// <summary>
		/// Inherits IndexesPairConstructor and adds only a filtering pass after its child lookup.
		/// </summary>
		class WithoutSystemConstraintIndexesPairConstructor : IndexesPairConstructor
		{
            protected override IDictionary<string, ITreeItem<string>> GetChildrenForCompare(SingleModel<Divisor, PropertyHolderContext> model, ITreeItem<string> parent, PairCollectionInfo collInfo, IEqualityComparer<string> comparer)
            {
                // The base lookup runs first. Its result is only read, and a new dictionary is
                // built from it.
                IDictionary<string, ITreeItem<string>> children = base.GetChildrenForCompare(model, parent, collInfo, comparer);
                // Sized to the base count, because at most every child is kept.
                Dictionary<string, ITreeItem<string>> result = new Dictionary<string, ITreeItem<string>>(children.Count);

                IModelObject constraint;
                IPropertyValue<bool> valueProp;

                foreach (KeyValuePair<string, ITreeItem<string>> item in children)
                {
                    // The key object may be null; the condition below treats that case as "keep".
                    constraint = IndexesPairConstructor.GetKeyForIndex(item.Value, model);

                    // An index is kept when it has no key object, when the key has no non-null
                    // IsFileTableConstraint value, or when that value is false. For example, a key
                    // whose flag is true is skipped, while one with the property unset stays.
                    if (ReferenceEquals(constraint, null)
                        || !constraint.Properties.TryGetNotNullProperty(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.IsFileTableConstraint, out valueProp)
                        || !valueProp.Value)
                    {
                        result.Add(item.Key, item.Value);
                    }
				}

                // Returns the filtered copy; an empty base result yields an empty dictionary.
                return result;
            }
		}
	}
}
