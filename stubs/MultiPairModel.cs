// Stands in for the product's Quest.Schema.Common.PairModel multi pair model: one tree over several compared source and target pairs.
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Sources;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.Model.Tree;
using Quest.Schema.Common.Model.Types;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Multi.Tree;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.Common.Tree.Viewer;

namespace Quest.Schema.Common.PairModel.Multi.Tree
{
	/// <summary>A multi tree node: the pair of each compared pair at this path, or null.</summary>
	public sealed class MultiPairTreeContent : TreeContent
	{
		public MultiPairTreeContent(int typeIndex, PairController[] pairs)
			: base(typeIndex)
		{
			Pairs = pairs;
		}

		public PairController[] Pairs { get; private set; }

		/// <summary>Each compared pair's status here; null where that pair has no such object.</summary>
		public CompareStatuses?[] Statuses
		{
			get { return Pairs.Select(p => p == null ? (CompareStatuses?)null : p.Status).ToArray(); }
		}
	}
}

namespace Quest.Schema.Common.PairModel.Multi
{
	/// <summary>Per dialect hooks of the multi pair model.</summary>
	public abstract class MultiPairModelContext<TDivisor> where TDivisor : Divisor
	{
		public abstract ITypeSet<MainType> GetSyncStatusSet(TDivisor sourceDivisor, TDivisor targetDivisor);
		public abstract PairTreeTypeSet<PairTreeMainType> GetTypeSet(IEnumerable<Divisor> divisors);
		public abstract NodeNameGenerator<string, PairTreeMainType, MultiPairTreeContent> GetNameGenerator(MultiPairModel<TDivisor> model, ISearchLevelsLocalizer localizer);
		public abstract PropertyInfo<int> OrderIndexPropertyInfo { get; }
	}

	public sealed class MultiPairModelObject<TDivisor> where TDivisor : Divisor
	{
		public MultiPairModelObject(Item<string, PairTreeMainType, MultiPairTreeContent> item)
		{
			Item = item;
		}

		public Item<string, PairTreeMainType, MultiPairTreeContent> Item { get; private set; }

		public CompareStatuses?[] Statuses
		{
			get { return Item.Content.Statuses; }
		}

		/// <summary>The path of the object in the first pair that holds it.</summary>
		public SearchLevels GetSearchLevels()
		{
			var pair = Item.Content.Pairs.First(p => p != null);
			return SearchLevels.Create(pair.Source ?? pair.Target);
		}
	}

	/// <summary>One tree over several compared pairs: each object path found in any pair once.</summary>
	public sealed class MultiPairModel<TDivisor> where TDivisor : Divisor
	{
		private readonly MultiPairModelContext<TDivisor> m_context;

		public MultiPairModel(MultiPairModelContext<TDivisor> context, PairTreeTypeSet<PairTreeMainType> set, Item<string, PairTreeMainType, MultiPairTreeContent> root, ITypeSet<MainType>[] syncStatusSets)
		{
			m_context = context;
			Set = set;
			Root = root;
			SyncStatusSets = syncStatusSets;
		}

		public PairTreeTypeSet<PairTreeMainType> Set { get; private set; }
		public Item<string, PairTreeMainType, MultiPairTreeContent> Root { get; private set; }
		public ITypeSet<MainType>[] SyncStatusSets { get; private set; }

		public MultiPairModelObject<TDivisor> GetObject(Item<string, PairTreeMainType, MultiPairTreeContent> item)
		{
			return new MultiPairModelObject<TDivisor>(item);
		}

		public NodeNameGenerator<string, PairTreeMainType, MultiPairTreeContent> GetNameGenerator(ISearchLevelsLocalizer localizer)
		{
			return m_context.GetNameGenerator(this, localizer);
		}
	}

	/// <summary>Compares each source and target pair, then merges their pair trees.</summary>
	public abstract class MultiPairModelLoader<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		private readonly SourceInfoCollection m_sourceInfos;
		private readonly OptionsStorage m_options;

