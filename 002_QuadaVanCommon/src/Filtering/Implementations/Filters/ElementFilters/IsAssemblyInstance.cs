/*
 * Passes only elements that are assembly instances; every other element, including null, fails.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class IsAssemblyInstance : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        public bool Belongs(Element item)
        {
            try
            {
                return item is AssemblyInstance;
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
