/*
 * Registers four mapping properties that let an owner object's data space, file group list, LOB
 * data space and FILESTREAM data space be remapped between the source and target databases of a
 * single-pair comparison. The static constructor builds each property through
 * GenerateMappingProperty, which also records it by index in ms_list, and then derives
 * ClearMapping from that registry. Each property's value getter reads the file groups of the
 * current database-level object on both sides. Two of the properties also carry a custom row
 * builder that fills in or filters the row shown for an object. GetProperty resolves a registered
 * property by its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Model.Pair.Single.Mapping;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.PairModel.Single.Mapping;
using Quest.Schema.MSSQL.Interfaces;
using static Quest.Schema.MSSQL.Interfaces.ObjProperty;
using Quest.Schema.MSSQL.Interfaces.Pair.Mapping;
using Quest.Shared.Collections;

namespace Quest.Schema.MSSQL.Compare.Single
{
    using SinglePairModel = SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;
    using SinglePairModelObject = SinglePairModelObject<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;
    using SinglePairModelMappingProperty = SinglePairModelMappingProperty<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;

    /// <summary>
    /// Объявление свойств замены объета-владельца для модели маппинга.
    /// </summary>
    internal static class MappingProperties
    {
        #region Объявление свойств модели маппинга

        /// <summary>Уровень базы данных.</summary>
        private const byte DatabaseLevel = 3;

        /// <summary>Фильтр файловых групп.</summary>
        private const int FileGroupsFilter = 1310723;

        /// <summary>Фильтр FILESTREAM файловых групп.</summary>
        private const int FilestreamFileGroupsFilter = 1310725;

        /// <summary>Индекс типа файловой группы.</summary>
        private const int FileGroupTypeIndex = 1310720;

        /// <summary>Табличное пространство.</summary>
        public static readonly SinglePairModelMappingProperty Dataspace;

        /// <summary>Файловые группы.</summary>
        public static readonly SinglePairModelMappingProperty FileGroups;

        /// <summary>LOBдата пространство.</summary>
        public static readonly SinglePairModelMappingProperty LOBDataspace;

        /// <summary>FILESTREAM пространство.</summary>
        public static readonly SinglePairModelMappingProperty FilestreamDataspace;

        /// <summary>Маппинг для очистки.</summary>
        public static readonly ObjectCompareMapping ClearMapping;

        /// <summary>Список свойств.</summary>
        private static readonly Dictionary<int, SinglePairModelMappingProperty> ms_list;

        #endregion

        #region Конструктор, методы, делегаты

        /// <summary>
        /// Статический конструктор.
        /// </summary>
        static MappingProperties()
        {
            // The registry must exist before the first GenerateMappingProperty call below, because
            // each call adds to it; the initial capacity is only a starting size and the
            // dictionary grows past it as the fourth property is added.
            ms_list                = new Dictionary<int, SinglePairModelMappingProperty>(3);
            // Dataspace holds a single search-level value per object, filters its rows through
            // GetMappingRowDataspaceMethod and takes its choices from the regular file groups.
            Dataspace = GenerateMappingProperty(
                MappingPropertyInfos.Dataspace, 
                GetMappingRowDataspaceMethod, 
                GetValuesFileGroupsMethod);
            // FileGroups holds a list of file groups per object; its row builder pads the
            // suggested target list to the length of the source list.
            FileGroups = GenerateMappingProperty(
                MappingPropertyInfos.FileGroups,
                GetMappingRowFileGroupsMethod,
                GetValuesFileGroupsMethod);
            // No row builder is passed here, unlike Dataspace and FileGroups; LOBDataspace draws
            // its choices from the same regular file groups as they do.
            LOBDataspace = GenerateMappingProperty(
                MappingPropertyInfos.LOBDataspace,
                null,
                GetValuesFileGroupsMethod);
            // FilestreamDataspace is the only property whose choices are selected with
            // FilestreamFileGroupsFilter instead of FileGroupsFilter.
            FilestreamDataspace = GenerateMappingProperty(
                MappingPropertyInfos.FilestreamDataspace,
                null,
                GetValuesFilestreamFileGroupsMethod);

            // Создаем объект маппинга для очистки
            ClearMapping = new ObjectCompareMapping();
            // Runs after all four registrations so that ClearMapping covers every property in
            // ms_list, each paired with a null value.
            foreach (var pair in ms_list)
            {
                ClearMapping.Add(pair.Value.Info.Property, null);
            }
        }

        #region Get values methods

        /// <summary>
        /// Заполняет свойство своими значениями
        /// </summary>
        /// <param name="property">Свойство.</param>
        /// <param name="model">Модель.</param>
        /// <param name="source">Значения источника.</param>
        /// <param name="target">Значения цели.</param>
        private static void GetValuesFileGroupsMethod(
            SinglePairModelMappingProperty property,
            SinglePairModel model,
            out MappingValues source,
            out MappingValues target)
        {
            // Both sides are read from one model position, the current object at DatabaseLevel;
            // the file groups of its Source become the source choices and those of its Target the
            // target choices.
            var currentDatabase = model.GetCurrentByLevel(DatabaseLevel);
            source = GetValuesFileGroups(property.Info, currentDatabase.Source, FileGroupsFilter);
            target = GetValuesFileGroups(property.Info, currentDatabase.Target, FileGroupsFilter);
        }
        /// <summary>
        /// Works like GetValuesFileGroupsMethod, except that the database children are selected
        /// with FilestreamFileGroupsFilter; only FilestreamDataspace uses it.
        /// </summary>
        private static void GetValuesFilestreamFileGroupsMethod(
            SinglePairModelMappingProperty property,
            SinglePairModel model,
            out MappingValues source,
            out MappingValues target)
        {
            var currentDatabase = model.GetCurrentByLevel(DatabaseLevel);
            source = GetValuesFileGroups(property.Info, currentDatabase.Source, FilestreamFileGroupsFilter);
            target = GetValuesFileGroups(property.Info, currentDatabase.Target, FilestreamFileGroupsFilter);
        }

        /// <summary>
        /// Возвращает значения для файловых групп.
        /// </summary>
        /// <param name="info">Описание свойства.</param>
        /// <param name="database">База данных.</param>
        /// <param name="filter">Фильтр для файловых групп.</param>
        /// <returns>Значения.</returns>
        private static MappingValuesList GetValuesFileGroups(MappingPropertyInfo info, IPropertyHolder database, int filter)
        {
            // Collects one value per selected child of the database and remembers the one flagged
            // IsDefault.
            var values        = new List<IPropertyValue>();
            IPropertyValue defaultValue      = null;
            // The filter is passed straight to GetChildren; when no child matches, the result is
            // an empty list with a null default.
            var fileGroups    = database.GetChildren(filter);
            foreach (var fg in fileGroups)
            {
                var pv = new PropertyValue<SearchLevels>((SearchLevels)fg.GetSearchLevels());
                // If several children are flagged as default, the last one visited wins; if none
                // is, defaultValue stays null.
                if (fg.Properties.GetProperty<bool>(Infos.IsDefault).Value)
                {
                    defaultValue = pv;
                }
                values.Add(pv);
            }
            // The list reaches the caller through the MappingValues out parameters of the two
            // getter methods.
            return new MappingValuesList(info, values, defaultValue);
        }

        #endregion

        #region Get mapping row methods 

        /// <summary>
        /// Добавляет свойства для файловых групп.
        /// </summary>
        /// <param name="mappingProperty">Маппинг.</param>
        /// <param name="obj">Объект.</param>
        /// <param name="sourceValue">Значение источника.</param>
        /// <param name="targetValue">Значение цели.</param>
        /// <param name="defaultValue">Значение поумолчанию.</param>
        /// <returns>Строка.</returns>
        private static MappingRow<string> GetMappingRowFileGroupsMethod(
            SinglePairModelMappingProperty<List<SearchLevels>, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> mappingProperty, 
            SinglePairModelObject obj,
            IPropertyValue<List<SearchLevels>> sourceValue,
            IPropertyValue<List<SearchLevels>> targetValue, 
            IPropertyValue<List<SearchLevels>> defaultValue)
        {
            var sourceList = sourceValue.Value;
            IList<SearchLevels> targetList = targetValue.Value;
            // A missing target list is replaced by the shared NullList instance so the Count and
            // indexer calls below never run on null.
            targetList = targetList ?? NullList<SearchLevels>.Instance;

            // The suggested list always gets exactly as many entries as the source list, position
            // for position.
            var defaultValues = new List<SearchLevels>(sourceList.Count);
            // The default value holds a list of file groups; its last one fills the missing positions.
            var defaultFileGroup = defaultValue == null ? null : defaultValue.Value.LastOrDefault();
            // For a source list [A, B, C], a target list [X] and a default value whose list ends
            // in D, the loop yields [X, D, D]; with no default value the padding is null, giving
            // [X, null, null]. Target entries past the source length are dropped.
            for (var i = 0; i < sourceList.Count; i++)
            {
                // Если не хватает файловых групп, то используем последную по умолчанию
                if (i < targetList.Count)
                {
                    defaultValues.Add(targetList[i]);
                }
                else
                {
                    defaultValues.Add(defaultFileGroup);
                }
            }

            // The row keeps the original source and target values but replaces the incoming
            // default with the padded list built above.
            return new MappingRow<string>(
                obj.GetSearchLevels(), 
                mappingProperty.Info, 
                sourceValue, 
                targetValue, 
                new PropertyValue<List<SearchLevels>>(defaultValues));
        }

        /// <summary>
        /// Добавляет свойства для табличного пространства.
        /// </summary>
        /// <param name="mappingProperty">Маппинг.</param>
        /// <param name="obj">Объект.</param>
        /// <param name="sourceValue">Значение источника.</param>
        /// <param name="targetValue">Значение цели.</param>
        /// <param name="defaultValue">Значение по умолчанию.</param>
        /// <returns>Строка.</returns>
        private static MappingRow<string> GetMappingRowDataspaceMethod(
            SinglePairModelMappingProperty<SearchLevels, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> mappingProperty, 
            SinglePairModelObject obj,
            IPropertyValue<SearchLevels> sourceValue,
            IPropertyValue<SearchLevels> targetValue, 
            IPropertyValue<SearchLevels> defaultValue)
        {
            // Полнотекстовые индексы и фулл-текстовые индексные каталоги не имеют LOB DataSpace
            if (sourceValue.Value.LastLevelStrongTypeIndex != FileGroupTypeIndex) return null;

            // The early return above yields no row whenever the last level of the source value has
            // a type index other than FileGroupTypeIndex; the target value is not checked. Objects
            // that pass get the standard row from the generic property's default method.
            return SinglePairModelMappingProperty<SearchLevels, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>.DefaultGetMappingRowMethod(
                mappingProperty, obj, sourceValue, targetValue, defaultValue);
        }
        #endregion

        /// <summary>
        /// Генерирует свойство маппинга.
        /// </summary>
        /// <typeparam name="TValue">Тип значения.</typeparam>
        /// <param name="info">Описание свойства.</param>
        /// <param name="getMappingRowMethod">Метод для получения строки маппинга.</param>
        /// <param name="getValuesMethod">Метод для получения значений.</param>
        /// <returns>Свойство.</returns>
        private static SinglePairModelMappingProperty<TValue, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> GenerateMappingProperty<TValue>(
            MappingPropertyInfo<TValue> info,
            SinglePairModelMappingProperty<TValue, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>.GetMappingRowMethodDelegate getMappingRowMethod,
            SinglePairModelMappingProperty<TValue, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>.GetValuesMethodDelegate getValuesMethod)
        {
            // Either delegate may be passed as null, as the row builder is for LOBDataspace and
            // FilestreamDataspace.
            var property = new SinglePairModelMappingProperty<TValue, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>(info, getMappingRowMethod, getValuesMethod);
            // Keyed by Info.Index; Dictionary.Add throws ArgumentException on a repeated index, so
            // every registered info needs a distinct index, and such a throw would fail the static
            // constructor.
            ms_list.Add(property.Info.Index, property);
            return property;
        }

        /// <summary>
        /// Возвращает свойство по ид.
        /// </summary>
        /// <param name="propertyId">Ид.</param>
        /// <returns>Свойство.</returns>
        public static SinglePairModelMappingProperty GetProperty(int propertyId)
        {
            // Throws KeyNotFoundException for an index that was never registered; only the four
            // properties built in the static constructor are present.
            return ms_list[propertyId];
        }

        #endregion
    }
}
