using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace Ac.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// An opening family instance in its host, seen as the box of its cut.
    /// </summary>
    public class HostOpening
    {
        public HostOpening(FamilyInstance opening)
        {
            Opening = opening;
            OpeningOutline = BoundingBoxUtils.GetOutline(BoundingBoxUtils.GetBoundingBox(opening, null));
        }

        public FamilyInstance Opening { get; }

        /// <summary>
        /// Outline of the opening's bounding box in model coordinates.
        /// </summary>
        public Outline OpeningOutline { get; }
    }
}
