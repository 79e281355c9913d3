using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class LineUtils
    {
        /// <summary>
        /// Create a bound line between two points, null if we can't (null points, too short line)
        /// </summary>
        public static Line NewLineBound(XYZ p0, XYZ p1)
        {
            try
            {
                if (p0 != null && p1 != null)
                    return Line.CreateBound(p0, p1);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Create a line from p0 to p1, bound or unbound (then through p0 in the direction to p1), null if we can't
        /// </summary>
        public static Line NewLine(XYZ p0, XYZ p1, bool bound = true)
        {
            if (bound)
                return NewLineBound(p0, p1);

            try
            {
                if (p0 != null && p1 != null)
                    return Line.CreateUnbound(p0, p1 - p0);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Return true if the lines have the same end points in the same order (unbound: the same origin and direction)
        /// </summary>
        public static bool AreLinesEqual(Line a, Line b)
        {
            if (a == null || b == null)
                return a == b;

            if (a.IsBound != b.IsBound)
                return false;

            if (!a.IsBound)
                return a.Origin.IsAlmostEqualTo(b.Origin) && a.Direction.IsAlmostEqualTo(b.Direction);

            return a.GetEndPoint(0).IsAlmostEqualTo(b.GetEndPoint(0)) && a.GetEndPoint(1).IsAlmostEqualTo(b.GetEndPoint(1));
        }

        /// <summary>
        /// Shortest distance between the two (endless) lines through the given lines,
        /// -1 when it can't be computed: a line is null or the lines are parallel
        /// </summary>
        public static double Distance3D(Line a, Line b)
        {
            if (a == null || b == null)
                return -1;

            var cross = a.Direction.CrossProduct(b.Direction);
            if (cross.IsZeroLength())
                return -1;

            return Math.Abs((b.Origin - a.Origin).DotProduct(cross.Normalize()));
        }
    }
}
