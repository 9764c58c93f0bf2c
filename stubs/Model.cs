// Stands in for the product's Quest.Schema.Common.Model assembly: the schema model a caller builds and hands in.
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model.Tree;
using Quest.Schema.Common.Model.Types;
using Quest.Schema.Common.Tree.Base;

namespace Quest.Schema.Common.Model.Types
{
	public sealed class ModelItemType<TContext> : MainType
	{
		public ModelItemType(TypeInfo type)
		{
			TypeInfo = type;
		}
	}
}

namespace Quest.Schema.Common.Model.Tree
{
	/// <summary>A model object's values: its properties and the case rule of its names.</summary>
	public sealed class ModelTreeContent : TreeContent
	{
		public ModelTreeContent(int typeIndex, string name)
			: base(typeIndex)
		{
			Properties = new PropertyCollection(name);
		}

		public PropertyCollection Properties { get; private set; }
		public bool IsCaseSensitive { get; set; }
	}
}

namespace Quest.Schema.Common.Model
{
	/// <summary>
	/// The model's tree: root at level 1; the first server and database added are the current ones.
	/// </summary>
	public sealed class ModelTree<TContext>
	{
		private readonly List<Item<string, ModelItemType<TContext>, ModelTreeContent>> m_current = new List<Item<string, ModelItemType<TContext>, ModelTreeContent>>();

		internal ModelTree(Item<string, ModelItemType<TContext>, ModelTreeContent> root)
		{
			Root = root;
			m_current.Add(root);
		}

		public Item<string, ModelItemType<TContext>, ModelTreeContent> Root { get; private set; }

		public Item<string, ModelItemType<TContext>, ModelTreeContent> GetCurrentByLevel(byte level)
		{
			return level >= 1 && level <= m_current.Count ? m_current[level - 1] : null;
		}

		internal void Added(Item<string, ModelItemType<TContext>, ModelTreeContent> item)
		{
			if (item.Level == m_current.Count + 1 && item.Level <= 3 && ReferenceEquals(item.Parent, m_current[item.Level - 2]))
				m_current.Add(item);
		}
	}

	/// <summary>One schema: a divisor and a tree of objects with typed properties.</summary>
	public class SingleModel<TDivisor, TContext> : IModel where TDivisor : Divisor
	{
		public SingleModel(TDivisor divisor, TypeInfo rootType)
		{
			Divisor = divisor;
			Tree = new ModelTree<TContext>(Item<string, ModelItemType<TContext>, ModelTreeContent>.Create(rootType.Name, new ModelItemType<TContext>(rootType), null, new ModelTreeContent(rootType.Index, rootType.Name), null));
		}

		#region Properties

		public TDivisor Divisor { get; private set; }
		public ModelTree<TContext> Tree { get; private set; }

		public ModelObject<TDivisor, TContext> Root
		{
			get { return GetObject(Tree.Root); }
		}

		#endregion

		#region GetObject

		public ModelObject<TDivisor, TContext> GetObject(Item<string, ModelItemType<TContext>, ModelTreeContent> item)
		{
			return ReferenceEquals(item, null) ? null : new ModelObject<TDivisor, TContext>(this, item);
		}

		/// <summary>Follows the path from the root; null when a level is not found.</summary>
		public ModelObject<TDivisor, TContext> GetObject(SearchLevels<string> modelType)
		{
			ITreeItem<string> item = Tree.Root;
			foreach (var level in modelType.Levels)
			{
				item = item.Children.All.FirstOrDefault(c => c.Index == level.Index && c.TypeIndex == level.TypeIndex);
				if (item == null)
					return null;
			}
			return GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)item);
		}

		IModelObject IModel.GetObject(ITreeItem<string> item)
		{
			return GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)item);
		}

		IModelObject IModel.GetObject(SearchLevels<string> modelType)
		{
			return GetObject(modelType);
		}

		#endregion
	}

	public sealed class ModelObject<TDivisor, TContext> : IModelObject, IPropertyHolder where TDivisor : Divisor
	{
		private readonly SingleModel<TDivisor, TContext> m_model;

		public ModelObject(SingleModel<TDivisor, TContext> model, Item<string, ModelItemType<TContext>, ModelTreeContent> item)
		{
			m_model = model;
			TreeItem = item;
		}

		#region Properties

		public Item<string, ModelItemType<TContext>, ModelTreeContent> TreeItem { get; private set; }

		public ITreeItem<string> Item
		{
			get { return TreeItem; }
		}

		public string Name
		{
			get { return TreeItem.Index; }
		}

		public int TypeIndex
		{
			get { return TreeItem.TypeIndex; }
		}

		public PropertyCollection Properties
		{
			get { return TreeItem.Content.Properties; }
		}

		/// <summary>Whether names below this server or database are case-sensitive.</summary>
		public bool IsCaseSensitive
		{
			get { return TreeItem.Content.IsCaseSensitive; }
			set { TreeItem.Content.IsCaseSensitive = value; }
		}

		public ModelObject<TDivisor, TContext> Parent
		{
			get { return m_model.GetObject(TreeItem.Parent); }
		}

		#endregion

		#region Methods

		public SearchLevels GetSearchLevels()
		{
			return SearchLevels.Create(TreeItem);
		}

		/// <summary>Children whose type index contains the filter mask.</summary>
		public IEnumerable<IModelObject> GetChildren(int filter)
		{
			return TreeItem.Children.All
				.Where(c => BitWorker.ContainsBitMask(c.TypeIndex, filter))
				.Select(c => m_model.GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)c));
		}

		/// <summary>Adds a child object in a tree group; the sub-type goes in the low 16 bits of its type index.</summary>
		public ModelObject<TDivisor, TContext> Add(GroupInfo group, TypeInfo type, string name, int subType = 0)
		{
			var item = Item<string, ModelItemType<TContext>, ModelTreeContent>.Create(name, new ModelItemType<TContext>(type), TreeItem, new ModelTreeContent(type.Index | subType, name), null);
			item.Group = group;
			TreeItem.Children.Add(item);
			m_model.Tree.Added(item);
			return m_model.GetObject(item);
		}

		#endregion
	}
}
