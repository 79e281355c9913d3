using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of CurveUtils for curves compared and measured: equal, collinear, vertical, their angle, length and direction.
    public static partial class CurveUtils
    {
        /// <summary>
        /// The line dropped onto the plane z = 0.
        /// </summary>
        public static Curve GetHorizontalLineZ0(Line line)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);
            // A vertical line drops to a single point, and Line.CreateBound throws for a line that
            // short.
            return Line.CreateBound(new XYZ(p0.X, p0.Y, 0), new XYZ(p1.X, p1.Y, 0));
        }

        /// <summary>
        /// True when the curves have the same end points, in either direction.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(this Curve a, Curve b, double tolerance = 0.001)
        {
            // Null on either side counts as not equal rather than throwing.
            if (a == null || b == null)
            {
                return false;
            }
            XYZ a0 = a.GetEndPoint(0), a1 = a.GetEndPoint(1), b0 = b.GetEndPoint(0), b1 = b.GetEndPoint(1);
            // The second test accepts a reversed copy: a from P to Q matches b from Q to P.
            return (a0.DistanceTo(b0) <= tolerance && a1.DistanceTo(b1) <= tolerance)
                || (a0.DistanceTo(b1) <= tolerance && a1.DistanceTo(b0) <= tolerance);
        }

        public static bool IsPointOnCurve(this Curve curve, XYZ point)
        {
            // The 0.001 tolerance is in Revit's internal units (feet).
            return curve != null && point != null && curve.Distance(point) < 0.001;
        }

        public static double GetLength(this Curve curve)
        {
            return curve.Length;
        }

        /// <summary>
        /// The angle between the directions (start to end) of the two curves, 0 to pi.
        /// </summary>
        public static double CurveAngle(this Curve a, Curve b)
        {
            return (a.GetEndPoint(1) - a.GetEndPoint(0)).AngleTo(b.GetEndPoint(1) - b.GetEndPoint(0));
        }

        public static bool IsCurveVertical(this Curve curve)
        {
            XYZ p0 = curve.GetEndPoint(0);
            XYZ p1 = curve.GetEndPoint(1);
            // Only X and Y are compared, so any line whose plan offset is under 0.0001 counts,
            // whatever its length in Z.
            return Math.Abs(p0.X - p1.X) < 0.0001 && Math.Abs(p0.Y - p1.Y) < 0.0001;
        }

        /// <summary>
        /// True when both curves lie on one straight line.
        /// </summary>
        public static bool IsCollinearCurves(this Curve a, Curve b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            XYZ da = (a.GetEndPoint(1) - a.GetEndPoint(0)).Normalize();
            XYZ db = (b.GetEndPoint(1) - b.GetEndPoint(0)).Normalize();
            // The cross product of two unit vectors has the sine of their angle as its length, so
            // opposite directions also pass here.
            if (da.CrossProduct(db).GetLength() > 0.0001)
            {
                return false;
            }
            XYZ between = b.GetEndPoint(0) - a.GetEndPoint(0);
            // The offset between the start points must itself lie along a, or be zero; otherwise
            // the lines are parallel but apart.
            return between.GetLength() < 0.0001 || da.CrossProduct(between).GetLength() < 0.0001;
        }

        /// <summary>
        /// The unit direction of the curve, turned to point along +X (then +Y, then +Z).
        /// </summary>
        public static XYZ GetVectorOfCurveByToPositiveDirection(this Curve curve)
        {
            XYZ v = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            // The first coordinate that is not near zero sets the sense. For example (0, -0.6,
            // 0.8) has X near zero, so Y decides and the result is (0, 0.6, -0.8).
            double first = Math.Abs(v.X) > 0.0001 ? v.X : Math.Abs(v.Y) > 0.0001 ? v.Y : v.Z;
            return first < 0 ? v.Negate() : v;
        }
    }
}
