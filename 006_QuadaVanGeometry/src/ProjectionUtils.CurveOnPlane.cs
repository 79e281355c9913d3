using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of ProjectionUtils for a line projected onto a plane.
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// The line projected perpendicularly onto the plane (null for other curves or a line that projects to a point).
        /// </summary>
        public static Curve CurveProjectionOnPlane(this Curve curve, Plane plane)
        {
            // Only lines are projected; arcs and other curves give null.
            if (!(curve is Line))
            {
                return null;
            }
            XYZ p0 = ProjectOnPlane(curve.GetEndPoint(0), plane);
            XYZ p1 = ProjectOnPlane(curve.GetEndPoint(1), plane);
            // A line square to the plane projects to nearly one point; end points closer than
            // 0.0001 give null.
            return p0.DistanceTo(p1) < 0.0001 ? null : Line.CreateBound(p0, p1);
        }

        private static XYZ ProjectOnPlane(XYZ point, Plane plane)
        {
            XYZ normal = plane.Normal.Normalize();
            // Example: plane origin (0,0,5), normal (0,0,1) and point (1,2,8) give (1,2,5).
            return point - normal * normal.DotProduct(point - plane.Origin);
        }
    }
}
