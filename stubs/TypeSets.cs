// Stands in for the product's Quest.Schema.Common.PairModel type sets: common main types filled by declarations, and the sets built from them per divisor.
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Groups;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.PairModel.Declarations.Properties;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Declarations.Types.Delegates;

namespace Quest.Schema.Common.PairModel.Declarations.Types
{
	#region Common declarations

	/// <summary>
	/// What the declarations say of one type, for every divisor: its tree groups and its
	/// properties, each with the condition under which the server has it.
	/// </summary>
	public class CommonMainType<TDivisor> where TDivisor : Divisor
	{
		private readonly List<KeyValuePair<PropertyInfo, DivisorCondition<TDivisor>>> m_properties = new List<KeyValuePair<PropertyInfo, DivisorCondition<TDivisor>>>();
		private readonly List<GroupInfo> m_groups = new List<GroupInfo>();

		public TypeInfo Type { get; internal set; }

		public List<GroupInfo> Groups
		{
			get { return m_groups; }
		}

		public void AddGroup(GroupInfo group)
		{
			if (!m_groups.Contains(group))
				m_groups.Add(group);
		}

		/// <summary>A property without a condition exists on every server.</summary>
		public void AddProperty(PropertyInfo property, DivisorCondition<TDivisor> condition = null)
		{
			m_properties.Add(new KeyValuePair<PropertyInfo, DivisorCondition<TDivisor>>(property, condition));
		}

		public bool ContainsProperty(PropertyInfo property)
		{
			return m_properties.Any(p => p.Key == property);
		}

		public IEnumerable<PropertyInfo> GetProperties(TDivisor divisor)
		{
			return m_properties.Where(p => p.Value == null || p.Value.IsTrue(divisor)).Select(p => p.Key);
		}
	}

	/// <summary>Holds one common object for each declared type.</summary>
	public class TypeSetGenerator<TDivisor, TCommon>
		where TDivisor : Divisor
		where TCommon : CommonMainType<TDivisor>, new()
	{
		private readonly Dictionary<TypeInfo, TCommon> m_types = new Dictionary<TypeInfo, TCommon>();

		public IEnumerable<TCommon> CommonObjects
		{
			get { return m_types.Values; }
		}

		/// <summary>The type's common object, made on first request.</summary>
		public TCommon GetCommonObject(TypeInfo type)
		{
			if (!m_types.TryGetValue(type, out var common))
			{
				common = new TCommon { Type = type };
				m_types.Add(type, common);
			}
			return common;
		}

		public bool TryGetCommonObject(TypeInfo type, out TCommon common)
		{
			return m_types.TryGetValue(type, out common);
		}
	}

	#endregion

	#region Compare types

	/// <summary>A child collection of a type, the constructor that pairs it, and when it applies.</summary>
	public sealed class PairConstructorEntry<TCompareContext, TController>
	{
		internal PairConstructorEntry(PairCollectionInfo info, object constructor, Func<TController, TCompareContext, bool> check)
		{
			Info = info;
			Constructor = constructor;
			Check = check;
		}

		public PairCollectionInfo Info { get; private set; }
		public object Constructor { get; private set; }
		public Func<TController, TCompareContext, bool> Check { get; private set; }
	}

