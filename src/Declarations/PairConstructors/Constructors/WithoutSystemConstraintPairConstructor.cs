/*
 * Removes FileTable constraints from the children that SystemNamedPairConstructor offers for
 * comparison. GetChildrenForCompare runs the base lookup and passes its result, with the model, to
 * the public static FilterFileTableConstraint. That method copies only the entries whose model
 * object does not have IsFileTableConstraint set to true. Because the filter is public and static,
 * it can be applied to any children dictionary together with an IModel.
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
using Quest.Schema.MSSQL.Interfaces.Action;
using Quest.Schema.Common.Interfaces.UpdateOptions;
using Quest.Schema.MSSQL.Interfaces.NameResolvers.Names;
using Quest.Schema.MSSQL.Interfaces.Precedence;
using Quest.Schema.MSSQL.Interfaces.Property;
using Quest.Schema.MSSQL.Interfaces.ObjectProperty;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Strings.Constants.Messages;
using Quest.Schema.MSSQL.Interfaces.Types;
using Quest.Schema.MSSQL.Interfaces.UpdateActions;
using Divisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;



namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
	namespace Constructors
	{
        /// <summary>
        /// Extends SystemNamedPairConstructor; its only change is the filtering applied in
        /// GetChildrenForCompare.
        /// </summary>
        class WithoutSystemConstraintPairConstructor : SystemNamedPairConstructor
        {
            /// <summary>
            /// Builds a new dictionary rather than removing from the one passed in, so the caller's
            /// children stay untouched.
            /// </summary>
            public static IDictionary<string, ITreeItem<string>> FilterFileTableConstraint(IDictionary<string, ITreeItem<string>> children, IModel model)
            {
                Dictionary<string, ITreeItem<string>> result = new Dictionary<string, ITreeItem<string>>(children.Count);

                IModelObject obj;
                IPropertyValue<bool> valueProp;

                foreach (KeyValuePair<string, ITreeItem<string>> item in children)
                {
                    // Resolves the tree item to the model object whose properties decide the
                    // filter.
                    obj = model.GetObject(item.Value);

                    // An entry is kept unless the property is present, non-null and true. For
                    // example, a constraint with IsFileTableConstraint unset or false passes
                    // through.
                    if (!obj.Properties.TryGetNotNullProperty(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.IsFileTableConstraint, out valueProp)
                        || !valueProp.Value)
                    {
                        result.Add(item.Key, item.Value);
                    }
                }

                return result;
            }
            protected override IDictionary<string, ITreeItem<string>> GetChildrenForCompare(SingleModel<Divisor, PropertyHolderContext> model, ITreeItem<string> parent, PairCollectionInfo collInfo, IEqualityComparer<string> comparer)
            {
                // The base children are filtered in one pass, and the typed SingleModel is passed
                // where FilterFileTableConstraint expects an IModel.
                return FilterFileTableConstraint(base.GetChildrenForCompare(model, parent, collInfo, comparer), model);
            }
        }
	}
}
