/*
 * Passes family instances whose host element id is one of the given integer ids.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class FamilyInstanceHostIdFilter : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        List<int> _hostIds = new List<int>();

        public FamilyInstanceHostIdFilter(List<int> hostIds)
        {
            // Stored without a check. A null list makes Any throw, and that exception is caught in
            // Belongs, so every element fails.
            _hostIds = hostIds;
        }

        public bool Belongs(Element item)
        {
            try
            {
                // Elements that are not family instances, or that have no host, fail before the id
                // list is searched.
                return item is FamilyInstance && (item as FamilyInstance).Host != null && 
                    _hostIds.Any(id => id == (item as FamilyInstance).Host.Id.IntegerValue);
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
