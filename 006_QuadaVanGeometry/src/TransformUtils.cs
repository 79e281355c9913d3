using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// Planes, lines and points taken through transforms
    /// </summary>
    public static class TransformUtils
    {
        public static Plane GetPlaneTransformed(Plane plane, Transform t)
        {
            if (plane == null || t == null)
                return plane;

            return Plane.CreateByOriginAndBasis(t.OfPoint(plane.Origin), t.OfVector(plane.XVec), t.OfVector(plane.YVec));
        }

        public static Line GetLineTransformed(Transform t, Line line)
        {
            if (line == null || t == null)
                return line;

            return (Line)line.CreateTransformed(t);
        }

        /// <summary>
        /// The point turned by the angle about the axis through the center
        /// </summary>
        public static XYZ GetPointRotated(XYZ point, XYZ center, XYZ axis, double angle)
        {
            return Transform.CreateRotationAtPoint(axis, angle, center).OfPoint(point);
        }
    }
}
