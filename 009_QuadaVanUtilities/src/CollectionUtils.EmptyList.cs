using System.Collections.Generic;

namespace QuadaVan.Utilities
{
    // Members of CollectionUtils that test a list that is there for no items.
    public static partial class CollectionUtils
    {
        /// <summary>
        /// Return true if the list is there and has no items.
        /// </summary>
        public static bool IsEmptyIList<T>(this IList<T> list)
        {
            // Null gives false here, unlike IsNullOrEmpty.
            return list != null && list.Count == 0;
        }
    }
}
