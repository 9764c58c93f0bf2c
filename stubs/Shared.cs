// Stands in for the product's Quest.Shared assemblies: holders, filters, empty collections and platforms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quest.Shared
{
	/// <summary>
	/// The database platforms a service is registered for.
	/// </summary>
	[Flags]
	public enum ProviderPlatforms
	{
		MSSQL = 1,
		All = MSSQL
	}
}

namespace Quest.Shared.Memorizing
{
	/// <summary>
	/// Builds its value once, on first read or on Initialize, and shares it across threads.
	/// </summary>
	public class ThreadSafeObjectHolder<T>
	{
		private readonly Lazy<T> m_value;

		public ThreadSafeObjectHolder(Func<T> factory)
		{
			m_value = new Lazy<T>(factory, true);
		}

		public T Value
		{
			get { return m_value.Value; }
		}

		public bool IsValueCreated
		{
			get { return m_value.IsValueCreated; }
		}

		public void Initialize()
		{
			var value = m_value.Value;
		}
	}
}

namespace Quest.Shared.Filtering
{
	/// <summary>
	/// A list of items, each for every type or for one type. Built with true, the items added are
	/// left out and everything else passes; built with false, only the items added pass.
	/// </summary>
	public class FilterList<TType, TItem>
	{
		#region Fields

		public static readonly FilterList<TType, TItem> IncludeAll = new FilterList<TType, TItem>(true);

		private readonly bool m_exclude;
		private readonly HashSet<TItem> m_all = new HashSet<TItem>();
		private readonly HashSet<KeyValuePair<TType, TItem>> m_byType = new HashSet<KeyValuePair<TType, TItem>>();

		#endregion

		public FilterList(bool exclude)
		{
			m_exclude = exclude;
		}

		public void Add(TItem item)
		{
			m_all.Add(item);
		}

		public void Add(TType type, TItem item)
		{
			m_byType.Add(new KeyValuePair<TType, TItem>(type, item));
		}

		/// <summary>
		/// True when the item of the given type is left out by this filter.
		/// </summary>
		public bool IsExcluded(TType type, TItem item)
		{
			var listed = m_all.Contains(item) || m_byType.Contains(new KeyValuePair<TType, TItem>(type, item));
			return listed == m_exclude;
		}
	}
}

namespace Quest.Shared.Collections
{
	/// <summary>Shared empty read-only list.</summary>
	public static class NullList<T>
	{
		public static readonly IList<T> Instance = new ReadOnlyCollection<T>(new T[0]);
	}

	/// <summary>Shared empty read-only dictionary.</summary>
	public static class NullDictionary<TKey, TValue>
	{
		public static readonly IDictionary<TKey, TValue> Instance = new ReadOnlyDictionary<TKey, TValue>(new Dictionary<TKey, TValue>());
	}

	/// <summary>Shared empty sequence.</summary>
	public static class NullEnumerable<T>
	{
		public static readonly IEnumerable<T> Instance = Enumerable.Empty<T>();
	}
}
