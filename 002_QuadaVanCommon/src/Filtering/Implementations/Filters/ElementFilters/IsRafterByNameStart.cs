/*
 * Passes family instances whose family name contains "rafter" anywhere, in any case.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    /// <summary>
    /// Construction element is Rafter by name
    /// </summary>
    public class IsRafterByNameStart : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        public bool Belongs(Element item)
        {
            try
            {
                // This is a substring test, not a prefix test: "Main Rafter" passes. A missing
                // symbol or family name throws, and the element then fails.
                return item is FamilyInstance && (item as FamilyInstance).Symbol.FamilyName.ToLower().Contains("rafter");
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
