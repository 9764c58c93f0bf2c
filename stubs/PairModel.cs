// Stands in for the product's Quest.Schema.Common.PairModel engine: compare contexts, pair controllers, pair constructors and the shared property strategies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.Common.PairModel.Single.Tree;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.Common.Tree.Viewer;
using Quest.Shared.Collections;
using Quest.Shared.Filtering;

namespace Quest.Schema.Common.PairModel
{
	public abstract class CompareHelper
	{
		/// <summary>Pairs the servers under the root: every server name is the current one.</summary>
		public static readonly CollectionComparer<string> TreeCollectionComparer = new CollectionComparer<string>(StringComparer.OrdinalIgnoreCase, true, null);

		/// <summary>
		/// Compares the names of children of the current items at the level: case-insensitive only
		/// when every model's item is, and the models' current items of the next level are equal.
		/// </summary>
		public static CollectionComparer<string> GetComparer<TDivisor, TContext>(byte level, params SingleModel<TDivisor, TContext>[] models) where TDivisor : Divisor
		{
			var ignoreCase = models.All(m => !m.Tree.GetCurrentByLevel(level).Content.IsCaseSensitive);
			var current = models.Select(m => m.Tree.GetCurrentByLevel((byte)(level + 1))).Where(i => i != null).Select(i => i.Index).ToArray();
			return new CollectionComparer<string>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal, ignoreCase, current);
		}
	}
}

namespace Quest.Schema.Common.PairModel.Common
{
	/// <summary>The name comparer of each level; deeper levels use the deepest one given.</summary>
	public sealed class NameComparers
	{
		private readonly SortedList<byte, CollectionComparer<string>> m_comparers;

		public NameComparers(SortedList<byte, CollectionComparer<string>> comparers)
		{
			m_comparers = comparers;
		}

		/// <summary>Compares the names of the children of an item at the level.</summary>
		public CollectionComparer<string> GetNameComparer(byte level)
		{
			return m_comparers[Math.Max(m_comparers.Keys[0], Math.Min(level, m_comparers.Keys[m_comparers.Count - 1]))];
		}

		public bool GetNameComparerIgnoreCase(byte level)
		{
			return GetNameComparer(level).IgnoreCase;
		}
	}

	/// <summary>Maps names of the source's objects of a type to the target's.</summary>
	public sealed class NameMapper
	{
		private readonly List<Tuple<TypeInfo, string, string>> m_names = new List<Tuple<TypeInfo, string, string>>();

		public void Add(TypeInfo type, string source, string target)
		{
			m_names.Add(Tuple.Create(type, source, target));
		}

		public string Map(int typeIndex, string source)
		{
			var name = m_names.FirstOrDefault(n => n.Item1.Index == (typeIndex & ~0xFFFF) && string.Equals(n.Item2, source, StringComparison.OrdinalIgnoreCase));
			return name == null ? source : name.Item3;
		}
	}

	/// <summary>Reads one side's search level values for compare.</summary>
	public sealed class SearchLevelsConverter
	{
		public PropertyValue<SearchLevels<string>> Convert(PropertyValue<SearchLevels> value)
		{
			return new PropertyValue<SearchLevels<string>>(value.Value);
		}
	}

	/// <summary>Everything one compare of a source and a target model reads.</summary>
	public abstract class CompareContext<TDivisor, TContext> : ICompareContext where TDivisor : Divisor
	{
		private readonly IDictionary<PropertyInfo, List<KeyValuePair<IPropertyValue, IPropertyValue>>> m_mapping = new Dictionary<PropertyInfo, List<KeyValuePair<IPropertyValue, IPropertyValue>>>();

