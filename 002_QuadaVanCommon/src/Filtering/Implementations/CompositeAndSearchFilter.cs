/*
 * Combines several search filters so that an item passes only when every one of them accepts it
 * under the same criteria object.
 */
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositeAndSearchFilter : ISearchFilter<object>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        private IEnumerable<ISearchFilter<object>> _searchFilters;

        public CompositeAndSearchFilter(IEnumerable<ISearchFilter<object>> searchFilters)
        {
            _searchFilters = searchFilters;
        }

        /// <summary>
        /// Stops at the first filter that rejects the item, so later filters are not asked. With an
        /// empty sequence the loop never runs and the result is true.
        /// </summary>
        public bool Belongs(object item, object criteria)
        {
            var returnValue = true;

            foreach (var filter in _searchFilters)
            {
                if (!filter.Belongs(item, criteria))
                    return false;
            }

            return returnValue;
        }
    }
}
