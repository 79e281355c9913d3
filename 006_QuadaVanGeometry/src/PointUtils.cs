using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.Geometry
{
    public static partial class PointUtils
    {
        /// <summary>
        /// Return true if every coordinate of the points differs by no more than delta
        /// </summary>
        public static bool IsTwoPointsEqualByDoubleComparison(this XYZ a, XYZ b, double delta = DoubleUtilities.TOLERANCE)
        {
            if (a == null || b == null)
                return false;

            return a.X.IsDoublesEqual(b.X, delta) && a.Y.IsDoublesEqual(b.Y, delta) && a.Z.IsDoublesEqual(b.Z, delta);
        }

        /// <summary>
        /// Middle point between two points
        /// </summary>
        public static XYZ GetMiddlePoint(this XYZ a, XYZ b)
        {
            return (a + b) / 2;
        }

        /// <summary>
        /// Distance from one point to another, negative when the way goes against the direction
        /// </summary>
        public static double GetDistanceWithSign(XYZ from, XYZ to, XYZ direction)
        {
            var distance = from.DistanceTo(to);

            if ((to - from).DotProduct(direction) < 0)
                return -distance;

            return distance;
        }
    }
}
