using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// Orthogonal projection of a point on a plane, null for a null plane or point
        /// </summary>
        public static XYZ PointProjectionOnPlane(this Plane plane, XYZ point)
        {
            if (plane == null || point == null)
                return null;

            return point - plane.Normal * (point - plane.Origin).DotProduct(plane.Normal);
        }

        /// <summary>
        /// Projection of a bound line on a plane, null when it shrinks to a point
        /// </summary>
        public static Line LineProjectationOnPlane(Plane plane, Line line)
        {
            return LineUtils.NewLineBound(PointProjectionOnPlane(plane, line.GetEndPoint(0)), PointProjectionOnPlane(plane, line.GetEndPoint(1)));
        }
    }
}
