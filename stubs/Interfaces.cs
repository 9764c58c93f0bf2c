// Stands in for the product's Quest.Schema.Common.Interfaces assembly: divisors, trees, search levels, types, properties and services.
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Shared;

namespace Quest.Schema.Common.Interfaces
{
	#region Divisors

	/// <summary>
	/// Describes the servers a model or a type set is valid for.
	/// </summary>
	public abstract record Divisor;

	public sealed record TwoPartDivisor<TFirst, TSecond>(TFirst First, TSecond Second) : Divisor;

	/// <summary>Every value from Min to Max.</summary>
	public sealed record IntervalDivisor<T>(T Min, T Max) where T : IComparable<T>;

	/// <summary>Each of the listed values.</summary>
	public sealed record ArrayDivisor<T>(params T[] Values)
	{
		public bool Equals(ArrayDivisor<T> other)
		{
			return !ReferenceEquals(other, null) && Values.SequenceEqual(other.Values);
		}

		public override int GetHashCode()
		{
			return Values.Aggregate(17, (h, v) => h * 31 + v.GetHashCode());
		}
	}

	/// <summary>The conditions that type and property declarations may carry.</summary>
	public interface IDivisorConditions<TDivisor> where TDivisor : Divisor
	{
	}

	/// <summary>Holds for a divisor when it holds for every server the divisor describes.</summary>
	public sealed class DivisorCondition<TDivisor> where TDivisor : Divisor
	{
		private readonly Func<TDivisor, bool> m_test;

		public DivisorCondition(Func<TDivisor, bool> test)
		{
			m_test = test;
		}

		public bool IsTrue(TDivisor divisor)
		{
			return m_test(divisor);
		}
	}

	#endregion

	public static class BitWorker
	{
		public static bool ContainsBitMask(int maskParent, int maskChildAgainstParent)
		{
			return (maskParent & maskChildAgainstParent) == maskChildAgainstParent;
		}
	}

	/// <summary>
	/// Selects a node's children in one group whose type index contains one of the indexes, or
	/// all of the group when none is given.
	/// </summary>
	public sealed class ItemsIndex
	{
		public ItemsIndex(GroupInfo group, params int[] indexes)
		{
			Group = group;
			Indexes = indexes ?? new int[0];
		}

		public GroupInfo Group { get; private set; }
		public int[] Indexes { get; private set; }

		public bool Contains(ITreeItem<string> item)
		{
			return item.Group == Group && (Indexes.Length == 0 || Indexes.Any(i => BitWorker.ContainsBitMask(item.TypeIndex, i)));
		}
	}

	/// <summary>
	/// Compares names by a case rule; names that are current in a model (a current server or
	/// database) are all equal to each other. Without a current list every name is current.
	/// </summary>
	public class CollectionComparer<T> : IEqualityComparer<T>
	{
		private readonly IEqualityComparer<T> m_comparer;
		private readonly T[] m_current;

		public CollectionComparer(IEqualityComparer<T> comparer, bool ignoreCase, params T[] current)
		{
			m_comparer = comparer;
			m_current = current;
			IgnoreCase = ignoreCase;
		}

		public bool IgnoreCase { get; private set; }

		private bool IsCurrent(T value)
		{
			return m_current == null || m_current.Any(c => m_comparer.Equals(c, value));
		}

		public bool Equals(T x, T y)
		{
			return m_comparer.Equals(x, y) || (IsCurrent(x) && IsCurrent(y));
		}

		public int GetHashCode(T obj)
		{
			return IsCurrent(obj) ? 0 : m_comparer.GetHashCode(obj);
		}
	}

	public interface IObject
	{
		int TypeIndex { get; }
	}

	/// <summary>An object with properties and typed children.</summary>
	public interface IPropertyHolder
	{
		PropertyCollection Properties { get; }
		IEnumerable<IModelObject> GetChildren(int filter);
	}

