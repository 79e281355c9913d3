/*
 * Passes elements for which VolumeUtils.IsNonZeroVolume returns true, and makes the element fail
 * if that call throws.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    /// <summary>
    /// Collects elements with non zero volume
    /// </summary>
    public class IsNonZeroVolumeFilter : IFilter<Element>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        public bool Belongs(Element item)
        {
            try
            {
                return ElementUtils.VolumeUtils.IsNonZeroVolume(item);
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
