/*
 * Builds the per-comparison settings for MSSQL schema comparison from user options and the server
 * divisors of both sides. These settings are the object properties and child collections to leave
 * out, how names are compared at tree levels one to three, and how the source's current server and
 * database map to the target's. Every member is static. Each call builds a new list, comparer set
 * or mapper, and only the version-conflict generator is shared across calls.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Model.EditionProvider;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Common;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.Common.PairModel.Declarations.Types.Delegates;
using Quest.Schema.Common.PairModel.Syncronize;
using Quest.Schema.MSSQL.Compare.Declarations;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Divisors;
using Quest.Schema.MSSQL.Interfaces.Options.Model;
using Quest.Schema.MSSQL.Interfaces.Parsers;
using Quest.Schema.MSSQL.Interfaces.Sql;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Columns;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.General;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Indexes;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Main.Referential;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Partitioning;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Security;
using Quest.Schema.MSSQL.Interfaces.Sql.Elements.Types;
using Quest.Shared.Filtering;
using Quest.Shared.Memorizing;
using Model = Quest.Schema.MSSQL.Interfaces.Options.Model;

namespace Quest.Schema.MSSQL.Compare
{
   public abstract class CompareHelper : Quest.Schema.Common.PairModel.CompareHelper
   {
       #region static fields

       /// <summary>
       /// Thread-safe holder around a factory that builds the conflict generator from
       /// SetGenerators.PairModelGenerator.Value. GenerateIgnoreProperties reaches it through
       /// Value, so every call shares this one holder.
       /// </summary>
       private static readonly ThreadSafeObjectHolder<ConflictPropertiesIgnoreFilterGenerator<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>> ms_conflictVersionsPropertiesGenerator =
         new ThreadSafeObjectHolder<ConflictPropertiesIgnoreFilterGenerator<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>>(
            () => new ConflictPropertiesIgnoreFilterGenerator<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext, CompareContext>>(SetGenerators.PairModelGenerator.Value));
       #endregion

      #region public methods

      /// <summary>
      /// Collects the properties the compare must skip. Each enabled ignore option adds its group,
      /// the partition rule also depends on both divisors, two entries are added unconditionally,
      /// and the conflict generator appends last. Entries added without a type are not tied to one
      /// object type, unlike the column, principal, sequence and foreign key entries below.
      /// </summary>
      public static FilterList<TypeInfo, PropertyInfo> GenerateIgnoreProperties(OptionsStorage options, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> sourceDivisor, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> targetDivisor)
      {
         var result = new FilterList<TypeInfo, PropertyInfo>(true);
         if (options.Get<bool>(Model.Compare.IgnoreFillFactor))
         {
            result.Add(ObjProperty.Infos.FillFactor);
         }
         if (options.Get<bool>(Model.Compare.IgnoreAnsiNullsAndQuotedId))
         {
            result.Add(ObjProperty.Infos.AnsiNulls);
            result.Add(ObjProperty.Infos.QuotedIdentifier);
         }
         if (options.Get<bool>(Model.Compare.IgnoreCollation))
         {
            result.Add(ObjProperty.Infos.Collation);
         }
         // Ignoring dataspaces drops every storage placement property, including the partition
         // column, and it also forces Partitions to be ignored further down.
         if (options.Get<bool>(Model.Compare.IgnoreDataspaces))
         {
            result.Add(ObjProperty.Infos.Dataspace);
            result.Add(ObjProperty.Infos.PartitionColumn);
            result.Add(ObjProperty.Infos.LOBDataspace);
            result.Add(ObjProperty.Infos.FilestreamDataspace);
         }
         if (options.Get<bool>(Model.Compare.IgnoreColumnOrder))
         {
            result.Add(ObjType.Infos.Column, ObjProperty.Infos.OrderIndex);
         }
         if (options.Get<bool>(Model.Compare.IgnoreIdentitySeedIncrement))
         {
            result.Add(ObjType.Infos.Column, ObjProperty.Infos.Seed);
            result.Add(ObjType.Infos.Column, ObjProperty.Infos.Increment);
         }
         if (options.Get<bool>(Model.Compare.IgnoreUserSecurityMapping))
         {
            result.Add(ObjType.Infos.DatabasePrincipal, ObjProperty.Infos.SubType);
            result.Add(ObjType.Infos.DatabasePrincipal, ObjProperty.Infos.Login);
            result.Add(ObjType.Infos.DatabasePrincipal, ObjProperty.Infos.AsymmetricKey);
            result.Add(ObjType.Infos.DatabasePrincipal, ObjProperty.Infos.Certificate);
         }
         if (options.Get<bool>(Model.Compare.IgnoreSequenceCurrentValue))
         {
            result.Add(ObjType.Infos.Sequence, ObjProperty.Infos.SequenceCurrentValue);
         }
         // Partitions are ignored when either option asks for it or when either divisor fails the
         // ExceptAzure.More10 condition. For example, a source that passes with a target that
         // fails still ignores them, so both sides must pass for partitions to be compared.
         if (options.Get<bool>(Model.Compare.IgnorePartitions) || options.Get<bool>(Model.Compare.IgnoreDataspaces)
            || !Divisors.Conditions.ExceptAzure.More10.IsTrue(sourceDivisor) || !Divisors.Conditions.ExceptAzure.More10.IsTrue(targetDivisor))
         {
            result.Add(ObjProperty.Infos.Partitions);
         }
         // These two entries are added whatever the options say.
         result.Add(ObjProperty.Infos.IsNotTrusted);
         result.Add(ObjType.Infos.ForeignKey, ObjProperty.Infos.ReferencedIndex);

         // Runs after the option entries and fills the same list with properties chosen from the
         // source and target divisors.
         ms_conflictVersionsPropertiesGenerator.Value.FillFilter(result, sourceDivisor, targetDivisor);
         return result;
      }

      /// <summary>
      /// Collects child collections to skip. Unlike GenerateIgnoreProperties, it reads only its
      /// three options and never uses either divisor.
      /// </summary>
      public static FilterList<TypeInfo, PairCollectionInfo> GenerateIgnoreChildren(OptionsStorage options, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> sourceDivisor, TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>> targetDivisor)      {
         var result = new FilterList<TypeInfo, PairCollectionInfo>(true);
         if (options.Get<bool>(Model.Compare.IgnorePermissions))
         {
            result.Add(PairCollectionInfos.PermissionHolders);
         }
         if (options.Get<bool>(Model.Compare.IgnoreExtendedProperties))
         {
            result.Add(PairCollectionInfos.ExtendedProperties);
         }
         if (options.Get<bool>(Model.Compare.IgnoreStatistics))
         {
            result.Add(PairCollectionInfos.Statistics);
         }
         return result;
      }

      /// <summary>
      /// Keys the comparers by tree level. Level 1 uses TreeCollectionComparer, while levels 2 and
      /// 3 each get a comparer built by GetComparer from the supplied models. GetNameMapper reads
      /// the same levels 2 and 3 as server and database.
      /// </summary>
      public static NameComparers GetNameComparers(params SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext>[] models)
      {
         return new NameComparers(
            new SortedList<byte, CollectionComparer<string>>(2)
            {
               {(byte) 1, TreeCollectionComparer},
               {(byte) 2, GetComparer((byte) 2, models)},
               {(byte) 3, GetComparer((byte) 3, models)}
            }
            );
         
      }
      /// <summary>
      /// Maps the current server and database of the source model to those of the target model
      /// </summary>
      /// <param name="source">source model</param>
      /// <param name="target">target model</param>
      /// <returns>NameMapper</returns>
      public static NameMapper GetNameMapper(SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> source, SingleModel<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, PropertyHolderContext> target)
      {
         var result = new NameMapper();
         // Level 2 is read as the server and level 3 as the database. Each entry pairs the source
         // tree's current index with the target tree's index at the same level, so both trees are
         // expected to return a current item at these levels.
         result.Add(ObjType.Infos.Server, source.Tree.GetCurrentByLevel((byte) 2).Index, target.Tree.GetCurrentByLevel((byte) 2).Index);
         result.Add(ObjType.Infos.Database, source.Tree.GetCurrentByLevel((byte) 3).Index, target.Tree.GetCurrentByLevel((byte) 3).Index);
         return result;
      }
      #endregion
   }
}