		protected CompareContext(TDivisor divisor, SingleModel<TDivisor, TContext> source, SingleModel<TDivisor, TContext> target, OptionsStorage options,
			IObjectNames names, NameComparers nameComparers, FilterList<TypeInfo, PropertyInfo> ignoreProperties, FilterList<TypeInfo, PairCollectionInfo> ignoreChildren,
			NameMapper nameMapper, PropertyContextStates excludePropertyContextStates)
		{
			Divisor = divisor;
			Source = source;
			Target = target;
			Options = options;
			Names = names;
			NameComparers = nameComparers;
			IgnoreProperties = ignoreProperties;
			IgnoreChildren = ignoreChildren;
			NameMapper = nameMapper;
			ExcludePropertyContextStates = excludePropertyContextStates;
			SourceConverter = new SearchLevelsConverter();
			TargetConverter = new SearchLevelsConverter();
		}

		#region Properties

		public TDivisor Divisor { get; private set; }
		public SingleModel<TDivisor, TContext> Source { get; private set; }
		public SingleModel<TDivisor, TContext> Target { get; private set; }
		public OptionsStorage Options { get; private set; }
		public IObjectNames Names { get; private set; }
		public NameComparers NameComparers { get; private set; }
		public FilterList<TypeInfo, PropertyInfo> IgnoreProperties { get; private set; }
		public FilterList<TypeInfo, PairCollectionInfo> IgnoreChildren { get; private set; }
		public NameMapper NameMapper { get; private set; }
		public PropertyContextStates ExcludePropertyContextStates { get; private set; }
		public SearchLevelsConverter SourceConverter { get; private set; }
		public SearchLevelsConverter TargetConverter { get; private set; }

		public IDictionary<PropertyInfo, List<KeyValuePair<IPropertyValue, IPropertyValue>>> Mapping
		{
			get { return m_mapping; }
		}

		#endregion

