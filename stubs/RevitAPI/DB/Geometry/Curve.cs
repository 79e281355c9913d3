// Stand-in for Autodesk.Revit.DB.Curve, IntersectionResult and IntersectionResultArray (Revit cannot be had here):
// a parametric curve, bound to [start, end] or unbound, with evaluation, projection and curve-curve intersection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class Curve : GeometryObject
    {
        /// <summary>Distance under which two curves are taken to meet.</summary>
        internal const double IntersectionTolerance = 1.0e-6;

        protected double startParameter;
        protected double endParameter;

        public bool IsBound { get; protected set; }

        public bool IsCyclic => Period > 0;

        public virtual double Period => 0;

        /// <summary>The point at a raw parameter.</summary>
        protected abstract XYZ PointAt(double parameter);

        /// <summary>The unbound curve's parameter range (infinite for a line).</summary>
        protected abstract void GetUnboundRange(out double start, out double end);

        public abstract Curve CreateTransformed(Transform transform);

        public abstract Curve CreateReversed();

        public double GetEndParameter(int index)
        {
            if (!IsBound)
            {
                GetUnboundRange(out var s, out var e);
                return index == 0 ? s : e;
            }
            return index == 0 ? startParameter : endParameter;
        }

        public XYZ GetEndPoint(int index)
        {
            if (!IsBound)
            {
                throw new InvalidOperationException("The curve is unbound.");
            }
            if (index != 0 && index != 1)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return PointAt(index == 0 ? startParameter : endParameter);
        }

        public void MakeBound(double startParameter, double endParameter)
        {
            if (endParameter <= startParameter)
            {
                throw new ArgumentException("The end parameter must be greater than the start parameter.");
            }
            this.startParameter = startParameter;
            this.endParameter = endParameter;
            IsBound = true;
        }

        public void MakeUnbound()
        {
            GetUnboundRange(out startParameter, out endParameter);
            IsBound = false;
        }

        public double ComputeRawParameter(double normalizedParameter) =>
            GetEndParameter(0) + normalizedParameter * (GetEndParameter(1) - GetEndParameter(0));

        public double ComputeNormalizedParameter(double rawParameter) =>
            (rawParameter - GetEndParameter(0)) / (GetEndParameter(1) - GetEndParameter(0));

        public XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? ComputeRawParameter(parameter) : parameter);

        public bool IsInside(double parameter) => !IsBound || (parameter >= startParameter - 1e-9 && parameter <= endParameter + 1e-9);

        public virtual double Length => ApproximateLength;

        /// <summary>The length of the tessellation (exact for lines and arcs, which override Length).</summary>
        public virtual double ApproximateLength
        {
            get
            {
                var points = Tessellate();
                double length = 0;
                for (int i = 1; i < points.Count; i++)
                {
                    length += points[i - 1].DistanceTo(points[i]);
                }
                return length;
            }
        }

        /// <summary>Points along the bound curve, end points included.</summary>
        public virtual IList<XYZ> Tessellate()
        {
            // Revit picks the number of points per curve to stay within its tessellation
            // tolerance, while this stub always gives 65 points at equal parameter steps, even for
            // a straight line.
            const int segments = 64;
            var s = GetEndParameter(0);
            var e = GetEndParameter(1);
            return Enumerable.Range(0, segments + 1).Select(i => PointAt(s + (e - s) * i / segments)).ToList();
        }

        public Curve Clone() => (Curve)MemberwiseClone();

        /// <summary>The nearest point of the curve (its end points included) to <paramref name="point"/>.</summary>
        public virtual IntersectionResult Project(XYZ point)
        {
            // sample, then narrow down by golden-section search around the best sample
            const int samples = 128;
            var s = GetEndParameter(0);
            var e = GetEndParameter(1);
            var step = (e - s) / samples;
            var best = Enumerable.Range(0, samples + 1).Select(i => s + step * i).OrderBy(t => PointAt(t).DistanceTo(point)).First();
            double a = Math.Max(s, best - step), b = Math.Min(e, best + step);
            var g = (Math.Sqrt(5) - 1) / 2;
            for (int i = 0; i < 100; i++)
            {
                var c = b - g * (b - a);
                var d = a + g * (b - a);
                if (PointAt(c).DistanceTo(point) < PointAt(d).DistanceTo(point)) b = d; else a = c;
            }
            return Result((a + b) / 2, point);
        }

        internal IntersectionResult Result(double parameter, XYZ from)
        {
            var onCurve = PointAt(parameter);
            return new IntersectionResult(onCurve, parameter, from == null ? 0 : onCurve.DistanceTo(from));
        }

        public double Distance(XYZ point) => Project(point).Distance;

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>Disjoint, Overlap with the meeting points, or for two curves on one carrier Equal, Subset, Superset or Overlap.</summary>
        public virtual SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            if (this is Line a && curve is Line b)
            {
                return Line.IntersectLines(a, b, resultArray);
            }
            var other = this is Line ? this : curve;
            var arc = (this is Line ? curve : this) as Arc;
            IEnumerable<double> parameters = other is Line line && arc != null
                ? arc.IntersectLine(line).Select(p => Project(p).Parameter)
                : IntersectByTessellation(curve);
            foreach (var t in parameters.OrderBy(t => t))
            {
                var point = PointAt(t);
                if (!resultArray.Cast<IntersectionResult>().Any(r => r.XYZPoint.DistanceTo(point) < IntersectionTolerance * 10))
                {
                    // Only XYZPoint and Parameter are filled here; UVPoint stays null, where Revit
                    // puts the parameters of the point on both curves into it.
                    resultArray.Append(Result(t, null));
                }
            }
            // Apart from a pair of lines, this stub reports only Disjoint or Overlap, so two arcs
            // on one circle give Overlap with sample points here rather than Revit's Equal, Subset
            // or Superset.
            return resultArray.IsEmpty ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }

        private IEnumerable<double> IntersectByTessellation(Curve curve)
        {
            var mine = Tessellate();
            var theirs = curve.Tessellate();
            for (int i = 1; i < mine.Count; i++)
            {
                for (int j = 1; j < theirs.Count; j++)
                {
                    if (!Line.ClosestPoints(mine[i - 1], mine[i], theirs[j - 1], theirs[j], true, out var p, out var q)
                        || p.DistanceTo(q) > Math.Max(mine[i - 1].DistanceTo(mine[i]), theirs[j - 1].DistanceTo(theirs[j])))
                    {
                        continue;
                    }
                    // refine by alternating projections
                    var point = (p + q) / 2;
                    for (int k = 0; k < 20; k++)
                    {
                        point = curve.Project(Project(point).XYZPoint).XYZPoint;
                    }
                    var mineResult = Project(point);
                    if (mineResult.Distance < IntersectionTolerance)
                    {
                        yield return mineResult.Parameter;
                    }
                }
            }
        }
    }

    public partial class IntersectionResult
    {
        public IntersectionResult()
        {
        }

        internal IntersectionResult(XYZ point, double parameter, double distance)
        {
            XYZPoint = point;
            Parameter = parameter;
            Distance = distance;
        }

        public XYZ XYZPoint { get; internal set; }

        public UV UVPoint { get; internal set; }

        public double Parameter { get; internal set; }

        public double Distance { get; internal set; }
    }

    public partial class IntersectionResultArray : IEnumerable<IntersectionResult>
    {
        private readonly List<IntersectionResult> results = new List<IntersectionResult>();

        public int Size => results.Count;

        public bool IsEmpty => results.Count == 0;

        public IntersectionResult this[int index] => results[index];

        public void Append(IntersectionResult item) => results.Add(item);

        public IEnumerator<IntersectionResult> GetEnumerator() => results.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
