// Stands in for the product's Quest.Schema.Common.PairModel single pair model: the loaded pair tree, its objects and its storage mapping.
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Model.Pair.Single.Mapping;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.Model.Tree;
using Quest.Schema.Common.Model.Types;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.Common.PairModel.Single.Tree;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.Common.Tree.Viewer;

namespace Quest.Schema.Common.PairModel.Single.Tree
{
	public sealed class SinglePairTreeContent : TreeContent
	{
		public SinglePairTreeContent(int typeIndex)
			: base(typeIndex)
		{
		}

		/// <summary>The pair the node stands for.</summary>
		public Quest.Schema.Common.PairModel.Declarations.Types.Common.PairController Controller { get; internal set; }
	}
}

namespace Quest.Schema.Common.PairModel.Single
{
	/// <summary>The pair tree of one source and target model.</summary>
	public class SinglePairModel<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		private IMessageContainer<SearchLevels<string>> m_messages;

		public SinglePairModel(TCompareContext context, PairModelContext<TDivisor, TContext, TCompareContext> modelContext)
		{
			Context = context;
			ModelContext = modelContext;
			Set = modelContext.GetTypeSet(context.Divisor);
			SyncStatusSet = modelContext.GetSyncStatusSet(context.Source.Divisor, context.Target.Divisor);
		}

		#region Properties

		public TCompareContext Context { get; private set; }
		public PairModelContext<TDivisor, TContext, TCompareContext> ModelContext { get; private set; }
		public CompareTypeSet<TCompareContext, PairController<TDivisor, TContext, TCompareContext>> Set { get; private set; }
		public ITypeSet<MainType> SyncStatusSet { get; private set; }
		public PairController<TDivisor, TContext, TCompareContext> Root { get; private set; }

		#endregion

		#region Methods

		/// <summary>Pairs the two roots and compares everything below them.</summary>
		public void Fill(IMessageContainer<SearchLevels<string>> messages)
		{
			m_messages = messages;
			var source = Context.Source.Tree.Root;
			var comparer = Context.NameComparers.GetNameComparer(1);
			var item = Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent>.Create(
				source.Index, Set.GetObject(source.TypeIndex), null, new SinglePairTreeContent(source.TypeIndex), comparer);
			Root = new PairController<TDivisor, TContext, TCompareContext>(item, null, source, Context.Target.Tree.Root, comparer, this, null, null);
			Root.Type.FillChildrenAndCompare(messages, Root, Context);
		}

		public SinglePairModelObject<TDivisor, TContext, TCompareContext> GetObject(Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent> item)
		{
			return new SinglePairModelObject<TDivisor, TContext, TCompareContext>(this, (PairController<TDivisor, TContext, TCompareContext>)item.Content.Controller);
		}

		/// <summary>The pair of the two models' current items at the level (1 root, 2 server, 3 database).</summary>
		public SinglePairModelObject<TDivisor, TContext, TCompareContext> GetCurrentByLevel(byte level)
		{
			var controller = Root;
			for (byte l = 2; l <= level && controller != null; l++)
			{
				var current = Context.Source.Tree.GetCurrentByLevel(l);
				controller = controller.Children.FirstOrDefault(c => ReferenceEquals(c.Source, current));
			}
			return controller == null ? null : new SinglePairModelObject<TDivisor, TContext, TCompareContext>(this, controller);
		}

		/// <summary>
		/// Walks each mapping rule from the current item of its level along its path and collects
		/// the rows its properties give.
		/// </summary>
		public IList<MappingRow<string>> GetMappingRows()
		{
			var rows = new List<MappingRow<string>>();
			foreach (var rule in ModelContext.GetMappingRules())
			{
				var start = GetCurrentByLevel(rule.Level);
				if (start == null)
					continue;
				IEnumerable<PairController<TDivisor, TContext, TCompareContext>> nodes = new[] { start.Controller };
				foreach (var index in rule.Path)
				{
					var step = index;
					nodes = nodes.SelectMany(n => n.Children).Where(c => step.Contains(c.Source ?? c.Target)).ToList();
				}
				foreach (var node in nodes)
					foreach (var property in rule.Properties)
					{
						var row = property.GetMappingRow(this, new SinglePairModelObject<TDivisor, TContext, TCompareContext>(this, node));
						if (row != null)
							rows.Add(row);
					}
			}
			return rows;
		}

		/// <summary>Sets, or with a null entry removes, each property's mapping, then compares again.</summary>
		public void ApplyMapping(ObjectCompareMapping mapping)
		{
			foreach (var pair in mapping)
			{
				if (pair.Value == null)
					Context.Mapping.Remove(pair.Key);
				else
					Context.Mapping[pair.Key] = pair.Value;
			}
			Fill(m_messages);
		}

		public NodeNameGenerator<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent> GetNameGenerator(ISearchLevelsLocalizer localizer)
		{
			return ModelContext.GetNameGenerator(this, localizer);
		}

