// Stand-in for Autodesk.Revit.DB.HermiteSpline (Revit cannot be had here): a cubic Hermite curve through its control
// points, tangents by finite differences (Catmull-Rom); parameter i at control point i.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class HermiteSpline : Curve
    {
        private HermiteSpline(IList<XYZ> controlPoints, IList<XYZ> tangents, bool periodic)
        {
            ControlPoints = controlPoints.ToList();
            Tangents = tangents.ToList();
            IsPeriodic = periodic;
            MakeBound(0, periodic ? ControlPoints.Count : ControlPoints.Count - 1);
        }

        public IList<XYZ> ControlPoints { get; }

        public IList<XYZ> Tangents { get; }

        public bool IsPeriodic { get; }

        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            if (controlPoints == null || controlPoints.Count < 2)
            {
                throw new ArgumentException("A spline needs two control points or more.", nameof(controlPoints));
            }
            var n = controlPoints.Count;
            XYZ At(int i) => periodic ? controlPoints[(i + n) % n] : controlPoints[Math.Max(0, Math.Min(n - 1, i))];
            var tangents = Enumerable.Range(0, n).Select(i => (At(i + 1) - At(i - 1)) / (periodic || (i > 0 && i < n - 1) ? 2 : 1)).ToList();
            return new HermiteSpline(controlPoints, tangents, periodic);
        }

        protected override XYZ PointAt(double parameter)
        {
            var n = ControlPoints.Count;
            var segment = (int)Math.Max(0, Math.Min(Math.Floor(parameter), (IsPeriodic ? n : n - 1) - 1));
            var t = parameter - segment;
            var i0 = segment % n;
            var i1 = (segment + 1) % n;
            double t2 = t * t, t3 = t2 * t;
            return ControlPoints[i0] * (2 * t3 - 3 * t2 + 1) + Tangents[i0] * (t3 - 2 * t2 + t)
                + ControlPoints[i1] * (-2 * t3 + 3 * t2) + Tangents[i1] * (t3 - t2);
        }

        protected override void GetUnboundRange(out double start, out double end)
        {
            start = 0;
            end = IsPeriodic ? ControlPoints.Count : ControlPoints.Count - 1;
        }

        public override Curve CreateTransformed(Transform transform) =>
            new HermiteSpline(ControlPoints.Select(transform.OfPoint).ToList(), Tangents.Select(transform.OfVector).ToList(), IsPeriodic);

        public override Curve CreateReversed() =>
            new HermiteSpline(ControlPoints.Reverse().ToList(), Tangents.Reverse().Select(t => t.Negate()).ToList(), IsPeriodic);
    }
}