		/// <summary>
		/// Same path: levels of the same main types, names equal by the comparer of their parent's
		/// level after the source name is mapped to the target's.
		/// </summary>
		public bool EqualsLevels(SearchLevels<string> source, SearchLevels<string> target)
		{
			if (ReferenceEquals(source, null) || ReferenceEquals(target, null))
				return ReferenceEquals(source, target);
			if (source.Levels.Count != target.Levels.Count)
				return false;
			for (var i = 0; i < source.Levels.Count; i++)
			{
				var s = source.Levels[i];
				var t = target.Levels[i];
				if ((s.TypeIndex & ~0xFFFF) != (t.TypeIndex & ~0xFFFF)
					|| !NameComparers.GetNameComparer((byte)(s.Level - 1)).Equals(NameMapper.Map(s.TypeIndex, s.Index), t.Index))
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// One pair of a source and a target object (either may be missing) in the pair tree.
	/// </summary>
	public class PairController<TDivisor, TContext, TCompareContext> : PairController
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		#region Fields

		private readonly List<PairController<TDivisor, TContext, TCompareContext>> m_children = new List<PairController<TDivisor, TContext, TCompareContext>>();

		#endregion

		public PairController(Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent> item,
			PairController<TDivisor, TContext, TCompareContext> parent, ITreeItem<string> source, ITreeItem<string> target,
			CollectionComparer<string> childrenComparer, SinglePairModel<TDivisor, TContext, TCompareContext> model,
			FilterList<TypeInfo, PropertyInfo> ignoreProperties, FilterList<TypeInfo, PairCollectionInfo> ignoreChildren)
			: base(source, target)
		{
			Item = item;
			Parent = parent;
			ChildrenComparer = childrenComparer;
			Model = model;
			IgnoreProperties = ignoreProperties;
			IgnoreChildren = ignoreChildren;
			item.Content.Controller = this;
		}

		#region Properties

		public Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent> Item { get; private set; }
		public PairController<TDivisor, TContext, TCompareContext> Parent { get; private set; }
		public CollectionComparer<string> ChildrenComparer { get; private set; }
		public SinglePairModel<TDivisor, TContext, TCompareContext> Model { get; private set; }
		public FilterList<TypeInfo, PropertyInfo> IgnoreProperties { get; private set; }
		public FilterList<TypeInfo, PairCollectionInfo> IgnoreChildren { get; private set; }

		public CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>> Type
		{
			get { return Item.Type; }
		}

		public override byte Level
		{
			get { return Item.Level; }
		}

		public IList<PairController<TDivisor, TContext, TCompareContext>> Children
		{
			get { return m_children; }
		}

		public override IEnumerable<PairController> Pairs
		{
			get { return m_children; }
		}

		#endregion

		#region Methods

		public PairController<TDivisor, TContext, TCompareContext> AddChild(ITreeItem<string> source, ITreeItem<string> target, FilterList<TypeInfo, PropertyInfo> ignoreProperties)
		{
			return AddChild(source, target, ignoreProperties, Model.Context.NameComparers.GetNameComparer((byte)(Level + 1)));
		}

		/// <summary>Adds the pair of a child; its own children are keyed by the given comparer.</summary>
		public PairController<TDivisor, TContext, TCompareContext> AddChild(ITreeItem<string> source, ITreeItem<string> target, FilterList<TypeInfo, PropertyInfo> ignoreProperties, CollectionComparer<string> childrenComparer)
		{
			var side = source ?? target;
			var item = Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent>.Create(
				side.Index, Model.Set.GetObject(side.TypeIndex), Item, new SinglePairTreeContent(side.TypeIndex), childrenComparer);
			var child = new PairController<TDivisor, TContext, TCompareContext>(item, this, source, target, childrenComparer, Model, ignoreProperties, null);
			m_children.Add(child);
			return child;
		}

		private bool IsIgnored(PropertyInfo property, TCompareContext context)
		{
			return (IgnoreProperties != null && IgnoreProperties.IsExcluded(Type.TypeInfo, property)) || context.IgnoreProperties.IsExcluded(Type.TypeInfo, property);
		}

		private bool IsIgnored(PairCollectionInfo collection, TCompareContext context)
		{
			return (IgnoreChildren != null && IgnoreChildren.IsExcluded(Type.TypeInfo, collection)) || context.IgnoreChildren.IsExcluded(Type.TypeInfo, collection);
		}

		/// <summary>
		/// Compares the pair's own properties (unless told not to), pairs and compares each child
		/// collection, then sets the status: Equal only when every compared property is Same and
		/// every child pair Equal. A child whose compare fails is recorded in the messages.
		/// </summary>
		public override void FillChildrenAndCompare(IMessageContainer<SearchLevels<string>> messages, ICompareContext context, bool compareProperties)
		{
			var compareContext = (TCompareContext)context;
			var both = !ReferenceEquals(Source, null) && !ReferenceEquals(Target, null);
			var equal = true;
			m_children.Clear();
			PropertyStatuses.Clear();
			if (both)
			{
				if (compareProperties)
				{
					var source = ((IModel)compareContext.Source).GetObject(Source).Properties;
					var target = ((IModel)compareContext.Target).GetObject(Target).Properties;
					foreach (var property in Type.Properties.Where(p => !IsIgnored(p, compareContext)))
					{
						var status = Type.CompareProperty(property, source, target, this, compareContext);
						PropertyStatuses[property] = status;
						equal &= status == CompareStatuses.Same;
					}
				}
				Status = equal ? CompareStatuses.Equal : CompareStatuses.Conflict;
			}
			foreach (var entry in Type.PairConstructors)
			{
				if (IsIgnored(entry.Info, compareContext) || (entry.Check != null && !entry.Check(this, compareContext)))
					continue;
				foreach (var child in ((PairConstructor<TDivisor, TContext, TCompareContext>)entry.Constructor).ConstructPairs(this, compareContext))
				{
					if (ReferenceEquals(child, null))
						continue;
					try
					{
						child.Type.FillChildrenAndCompare(messages, child, compareContext);
					}
					catch (Exception e) when (messages != null)
					{
						messages.Add(SearchLevels.Create(child.Source ?? child.Target), e.Message);
						child.Status = CompareStatuses.Conflict;
					}
					equal &= child.Status == CompareStatuses.Equal;
				}
			}
			if (both)
				Status = equal ? CompareStatuses.Equal : CompareStatuses.Conflict;
		}

		#endregion
	}

	/// <summary>A pair whose tree item is of a given item type, such as a detached test pair.</summary>
	public class PairController<TDivisor, TItem, TContext, TCompareContext> : PairController<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TItem : Item<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent>
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		public PairController(TItem item, PairController<TDivisor, TContext, TCompareContext> parent, ITreeItem<string> source, ITreeItem<string> target,
			CollectionComparer<string> childrenComparer, SinglePairModel<TDivisor, TContext, TCompareContext> model,
			FilterList<TypeInfo, PropertyInfo> ignoreProperties, FilterList<TypeInfo, PairCollectionInfo> ignoreChildren)
			: base(item, parent, source, target, childrenComparer, model, ignoreProperties, ignoreChildren)
		{
		}
	}

