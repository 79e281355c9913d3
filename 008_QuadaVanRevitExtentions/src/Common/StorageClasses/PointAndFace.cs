/*
 * Pairs a point with a Revit face; it has no logic of its own.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class PointAndFace
    {
        public XYZ Point;
        public Face Face;

        public PointAndFace()
        {
        }

        public PointAndFace(XYZ point, Face face)
        {
            Point = point;
            Face = face;
        }
    }
}
