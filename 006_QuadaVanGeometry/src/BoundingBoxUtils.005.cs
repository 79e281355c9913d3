using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of BoundingBoxUtils that part 005 calls and 006 does not.
    public static partial class BoundingBoxUtils
    {
        public static XYZ GetBoundingBoxMidPoint(this Element element)
        {
            BoundingBoxXYZ box = element?.get_BoundingBox(null);
            return box == null ? null : (box.Min + box.Max) / 2;
        }
    }
}
