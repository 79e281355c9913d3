using Autodesk.Revit.DB;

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
            BoundingBoxXYZ box = opening.get_BoundingBox(null);
            OpeningOutline = box == null ? null : new Outline(box.Min, box.Max);
        }

        public FamilyInstance Opening { get; }

        /// <summary>
        /// Outline of the opening's bounding box in model coordinates; null when it has no geometry.
        /// </summary>
        public Outline OpeningOutline { get; }
    }
}