	public sealed class CommonCompareMainType<TDivisor, TCompareContext, TController> : CommonMainType<TDivisor>
		where TDivisor : Divisor
		where TCompareContext : ICompareContext
		where TController : PairController
	{
		private readonly Dictionary<PropertyInfo, Func<IPropertyValue, IPropertyValue, PairController, TCompareContext, CompareStatuses>> m_compareMethods = new Dictionary<PropertyInfo, Func<IPropertyValue, IPropertyValue, PairController, TCompareContext, CompareStatuses>>();
		private readonly List<PairConstructorEntry<TCompareContext, TController>> m_pairConstructors = new List<PairConstructorEntry<TCompareContext, TController>>();
		private FillChildrenAndCompareMethod<TCompareContext, TController> m_fillMethod;

		public void SetFillChildrenMethod(FillChildrenAndCompareMethod<TCompareContext, TController> method)
		{
			m_fillMethod = method;
		}

		public void SetCompareMethod<T>(PropertyInfo<T> property, CompareDelegate<T, TCompareContext> method)
		{
			m_compareMethods[property] = (source, target, controller, context) => method((PropertyValue<T>)source, (PropertyValue<T>)target, controller, context);
		}

		public void AddPairConstructor(PairCollectionInfo info, object constructor, Func<TController, TCompareContext, bool> check)
		{
			m_pairConstructors.Add(new PairConstructorEntry<TCompareContext, TController>(info, constructor, check));
		}

		internal CompareMainType<TCompareContext, TController> Create(TDivisor divisor)
		{
			return new CompareMainType<TCompareContext, TController>(Type, Groups, GetProperties(divisor).ToList(), m_compareMethods, m_fillMethod, m_pairConstructors);
		}
	}

	/// <summary>A type as compared for one divisor.</summary>
	public sealed class CompareMainType<TCompareContext, TController> : MainType
		where TCompareContext : ICompareContext
		where TController : PairController
	{
		private readonly Dictionary<PropertyInfo, Func<IPropertyValue, IPropertyValue, PairController, TCompareContext, CompareStatuses>> m_compareMethods;
		private readonly FillChildrenAndCompareMethod<TCompareContext, TController> m_fillMethod;

		internal CompareMainType(TypeInfo type, List<GroupInfo> groups, IList<PropertyInfo> properties,
			Dictionary<PropertyInfo, Func<IPropertyValue, IPropertyValue, PairController, TCompareContext, CompareStatuses>> compareMethods,
			FillChildrenAndCompareMethod<TCompareContext, TController> fillMethod, IList<PairConstructorEntry<TCompareContext, TController>> pairConstructors)
		{
			TypeInfo = type;
			Groups = groups;
			Properties = properties;
			PairConstructors = pairConstructors;
			m_compareMethods = compareMethods;
			m_fillMethod = fillMethod;
		}

		public IList<PropertyInfo> Properties { get; private set; }
		public IList<PairConstructorEntry<TCompareContext, TController>> PairConstructors { get; private set; }

		/// <summary>
		/// Without a fill method of its own a type compares its properties, then its child
		/// collections.
		/// </summary>
		public void FillChildrenAndCompare(IMessageContainer<SearchLevels<string>> messages, TController controller, TCompareContext context)
		{
			if (m_fillMethod != null)
				m_fillMethod(messages, controller, context);
			else
				controller.FillChildrenAndCompare(messages, context, true);
		}

		/// <summary>
		/// A value on one side only is Different. Otherwise the registered method decides, or the
		/// values do, the source value first mapped by the context's mapping.
		/// </summary>
		public CompareStatuses CompareProperty(PropertyInfo property, PropertyCollection source, PropertyCollection target, PairController controller, TCompareContext context)
		{
			source.TryGet(property, out var sourceValue);
			target.TryGet(property, out var targetValue);
			var left = sourceValue == null ? null : sourceValue.Value;
			var right = targetValue == null ? null : targetValue.Value;
			if (left == null || right == null)
				return left == null && right == null ? CompareStatuses.Same : CompareStatuses.Different;
			if (m_compareMethods.TryGetValue(property, out var method))
				return method(sourceValue, targetValue, controller, context);
			if (context.Mapping.TryGetValue(property, out var mapping))
			{
				var pair = mapping.FirstOrDefault(p => ValuesEqual(p.Key.Value, left, context));
				if (pair.Key != null)
					left = pair.Value.Value;
			}
			return ValuesEqual(left, right, context) ? CompareStatuses.Same : CompareStatuses.Different;
		}

		private static bool ValuesEqual(object left, object right, ICompareContext context)
		{
			if (left is SearchLevels<string> && right is SearchLevels<string>)
				return context.EqualsLevels((SearchLevels<string>)left, (SearchLevels<string>)right);
			if (left is System.Collections.IEnumerable && right is System.Collections.IEnumerable && !(left is string))
			{
				var l = ((System.Collections.IEnumerable)left).Cast<object>().ToList();
				var r = ((System.Collections.IEnumerable)right).Cast<object>().ToList();
				return l.Count == r.Count && l.Zip(r, (x, y) => ValuesEqual(x, y, context)).All(e => e);
			}
			return Equals(left, right);
		}
	}

