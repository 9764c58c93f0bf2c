/*
 * Registers the property comparers used when comparing pairs of MSSQL schema objects. Fill fetches
 * the common compare object for each listed object type from the generator and attaches a typed
 * compare delegate to chosen properties. Each property is paired either with a type-specific
 * strategy from Strategies or with a shared one from the common PropertyCompareStrategies, reached
 * through the CompareDeclarations alias. After these fixed registrations, a loop over every known
 * object type gives the shared Name comparer to each type whose common object has a Name property,
 * except AssemblyFile, which keeps its own.
 */
using CompareDeclarations=Quest.Schema.Common.PairModel.Declarations;
namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare{
	using System;
	using Quest.Schema.Common.PairModel.Declarations.Types;
	using Quest.Schema.Common.PairModel.Common;
	using Quest.Schema.Common.PairModel.Declarations.Properties;
	using Quest.Schema.Common.Interfaces;
	using Quest.Schema.MSSQL.Interfaces;
	using Quest.Schema.MSSQL.Interfaces.Divisors;
	
	/// <summary>
	/// Holds no state; its only member is Fill, which changes the compare objects reached through
	/// the generator passed to it.
	/// </summary>
	internal static class Declarations{
		/// <summary>
		/// Each SetCompareMethod call pairs a property with a CompareDelegate whose first type
		/// argument is that property's value type (byte[], string, byte, SearchLevels or a List),
		/// so a strategy method's signature must match that type for the delegate to be created.
		/// The divisor type, a version interval paired with an array of server engine editions, is
		/// the same for the conditions parameter, the generator and every compare object.
		/// </summary>
		public static void Fill(IDivisorConditions<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>> conditions, CompareTypeSetGenerator<TwoPartDivisor<IntervalDivisor<Version>,ArrayDivisor<ServerEngineEditions>>,CompareContext,PairController<TwoPartDivisor<IntervalDivisor<Version>,ArrayDivisor<ServerEngineEditions>>,Interfaces.PropertyHolderContext,CompareContext> > generator){
			var serverPrincipal =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.ServerPrincipal);
			// SID uses its own ServerPrincipal strategy rather than the shared byte-array comparer
			// used for certificate and key properties further down.
			serverPrincipal.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.SID, new CompareDelegate<byte[],CompareContext>(Strategies.ServerPrincipal.SID));
			
			var partitionScheme =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.PartitionScheme);
			// File group lists are compared as lists of SearchLevels, the same element type used
			// for the foreign key, included index and statistic column lists below.
			partitionScheme.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.FileGroups, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels >,CompareContext>(Strategies.PartitionScheme.FileGroups));
			
			var partitionParameter =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.PartitionParameter);
			// Range is a list of strings, compared by the partition parameter's own strategy.
			partitionParameter.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Range, new CompareDelegate<System.Collections.Generic.List<string >,CompareContext>(Strategies.PartitionParameter.Range));
			
			var assemblyFile =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.AssemblyFile);
			// This is the only Name comparer registered in this method before the final loop;
			// every other type with a Name property receives the shared one there.
			assemblyFile.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Name, new CompareDelegate<string,CompareContext>(Strategies.AssemblyFile.Name));
			// Content is raw bytes and goes to the shared ArrayOfByte strategy, as do the SHACash
			// and PublicKey properties of certificates and asymmetric keys.
			assemblyFile.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Content, new CompareDelegate<byte[],CompareContext>(CompareDeclarations.PropertyCompareStrategies<CompareContext>.ArrayOfByte));
			
			var certificate =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Certificate);
			certificate.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.SHACash, new CompareDelegate<byte[],CompareContext>(CompareDeclarations.PropertyCompareStrategies<CompareContext>.ArrayOfByte));
			
			var asymmetricKey =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.AsymmetricKey);
			asymmetricKey.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.SHACash, new CompareDelegate<byte[],CompareContext>(CompareDeclarations.PropertyCompareStrategies<CompareContext>.ArrayOfByte));
			// The asymmetric key registers two byte-array properties on the same compare object,
			// and both use the shared comparer.
			asymmetricKey.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.PublicKey, new CompareDelegate<byte[],CompareContext>(CompareDeclarations.PropertyCompareStrategies<CompareContext>.ArrayOfByte));
			
			var procedure =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Procedure);
			// Body for procedures, functions, views, defaults, rules, triggers, checks, default
			// constraints and columns is each bound to a separate method in Strategies rather than
			// one shared body comparer.
			procedure.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Procedure.Body));
			
			var function = generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Function);
			function.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Function.Body));
			
			var view = generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.View);
			view.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.View.Body));
			
			var @default =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Default);
			@default.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Default.Body));
			
			var rule =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Rule);
			rule.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Rule.Body));
			
			var dMLTrigger =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.DMLTrigger);
			dMLTrigger.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.DMLTrigger.Body));
			// This is the same Strategies.TriggerEvents comparer used for DDL triggers below,
			// so any change to it affects both kinds of trigger.
			dMLTrigger.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.TriggerEvents, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.MSSQL.Interfaces.TriggerEvent>,CompareContext>(Strategies.TriggerEvents));
			
			// DDL triggers register the same two properties as DML triggers: a Body with its own
			// strategy and TriggerEvents with the shared one.
			var dDLTrigger =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.DDLTrigger);
			dDLTrigger.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.DDLTrigger.Body));
			dDLTrigger.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.TriggerEvents, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.MSSQL.Interfaces.TriggerEvent>,CompareContext>(Strategies.TriggerEvents));
			
			var check =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Check);
			check.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Check.Body));
			
			var foreignKey =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.ForeignKey);
			// Columns and RefColumns are bound to separate strategies even though both are lists
			// of SearchLevels.
			foreignKey.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Columns, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels>,CompareContext>(Strategies.ForeignKey.Columns));
			foreignKey.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.RefColumns, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels>,CompareContext>(Strategies.ForeignKey.RefColumns));
			
			var defaultDRI =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.DefaultDRI);
			defaultDRI.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.DefaultDRI.Body));
			
			var column =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Column);
			column.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Body, new CompareDelegate<string,CompareContext>(Strategies.Column.Body));
			// Default here is a single SearchLevels value rather than a list, unlike the column
			// lists of keys, indexes and statistics.
			column.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Default, new CompareDelegate<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels,CompareContext>(Strategies.Column.Default));
			
			var index =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Index);
			// FillFactor is compared as a single byte; the index also registers three list-valued
			// properties whose element types are IndexColumn, SearchLevels and Partition.
			index.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.FillFactor, new CompareDelegate<byte,CompareContext>(Strategies.Index.FillFactor));
			index.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.IndexedColumns, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.MSSQL.Interfaces.IndexColumn>,CompareContext>(Strategies.Index.IndexedColumns));
			index.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.IncludedColumns, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels>,CompareContext>(Strategies.Index.IncludedColumns));
			index.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Partitions, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.MSSQL.Interfaces.Partition>,CompareContext>(Strategies.Index.Partitions));			
			
			var statistic =  generator.GetCommonObject(Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Statistic);
			// Statistic is the last type with fixed registrations; after this point only the Name
			// comparer is set.
			statistic.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Columns, new CompareDelegate<System.Collections.Generic.List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels>,CompareContext>(Strategies.Statistic.Columns));

			// Iterating Dictionary.Values covers every object type known to ObjType.Infos,
			// including types not named above, so a type added to that dictionary picks up the
			// shared Name comparer without an edit here, as long as the generator has a common
			// object for it.
			foreach(var type in Quest.Schema.MSSQL.Interfaces.ObjType.Infos.Dictionary.Values){
				// AssemblyFile is skipped so that the comparer set for its Name above is not
				// overwritten. Without this check the loop would replace that comparer with the
				// common one.
				if(type!=Quest.Schema.MSSQL.Interfaces.ObjType.Infos.AssemblyFile){
					// TryGetCommonObject reports absence through its return value, so types the
					// generator has no common object for are skipped, and so are those whose
					// common object has no Name property.
					if(generator.TryGetCommonObject(type, out CommonCompareMainType<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, CompareContext, PairController<TwoPartDivisor<IntervalDivisor<Version>, ArrayDivisor<ServerEngineEditions>>, Interfaces.PropertyHolderContext, CompareContext>> typeOutput) && typeOutput.ContainsProperty(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Name)){
						// This adds to the registrations made above rather than replacing any of
						// them, since apart from AssemblyFile none of those types set a Name
						// comparer.
						typeOutput.SetCompareMethod(Quest.Schema.MSSQL.Interfaces.ObjProperty.Infos.Name, new CompareDelegate<string,CompareContext>(CompareDeclarations.PropertyCompareStrategies<CompareContext>.Name));
					}
				}
			}
		}
	}
}
