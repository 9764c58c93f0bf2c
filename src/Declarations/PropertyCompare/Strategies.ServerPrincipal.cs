/*
 * Compares server principal SIDs as byte lists, passing the raw arrays to CompareListMethod with
 * default byte equality; case sensitivity does not apply to bytes and is passed as false.
 */
using Quest.Schema.Common.Interfaces.Compare;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.PairModel.Declarations.Types.Common;
using System;
using System.Collections.Generic;

namespace Quest.Schema.MSSQL.Compare.Declarations.PropertyCompare
{
	public abstract partial class Strategies
	{
		public static class ServerPrincipal
		{
			#region Property Id	SID

			public static CompareStatuses SID(PropertyValue<byte[]> source, PropertyValue<byte[]> target,
			                                  PairController controller, CompareContext context)
			{
				return CompareListMethod<byte>(source: source.Value, target: target.Value,
				                               eqFunc: EqualityComparer<byte>.Default.Equals,
				                               isCaseSensitive: false);
			}

			#endregion
		}
	}
}
