/*
 * Attaches one shared child-filling routine, CombinePairsMethods.FillChildrenAndCompareAggregate,
 * to the compare types of four object levels: tree, server, database and owner. The single static
 * Fill method asks the generator for the common object of each level in turn and sets that routine
 * on it, so all four levels fill their children and compare aggregates the same way.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Interfaces.Types;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Divisors;
using ObjType = Quest.Schema.MSSQL.Interfaces.ObjType;

namespace Quest.Schema.MSSQL.Compare.Declarations
{
    using ServerPropertiesDivisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;
    using PairPropertyHolder = Quest.Schema.Common.PairModel.Common.PairController<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.MSSQL.Interfaces.PropertyHolderContext, CompareContext>;

    internal static class FillAndCompareMethodsDeclarations
    {
        /// <summary>
        /// The generator and the conditions share the same divisor type, which pairs a version
        /// interval with an array of server engine editions.
        /// </summary>
        public static void Fill(IDivisorConditions<ServerPropertiesDivisor> conditions, CompareTypeSetGenerator<ServerPropertiesDivisor, CompareContext, PairPropertyHolder> generator)
        {
            CommonCompareMainType<ServerPropertiesDivisor, CompareContext, PairPropertyHolder> mainType =
                generator.GetCommonObject(ObjType.Infos.Tree);
            // The routine is passed as a method group, so it is stored as a delegate here and not
            // called yet.
            mainType.SetFillChildrenMethod(CombinePairsMethods.FillChildrenAndCompareAggregate);

            // mainType is reused for each level. Every call sets up a separate common object for
            // the ObjType it was given.
            mainType =
                generator.GetCommonObject(ObjType.Infos.Server);
            mainType.SetFillChildrenMethod(CombinePairsMethods.FillChildrenAndCompareAggregate);

            mainType =
                generator.GetCommonObject(ObjType.Infos.Database);
            mainType.SetFillChildrenMethod(CombinePairsMethods.FillChildrenAndCompareAggregate);

            mainType =
                generator.GetCommonObject(ObjType.Infos.Owner);
            // Owner gets the same routine as the three levels above, and the four blocks differ
            // only in the ObjType they request.
            mainType.SetFillChildrenMethod(CombinePairsMethods.FillChildrenAndCompareAggregate);
        }
    }
}