	/// <summary>Turns search levels into a display name.</summary>
	public interface IObjectNames
	{
		string GetFullName(SearchLevels<string> levels);
	}

	/// <summary>One shared service for each type and platform.</summary>
	public static class GlobalServices
	{
		private static readonly Dictionary<KeyValuePair<Type, ProviderPlatforms>, object> ms_services = new Dictionary<KeyValuePair<Type, ProviderPlatforms>, object>();

		public static T Get<T>(ProviderPlatforms platforms) where T : class, new()
		{
			lock (ms_services)
			{
				var key = new KeyValuePair<Type, ProviderPlatforms>(typeof(T), platforms);
				if (!ms_services.TryGetValue(key, out var service))
				{
					service = new T();
					ms_services.Add(key, service);
				}
				return (T)service;
			}
		}
	}

	/// <summary>Callbacks that prepare the engine for a divisor before any compare.</summary>
	public sealed class PreInitializationService
	{
		private readonly List<Action<Divisor>> m_callbacks = new List<Action<Divisor>>();

		public void Register(Action<Divisor> callback)
		{
			lock (m_callbacks)
				m_callbacks.Add(callback);
		}

		public void Run(Divisor divisor)
		{
			Action<Divisor>[] callbacks;
			lock (m_callbacks)
				callbacks = m_callbacks.ToArray();
			foreach (var callback in callbacks)
				callback(divisor);
		}
	}
}

namespace Quest.Schema.Common.Interfaces.Tree.Groups
{
	public sealed class GroupInfo
	{
		public GroupInfo(int index, string name)
		{
			Index = index;
			Name = name;
		}

		public int Index { get; private set; }
		public string Name { get; private set; }
	}
}

namespace Quest.Schema.Common.Interfaces.Tree
{
	public interface ITreeItem<TIndex> : IObject
	{
		TIndex Index { get; }
		byte Level { get; }
		TypeInfo TypeInfo { get; }
		GroupInfo Group { get; }
		ITreeItem<TIndex> ParentItem { get; }
		ItemChildren<TIndex> Children { get; }
	}

	/// <summary>A node's children, each in its tree group.</summary>
	public sealed class ItemChildren<TIndex>
	{
		private readonly List<ITreeItem<TIndex>> m_items = new List<ITreeItem<TIndex>>();

		public void Add(ITreeItem<TIndex> item)
		{
			m_items.Add(item);
		}

		public IEnumerable<ITreeItem<TIndex>> All
		{
			get { return m_items; }
		}

		public IEnumerable<ITreeItem<string>> GetItems(ItemsIndex index)
		{
			return m_items.OfType<ITreeItem<string>>().Where(index.Contains);
		}
	}
}

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
	public sealed class SearchLevel<TIndex>
	{
		public SearchLevel(TIndex index, int typeIndex, byte level)
		{
			Index = index;
			TypeIndex = typeIndex;
			Level = level;
		}

		public TIndex Index { get; private set; }
		public int TypeIndex { get; private set; }
		public byte Level { get; private set; }
	}

	/// <summary>The path to an object, from the server level down.</summary>
	public class SearchLevels<TIndex>
	{
		public SearchLevels(IEnumerable<SearchLevel<TIndex>> levels)
		{
			Levels = levels.ToList();
		}

		public IList<SearchLevel<TIndex>> Levels { get; private set; }

		public SearchLevel<TIndex> LastLevel
		{
			get { return Levels[Levels.Count - 1]; }
		}

		/// <summary>The last level's main type, without the sub-type bits.</summary>
		public int LastLevelStrongTypeIndex
		{
			get { return LastLevel.TypeIndex & ~0xFFFF; }
		}

		public override string ToString()
		{
			return string.Join(".", Levels.Select(l => l.Index));
		}
	}

	public class SearchLevels : SearchLevels<string>
	{
		public SearchLevels(IEnumerable<SearchLevel<string>> levels)
			: base(levels)
		{
		}

		/// <summary>The path of a tree item, from level 2 down.</summary>
		public static SearchLevels Create(ITreeItem<string> item)
		{
			var levels = new List<SearchLevel<string>>();
			for (var i = item; i != null && i.Level > 1; i = i.ParentItem)
				levels.Insert(0, new SearchLevel<string>(i.Index, i.TypeIndex, i.Level));
			return new SearchLevels(levels);
		}
	}
}

