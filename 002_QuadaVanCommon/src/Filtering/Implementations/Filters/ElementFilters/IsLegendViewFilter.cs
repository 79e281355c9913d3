/*
 * Passes only views whose view type is Legend.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class IsLegendViewFilter : IFilter<Element>
    {
        public string Guid { get; set; } = "4473CE7F-12E5-4ABE-95C8-36797698B7E4";
        public string Name { get; set; } = "Is Legend View";

        public bool Belongs(Element item)
        {
            try
            {
                var v = item as View;
                // The type check runs first, so v is never null when ViewType is read.
                return item is View && (v.ViewType == ViewType.Legend);
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
