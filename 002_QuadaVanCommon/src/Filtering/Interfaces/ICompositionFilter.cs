/*
 * A filter that also exposes a list of child filters.
 */
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Interfaces
{
    public interface ICompositionFilter<T> : IFilter<T>
    {
        List<IFilter<T>> Filters { get; set; }
    }
}