	/// <summary>Per dialect hooks of the single pair model.</summary>
	public abstract class PairModelContext<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		public abstract ObjectCompareMapping ClearMapping { get; }
		public abstract ITypeSet<MainType> GetSyncStatusSet(TDivisor sourceDivisor, TDivisor targetDivisor);
		public abstract CompareTypeSet<TCompareContext, PairController<TDivisor, TContext, TCompareContext>> GetTypeSet(TDivisor divisor);
		public abstract SinglePairModelMappingRule<TDivisor, TContext, TCompareContext>[] GetMappingRules();
		public abstract NodeNameGenerator<string, CompareMainType<TCompareContext, PairController<TDivisor, TContext, TCompareContext>>, SinglePairTreeContent> GetNameGenerator(
			SinglePairModel<TDivisor, TContext, TCompareContext> model, ISearchLevelsLocalizer localizer);
	}

	/// <summary>
	/// Leaves out the properties that one side's server has and the other's has not.
	/// </summary>
	public sealed class ConflictPropertiesIgnoreFilterGenerator<TDivisor, TCompareContext, TController>
		where TDivisor : Divisor
		where TCompareContext : ICompareContext
		where TController : PairController
	{
		private readonly CompareTypeSetGenerator<TDivisor, TCompareContext, TController> m_generator;

		public ConflictPropertiesIgnoreFilterGenerator(CompareTypeSetGenerator<TDivisor, TCompareContext, TController> generator)
		{
			m_generator = generator;
		}

		public void FillFilter(FilterList<TypeInfo, PropertyInfo> filter, TDivisor sourceDivisor, TDivisor targetDivisor)
		{
			var source = m_generator.GetSet(sourceDivisor);
			var target = m_generator.GetSet(targetDivisor);
			foreach (var type in source.Types)
			{
				var other = target.GetObject(type.Index);
				foreach (var property in type.Properties.Except(other.Properties).Concat(other.Properties.Except(type.Properties)))
					filter.Add(type.TypeInfo, property);
			}
		}
	}
}

namespace Quest.Schema.Common.PairModel.Declarations.Types.Common
{
	/// <summary>What property strategies read of a pair.</summary>
	public abstract class PairController
	{
		private readonly Dictionary<PropertyInfo, CompareStatuses> m_propertyStatuses = new Dictionary<PropertyInfo, CompareStatuses>();

		protected PairController(ITreeItem<string> source, ITreeItem<string> target)
		{
			Source = source;
			Target = target;
			Status = ReferenceEquals(source, null) ? CompareStatuses.TargetOnly : ReferenceEquals(target, null) ? CompareStatuses.SourceOnly : CompareStatuses.Equal;
		}

		public ITreeItem<string> Source { get; private set; }
		public ITreeItem<string> Target { get; private set; }
		public CompareStatuses Status { get; protected set; }
		public abstract byte Level { get; }
		public abstract IEnumerable<PairController> Pairs { get; }

