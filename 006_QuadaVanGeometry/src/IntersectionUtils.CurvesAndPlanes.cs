using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of IntersectionUtils for where curves, lines and planes meet each other, and a line meets a face.
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// Used for the parallel test and to spot a degenerate arc; end and point checks use 1e-6.
        /// </summary>
        private const double Tolerance = 1e-9;

        /// <summary>
        /// The point where the curve meets the plane, null when it runs parallel to it or does not reach it.
        /// A bound line is met within its ends, also with hasToBeInSegment false (CutInfo.CheckIfFacePlaneCutIsClean and
        /// BeamBoundaryParser test face edges and rays so), an unbound line anywhere; other curves within their ends.
        /// </summary>
        public static XYZ CurvePlaneIntersection(this Curve curve, Plane plane, bool hasToBeInSegment = false)
        {
            if (curve == null || plane == null)
                return null;

            if (curve is Line line)
                return LinePlaneIntersection(line, plane, line.IsBound);

            if (curve is Arc arc)
                return ArcPlaneIntersection(arc, plane).FirstOrDefault();

            // Other curves are replaced by their tessellation chords, so a hit lies on a chord and
            // may sit slightly off the curve.
            IList<XYZ> points = curve.Tessellate();
            for (int i = 1; i < points.Count; i++)
            {
                XYZ p = LinePlaneIntersection(points[i - 1], points[i], plane, true);
                if (p != null)
                    return p;
            }

            return null;
        }

        /// <summary>
        /// The points where the curves meet the plane (see the one-curve form), without repeats
        /// </summary>
        public static List<XYZ> CurvePlaneIntersection(this List<Curve> curves, Plane plane, bool hasToBeInSegment = false)
        {
            var points = new List<XYZ>();
            if (curves == null)
                return points;

            foreach (Curve curve in curves)
            {
                XYZ p = CurvePlaneIntersection(curve, plane, hasToBeInSegment);
                // Repeats are dropped with the default IsAlmostEqualTo tolerance, and the points
                // follow the order of the curves.
                if (p != null && !points.Any(x => x.IsAlmostEqualTo(p)))
                    points.Add(p);
            }

            return points;
        }

        private static XYZ LinePlaneIntersection(Line line, Plane plane, bool inSegment)
        {
            if (!line.IsBound)
                return LinePlaneIntersection(line.Origin, line.Origin + line.Direction, plane, false);

            return LinePlaneIntersection(line.GetEndPoint(0), line.GetEndPoint(1), plane, inSegment);
        }

        private static XYZ LinePlaneIntersection(XYZ p0, XYZ p1, Plane plane, bool inSegment)
        {
            XYZ n = plane.Normal.Normalize();
            double d0 = (p0 - plane.Origin).DotProduct(n);
            double along = (p1 - p0).DotProduct(n);
            if (Math.Abs(along) < Tolerance)
                return null;

            // d0 is p0's signed distance to the plane and along is how far that distance changes
            // from p0 to p1. For example, d0 = 2 and along = -4 give t = 0.5, the midpoint.
            double t = -d0 / along;
            // The 1e-6 slack lets hits right at the end points count.
            if (inSegment && (t < -1e-6 || t > 1 + 1e-6))
                return null;

            return p0 + (p1 - p0) * t;
        }

        /// <summary>
        /// The points where the arc meets the plane (none, one or two)
        /// </summary>
        public static List<XYZ> ArcPlaneIntersection(this Arc arc, Plane plane)
        {
            var points = new List<XYZ>();
            XYZ n = plane.Normal.Normalize();
            // the arc's circle: C + R (cos t X + sin t Y); its signed distance to the plane is a cos t + b sin t + c
            double a = arc.Radius * arc.XDirection.DotProduct(n);
            double b = arc.Radius * arc.YDirection.DotProduct(n);
            double c = (arc.Center - plane.Origin).DotProduct(n);
            double r = Math.Sqrt(a * a + b * b);
            // With r near zero the arc's plane is parallel to the plane; with |c| > r the circle
            // never reaches it.
            if (r < Tolerance || Math.Abs(c) > r)
                return points;

            double phi = Math.Atan2(b, a);
            // a cos t + b sin t equals r cos(t - phi), so the roots are t = phi ± acos(-c / r).
            // The clamp keeps rounding from pushing Acos past ±1.
            double delta = Math.Acos(Math.Max(-1, Math.Min(1, -c / r)));
            // A tangent circle gives delta = 0 and the same point twice; the repeat check keeps
            // one.
            foreach (double t in new[] { phi + delta, phi - delta })
            {
                XYZ p = arc.Center + (arc.XDirection * Math.Cos(t) + arc.YDirection * Math.Sin(t)) * arc.Radius;
                // A bound arc keeps only points within 1e-6 of the arc itself.
                if ((!arc.IsBound || arc.Distance(p) < 1e-6) && !points.Any(x => x.IsAlmostEqualTo(p)))
                    points.Add(p);
            }

            return points;
        }

        /// <summary>
        /// The endless line where the two planes meet, null when they are parallel
        /// </summary>
        public static Line PlanePlaneIntersection(this Plane plane1, Plane plane2)
        {
            if (plane1 == null || plane2 == null)
                return null;

            XYZ n1 = plane1.Normal.Normalize();
            XYZ n2 = plane2.Normal.Normalize();
            XYZ direction = n1.CrossProduct(n2);
            if (direction.GetLength() < 1e-6)
                return null;

            double d1 = n1.DotProduct(plane1.Origin);
            double d2 = n2.DotProduct(plane2.Origin);
            double n12 = n1.DotProduct(n2);
            double det = 1 - n12 * n12;
            // This is the point on both planes nearest the world origin. For example, z = 3 and x
            // = 2 give d1 = 3, d2 = 2, n12 = 0 and the point (2, 0, 3).
            XYZ point = n1 * ((d1 - d2 * n12) / det) + n2 * ((d2 - d1 * n12) / det);
            return Line.CreateUnbound(point, direction.Normalize());
        }

        /// <summary>
        /// The points where the line meets the face
        /// </summary>
        public static List<XYZ> FindIntersectionMethod(this Line line, Face face)
        {
            if (line == null || face == null)
                return new List<XYZ>();

            return GetIntersections(line, face);
        }

        /// <summary>
        /// The point where the two endless lines through the lines meet, null when they are parallel or pass each other
        /// </summary>
        public static XYZ GetLinesIntersectionPoint(this Line line1, Line line2)
        {
            if (line1 == null || line2 == null)
                return null;

            XYZ d1 = line1.Direction, d2 = line2.Direction;
            XYZ cross = d1.CrossProduct(d2);
            double c2 = cross.DotProduct(cross);
            // c2 is the squared length of the cross product, so this means a sine under about
            // 1e-6: the lines are parallel.
            if (c2 < 1e-12)
                return null;

            XYZ w = line2.Origin - line1.Origin;
            double t = w.CrossProduct(d2).DotProduct(cross) / c2;
            double s = w.CrossProduct(d1).DotProduct(cross) / c2;
            XYZ p1 = line1.Origin + d1 * t;
            XYZ p2 = line2.Origin + d2 * s;
            // Skew lines give two different closest points; only a gap under 1e-6 counts as
            // meeting.
            return p1.DistanceTo(p2) < 1e-6 ? p1 : null;
        }

        /// <summary>
        /// The points where the two curves really meet (within their ends; an unbound curve is met anywhere)
        /// </summary>
        public static List<XYZ> GetIntersectPointsReal(Curve curve1, Curve curve2)
        {
            var points = new List<XYZ>();
            if (curve1 is Line l1 && curve2 is Line l2)
            {
                XYZ p = GetLinesIntersectionPoint(l1, l2);
                // For bound lines the point must also lie on both segments.
                if (p != null && (!l1.IsBound || l1.Distance(p) < 1e-6) && (!l2.IsBound || l2.Distance(p) < 1e-6))
                    points.Add(p);

                return points;
            }

            // Only Overlap returns points; curves that lie on each other report Equal, Subset or
            // Superset and give no points here.
            if (curve1 != null && curve2 != null && curve1.Intersect(curve2, out IntersectionResultArray results) == SetComparisonResult.Overlap)
                foreach (IntersectionResult r in results)
                    points.Add(r.XYZPoint);

            return points;
        }

        /// <summary>
        /// True when the first curve lies on the second one (a part of it, or the same curve)
        /// </summary>
        public static bool IsCurvesSubsetOrEqual(Curve curve, Curve of)
        {
            if (curve == null || of == null)
                return false;

            // Three samples within 1e-6, far tighter than the 0.001 used in CurveUtils.
            return of.Distance(curve.GetEndPoint(0)) < 1e-6 && of.Distance(curve.GetEndPoint(1)) < 1e-6
                && of.Distance(curve.Evaluate(0.5, true)) < 1e-6;
        }

        /// <summary>
        /// The points where the curve crosses the curves of the list, each with the curve of the list it crosses
        /// (points where they only touch at common end points are left out)
        /// </summary>
        public static List<Tuple<XYZ, Curve>> GetIntersectionPointsAndCurvesWithCurve(this List<Curve> curves, Curve curve)
        {
            return GetAllIntersectionPointsAndCurvesWithCurve(curves, curve)
                .FindAll(x => !(IsEndPoint(curve, x.Item1) && IsEndPoint(x.Item2, x.Item1)));
        }

        /// <summary>
        /// All points where the curve meets the curves of the list, each with the curve of the list it meets
        /// </summary>
        public static List<Tuple<XYZ, Curve>> GetAllIntersectionPointsAndCurvesWithCurve(this List<Curve> curves, Curve curve)
        {
            var result = new List<Tuple<XYZ, Curve>>();
            if (curves == null || curve == null)
                return result;

            foreach (Curve c in curves)
                foreach (XYZ p in GetIntersectPointsReal(c, curve))
                    result.Add(new Tuple<XYZ, Curve>(p, c));

            return result;
        }

        private static bool IsEndPoint(Curve curve, XYZ point)
        {
            // An unbound curve has no end points and so never matches.
            return curve.IsBound && (curve.GetEndPoint(0).IsAlmostEqualTo(point, 1e-6) || curve.GetEndPoint(1).IsAlmostEqualTo(point, 1e-6));
        }
    }
}