namespace Quest.Schema.Common.Interfaces.Types
{
	public sealed class TypeInfo
	{
		public TypeInfo(int index, string name)
		{
			Index = index;
			Name = name;
		}

		public int Index { get; private set; }
		public string Name { get; private set; }

		public static implicit operator int(TypeInfo type)
		{
			return type.Index;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public class MainType
	{
		public TypeInfo TypeInfo { get; internal set; }
		public List<GroupInfo> Groups { get; internal set; }

		public int Index
		{
			get { return TypeInfo.Index; }
		}
	}

	public interface ITypeSet<out T> where T : MainType
	{
		T GetObject(int typeIndex);
		IEnumerable<T> Types { get; }
	}
}

namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	public abstract class PropertyInfo
	{
		protected PropertyInfo(int index, string name, bool isName)
		{
			Index = index;
			Name = name;
			IsName = isName;
		}

		public int Index { get; private set; }
		public string Name { get; private set; }
		/// <summary>An unset name property reads the object's name.</summary>
		public bool IsName { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	public sealed class PropertyInfo<T> : PropertyInfo
	{
		public PropertyInfo(int index, string name, bool isName = false)
			: base(index, name, isName)
		{
		}
	}

	[Flags]
	public enum PropertyContextStates
	{
		None = 0,
		IsGoingToBeCreated = 1,
		IsGoingToBeDropped = 2
	}

	/// <summary>An object's typed property values.</summary>
	public sealed class PropertyCollection
	{
		private readonly string m_name;
		private readonly Dictionary<PropertyInfo, IPropertyValue> m_values = new Dictionary<PropertyInfo, IPropertyValue>();

		public PropertyCollection(string name)
		{
			m_name = name;
		}

		public void Set<T>(PropertyInfo<T> info, T value)
		{
			m_values[info] = new PropertyValue<T>(value);
		}

		public bool TryGet(PropertyInfo info, out IPropertyValue value)
		{
			if (m_values.TryGetValue(info, out value))
				return true;
			if (!info.IsName)
				return false;
			value = new PropertyValue<string>(m_name);
			return true;
		}

		/// <summary>A property that is not set reads as its type's default.</summary>
		public IPropertyValue<T> GetProperty<T>(PropertyInfo name)
		{
			return TryGet(name, out var value) ? (IPropertyValue<T>)value : new PropertyValue<T>(default(T));
		}

		public bool TryGetNotNullProperty<T>(PropertyInfo<T> info, out IPropertyValue<T> value)
		{
			value = TryGet(info, out var raw) ? (IPropertyValue<T>)raw : null;
			return value != null && value.Value != null;
		}
	}
}

namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
	public interface IPropertyValue
	{
		object Value { get; }
	}

	public interface IPropertyValue<T> : IPropertyValue
	{
		new T Value { get; }
	}

	public class PropertyValue<T> : IPropertyValue<T>
	{
		public PropertyValue(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }

		object IPropertyValue.Value
		{
			get { return Value; }
		}
	}
}

namespace Quest.Schema.Common.Interfaces.Compare
{
	public enum CompareStatuses
	{
		Equal,
		Conflict,
		SourceOnly,
		TargetOnly,
		Same,
		Different,
		Encrypted,
		BadContainer
	}

