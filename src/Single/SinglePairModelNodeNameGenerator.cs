/*
 * Builds the display name of a comparison tree node from the pair object behind it. Each side that
 * is present has its search levels localized and turned into a SQL Server full name, and the two
 * names are then merged into one label.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Viewer;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Single;
using Quest.Schema.Common.PairModel.Single.Tree;
using Quest.Schema.Common.Tree.Base;
using Quest.Schema.Common.Tree.Viewer;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Single
{
    using MainType = CompareMainType<CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>;
    using SinglePairModel = SinglePairModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>;

    /// <summary>
    /// Вычисляет имя нода.
    /// </summary>
    internal sealed class SinglePairModelNodeNameGenerator : NodeNameGenerator<string, MainType, SinglePairTreeContent>
    {
        private readonly SinglePairModel m_model;
        private readonly ISearchLevelsLocalizer m_localizer;
        private readonly System.Func<SearchLevels<string>, string> m_convertMethod;

        /// <summary>
        /// Names are the localized search levels of the pair's objects, written as SQL Server names.
        /// </summary>
        public SinglePairModelNodeNameGenerator(SinglePairModel model, ISearchLevelsLocalizer localizer)
        {
            m_model = model;
            m_localizer = localizer;
            // The converter is fixed to the NameMSSQL full-name builder; only the localizer comes
            // from the caller.
            m_convertMethod = Base.NameMSSQL.Instance.GetFullName;
        }

        /// <summary>Генерирует имя нода.</summary>
        /// <param name="item">Элемент.</param>
        /// <returns>Имя.</returns>
        public override string GenerateName(Item<string, MainType, SinglePairTreeContent> item)
        {
            var obj = m_model.GetObject(item);

            // A side that is absent stays null and is never passed to the localizer or converter.
            var source = obj.HasSource ? m_convertMethod(m_localizer.Localize(obj.Source.GetSearchLevels())) : null;
            var target = obj.HasTarget ? m_convertMethod(m_localizer.Localize(obj.Target.GetSearchLevels())) : null;

            if (obj.HasSource && obj.HasTarget)
            {
                // Имена одинаковы, значит объекты одинаковы
                if (source == target)
                {
                    // Compared by string value, so identical names collapse into one label: source
                    // dbo.T and target dbo.T give dbo.T, while dbo.A and dbo.B give dbo.A<>dbo.B.
                    return source;
                }
                return string.Format("{0}<>{1}", source, target);
            }

            if (obj.HasSource)
            {
                return source;
            }

            // Reached for a target-only object, or when neither side is present, in which case the
            // result is null.
            return target;
        }
    }
}
