/*
 * Hooks the MSSQL compare setup into the shared pre-initialization service. The registered
 * callback, when invoked, initializes SetGenerators.PairModelGenerator.
 */
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.PairModel.Common.ObjectPair;
using Quest.Schema.MSSQL.Interfaces;
using Quest.Schema.MSSQL.Interfaces.Action;
using Quest.Schema.MSSQL.Interfaces.NameResolvers.Names;
using Quest.Shared.CloneSupport;
using Quest.Shared.Collections;
using Quest.Schema.Common.Interfaces.UpdateOptions;
using Quest.Schema.Common.Interfaces.Update;
using Quest.Schema.MSSQL.Interfaces.Groups;
using Quest.Shared.Decorators.Values;
using Quest.Schema.MSSQL.Interfaces.ObjectProperty;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Model;



namespace Quest.Schema.MSSQL.Compare
{
	public static class DependencyInjectionInitializer
	{
		/// <summary>
		/// The static constructor performs the registration once, before the first access to any
		/// member of this class.
		/// </summary>
		static DependencyInjectionInitializer()
		{
			Quest.Schema.Common.Interfaces.GlobalServices.Get<Quest.Schema.Common.Interfaces.PreInitializationService>(Quest.Shared.ProviderPlatforms.All)
				.Register(
					delegate(Quest.Schema.Common.Interfaces.Divisor divisor)
					{
						// The divisor argument is ignored; the same PairModelGenerator holder is
						// initialized whatever divisor the service passes.
						SetGenerators.PairModelGenerator.Initialize();
					}
				);
		}
		/// <summary>
		/// Has no body. Calling it forces the static constructor above to run if it has not
		/// already.
		/// </summary>
		public static void Initialize()
		{
		}
	}
}