		#endregion
	}

	/// <summary>A pair's source and target objects, either of which may be missing.</summary>
	public sealed class SinglePairModelObject<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		private readonly SinglePairModel<TDivisor, TContext, TCompareContext> m_model;

		public SinglePairModelObject(SinglePairModel<TDivisor, TContext, TCompareContext> model, PairController<TDivisor, TContext, TCompareContext> controller)
		{
			m_model = model;
			Controller = controller;
		}

		public PairController<TDivisor, TContext, TCompareContext> Controller { get; private set; }

		public bool HasSource
		{
			get { return !ReferenceEquals(Controller.Source, null); }
		}

		public bool HasTarget
		{
			get { return !ReferenceEquals(Controller.Target, null); }
		}

		public ModelObject<TDivisor, TContext> Source
		{
			get { return m_model.Context.Source.GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)Controller.Source); }
		}

		public ModelObject<TDivisor, TContext> Target
		{
			get { return m_model.Context.Target.GetObject((Item<string, ModelItemType<TContext>, ModelTreeContent>)Controller.Target); }
		}

		public SearchLevels GetSearchLevels()
		{
			return SearchLevels.Create(Controller.Source ?? Controller.Target);
		}
	}

	/// <summary>Loads the pair model of a compare context.</summary>
	public abstract class SinglePairModelLoader<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		private readonly TCompareContext m_context;
		private readonly IMessageContainer<SearchLevels<string>> m_objMessages;

		protected SinglePairModelLoader(TCompareContext context, IMessageContainer<SearchLevels<string>> objMessages)
		{
			m_context = context;
			m_objMessages = objMessages;
		}

		public abstract PairModelContext<TDivisor, TContext, TCompareContext> ModelContext { get; }

		public SinglePairModel<TDivisor, TContext, TCompareContext> Load()
		{
			var model = new SinglePairModel<TDivisor, TContext, TCompareContext>(m_context, ModelContext);
			model.Fill(m_objMessages);
			return model;
		}
	}
}

namespace Quest.Schema.Common.PairModel.Single.Mapping
{
	/// <summary>Per property, source values mapped to target values; a null entry removes the property's mapping.</summary>
	public sealed class ObjectCompareMapping : Dictionary<PropertyInfo, List<KeyValuePair<IPropertyValue, IPropertyValue>>>
	{
	}

	/// <summary>Where in the pair tree a set of mapped properties is read: a path of items indexes from a level.</summary>
	public sealed class SinglePairModelMappingRule<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		public SinglePairModelMappingRule(string name, byte level, ItemsIndex[] path, SinglePairModelMappingProperty<TDivisor, TContext, TCompareContext>[] properties)
		{
			Name = name;
			Level = level;
			Path = path;
			Properties = properties;
		}

		public string Name { get; private set; }
		public byte Level { get; private set; }
		public ItemsIndex[] Path { get; private set; }
		public SinglePairModelMappingProperty<TDivisor, TContext, TCompareContext>[] Properties { get; private set; }
	}

	public abstract class SinglePairModelMappingProperty<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		protected SinglePairModelMappingProperty(MappingPropertyInfo info)
		{
			Info = info;
		}

		public MappingPropertyInfo Info { get; private set; }

		public abstract void GetValues(SinglePairModel<TDivisor, TContext, TCompareContext> model, out MappingValues source, out MappingValues target);
		public abstract MappingRow<string> GetMappingRow(SinglePairModel<TDivisor, TContext, TCompareContext> model, SinglePairModelObject<TDivisor, TContext, TCompareContext> obj);
	}

	public sealed class SinglePairModelMappingProperty<TValue, TDivisor, TContext, TCompareContext> : SinglePairModelMappingProperty<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		public delegate MappingRow<string> GetMappingRowMethodDelegate(SinglePairModelMappingProperty<TValue, TDivisor, TContext, TCompareContext> mappingProperty,
			SinglePairModelObject<TDivisor, TContext, TCompareContext> obj, IPropertyValue<TValue> sourceValue, IPropertyValue<TValue> targetValue, IPropertyValue<TValue> defaultValue);

		public delegate void GetValuesMethodDelegate(SinglePairModelMappingProperty<TDivisor, TContext, TCompareContext> property,
			SinglePairModel<TDivisor, TContext, TCompareContext> model, out MappingValues source, out MappingValues target);

		private readonly GetMappingRowMethodDelegate m_getMappingRowMethod;
		private readonly GetValuesMethodDelegate m_getValuesMethod;

		/// <summary>Without a row method the default one builds the rows.</summary>
		public SinglePairModelMappingProperty(MappingPropertyInfo<TValue> info, GetMappingRowMethodDelegate getMappingRowMethod, GetValuesMethodDelegate getValuesMethod)
			: base(info)
		{
			m_getMappingRowMethod = getMappingRowMethod ?? DefaultGetMappingRowMethod;
			m_getValuesMethod = getValuesMethod;
		}

		public override void GetValues(SinglePairModel<TDivisor, TContext, TCompareContext> model, out MappingValues source, out MappingValues target)
		{
			m_getValuesMethod(this, model, out source, out target);
		}

		/// <summary>A pair gets a row only when both sides hold a value; the default is the target's default value.</summary>
		public override MappingRow<string> GetMappingRow(SinglePairModel<TDivisor, TContext, TCompareContext> model, SinglePairModelObject<TDivisor, TContext, TCompareContext> obj)
		{
			if (!obj.HasSource || !obj.HasTarget
				|| !obj.Source.Properties.TryGet(Info.Property, out var source) || source.Value == null
				|| !obj.Target.Properties.TryGet(Info.Property, out var target) || target.Value == null)
				return null;
			GetValues(model, out var sourceValues, out var targetValues);
			return m_getMappingRowMethod(this, obj, (IPropertyValue<TValue>)source, (IPropertyValue<TValue>)target, targetValues.DefaultValue as IPropertyValue<TValue>);
		}

		public static MappingRow<string> DefaultGetMappingRowMethod(SinglePairModelMappingProperty<TValue, TDivisor, TContext, TCompareContext> mappingProperty,
			SinglePairModelObject<TDivisor, TContext, TCompareContext> obj, IPropertyValue<TValue> sourceValue, IPropertyValue<TValue> targetValue, IPropertyValue<TValue> defaultValue)
		{
			return new MappingRow<string>(obj.GetSearchLevels(), mappingProperty.Info, sourceValue, targetValue, defaultValue);
		}
	}
}