		protected MultiPairModelLoader(SourceInfoCollection sourceInfos, OptionsStorage options)
		{
			m_sourceInfos = sourceInfos;
			m_options = options;
		}

		public abstract PairModelContext<TDivisor, TContext, TCompareContext> ModelContext { get; }
		public abstract MultiPairModelContext<TDivisor> MultiModelContext { get; }
		public abstract TCompareContext GetCompareContext(SingleModel<TDivisor, TContext> source, SingleModel<TDivisor, TContext> target, OptionsStorage options);

		public MultiPairModel<TDivisor> Load(IMessageContainer<SearchLevels<string>> messages)
		{
			var pairs = m_sourceInfos.Select(info =>
			{
				var model = new SinglePairModel<TDivisor, TContext, TCompareContext>(
					GetCompareContext((SingleModel<TDivisor, TContext>)info.Source, (SingleModel<TDivisor, TContext>)info.Target, m_options), ModelContext);
				model.Fill(messages);
				return model;
			}).ToList();
			var set = MultiModelContext.GetTypeSet(pairs.SelectMany(p => new Divisor[] { p.Context.Source.Divisor, p.Context.Target.Divisor }));
			var first = pairs[0].Root.Source;
			var root = Item<string, PairTreeMainType, MultiPairTreeContent>.Create(first.Index, set.GetObject(first.TypeIndex), null,
				new MultiPairTreeContent(first.TypeIndex, pairs.Select(p => (PairController)p.Root).ToArray()), null);
			Merge(root, set, pairs);
			return new MultiPairModel<TDivisor>(MultiModelContext, set, root,
				pairs.Select(p => MultiModelContext.GetSyncStatusSet(p.Context.Source.Divisor, p.Context.Target.Divisor)).ToArray());
		}

		/// <summary>
		/// Children of the same type and key (servers and databases by type alone) become one node,
		/// ordered by their order index property.
		/// </summary>
		private void Merge(Item<string, PairTreeMainType, MultiPairTreeContent> node, PairTreeTypeSet<PairTreeMainType> set, IList<SinglePairModel<TDivisor, TContext, TCompareContext>> pairs)
		{
			var children = new List<Item<string, PairTreeMainType, MultiPairTreeContent>>();
			for (var p = 0; p < pairs.Count; p++)
			{
				var controller = (PairController<TDivisor, TContext, TCompareContext>)node.Content.Pairs[p];
				if (controller == null)
					continue;
				foreach (var child in controller.Children)
				{
					var side = child.Source ?? child.Target;
					var item = children.FirstOrDefault(c => (c.TypeIndex & ~0xFFFF) == (side.TypeIndex & ~0xFFFF) && (side.Level <= 3 || controller.ChildrenComparer.Equals(c.Index, side.Index)));
					if (item == null)
					{
						item = Item<string, PairTreeMainType, MultiPairTreeContent>.Create(side.Index, set.GetObject(side.TypeIndex), node,
							new MultiPairTreeContent(side.TypeIndex, new PairController[pairs.Count]), null);
						item.Group = side.Group;
						children.Add(item);
					}
					item.Content.Pairs[p] = child;
				}
			}
			foreach (var child in children.OrderBy(c => GetOrderIndex(c, pairs)).ToList())
			{
				node.Children.Add(child);
				Merge(child, set, pairs);
			}
		}

		private int GetOrderIndex(Item<string, PairTreeMainType, MultiPairTreeContent> item, IList<SinglePairModel<TDivisor, TContext, TCompareContext>> pairs)
		{
			var p = System.Array.FindIndex(item.Content.Pairs, c => c != null);
			var pair = item.Content.Pairs[p];
			var model = ReferenceEquals(pair.Source, null) ? pairs[p].Context.Target : pairs[p].Context.Source;
			var obj = model.GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)(pair.Source ?? pair.Target));
			return obj.Properties.TryGetNotNullProperty(MultiModelContext.OrderIndexPropertyInfo, out var value) ? value.Value : int.MaxValue;
		}
	}
}
