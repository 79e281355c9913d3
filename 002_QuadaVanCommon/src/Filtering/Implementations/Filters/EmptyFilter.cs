/*
 * Filter that passes every item and keeps no state.
 */
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters
{
    public class EmptyFilter<T> : IFilter<T>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public bool Belongs(T item)
        {
            return true;
        }

        public void Reset() { }
    }
}
