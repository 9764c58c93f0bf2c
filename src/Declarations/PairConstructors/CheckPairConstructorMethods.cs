/*
 * Holds a pair-construction check that accepts only equal or conflicting pairs whose two sides are
 * both CLR user-defined types.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Sql;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Columns;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
   static class CheckPairConstructorMethods
   {
      public static bool OnlyForCLR(PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext> controller, CompareContext context)
      {
         if (controller.Status == CompareStatuses.Equal || controller.Status == CompareStatuses.Conflict)
         {
            // Masking keeps only the CLR subtype bits of each side's type index. Both must equal
            // ClrUserDefinedTypes, so any other subtype or a mismatched pair returns false.
            int typeSource = controller.Source.TypeIndex & (int)ClrElementSubtypeTypes.Mask;
            int typeTarget = controller.Target.TypeIndex & (int)ClrElementSubtypeTypes.Mask;

            if ((typeSource == typeTarget) && (typeSource == (int)ClrElementSubtypeTypes.ClrUserDefinedTypes))
            {
               return true;
            }
         }
         return false;
      }
   }
}
