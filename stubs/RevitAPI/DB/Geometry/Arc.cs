// Stand-in for Autodesk.Revit.DB.Arc (Revit cannot be had here): center + radius * (cos t * XDirection + sin t * YDirection), t the angle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Arc : Curve
    {
        private Arc(XYZ center, double radius, XYZ xDirection, XYZ yDirection, double startAngle, double endAngle)
        {
            if (radius < XYZ.Tolerance || endAngle - startAngle < XYZ.Tolerance)
            {
                throw new ArgumentException("The arc is degenerate.");
            }
            Center = center;
            Radius = radius;
            // Revit requires the axes to be unit length and perpendicular and throws otherwise,
            // while this stub normalizes the x axis and makes the y axis perpendicular to it
            // without complaint.
            XDirection = xDirection.Normalize();
            YDirection = (yDirection - XDirection * yDirection.DotProduct(XDirection)).Normalize();
            MakeBound(startAngle, endAngle);
            if (Length < Line.ShortCurveTolerance)
            {
                throw new ArgumentException("The curve is too short.");
            }
        }

        public XYZ Center { get; }

        public double Radius { get; }

        public XYZ XDirection { get; }

        public XYZ YDirection { get; }

        public XYZ Normal => XDirection.CrossProduct(YDirection);

        public override double Period => 2 * Math.PI;

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc(center, radius, xAxis, yAxis, startAngle, endAngle);

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            new Arc(plane.Origin, radius, plane.XVec, plane.YVec, startAngle, endAngle);

        /// <summary>The arc from <paramref name="end0"/> to <paramref name="end1"/> through <paramref name="pointOnArc"/>.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            var a = end0 - pointOnArc;
            var b = end1 - pointOnArc;
            var n = a.CrossProduct(b);
            if (n.GetLength() < XYZ.Tolerance)
            {
                throw new ArgumentException("The three points are collinear.");
            }
            // circumcenter of the triangle
            var center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(n) / (2 * n.DotProduct(n));
            var x = (end0 - center).Normalize();
            var normal = n.Normalize().Negate();
            var y = normal.CrossProduct(x);
            var end = x.AngleOnPlaneTo(end1 - center, normal);
            return new Arc(center, end0.DistanceTo(center), x, y, 0, end);
        }

        protected override XYZ PointAt(double parameter) => Center + (XDirection * Math.Cos(parameter) + YDirection * Math.Sin(parameter)) * Radius;

        protected override void GetUnboundRange(out double start, out double end)
        {
            start = 0;
            end = 2 * Math.PI;
        }

        public override double Length => Radius * (GetEndParameter(1) - GetEndParameter(0));

        public override double ApproximateLength => Length;

        public override IntersectionResult Project(XYZ point)
        {
            var v = point - Center;
            var angle = Math.Atan2(v.DotProduct(YDirection), v.DotProduct(XDirection));
            var candidates = new[] { angle, angle + 2 * Math.PI, angle - 2 * Math.PI }.Where(IsInside).ToList();
            if (IsBound)
            {
                candidates.Add(startParameter);
                candidates.Add(endParameter);
            }
            var best = candidates.OrderBy(t => PointAt(t).DistanceTo(point)).First();
            return Result(best, point);
        }

        /// <summary>The points where a line meets this arc.</summary>
        internal IEnumerable<XYZ> IntersectLine(Line line)
        {
            var n = Normal;
            var points = new List<XYZ>();
            var along = line.Direction.DotProduct(n);
            if (Math.Abs(along) > 1e-9)
            {
                // the line pierces the arc's plane in one point
                points.Add(line.Origin + line.Direction * ((Center - line.Origin).DotProduct(n) / along));
            }
            else if (Math.Abs((line.Origin - Center).DotProduct(n)) < IntersectionTolerance)
            {
                // in the plane: solve |o + d t - c| = r
                var o = line.Origin - Center;
                var b = o.DotProduct(line.Direction);
                var disc = b * b - (o.DotProduct(o) - Radius * Radius);
                if (disc >= -IntersectionTolerance)
                {
                    var root = Math.Sqrt(Math.Max(0, disc));
                    points.Add(line.Origin + line.Direction * (-b - root));
                    points.Add(line.Origin + line.Direction * (-b + root));
                }
            }
            return points.Where(p => Project(p).Distance < IntersectionTolerance && line.Project(p).Distance < IntersectionTolerance);
        }

        public override Curve CreateTransformed(Transform transform)
        {
            var x = transform.OfVector(XDirection);
            return new Arc(transform.OfPoint(Center), Radius * x.GetLength(), x, transform.OfVector(YDirection), GetEndParameter(0), GetEndParameter(1));
        }

        public override Curve CreateReversed() =>
            new Arc(Center, Radius, XDirection, YDirection.Negate(), -GetEndParameter(1), -GetEndParameter(0));
    }
}
