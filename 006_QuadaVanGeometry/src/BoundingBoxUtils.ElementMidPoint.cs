using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of BoundingBoxUtils for the middle of an element's bounding box.
    public static partial class BoundingBoxUtils
    {
        public static XYZ GetBoundingBoxMidPoint(this Element element)
        {
            // Model box (no view); the middle is taken from Min and Max without applying the box's
            // transform.
            BoundingBoxXYZ box = element?.get_BoundingBox(null);
            return box == null ? null : (box.Min + box.Max) / 2;
        }
    }
}