		/// <summary>The result of each property compared.</summary>
		public IDictionary<PropertyInfo, CompareStatuses> PropertyStatuses
		{
			get { return m_propertyStatuses; }
		}

		/// <summary>The source type index OR the target type index.</summary>
		public int CombinedTypeIndex
		{
			get { return (ReferenceEquals(Source, null) ? 0 : Source.TypeIndex) | (ReferenceEquals(Target, null) ? 0 : Target.TypeIndex); }
		}

		public abstract void FillChildrenAndCompare(IMessageContainer<SearchLevels<string>> messages, ICompareContext context, bool compareProperties);
	}

	public static class CombinePairsMethods
	{
		/// <summary>
		/// For container levels: their own properties are not compared, the pair rolls up the
		/// statuses of its children.
		/// </summary>
		public static void FillChildrenAndCompareAggregate<TCompareContext, TController>(IMessageContainer<SearchLevels<string>> messages, TController controller, TCompareContext context)
			where TCompareContext : ICompareContext
			where TController : PairController
		{
			controller.FillChildrenAndCompare(messages, context, false);
		}
	}

	/// <summary>A child collection: the items of one tree group (and type indexes) under a node.</summary>
	public sealed class PairCollectionInfo
	{
		public PairCollectionInfo(short index, string name, PairCollectionInfoDictionary dictionary, ItemsIndex itemsIndex)
		{
			Index = index;
			Name = name;
			ItemsIndex = itemsIndex;
			dictionary.Add(this);
		}

		public short Index { get; private set; }
		public string Name { get; private set; }
		public ItemsIndex ItemsIndex { get; private set; }
	}

	public sealed class PairCollectionInfoDictionary
	{
		private readonly List<PairCollectionInfo> m_values = new List<PairCollectionInfo>();

		public PairCollectionInfoDictionary(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public IEnumerable<PairCollectionInfo> Values
		{
			get { return m_values; }
		}

		internal void Add(PairCollectionInfo info)
		{
			m_values.Add(info);
		}
	}
}

namespace Quest.Schema.Common.PairModel.Declarations.Types.Delegates
{
	using Quest.Schema.Common.PairModel.Declarations.Types.Common;

	public delegate void FillChildrenAndCompareMethod<TCompareContext, TController>(IMessageContainer<SearchLevels<string>> messages, TController controller, TCompareContext context);
}

namespace Quest.Schema.Common.PairModel.Declarations.Properties
{
	using Quest.Schema.Common.PairModel.Declarations.Types.Common;

	public delegate CompareStatuses CompareDelegate<T, TCompareContext>(PropertyValue<T> source, PropertyValue<T> target, PairController controller, TCompareContext context);
}

namespace Quest.Schema.Common.PairModel.Declarations.PairConstructors
{
	/// <summary>
	/// Pairs the children of one collection: first the pairs of CustomCreatePairs, which takes
	/// its items out, then the rest by key with the controller's children comparer.
	/// </summary>
	public class PairConstructor<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		public PairCollectionInfo CollectionInfo { get; internal set; }

		public IList<PairController<TDivisor, TContext, TCompareContext>> ConstructPairs(PairController<TDivisor, TContext, TCompareContext> controller, TCompareContext context)
		{
			return ProtectedConstructPairs(controller, context);
		}

