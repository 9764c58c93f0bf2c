using System;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.PairConstructors;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors;
using Quest.Schema.MSSQL.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
    using ServerPropertiesDivisor = Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>;
    using PairPropertyHolder = Quest.Schema.Common.PairModel.Common.PairController<Quest.Schema.Common.Interfaces.TwoPartDivisor<Quest.Schema.Common.Interfaces.IntervalDivisor<System.Version>, Quest.Schema.Common.Interfaces.ArrayDivisor<Quest.Schema.MSSQL.Interfaces.ServerEngineEditions>>, Quest.Schema.MSSQL.Interfaces.PropertyHolderContext, CompareContext>;

    internal abstract partial class PairConstructorsDeclarations
    {
        /// <summary>
        /// Registers each collection on every type whose node holds its group. Where a group has
        /// collections of given types, the collection of the whole group is left out. The same
        /// constructor serves a collection under every type, functions included.
        /// </summary>
        public static void Fill(IDivisorConditions<ServerPropertiesDivisor> conditions, CompareTypeSetGenerator<ServerPropertiesDivisor, CompareContext, PairPropertyHolder> generator)
        {
            var collections = PairCollectionInfos.Dictionary.Values
                .Where(c => c.ItemsIndex.Indexes.Length > 0
                    || !PairCollectionInfos.Dictionary.Values.Any(o => o.ItemsIndex.Group == c.ItemsIndex.Group && o.ItemsIndex.Indexes.Length > 0))
                .ToList();
            foreach (var type in generator.CommonObjects)
            {
                foreach (var collection in collections.Where(c => type.Groups.Contains(c.ItemsIndex.Group)))
                {
                    // A user-defined type's assembly is compared only between two CLR types.
                    Register(type, collection, CreateConstructor(collection),
                        type.Type == ObjType.Infos.Type && collection == PairCollectionInfos.Assemblies ? CheckPairConstructorMethods.OnlyForCLR : null);
                }
            }
        }

        /// <summary>
        /// Where two constructors claim one collection, the one that derives from the other
        /// serves both rules.
        /// </summary>
        private static PairConstructor<ServerPropertiesDivisor, PropertyHolderContext, CompareContext> CreateConstructor(PairCollectionInfo collection)
        {
            if (collection == PairCollectionInfos.Checks || collection == PairCollectionInfos.ForeignKeys)
                return new WithoutSystemConstraintPairConstructor();
            if (collection == PairCollectionInfos.Indexes)
                return new WithoutSystemConstraintIndexesPairConstructor();
            if (collection == PairCollectionInfos.DRIDefaults)
                return new DRIDefaultsPairConstructor();
            if (collection == PairCollectionInfos.Columns)
                return new WithoutFileTableColumnsPairConstructor();
            if (collection == PairCollectionInfos.FullTextStopLanguages)
                return new FullTextStopLanguagePairConstructor();
            return new PairConstructor<ServerPropertiesDivisor, PropertyHolderContext, CompareContext>();
        }
    }
}
