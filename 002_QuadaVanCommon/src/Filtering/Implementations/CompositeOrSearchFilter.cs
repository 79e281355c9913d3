/*
 * Combines search filters with logical OR. The same item and criteria go to each filter in
 * sequence, and the method returns true at the first acceptance.
 */
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositeOrSearchFilter : ISearchFilter<object>
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        private IEnumerable<ISearchFilter<object>> _searchFilters;

        public CompositeOrSearchFilter(IEnumerable<ISearchFilter<object>> searchFilters)
        {
            _searchFilters = searchFilters;
        }

        public bool Belongs(object item, object criteria)
        {
            var returnValue = false;

            foreach (var filter in _searchFilters)
            {
                returnValue = filter.Belongs(item, criteria) || returnValue;
                if (returnValue)
                {
                    return true;
                }
            }

            // This line is reached only when no filter accepted the item, which includes an empty
            // sequence, so the result here is false.
            return returnValue;
        }
    }
}
