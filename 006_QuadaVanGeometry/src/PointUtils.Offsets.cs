using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of PointUtils for the point of a line nearest to a point, a point moved along a direction, and points compared.
    public static partial class PointUtils
    {
        /// <summary>
        /// The point of the line nearest to the point (the line taken unbound); null when there is no line.
        /// </summary>
        public static XYZ GetNearestPoint(Line line, XYZ point)
        {
            if (line == null || point == null)
            {
                return null;
            }
            // This relies on line.Direction being a unit vector. Example: origin (0,0,0),
            // direction (1,0,0) and point (3,4,0) give (3,0,0).
            return line.Origin + line.Direction * (point - line.Origin).DotProduct(line.Direction);
        }

        /// <summary>
        /// The point moved by the distance along the direction.
        /// </summary>
        public static XYZ OffsetPoint(this XYZ point, double distance, XYZ direction)
        {
            // The direction is normalized, so only the distance sets how far the point moves.
            // Example: (1,1,0), 2 and (0,5,0) give (1,3,0).
            return point + direction.Normalize() * distance;
        }

        public static bool EqualsXYZ(this XYZ a, XYZ b)
        {
            // A null on either side gives false, even when both are null.
            return a != null && b != null && a.IsTwoPointsEqualByDoubleComparison(b);
        }
    }
}
