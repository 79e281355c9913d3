using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of CurveUtils for curves' end points, points and vectors, how curves lie on each other, run parallel and connect, loops, transforms, lengthening and arcs.
    public static partial class CurveUtils
    {
        /// <summary>
        /// Revit lengths are in feet, so 0.001 is about 0.3 mm.
        /// </summary>
        private const double ConnectionTolerance = 0.001;

        /// <summary>
        /// The two end points of the curve
        /// </summary>
        public static List<XYZ> GetEndPoints(this Curve curve)
        {
            return GetCurvePoints(curve);
        }

        /// <summary>
        /// The end points of all the curves
        /// </summary>
        public static List<XYZ> GetEndPoints(this List<Curve> curves)
        {
            return GetPointsOfCurves(curves, false);
        }

        /// <summary>
        /// All points of the curve: its tessellation, the end points included
        /// </summary>
        public static List<XYZ> GetCurvePointsAll(this Curve curve)
        {
            // A null curve gives an empty list, not null.
            return curve == null ? new List<XYZ>() : curve.Tessellate().ToList();
        }

        /// <summary>
        /// The unit vector along the curve going away from the end point nearest to the point (not normalized: the whole chord)
        /// </summary>
        public static XYZ GetVectorFromPoint(this Curve curve, XYZ point, bool normalize = true)
        {
            if (curve == null || point == null)
                return null;

            XYZ p0 = curve.GetEndPoint(0), p1 = curve.GetEndPoint(1);
            // On a tie the vector runs from end point 0 to end point 1.
            XYZ vector = p0.DistanceTo(point) <= p1.DistanceTo(point) ? p1 - p0 : p0 - p1;
            return normalize ? vector.Normalize() : vector;
        }

        /// <summary>
        /// The unit vector of the curve going away from its end point 0 or 1
        /// </summary>
        public static XYZ GetVectorOfCurveFromEndPoint(this Curve curve, int index)
        {
            // The end point itself is always nearest to itself, so index 0 gives start to end and
            // index 1 gives end to start.
            return GetVectorFromPoint(curve, curve.GetEndPoint(index));
        }

        /// <summary>
        /// The unit vector from one point to another (the curve gives the sense only when the points are one)
        /// </summary>
        public static XYZ GetVector(this Curve curve, XYZ from, XYZ to)
        {
            // With no usable pair of points the curve sets the sense: a null from means the start
            // point, so the vector runs start to end.
            if (from == null || to == null || from.IsAlmostEqualTo(to))
                return GetVectorFromPoint(curve, from ?? curve.GetEndPoint(0));

            return (to - from).Normalize();
        }

        /// <summary>
        /// True when the curves have the same end points in the same order (and the same middle point)
        /// </summary>
        public static bool IsCurvesEqual(this Curve a, Curve b, double tolerance = ConnectionTolerance)
        {
            if (a == null || b == null)
                return false;

            // The middle point tells apart curves with the same ends, such as an arc and the line
            // across its ends.
            return a.GetEndPoint(0).DistanceTo(b.GetEndPoint(0)) <= tolerance && a.GetEndPoint(1).DistanceTo(b.GetEndPoint(1)) <= tolerance
                && a.Evaluate(0.5, true).DistanceTo(b.Evaluate(0.5, true)) <= tolerance;
        }

        /// <summary>
        /// True when the point lies on the curve
        /// </summary>
        public static bool IsOnCurve(this Curve curve, XYZ point, double tolerance = ConnectionTolerance)
        {
            return curve != null && point != null && curve.Distance(point) <= tolerance;
        }

        /// <summary>
        /// True when the other curve lies on the curve: its end points and its middle point
        /// </summary>
        public static bool IsOnCurve(this Curve curve, Curve other, double tolerance = ConnectionTolerance)
        {
            // Only three samples are tested, so a curve that leaves this one between them and
            // comes back still passes.
            return curve != null && other != null && IsOnCurve(curve, other.GetEndPoint(0), tolerance)
                && IsOnCurve(curve, other.GetEndPoint(1), tolerance) && IsOnCurve(curve, other.Evaluate(0.5, true), tolerance);
        }

        /// <summary>
        /// True when the point lies on the line between its end points, not on them
        /// </summary>
        public static bool IsOnCurveAndNotEndPoint(Line line, XYZ point, double tolerance)
        {
            // The strict > keeps points within the tolerance of either end out.
            return IsOnCurve(line, point, tolerance) && line.GetEndPoint(0).DistanceTo(point) > tolerance
                && line.GetEndPoint(1).DistanceTo(point) > tolerance;
        }

        /// <summary>
        /// True when the curves (their chords) run parallel, in either sense; the tolerance is the sine of the angle between them
        /// </summary>
        public static bool AreParallel(this Curve a, Curve b, double tolerance = ConnectionTolerance)
        {
            return a != null && b != null && AreParallel(a, Chord(b), tolerance);
        }

        /// <summary>
        /// True when the curve (its chord) runs parallel to the direction, in either sense
        /// </summary>
        public static bool AreParallel(this Curve curve, XYZ direction, double tolerance = ConnectionTolerance)
        {
            if (curve == null || direction == null)
                return false;

            // With both vectors unit length, the cross product's length is the sine of the angle.
            // A tolerance of 0.001 allows about 0.057 degrees.
            return Chord(curve).CrossProduct(direction.Normalize()).GetLength() <= tolerance;
        }

        /// <summary>
        /// True when the curves (their chords) are square to each other
        /// </summary>
        public static bool IsLinesPerpendicular(this Curve a, Curve b)
        {
            // The dot product of unit chords is the cosine of their angle. The 1e-6 limit is far
            // tighter than the one AreParallel uses.
            return a != null && b != null && Math.Abs(Chord(a).DotProduct(Chord(b))) <= 1e-6;
        }

        private static XYZ Chord(Curve curve)
        {
            // An unbound line has no end points, so its direction stands in for the chord.
            if (curve is Line line && !line.IsBound)
                return line.Direction.Normalize();

            return (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        /// <summary>
        /// The end point the two curves share, null when they share none
        /// </summary>
        public static XYZ GetConnectionPoint(this Curve a, Curve b, double tolerance = ConnectionTolerance)
        {
            if (a == null || b == null || !a.IsBound || !b.IsBound)
                return null;

            // The point returned is a's end, not b's, and a's start is tried first.
            foreach (XYZ p in new[] { a.GetEndPoint(0), a.GetEndPoint(1) })
                if (p.DistanceTo(b.GetEndPoint(0)) <= tolerance || p.DistanceTo(b.GetEndPoint(1)) <= tolerance)
                    return p;

            return null;
        }

        /// <summary>
        /// The end point the two curves share, and which end point of the source curve it is
        /// </summary>
        public static XYZ GetConnectionPointAndPosition(this Curve source, Curve other, ref LineConection position)
        {
            // Reset first so a caller reusing the variable sees NotPositioned when the curves
            // share no end.
            position = LineConection.NotPositioned;
            XYZ p = GetConnectionPoint(source, other);
            if (p != null)
                position = p.DistanceTo(source.GetEndPoint(0)) <= ConnectionTolerance ? LineConection.SourceFirstPoint : LineConection.SourceSecondPoint;

            return p;
        }

        /// <summary>
        /// True when the curves share an end point
        /// </summary>
        public static bool AreConnected(this Curve a, Curve b)
        {
            return GetConnectionPoint(a, b) != null;
        }

        /// <summary>
        /// True when the point is an end point of both curves
        /// </summary>
        public static bool AreConnectedInEndPoint(this Curve a, Curve b, XYZ point)
        {
            return IsEndPoint(a, point) && IsEndPoint(b, point);
        }

        private static bool IsEndPoint(Curve curve, XYZ point, double tolerance = ConnectionTolerance)
        {
            return curve != null && point != null && curve.IsBound
                && (curve.GetEndPoint(0).DistanceTo(point) <= tolerance || curve.GetEndPoint(1).DistanceTo(point) <= tolerance);
        }

        /// <summary>
        /// One line over two lines that lie on one straight line and meet or overlap, null when they don't
        /// </summary>
        public static Curve ConnectCurves(this Curve a, Curve b)
        {
            // Collinear also holds for lines pointing opposite ways, so b may run against a.
            if (!(a is Line) || !(b is Line) || !a.IsCollinearCurves(b))
                return null;

            XYZ dir = Chord(a);
            var points = new List<XYZ> { a.GetEndPoint(0), a.GetEndPoint(1), b.GetEndPoint(0), b.GetEndPoint(1) };
            double aMin = Math.Min(a.GetEndPoint(0).DotProduct(dir), a.GetEndPoint(1).DotProduct(dir));
            double aMax = Math.Max(a.GetEndPoint(0).DotProduct(dir), a.GetEndPoint(1).DotProduct(dir));
            double bMin = Math.Min(b.GetEndPoint(0).DotProduct(dir), b.GetEndPoint(1).DotProduct(dir));
            double bMax = Math.Max(b.GetEndPoint(0).DotProduct(dir), b.GetEndPoint(1).DotProduct(dir));
            // The lines are measured along a's direction. For example, a spanning 0 to 5 and b
            // spanning 5.0005 to 8 have a gap within the tolerance and join to 0 to 8.
            if (bMin > aMax + ConnectionTolerance || aMin > bMax + ConnectionTolerance)
                return null;

            // The new line always runs the way of a, whatever b's sense.
            XYZ start = points.OrderBy(p => p.DotProduct(dir)).First();
            XYZ end = points.OrderBy(p => p.DotProduct(dir)).Last();
            return LineUtils.NewLineBound(start, end);
        }

        /// <summary>
        /// The curves of the list (the curve itself left out) that share an end point with the curve
        /// </summary>
        public static List<Curve> GetConnectedCurvesOnEndsOfCurve(this List<Curve> curves, Curve curve)
        {
            if (curves == null || curve == null)
                return new List<Curve>();

            // A copy of the curve, in either direction, is left out as well as the curve itself.
            return curves.FindAll(x => !ReferenceEquals(x, curve) && !x.IsCurvesEqualAnyDirection(curve) && AreConnected(x, curve));
        }

        /// <summary>
        /// The first curve of the list that has the point as an end point, null when none has
        /// </summary>
        public static Curve GetCurveByEndPointEqualToPoint(this List<Curve> curves, XYZ point)
        {
            return curves?.Find(x => IsEndPoint(x, point));
        }

        /// <summary>
        /// The curves of the list that have the point as an end point
        /// </summary>
        public static List<Curve> GetCurvesWithEndPoint(this List<Curve> curves, XYZ point, double tolerance = ConnectionTolerance)
        {
            if (curves == null || point == null)
                return new List<Curve>();

            return curves.FindAll(x => IsEndPoint(x, point, tolerance));
        }

        /// <summary>
        /// A curve of the side (first) and a curve of the other side (last) that share an end point; both stay null when none do
        /// </summary>
        public static void FindConnectedCurves(List<Curve> side, List<Curve> otherSide, ref Curve first, ref Curve last)
        {
            if (side == null || otherSide == null)
                return;

            foreach (Curve c in side)
            {
                // The first curve of side that has a match wins. When there is no match, first and
                // last keep whatever the caller passed in.
                Curve other = otherSide.Find(x => AreConnected(c, x));
                if (other != null)
                {
                    first = c;
                    last = other;
                    return;
                }
            }
        }

        /// <summary>
        /// True when the curves make a closed loop: every end point is an end point of another curve
        /// (one curve is closed when it is cyclic and unbound, or its ends meet)
        /// </summary>
        public static bool CheckIfLoopIsClosed(this List<Curve> curves)
        {
            if (curves == null || curves.Count == 0)
                return false;

            // A single unbound curve, such as a full circle, counts as closed.
            if (curves.Count == 1)
                return !curves[0].IsBound || curves[0].GetEndPoint(0).DistanceTo(curves[0].GetEndPoint(1)) <= ConnectionTolerance;

            foreach (Curve c in curves)
            {
                // With more than one curve, any unbound curve fails the loop.
                if (!c.IsBound)
                    return false;

                for (int i = 0; i < 2; i++)
                {
                    XYZ p = c.GetEndPoint(i);
                    // Only end points are matched, so any set in which every end meets another
                    // curve passes. Two separate triangles in one list pass, for example.
                    if (!curves.Any(x => !ReferenceEquals(x, c) && IsEndPoint(x, p)))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The end points of the curves, without repeats when distinct
        /// </summary>
        public static List<XYZ> GetPointsOfCurves(this List<Curve> curves, bool distinct = true)
        {
            return GetPointsOfCurves(curves, distinct, true, false);
        }

        /// <summary>
        /// The points of the curves: their end points (all tessellation points when not endPointsOnly),
        /// without repeats when distinct; with tessellateArcs the arcs give their tessellation points too
        /// </summary>
        public static List<XYZ> GetPointsOfCurves(this List<Curve> curves, bool distinct, bool endPointsOnly, bool tessellateArcs)
        {
            var points = new List<XYZ>();
            if (curves == null)
                return points;

            foreach (Curve c in curves.Where(x => x != null && x.IsBound))
            {
                // With endPointsOnly and tessellateArcs both set, lines still give their two end
                // points while every other curve gives its tessellation.
                IEnumerable<XYZ> ps = !endPointsOnly || (tessellateArcs && !(c is Line)) ? c.Tessellate() : (IEnumerable<XYZ>)GetCurvePoints(c);
                foreach (XYZ p in ps)
                    if (!distinct || !points.Any(x => x.IsAlmostEqualTo(p, ConnectionTolerance)))
                        points.Add(p);
            }

            return points;
        }

        /// <summary>
        /// All points of the curves (their tessellation), without repeats when distinct; only the end points when not tessellate
        /// </summary>
        public static List<XYZ> GetAllPoints(this List<Curve> curves, bool distinct = true, bool tessellate = true)
        {
            // tessellate is passed inverted, as endPointsOnly.
            return GetPointsOfCurves(curves, distinct, !tessellate, false);
        }

        /// <summary>
        /// All points of the curves (their tessellation), without repeats when distinct
        /// </summary>
        public static List<XYZ> GetAllPointsOfCurves(this List<Curve> curves, bool distinct = true)
        {
            return GetPointsOfCurves(curves, distinct, false, false);
        }

        /// <summary>
        /// The curves taken through the transform
        /// </summary>
        public static List<Curve> GetCurvesTransformed(this List<Curve> curves, Transform t)
        {
            if (curves == null)
                return null;

            // With no transform the result is a new list holding the same curve objects.
            return t == null ? curves.ToList() : curves.Select(x => x.CreateTransformed(t)).ToList();
        }

        /// <summary>
        /// The curve turned (reversed when needed) to run the way of the direction
        /// </summary>
        public static Curve MakeCurveGoDirection(this Curve curve, XYZ direction)
        {
            return MakeCurveGoDirection(curve, direction, out _);
        }

        public static Curve MakeCurveGoDirection(this Curve curve, XYZ direction, out bool isReversed)
        {
            isReversed = false;
            if (curve == null || direction == null || !curve.IsBound)
                return curve;

            // Only a negative dot product reverses the curve, so a curve square to the direction
            // stays as it is.
            if ((curve.GetEndPoint(1) - curve.GetEndPoint(0)).DotProduct(direction) < 0)
            {
                isReversed = true;
                return curve.CreateReversed();
            }

            return curve;
        }

        public static Curve ReverseCurve(Curve curve)
        {
            return curve?.CreateReversed();
        }

        /// <summary>
        /// The curve lengthened at its start and its end (a line; other curves stay as they are)
        /// </summary>
        public static Curve LenthenCurve(this Curve curve, double startExtension, double endExtension)
        {
            // Any curve that is not a Line comes back as the same object.
            return curve is Line line ? line.LengthenLine(startExtension, endExtension) : curve;
        }

        /// <summary>
        /// The arc from one end point to the other through the point on the arc, null when the points are on one line
        /// </summary>
        public static Arc NewArc(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            try
            {
                // Arc.Create throws for points on one line; every other failure also ends as null
                // here.
                return Arc.Create(end0, end1, pointOnArc);
            }
            catch
            {
                return null;
            }
        }

        public static Arc NewArc(Plane plane, double radius, double startAngle, double endAngle)
        {
            return Arc.Create(plane, radius, startAngle, endAngle);
        }

        /// <summary>
        /// The angle the arc spans
        /// </summary>
        public static double GetArcAngle(this Arc arc)
        {
            // For an arc the parameters are angles in radians, so a half circle gives pi.
            return arc.GetEndParameter(1) - arc.GetEndParameter(0);
        }
    }
}
