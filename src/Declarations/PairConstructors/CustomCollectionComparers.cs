using System;
using Quest.Schema.Common.Interfaces;

namespace Quest.Schema.MSSQL.Compare.Declarations.PairConstructors
{
    /// <summary>
    /// Comparers that key the children of particular pairs instead of the level's name comparer.
    /// </summary>
    internal static class CustomCollectionComparers
    {
        /// <summary>
        /// Stop words match without regard to case, whatever the database collation says.
        /// </summary>
        public static readonly CollectionComparer<string> FullTextStopLanguageChildrenComparer =
            new CollectionComparer<string>(StringComparer.OrdinalIgnoreCase, true, new string[0]);
    }
}
