using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Utilities
{
    // Members of CollectionUtils that part 005 calls and 006 does not.
    public static partial class CollectionUtils
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }
    }
}
