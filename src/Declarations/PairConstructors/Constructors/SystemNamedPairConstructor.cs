/*
 * Pairs children whose names were generated by the server, such as system-named constraints, by
 * matching their content instead of their names. CustomCreatePairs collects the system-named
 * children on each side and drops those whose index also exists on the other side. It then
 * test-compares each remaining source against the remaining targets, ignoring Name, extended
 * properties and permission holders. Each test compare builds a throwaway item and controller
 * under a parent that sits outside the real tree. The first Equal match becomes a real child pair,
 * and both items are removed from the caller's child dictionaries, so they cannot be matched
 * again.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Extensions;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Single.Tree;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Compare;
using Quest.Shared.Collections;
using Quest.Shared.Filtering;
using Quest.Shared.Utils;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors
{
	/// <summary>
	/// Pair constructor whose custom pairing step runs only when the option to ignore system
	/// constraint names is on, or when the parent is a function.
	/// </summary>
	internal class SystemNamedPairConstructor : PairConstructor<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
	{
		#region IgnoredLists

		/// <summary>
		/// Shared filter lists passed to controllers to leave properties or child collections out
		/// of a comparison.
		/// </summary>
		public static class IgnoredLists
		{
			public static readonly FilterList<TypeInfo, PropertyInfo> NameIgnoreList;
			public static readonly FilterList<TypeInfo, PropertyInfo> IsSystemNamedIgnoreList;
			public static readonly FilterList<TypeInfo, PairCollectionInfo> ExtendPropertiesAndPermissionsIgnoreList;

			#region Constructors

			/// <summary>
			/// Builds each list once, on first use of the class; every list holds only the entries
			/// added here.
			/// </summary>
			static IgnoredLists()
			{
				NameIgnoreList = new FilterList<TypeInfo, PropertyInfo>(true);
				NameIgnoreList.Add(ObjProperty.Infos.Name);

				IsSystemNamedIgnoreList = new FilterList<TypeInfo, PropertyInfo>(true);
				IsSystemNamedIgnoreList.Add(ObjProperty.Infos.IsSystemNamed);

				ExtendPropertiesAndPermissionsIgnoreList = new FilterList<TypeInfo, PairCollectionInfo>(true);
				ExtendPropertiesAndPermissionsIgnoreList.Add(PairCollectionInfos.ExtendedProperties);
				ExtendPropertiesAndPermissionsIgnoreList.Add(PairCollectionInfos.PermissionHolders);
			}

			#endregion Constructors
		}

		#endregion IgnoredLists

		#region GetTestCompare

		/// <summary>
		/// Compares one source item with one target as if they were paired, without touching the
		/// real tree, and returns the resulting status.
		/// </summary>
		public static CompareStatuses GetTestCompare(CompareContext context, CollectionComparer<string> parentComparer,
			ITreeItem<string> source, ITreeItem<string> target)
		{
			var fakeParent = new ItemOutOfTree<string, CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>, SinglePairTreeContent>(
				(byte)(source.Level - 1), parentComparer);

			return GetTestCompare(context, parentComparer, fakeParent, source, target);
		}

		private static CompareStatuses GetTestCompare(CompareContext context, CollectionComparer<string> parentComparer,
		    ItemOutOfTree<string, CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>, SinglePairTreeContent> fakeParent, 
            ITreeItem<string> source, ITreeItem<string> target)
		{
			// The item takes the source's index and the object type looked up from the source's
			// type index, with content keyed by that same type index.
			var item = Item
				<string, CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>,
					SinglePairTreeContent>.Create(source.Index,
						context.Set.GetObject(source.TypeInfo.Index),
						fakeParent, new SinglePairTreeContent(source.TypeInfo.Index), fakeParent.Comparer);

			// Name and extended properties/permission holders are filtered out, so two objects
			// that differ only in those can still compare Equal.
			var fakeController = new PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, Item<string, CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>,
						SinglePairTreeContent>, PropertyHolderContext, CompareContext>(item, null, source, target,
					parentComparer, context.FakePairModel, IgnoredLists.NameIgnoreList, IgnoredLists.ExtendPropertiesAndPermissionsIgnoreList);

			fakeController.Type.FillChildrenAndCompare(null, fakeController, context);

			return fakeController.Status;
		}

		/// <summary>
		/// Removes from the system-named list every item whose index is also a key in the other
		/// side's dictionary, so those items are not test-compared here.
		/// </summary>
		private static void ClearSystemNamedWithPairNoSystemNamed(IList<ITreeItem<string>> systemNamedColl,
			IDictionary<string, ITreeItem<string>> allColl)
		{
			for (var i = 0; i < systemNamedColl.Count; i++)
			{
				//если нашли объект с таким же именем, то не будем его сравнивать
				if (allColl.ContainsKey(systemNamedColl[i].Index))
				{
					// RemoveAt shifts later items down, so i is stepped back to check the item
					// that moved into slot i; for [a, b] with a removed, i goes to -1 then 0, and
					// b is checked.
					systemNamedColl.RemoveAt(i);
					i--;
				}
			}
		}

		#endregion GetTestCompare

		protected override IEnumerable<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>
			CustomCreatePairs(
				PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
					controller, IDictionary<string, ITreeItem<string>> sourceChilds,
				IDictionary<string, ITreeItem<string>> targetChilds,
				CompareContext context)
		{
			return CreateSystemNamedComparePairs(controller, sourceChilds, targetChilds, context);
		}

		protected IEnumerable<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>
			CreateSystemNamedComparePairs(
				PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>
					controller, IDictionary<string, ITreeItem<string>> sourceChilds,
				IDictionary<string, ITreeItem<string>> targetChilds,
				CompareContext context)
		{
			// Proceeds when the option is on or the parent is a function; otherwise nothing is
			// paired here.
			if (!context.Options.Get<bool>(Interfaces.Options.Model.Compare.IgnoreSystemConstraintNames) &&
			    controller.Type.Index != ObjType.Infos.Function)
			{
				return NullEnumerable<
					PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
						PropertyHolderContext, CompareContext>>.Instance;
			}

			var sourceSystemNamed = GetSystemNamedObjects(sourceChilds, context.Source);
			var targetSystemNamed = GetSystemNamedObjects(targetChilds, context.Target);

			// Neither side has system-named children, so no test compares are needed.
			if (sourceSystemNamed.Count == 0 && targetSystemNamed.Count == 0)
			{
				return
					NullEnumerable<
						PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
							PropertyHolderContext, CompareContext>>.Instance;
			}

			// Must run before the matching loop, so only items with no same-index counterpart on
			// the other side are test-compared.
			ClearSystemNamedWithPairNoSystemNamed(sourceSystemNamed, targetChilds);
			ClearSystemNamedWithPairNoSystemNamed(targetSystemNamed, sourceChilds);

			var fakeParent = new ItemOutOfTree<string, CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>, SinglePairTreeContent>(
				controller.Level, controller.ChildrenComparer);

			var result =
				new List<PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
					PropertyHolderContext, CompareContext>>();

			// Each source takes the first target that compares Equal, so list order decides the
			// winner when several targets match.
			for (var sourceIndex = 0; sourceIndex < sourceSystemNamed.Count; sourceIndex++)
			{
				var sourceItem = sourceSystemNamed[sourceIndex];

				for (var targetIndex = 0; targetIndex < targetSystemNamed.Count; targetIndex++)
				{
					var targetItem = targetSystemNamed[targetIndex];
					var status = GetTestCompare(context, controller.ChildrenComparer, fakeParent, sourceItem, targetItem);

					//если нашлось соответствие то добавляем к контроллеру найденную пару и удаляем их из коллекций
					if (status == CompareStatuses.Equal)
					{
						// The real pair is also created with Name ignored, so differing generated
						// names do not count as a difference.
						result.Add(controller.AddChild(sourceItem, targetItem, IgnoredLists.NameIgnoreList));

						// Removing the items from the dictionaries as well keeps them out of any
						// later use of sourceChilds and targetChilds by the caller.
						sourceSystemNamed.Remove(sourceItem);
						targetSystemNamed.Remove(targetItem);
						sourceChilds.Remove(sourceItem.Index);
						targetChilds.Remove(targetItem.Index);

						// The source list shrank at sourceIndex, so stepping back makes the next
						// outer pass read the item that moved into this slot.
						sourceIndex--;

						// Stops searching once this source is paired, so a source is matched to at
						// most one target.
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// When the caller gives no property filter, the child falls back to the context's
		/// FilterIsSystemNamedList.
		/// </summary>
		protected override PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
		    PropertyHolderContext, CompareContext> CreatePairChild(
			PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
				PropertyHolderContext, CompareContext> controller,
			ITreeItem<string> source, ITreeItem<string> target, CompareContext context,
			FilterList<TypeInfo, PropertyInfo> filterProperties)
		{
			return base.CreatePairChild(controller, source, target, context,
				filterProperties ?? context.FilterIsSystemNamedList);
		}

		/// <summary>
		/// Returns the dictionary entries whose IsSystemNamed property is true, in enumeration
		/// order; an empty dictionary gives an empty list.
		/// </summary>
		protected IList<ITreeItem<string>> GetSystemNamedObjects(IDictionary<string, ITreeItem<string>> collection,
			SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>,
				PropertyHolderContext> model)
		{
			var res = new List<ITreeItem<string>>();

			foreach (var entry in collection)
			{
				ITreeItem<string> obj = entry.Value;

				if (IsSystemNamed(obj, model))
				{
					res.Add(obj);
				}
			}

			return res;
		}

		/// <summary>
		/// Reads the object's IsSystemNamed flag from the model; subclasses can override this to
		/// decide differently.
		/// </summary>
		protected virtual bool IsSystemNamed(ITreeItem<string> obj, IModel model)
		{
			return model.GetObject(obj).Properties.GetProperty<bool>(ObjProperty.Infos.IsSystemNamed).Value;
		}
	}
}