	/// <summary>The compare types of one divisor, found by main type.</summary>
	public sealed class CompareTypeSet<TCompareContext, TController> : ITypeSet<CompareMainType<TCompareContext, TController>>
		where TCompareContext : ICompareContext
		where TController : PairController
	{
		private readonly Dictionary<int, CompareMainType<TCompareContext, TController>> m_types;

		internal CompareTypeSet(IEnumerable<CompareMainType<TCompareContext, TController>> types)
		{
			m_types = types.ToDictionary(t => t.Index);
		}

		public IEnumerable<CompareMainType<TCompareContext, TController>> Types
		{
			get { return m_types.Values; }
		}

		/// <summary>The sub-type bits of the index are dropped.</summary>
		public CompareMainType<TCompareContext, TController> GetObject(int typeIndex)
		{
			return m_types[typeIndex & ~0xFFFF];
		}
	}

	/// <summary>Builds, and keeps, one compare type set for each divisor.</summary>
	public sealed class CompareTypeSetGenerator<TDivisor, TCompareContext, TController> : TypeSetGenerator<TDivisor, CommonCompareMainType<TDivisor, TCompareContext, TController>>
		where TDivisor : Divisor
		where TCompareContext : ICompareContext
		where TController : PairController
	{
		private readonly Dictionary<TDivisor, CompareTypeSet<TCompareContext, TController>> m_sets = new Dictionary<TDivisor, CompareTypeSet<TCompareContext, TController>>();

		public CompareTypeSet<TCompareContext, TController> GetSet(TDivisor divisor)
		{
			lock (m_sets)
			{
				if (!m_sets.TryGetValue(divisor, out var set))
				{
					set = new CompareTypeSet<TCompareContext, TController>(CommonObjects.Select(c => c.Create(divisor)));
					m_sets.Add(divisor, set);
				}
				return set;
			}
		}
	}

	#endregion

	#region Pair tree types

	public class PairTreeMainType : MainType
	{
	}

	public class CommonPairTreeMainType<TDivisor, TMainType> : CommonMainType<TDivisor>
		where TDivisor : Divisor
		where TMainType : PairTreeMainType, new()
	{
		internal TMainType Create()
		{
			return new TMainType { TypeInfo = Type, Groups = Groups };
		}
	}

	public class PairTreeTypeSet<TMainType> : ITypeSet<TMainType> where TMainType : PairTreeMainType
	{
		private readonly Dictionary<int, TMainType> m_types = new Dictionary<int, TMainType>();

		internal void Add(TMainType type)
		{
			m_types.Add(type.Index, type);
		}

		public IEnumerable<TMainType> Types
		{
			get { return m_types.Values; }
		}

		public TMainType GetObject(int typeIndex)
		{
			return m_types[typeIndex & ~0xFFFF];
		}
	}

	/// <summary>Builds the tree types that every given divisor shares.</summary>
	public class PairTreeTypeSetGenerator<TDivisor, TSet, TCommon, TMainType> : TypeSetGenerator<TDivisor, TCommon>
		where TDivisor : Divisor
		where TSet : PairTreeTypeSet<TMainType>, new()
		where TCommon : CommonPairTreeMainType<TDivisor, TMainType>, new()
		where TMainType : PairTreeMainType, new()
	{
		public TSet GetSet(params TDivisor[] divisors)
		{
			var set = new TSet();
			foreach (var common in CommonObjects)
				set.Add(common.Create());
			return set;
		}
	}

	#endregion
}
