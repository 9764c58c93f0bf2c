// Stands in for the product's Quest.Schema.Common tree assembly: tree items, detached items and node name generators.
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.Common.Tree.Base
{
	/// <summary>What a tree item carries; every kind of tree knows its item's full type index.</summary>
	public class TreeContent
	{
		public TreeContent(int typeIndex)
		{
			TypeIndex = typeIndex;
		}

		public int TypeIndex { get; private set; }
	}

	/// <summary>
	/// A tree node: its key, its type, its content and the comparer its children are keyed by.
	/// </summary>
	public class Item<TIndex, TType, TContent> : ITreeItem<TIndex>
		where TType : MainType
		where TContent : TreeContent
	{
		#region Fields

		private readonly ItemChildren<TIndex> m_children = new ItemChildren<TIndex>();

		#endregion

		protected Item(byte level, CollectionComparer<TIndex> comparer)
		{
			Level = level;
			Comparer = comparer;
		}

		public static Item<TIndex, TType, TContent> Create(TIndex index, TType type, Item<TIndex, TType, TContent> parent, TContent content, CollectionComparer<TIndex> comparer)
		{
			return new Item<TIndex, TType, TContent>(ReferenceEquals(parent, null) ? (byte)1 : (byte)(parent.Level + 1), comparer)
			{
				Index = index,
				Type = type,
				Parent = parent,
				Content = content
			};
		}

		#region Properties

		public TIndex Index { get; private set; }
		public TType Type { get; private set; }
		public Item<TIndex, TType, TContent> Parent { get; private set; }
		public TContent Content { get; private set; }
		public CollectionComparer<TIndex> Comparer { get; private set; }
		public byte Level { get; private set; }
		public GroupInfo Group { get; set; }

		public ItemChildren<TIndex> Children
		{
			get { return m_children; }
		}

		public int TypeIndex
		{
			get { return Content.TypeIndex; }
		}

		public TypeInfo TypeInfo
		{
			get { return Type.TypeInfo; }
		}

		public ITreeItem<TIndex> ParentItem
		{
			get { return Parent; }
		}

		#endregion
	}

	/// <summary>
	/// A parent that belongs to no tree: items made under it get the level they would have in
	/// the real tree, and nothing is added to a model.
	/// </summary>
	public sealed class ItemOutOfTree<TIndex, TType, TContent> : Item<TIndex, TType, TContent>
		where TType : MainType
		where TContent : TreeContent
	{
		public ItemOutOfTree(byte level, CollectionComparer<TIndex> comparer)
			: base(level, comparer)
		{
		}
	}
}

namespace Quest.Schema.Common.Tree.Viewer
{
	using Quest.Schema.Common.Tree.Base;

	/// <summary>Gives a tree node the name to show.</summary>
	public abstract class NodeNameGenerator<TIndex, TType, TContent>
		where TType : MainType
		where TContent : TreeContent
	{
		public abstract string GenerateName(Item<TIndex, TType, TContent> item);
	}
}
