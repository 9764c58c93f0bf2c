/*
 * Supplies the shared helpers called by the per-object strategy classes. The full-body helper
 * returns Encrypted when either side holds the encrypted-body value; otherwise it picks a mode
 * from the owner type and a case-insensitive name comparer from the parent level, then defers to
 * the base overload with the ignore-comments-and-whitespace option. The partial-body helper
 * forwards the parent level and that option.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.PairModel.Declarations.Types;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using Quest.Schema.MSSQL.Compare.Declarations.PairConstructors.Constructors;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.ObjectProperties;
using static Quest.Schema.MSSQL.Interfaces.ObjProperty;
using Quest.Schema.MSSQL.Interfaces.Options.Model;
using CompareOptions = Quest.Schema.MSSQL.Interfaces.Options.Model.Compare;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies : Schema.Common.PairModel.Declarations.PropertyCompareStrategies<CompareContext>
	{
		protected static CompareStatuses CompareBodyFullMethod(PairController controller, string source, string target,
		                                                       CompareContext context, byte parentLevel, int ownerType)
		{
			// This check runs before anything else, so an encrypted body on either side never
			// reaches the text comparison, even when the other side is readable.
			if (source == PropertyDefaults.EncryptedBody.Value || target == PropertyDefaults.EncryptedBody.Value)
				return CompareStatuses.Encrypted;
			var ignoreCase = context.NameComparers.GetNameComparerIgnoreCase(parentLevel);
			var mode = 0;
			// An owner type equal to 2359296 selects mode 2 and any other value selects mode 1, so
			// the initial 0 is never passed on.
			switch (ownerType)
			{
				case 2359296:
					{
						mode = 2;
						break;
					}
				default:
					{
						mode = 1;
						break;
					}
			}

			// The comments-and-whitespace option is read from the context on each call and passed
			// on with the chosen mode and comparer.
			return CompareBodyFullMethod(
				controller,
				source,
				target,
				context,
				mode,
				ignoreCase,
				context.Options.Get<bool>(CompareOptions.IgnoreCommentsAndWhitespaces));
		}

		protected static CompareStatuses CompareBodyPartMethod(PairController controller, string source, string target,
		                                                       CompareContext context, byte parentLevel)
		{
			return CompareBodyPartMethod(
				controller,
				source, target,
				context,
				parentLevel,
				context.Options.Get<bool>(CompareOptions.IgnoreCommentsAndWhitespaces));
		}

		#region Specific

		internal static CompareStatuses TriggerEvents(PropertyValue<System.Collections.Generic.List<TriggerEvent>> source,
		                                              PropertyValue<System.Collections.Generic.List<TriggerEvent>> target,
		                                              PairController controller, CompareContext context)
		{
			// Trigger events are compared with no custom equality function and with case-sensitive
			// matching, unlike the other list strategies here, which pass false.
			return CompareListMethod<TriggerEvent>(source: source.Value, target: target.Value, eqFunc: null, isCaseSensitive: true);
		}

		#endregion
	}
}