	/// <summary>What the shared property strategies read from a compare context.</summary>
	public interface ICompareContext
	{
		Quest.Schema.Common.Interfaces.Options.OptionsStorage Options { get; }
		Quest.Schema.Common.PairModel.Common.NameComparers NameComparers { get; }
		/// <summary>Per property, source values mapped to target values.</summary>
		IDictionary<PropertyInfo, List<KeyValuePair<IPropertyValue, IPropertyValue>>> Mapping { get; }
		bool EqualsLevels(SearchLevels<string> source, SearchLevels<string> target);
	}
}

namespace Quest.Schema.Common.Interfaces.Messaging
{
	/// <summary>Collects messages about objects; the caller hands one in.</summary>
	public interface IMessageContainer<TKey>
	{
		void Add(TKey key, string message);
	}
}

namespace Quest.Schema.Common.Interfaces.Model
{
	public interface IModelObject
	{
		PropertyCollection Properties { get; }
		ITreeItem<string> Item { get; }
		SearchLevels GetSearchLevels();
	}

	public interface IModel
	{
		IModelObject GetObject(ITreeItem<string> item);
		IModelObject GetObject(SearchLevels<string> modelType);
	}
}

namespace Quest.Schema.Common.Interfaces.Options
{
	/// <summary>Option values by name; an option never set reads as its type's default.</summary>
	public sealed class OptionsStorage
	{
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		public T Get<T>(string name)
		{
			return m_values.TryGetValue(name, out var value) ? (T)value : default(T);
		}

		public void Set<T>(string name, T value)
		{
			m_values[name] = value;
		}
	}
}

namespace Quest.Schema.Common.Interfaces.Sources
{
	/// <summary>One source and target model pair.</summary>
	public sealed class SourceInfo
	{
		public SourceInfo(IModel source, IModel target)
		{
			Source = source;
			Target = target;
		}

		public IModel Source { get; private set; }
		public IModel Target { get; private set; }
	}

	public sealed class SourceInfoCollection : List<SourceInfo>
	{
	}
}

namespace Quest.Schema.Common.Interfaces.Viewer
{
	/// <summary>Gives search levels the names to show; the caller hands one in.</summary>
	public interface ISearchLevelsLocalizer
	{
		SearchLevels<string> Localize(SearchLevels<string> levels);
	}
}

namespace Quest.Schema.Common.Interfaces.Model.Pair.Single.Mapping
{
	public class MappingPropertyInfo
	{
		public MappingPropertyInfo(int index, PropertyInfo property)
		{
			Index = index;
			Property = property;
		}

		public int Index { get; private set; }
		public PropertyInfo Property { get; private set; }
	}

	public sealed class MappingPropertyInfo<TValue> : MappingPropertyInfo
	{
		public MappingPropertyInfo(int index, PropertyInfo<TValue> property)
			: base(index, property)
		{
		}
	}

	/// <summary>The values one side offers for a mapped property, and its default.</summary>
	public abstract class MappingValues
	{
		protected MappingValues(MappingPropertyInfo info, IList<IPropertyValue> values, IPropertyValue defaultValue)
		{
			Info = info;
			Values = values;
			DefaultValue = defaultValue;
		}

		public MappingPropertyInfo Info { get; private set; }
		public IList<IPropertyValue> Values { get; private set; }
		public IPropertyValue DefaultValue { get; private set; }
	}

	public sealed class MappingValuesList : MappingValues
	{
		public MappingValuesList(MappingPropertyInfo info, IList<IPropertyValue> values, IPropertyValue defaultValue)
			: base(info, values, defaultValue)
		{
		}
	}

	/// <summary>One object's mapped property: its source and target values and the proposed default.</summary>
	public sealed class MappingRow<TIndex>
	{
		public MappingRow(SearchLevels<TIndex> path, MappingPropertyInfo info, IPropertyValue source, IPropertyValue target, IPropertyValue defaultValue)
		{
			Path = path;
			Info = info;
			Source = source;
			Target = target;
			DefaultValue = defaultValue;
		}

		public SearchLevels<TIndex> Path { get; private set; }
		public MappingPropertyInfo Info { get; private set; }
		public IPropertyValue Source { get; private set; }
		public IPropertyValue Target { get; private set; }
		public IPropertyValue DefaultValue { get; private set; }
	}
}
