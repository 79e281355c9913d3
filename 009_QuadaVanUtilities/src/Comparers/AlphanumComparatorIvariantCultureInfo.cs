using System;
using System.Collections.Generic;

namespace QuadaVan.Utilities.Comparers
{
    /// <summary>
    /// Natural order of the texts of the items, the non-digit runs compared with the invariant culture.
    /// </summary>
    public class AlphanumComparatorIvariantCultureInfo<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            return AlphanumComparatorFast<T>.Compare(x?.ToString(), y?.ToString(), StringComparison.InvariantCulture);
        }
    }
}