		protected virtual IList<PairController<TDivisor, TContext, TCompareContext>> ProtectedConstructPairs(PairController<TDivisor, TContext, TCompareContext> controller, TCompareContext context)
		{
			var sourceChilds = GetChildrenForCompare(context.Source, controller.Source, CollectionInfo, controller.ChildrenComparer);
			var targetChilds = GetChildrenForCompare(context.Target, controller.Target, CollectionInfo, controller.ChildrenComparer);
			if (sourceChilds.Count == 0 && targetChilds.Count == 0)
				return NullList<PairController<TDivisor, TContext, TCompareContext>>.Instance;
			var result = new List<PairController<TDivisor, TContext, TCompareContext>>(CustomCreatePairs(controller, sourceChilds, targetChilds, context));
			var targets = new Dictionary<string, ITreeItem<string>>(controller.ChildrenComparer);
			foreach (var target in targetChilds)
				targets.TryAdd(target.Key, target.Value);
			foreach (var source in sourceChilds)
			{
				targets.Remove(source.Key, out var target);
				result.Add(CreatePairChild(controller, source.Value, target, context, null));
			}
			foreach (var target in targets.Values)
				result.Add(CreatePairChild(controller, null, target, context, null));
			return result;
		}

		protected virtual IDictionary<string, ITreeItem<string>> GetChildrenForCompare(SingleModel<TDivisor, TContext> model, ITreeItem<string> parent, PairCollectionInfo collInfo, IEqualityComparer<string> comparer)
		{
			if (ReferenceEquals(parent, null))
				return NullDictionary<string, ITreeItem<string>>.Instance;
			var result = new Dictionary<string, ITreeItem<string>>(comparer);
			foreach (var child in parent.Children.GetItems(collInfo.ItemsIndex))
				result.TryAdd(child.Index, child);
			return result;
		}

		protected virtual IEnumerable<PairController<TDivisor, TContext, TCompareContext>> CustomCreatePairs(PairController<TDivisor, TContext, TCompareContext> controller,
			IDictionary<string, ITreeItem<string>> sourceChilds, IDictionary<string, ITreeItem<string>> targetChilds, TCompareContext context)
		{
			return NullEnumerable<PairController<TDivisor, TContext, TCompareContext>>.Instance;
		}

		protected virtual PairController<TDivisor, TContext, TCompareContext> CreatePairChild(PairController<TDivisor, TContext, TCompareContext> controller,
			ITreeItem<string> source, ITreeItem<string> target, TCompareContext context, FilterList<TypeInfo, PropertyInfo> filterProperties)
		{
			return controller.AddChild(source, target, filterProperties);
		}
	}

	/// <summary>Registers pair constructors on the types that own their collections.</summary>
	public abstract class PairConstructorsDeclarations<TDivisor, TContext, TCompareContext>
		where TDivisor : Divisor
		where TCompareContext : CompareContext<TDivisor, TContext>
	{
		/// <summary>A check, when given, decides per pair whether the collection is paired.</summary>
		protected static void Register(CommonCompareMainType<TDivisor, TCompareContext, PairController<TDivisor, TContext, TCompareContext>> type, PairCollectionInfo info,
			PairConstructor<TDivisor, TContext, TCompareContext> constructor, Func<PairController<TDivisor, TContext, TCompareContext>, TCompareContext, bool> check)
		{
			constructor.CollectionInfo = info;
			type.AddPairConstructor(info, constructor, check);
		}
	}
}

namespace Quest.Schema.Common.PairModel.Declarations
{
	using Quest.Schema.Common.PairModel.Declarations.Types.Common;

	/// <summary>Property compare strategies shared by every dialect.</summary>
	public abstract class PropertyCompareStrategies<TCompareContext> where TCompareContext : ICompareContext
	{
		protected static CompareStatuses ToStatus(bool same)
		{
			return same ? CompareStatuses.Same : CompareStatuses.Different;
		}

		/// <summary>Names compare by the name comparer that keys the pair in its parent.</summary>
		public static CompareStatuses Name(PropertyValue<string> source, PropertyValue<string> target, PairController controller, TCompareContext context)
		{
			return ToStatus(context.NameComparers.GetNameComparer((byte)(controller.Level - 1)).Equals(source.Value, target.Value));
		}

		public static CompareStatuses ArrayOfByte(PropertyValue<byte[]> source, PropertyValue<byte[]> target, PairController controller, TCompareContext context)
		{
			return CompareListMethod<byte>(source.Value, target.Value, null, true);
		}

