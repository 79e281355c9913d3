/*
 * Passes elements accepted by the beam selection filter that BeamSelection builds for a structural
 * material type. The shown code only delegates the test.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    /// <summary>
    /// Collects all elements which are beams and have volume > 0
    /// </summary>
    public class IsNonEmptyBeam : IFilter<Element>
    {
        private ISelectionFilter _beamSelectionFilter;

        public string Guid { get; set; }
        public string Name { get; set; }

        public IsNonEmptyBeam(StructuralMaterialType materialType)
        {
            // The selection filter is built once per instance and reused for every element.
            _beamSelectionFilter = BeamSelection.NonEmptyBeamSelectionFilter(materialType);
        }

        public bool Belongs(Element item)
        {
            try
            {
                // The decision is left to the selection filter; an exception from it makes the
                // element fail.
                return _beamSelectionFilter.AllowElement(item);
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
