using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Utilities
{
    // Members of CollectionUtils that test any sequence for null or no items.
    public static partial class CollectionUtils
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            // Any reads at most one item, and a null sequence counts as empty.
            return items == null || !items.Any();
        }
    }
}
