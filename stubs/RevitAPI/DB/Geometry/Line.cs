// Stand-in for Autodesk.Revit.DB.Line (Revit cannot be had here): origin + direction * t, t the distance from the origin.
using System;

namespace Autodesk.Revit.DB
{
    public partial class Line : Curve
    {
        /// <summary>Revit refuses curves shorter than this (Application.ShortCurveTolerance, in feet).</summary>
        internal const double ShortCurveTolerance = 0.00256;

        private Line(XYZ origin, XYZ direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public XYZ Origin { get; }

        public XYZ Direction { get; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            var length = endpoint1.DistanceTo(endpoint2);
            if (length < ShortCurveTolerance)
            {
                // Revit refuses a line this short with its own ArgumentsInconsistentException,
                // which does not derive from System.ArgumentException; this stub throws
                // System.ArgumentException instead, so a catch clause typed for one of them does
                // not catch the other.
                throw new ArgumentException("The curve is too short.");
            }
            var line = new Line(endpoint1, (endpoint2 - endpoint1) / length);
            line.MakeBound(0, length);
            return line;
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            var unit = direction.Normalize();
            if (unit.IsZeroLength())
            {
                throw new ArgumentException("The direction has zero length.", nameof(direction));
            }
            var line = new Line(origin, unit);
            line.MakeUnbound();
            return line;
        }

        protected override XYZ PointAt(double parameter) => Origin + Direction * parameter;

        protected override void GetUnboundRange(out double start, out double end)
        {
            start = double.NegativeInfinity;
            end = double.PositiveInfinity;
        }

        public override double Length => IsBound ? endParameter - startParameter : double.PositiveInfinity;

        public override double ApproximateLength => Length;

        public override System.Collections.Generic.IList<XYZ> Tessellate() => new[] { GetEndPoint(0), GetEndPoint(1) };

        public override IntersectionResult Project(XYZ point)
        {
            var t = (point - Origin).DotProduct(Direction);
            if (IsBound)
            {
                t = Math.Max(startParameter, Math.Min(endParameter, t));
            }
            return Result(t, point);
        }

        public override Curve CreateTransformed(Transform transform) => IsBound
            ? CreateBound(transform.OfPoint(GetEndPoint(0)), transform.OfPoint(GetEndPoint(1)))
            : CreateUnbound(transform.OfPoint(Origin), transform.OfVector(Direction));

        public override Curve CreateReversed() => IsBound ? CreateBound(GetEndPoint(1), GetEndPoint(0)) : CreateUnbound(Origin, Direction.Negate());

        internal static SetComparisonResult IntersectLines(Line a, Line b, IntersectionResultArray results)
        {
            if (a.Direction.CrossProduct(b.Direction).GetLength() < 1e-9)
            {
                if ((b.Origin - a.Origin).CrossProduct(a.Direction).GetLength() > IntersectionTolerance)
                {
                    return SetComparisonResult.Disjoint;
                }
                // one carrier: compare the parameter ranges on a
                double s1 = a.GetEndParameter(0), e1 = a.GetEndParameter(1);
                double bs = (b.IsBound ? b.GetEndPoint(0) : b.Origin).Subtract(a.Origin).DotProduct(a.Direction);
                double be = (b.IsBound ? b.GetEndPoint(1) : b.Origin).Subtract(a.Origin).DotProduct(a.Direction);
                double s2 = b.IsBound ? Math.Min(bs, be) : double.NegativeInfinity, e2 = b.IsBound ? Math.Max(bs, be) : double.PositiveInfinity;
                const double tol = IntersectionTolerance;
                bool Same(double x, double y) => x == y || Math.Abs(x - y) < tol;
                if (Same(s1, s2) && Same(e1, e2)) return SetComparisonResult.Equal;
                if (s1 >= s2 - tol && e1 <= e2 + tol) return SetComparisonResult.Subset;
                if (s2 >= s1 - tol && e2 <= e1 + tol) return SetComparisonResult.Superset;
                var from = Math.Max(s1, s2);
                var to = Math.Min(e1, e2);
                if (to < from - tol) return SetComparisonResult.Disjoint;
                results.Append(a.Result(from, null));
                if (to - from > tol) results.Append(a.Result(to, null));
                return SetComparisonResult.Overlap;
            }
            ClosestPoints(a.Origin, a.Origin + a.Direction, b.Origin, b.Origin + b.Direction, false, out var p, out var q);
            var ta = (p - a.Origin).DotProduct(a.Direction);
            var tb = (q - b.Origin).DotProduct(b.Direction);
            if (p.DistanceTo(q) > IntersectionTolerance || !a.IsInside(ta) && a.GetEndPointDistance(p) > IntersectionTolerance
                || !b.IsInside(tb) && b.GetEndPointDistance(q) > IntersectionTolerance)
            {
                return SetComparisonResult.Disjoint;
            }
            results.Append(a.Result(Math.Max(a.GetEndParameter(0), Math.Min(a.GetEndParameter(1), ta)), null));
            return SetComparisonResult.Overlap;
        }

        private double GetEndPointDistance(XYZ point) => Math.Min(GetEndPoint(0).DistanceTo(point), GetEndPoint(1).DistanceTo(point));

        /// <summary>The closest points of two lines through p0-p1 and q0-q1 (clamped to the segments if asked); false when parallel.</summary>
        internal static bool ClosestPoints(XYZ p0, XYZ p1, XYZ q0, XYZ q1, bool clamp, out XYZ p, out XYZ q)
        {
            var d1 = p1 - p0;
            var d2 = q1 - q0;
            var r = p0 - q0;
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), b = d1.DotProduct(d2), c = d1.DotProduct(r), f = d2.DotProduct(r);
            var denominator = a * e - b * b;
            if (Math.Abs(denominator) < 1e-12 * a * e)
            {
                p = p0;
                q = q0;
                return false;
            }
            var s = (b * f - c * e) / denominator;
            var t = (a * f - b * c) / denominator;
            if (clamp)
            {
                s = Math.Max(0, Math.Min(1, s));
                t = Math.Max(0, Math.Min(1, (b * s + f) / e));
                s = Math.Max(0, Math.Min(1, (b * t - c) / a));
            }
            p = p0 + d1 * s;
            q = q0 + d2 * t;
            return true;
        }
    }
}
