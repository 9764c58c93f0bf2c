/*
 * Builds comparison pairs for indexes and adds, for each index pair, a matching pair for the key
 * object the index depends on. GetKeyForIndex resolves that key by reading the index's DependedKey
 * location from the model. The system-named checks defer to the key, so an index counts as system
 * named only when its key exists and is flagged IsSystemNamed. ProtectedConstructPairs calls the
 * base constructor first and then appends key pairs through AddKeyForIndex.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Sql;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Model.Tree;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Parsers;
using Quest.Schema.MSSQL.Interfaces.Sql;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.ClrTypeMembers;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.General;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Indexes;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Main.Referential;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Types;
using Quest.Shared.Collections;
using Quest.Shared.Decorators.Values;


namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors
{
   internal class IndexesPairConstructor : SystemNamedPairConstructor
   {
      public static bool IsIndexSystemNamed(Quest.Schema.Common.Tree.Base.Item<string, Quest.Schema.Common.Model.Types.ModelItemType<Quest.Schema.MSSQL.Interfaces.PropertyHolderContext>, Quest.Schema.Common.Model.Tree.ModelTreeContent> obj, Quest.Schema.Common.Model.SingleModel<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<ServerEngineEditions>>, Quest.Schema.MSSQL.Interfaces.PropertyHolderContext> model)
      {
         // Returns false when the index has no key; otherwise the key's IsSystemNamed flag
         // decides.
         var key = GetKeyForIndex(obj, model);
         if (ReferenceEquals(key, null))
         {
            return false;
         }
         return key.Properties.GetProperty<bool>(ObjProperty.Infos.IsSystemNamed).Value;
      }

      public static IModelObject GetKeyForIndex(ITreeItem<string> index, IModel model)
      {
         // Only items whose type index contains bit mask 6 or 9 carry a dependent key. Any other
         // item, or a null index, yields null.
         if (!ReferenceEquals(index, null) 
            && (BitWorker.ContainsBitMask(index.TypeIndex, 6) || BitWorker.ContainsBitMask(index.TypeIndex, 9)))
         {
            IModelObject obj = model.GetObject(index);
            // DependedKey stores the key's location as SearchLevels, which is looked up again in
            // the same model to get the key object.
            SearchLevels property = obj.Properties.GetProperty<SearchLevels>(ObjProperty.Infos.DependedKey).Value;
            return model.GetObject(property);
         }
         return null;
      }


      protected override IList<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>> ProtectedConstructPairs(PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> controller, CompareContext context)
      {
         // A NullList instance from the base means there is nothing to extend, and it is returned
         // as is.
         var pairs = base.ProtectedConstructPairs(controller, context);
         if (!ReferenceEquals(pairs, NullList<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>.Instance))
         {
            // Capacity is twice the base count because each index pair can add at most one key
            // pair. The original pairs stay first and the key pairs follow in the same order.
            var newList = new List<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>(pairs.Count*2);
            newList.AddRange(pairs);
            foreach (var c in pairs)
            {
               if (!ReferenceEquals(c, null))
               {
                  var newController = AddKeyForIndex(c, context);
                  if (!ReferenceEquals(newController, null))
                  {
                     newList.Add(newController);
                  }
               }
            }
            return newList;
         }
         return pairs;
      }

      /// <summary>
      /// Override giving the same answer as IsIndexSystemNamed.
      /// </summary>
      protected override bool IsSystemNamed(ITreeItem<string> obj, IModel model)
      {
         var key = GetKeyForIndex(obj, model);
         return !ReferenceEquals(key, null) 
                && key.Properties.GetProperty<bool>(ObjProperty.Infos.IsSystemNamed).Value;
      }

      PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> AddKeyForIndex(PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> indexController, CompareContext context)
      {
         var sourceKey = GetKeyForIndex(indexController.Source, context.Source);
         var targetKey = GetKeyForIndex(indexController.Target, context.Target);
         // A key on either side is enough. A missing side is passed as null, giving a one-sided
         // pair under the index's parent with the index's ignored properties. When neither side
         // has a key, null is returned and nothing is added.
         if (!ReferenceEquals(sourceKey, null) || !ReferenceEquals(targetKey, null))
         {
            return CreatePairChild(indexController.Parent, ReferenceEquals(sourceKey, null)?null:sourceKey.Item, ReferenceEquals(targetKey, null)?null:targetKey.Item, context, indexController.IgnoreProperties);
         }
         return null;
      }


   }
}