		#region Bodies

		/// <summary>Mode 1 compares the whole module; mode 2, a DML trigger, from its AS on.</summary>
		protected static CompareStatuses CompareBodyFullMethod(PairController controller, string source, string target, TCompareContext context, int mode, bool ignoreCase, bool ignoreCommentsAndWhitespaces)
		{
			return CompareBodies(source, target, ignoreCase, ignoreCommentsAndWhitespaces, mode == 2);
		}

		/// <summary>A part of a body (an expression); the case rule is that of the level's names.</summary>
		protected static CompareStatuses CompareBodyPartMethod(PairController controller, string source, string target, TCompareContext context, byte parentLevel, bool ignoreCommentsAndWhitespaces)
		{
			return CompareBodies(source, target, context.NameComparers.GetNameComparerIgnoreCase(parentLevel), ignoreCommentsAndWhitespaces, false);
		}

		private static CompareStatuses CompareBodies(string source, string target, bool ignoreCase, bool ignoreCommentsAndWhitespaces, bool fromAs)
		{
			source = Normalize(source, ignoreCommentsAndWhitespaces, fromAs);
			target = Normalize(target, ignoreCommentsAndWhitespaces, fromAs);
			return ToStatus(string.Equals(source, target, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
		}

		private static string Normalize(string body, bool ignoreCommentsAndWhitespaces, bool fromAs)
		{
			if (ignoreCommentsAndWhitespaces)
				body = Regex.Replace(Regex.Replace(body, @"--[^\r\n]*|/\*.*?\*/", " ", RegexOptions.Singleline), @"\s+", " ").Trim();
			var header = fromAs ? Regex.Match(body, @"\bAS\b", RegexOptions.IgnoreCase) : Match.Empty;
			return header.Success ? body.Substring(header.Index) : body;
		}

		#endregion

		#region Lists and levels

		/// <summary>Position by position, by eqFunc or the element's own equality (strings by the case rule).</summary>
		public static CompareStatuses CompareListMethod<T>(IList<T> source, IList<T> target, Func<T, T, bool> eqFunc, bool isCaseSensitive)
		{
			if (ReferenceEquals(source, null) || ReferenceEquals(target, null))
				return ToStatus(ReferenceEquals(source, target));
			if (eqFunc == null)
			{
				var comparer = typeof(T) == typeof(string)
					? (IEqualityComparer<T>)(isCaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase)
					: EqualityComparer<T>.Default;
				eqFunc = comparer.Equals;
			}
			return ToStatus(source.Count == target.Count && source.Zip(target, eqFunc).All(e => e));
		}

		public static CompareStatuses CompareObjectList<T>(IList<T> source, IList<T> target, TCompareContext context, bool isCaseSensitive)
		{
			return CompareListMethod(source, target, null, isCaseSensitive);
		}

		public static CompareStatuses CompareSearchLevelsList(IList<SearchLevels> source, IList<SearchLevels> target, PairController controller, TCompareContext context, bool isCaseSensitive)
		{
			return CompareListMethod(source, target, (x, y) => EqualsLevels(x, y, context), isCaseSensitive);
		}

		public static CompareStatuses CompareSearchLevels(SearchLevels<string> sourceLevels, SearchLevels<string> targetLevels, TCompareContext context)
		{
			return ToStatus(EqualsLevels(sourceLevels, targetLevels, context));
		}

		public static CompareStatuses CompareLevels(PropertyValue<SearchLevels<string>> source, PropertyValue<SearchLevels<string>> target, TCompareContext context)
		{
			return CompareSearchLevels(source.Value, target.Value, context);
		}

		/// <summary>Names by the level comparers, server and database names through the context's name mapper.</summary>
		public static bool EqualsLevels(SearchLevels<string> source, SearchLevels<string> target, TCompareContext context)
		{
			return context.EqualsLevels(source, target);
		}

		#endregion
	}
}
