using System.Collections.Generic;

namespace QuadaVan.Utilities
{
    public static partial class CollectionUtils
    {
        /// <summary>
        /// Return true if the list is null or has no items.
        /// </summary>
        public static bool IsNullOrEmptyIList<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
