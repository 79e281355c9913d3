// Stand-in for Autodesk.Revit.DB.Face, BoundingBoxUV, FaceArray and FaceArrayIterator (Revit cannot be had here): a
// bounded piece of a surface X(u, v) with its edge loops. The subclasses give the surface; projection, area, the
// solid's volume term and curve intersection are worked out here, numerically where a subclass has no closed form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class Face : GeometryObject
    {
        internal EdgeArrayArray edgeLoops = new EdgeArrayArray();

        public EdgeArrayArray EdgeLoops => edgeLoops;

        public Reference Reference { get; internal set; }

        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;

        public abstract XYZ Evaluate(UV params0);

        public abstract BoundingBoxUV GetBoundingBox();

        /// <summary>The unit normal at a point of the surface (by finite differences unless a subclass knows it).</summary>
        public virtual XYZ ComputeNormal(UV point)
        {
            var box = GetBoundingBox();
            var hu = (box.Max.U - box.Min.U) * 1e-6;
            var hv = (box.Max.V - box.Min.V) * 1e-6;
            var du = Evaluate(new UV(point.U + hu, point.V)) - Evaluate(new UV(point.U - hu, point.V));
            var dv = Evaluate(new UV(point.U, point.V + hv)) - Evaluate(new UV(point.U, point.V - hv));
            return du.CrossProduct(dv).Normalize();
        }

        /// <summary>
        /// This base test checks only the face's UV bounding box, where Revit checks the face's
        /// real boundary, so a point in a hole or outside a non-rectangular outline counts as
        /// inside unless a subclass narrows the test.
        /// </summary>
        public virtual bool IsInside(UV point)
        {
            var box = GetBoundingBox();
            const double tol = 1e-9;
            return point.U >= box.Min.U - tol && point.U <= box.Max.U + tol && point.V >= box.Min.V - tol && point.V <= box.Max.V + tol;
        }

        public bool IsInside(UV point, out IntersectionResult result)
        {
            result = IsInside(point) ? new IntersectionResult(Evaluate(point), 0, 0) { UVPoint = point } : null;
            return result != null;
        }

        /// <summary>
        /// Revit gives the face's area from its geometry, while this stub sums 64 by 64 midpoint
        /// cells of the UV box that pass IsInside, so the result is approximate and inherits that
        /// test's limits.
        /// </summary>
        public virtual double Area => Integrate((x, n) => 1);

        /// <summary>The integral of position . normal over the face; a closed solid's volume is a third of their sum.</summary>
        internal virtual double PositionFlux => Integrate((x, n) => x.DotProduct(n));

        private double Integrate(Func<XYZ, XYZ, double> f)
        {
            const int cells = 64;
            var box = GetBoundingBox();
            var hu = (box.Max.U - box.Min.U) / cells;
            var hv = (box.Max.V - box.Min.V) / cells;
            double sum = 0;
            for (int i = 0; i < cells; i++)
            {
                for (int j = 0; j < cells; j++)
                {
                    var uv = new UV(box.Min.U + (i + 0.5) * hu, box.Min.V + (j + 0.5) * hv);
                    if (!IsInside(uv)) continue;
                    var x = Evaluate(uv);
                    var du = Evaluate(new UV(uv.U + hu / 2, uv.V)) - Evaluate(new UV(uv.U - hu / 2, uv.V));
                    var dv = Evaluate(new UV(uv.U, uv.V + hv / 2)) - Evaluate(new UV(uv.U, uv.V - hv / 2));
                    sum += f(x, ComputeNormal(uv)) * du.CrossProduct(dv).GetLength();
                }
            }
            return sum;
        }

        /// <summary>The surface parameters of the point of the (unbounded) surface nearest to <paramref name="point"/>.</summary>
        internal virtual UV ProjectToSurface(XYZ point)
        {
            // grid search over the face's box, then pattern search
            const int cells = 32;
            var box = GetBoundingBox();
            double hu = (box.Max.U - box.Min.U) / cells, hv = (box.Max.V - box.Min.V) / cells;
            var best = new UV(box.Min.U, box.Min.V);
            for (int i = 0; i <= cells; i++)
            {
                for (int j = 0; j <= cells; j++)
                {
                    var uv = new UV(box.Min.U + i * hu, box.Min.V + j * hv);
                    if (Evaluate(uv).DistanceTo(point) < Evaluate(best).DistanceTo(point)) best = uv;
                }
            }
            for (int k = 0; k < 200 && (hu > 1e-12 || hv > 1e-12); k++)
            {
                var moved = false;
                foreach (var step in new[] { new UV(hu, 0), new UV(-hu, 0), new UV(0, hv), new UV(0, -hv) })
                {
                    var uv = best + step;
                    if (Evaluate(uv).DistanceTo(point) < Evaluate(best).DistanceTo(point))
                    {
                        best = uv;
                        moved = true;
                    }
                }
                if (!moved)
                {
                    hu /= 2;
                    hv /= 2;
                }
            }
            return best;
        }

        /// <summary>The nearest point of the face's surface, or null when it falls outside the face.</summary>
        public IntersectionResult Project(XYZ point)
        {
            var uv = ProjectToSurface(point);
            if (!IsInside(uv))
            {
                return null;
            }
            var onFace = Evaluate(uv);
            return new IntersectionResult(onFace, 0, onFace.DistanceTo(point)) { UVPoint = uv };
        }

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>Overlap with the points where the curve crosses the face, Subset when the curve lies in it, else Disjoint.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            double s, e;
            if (curve.IsBound)
            {
                s = curve.GetEndParameter(0);
                e = curve.GetEndParameter(1);
            }
            else
            {
                // an unbound line: only the stretch that passes the face matters
                var line = (Line)curve;
                var reach = edgeLoops.SelectMany(l => l).SelectMany(x => x.Tessellate()).Select(p => (p - line.Origin).DotProduct(line.Direction)).ToList();
                var margin = reach.Max() - reach.Min() + 1;
                s = reach.Min() - margin;
                e = reach.Max() + margin;
            }
            double F(double t)
            {
                var x = curve.Evaluate(t, false);
                var uv = ProjectToSurface(x);
                return (x - Evaluate(uv)).DotProduct(ComputeNormal(uv));
            }
            const int samples = 256;
            var ts = Enumerable.Range(0, samples + 1).Select(i => s + (e - s) * i / samples).ToList();
            var fs = ts.Select(F).ToList();
            const double tol = Curve.IntersectionTolerance;
            if (fs.All(f => Math.Abs(f) < tol))
            {
                var inside = ts.Count(t => IsInside(ProjectToSurface(curve.Evaluate(t, false))));
                return inside == ts.Count ? SetComparisonResult.Subset : inside > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
            }
            var roots = new List<double>();
            for (int i = 0; i <= samples; i++)
            {
                if (Math.Abs(fs[i]) < tol)
                {
                    roots.Add(ts[i]);
                }
                else if (i < samples && Math.Abs(fs[i + 1]) >= tol && Math.Sign(fs[i]) != Math.Sign(fs[i + 1]))
                {
                    double a = ts[i], b = ts[i + 1], fa = fs[i];
                    for (int k = 0; k < 80; k++)
                    {
                        var m = (a + b) / 2;
                        var fm = F(m);
                        if (Math.Sign(fm) == Math.Sign(fa)) { a = m; fa = fm; } else b = m;
                    }
                    roots.Add((a + b) / 2);
                }
            }
            foreach (var t in roots)
            {
                var x = curve.Evaluate(t, false);
                var uv = ProjectToSurface(x);
                if (IsInside(uv) && !results.Any(r => r.XYZPoint.DistanceTo(x) < tol * 10))
                {
                    results.Append(new IntersectionResult(x, t, 0) { UVPoint = uv });
                }
            }
            return results.IsEmpty ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }

        /// <summary>Stand-in only: gives the face its edge loops and tells each edge which side the face is on.</summary>
        internal void SetEdgeLoops(IEnumerable<IEnumerable<Edge>> loops)
        {
            edgeLoops = new EdgeArrayArray();
            foreach (var loop in loops)
            {
                var array = new EdgeArray();
                foreach (var edge in loop)
                {
                    array.Append(edge);
                    edge.faces[edge.faces[0] == null ? 0 : 1] = this;
                }
                edgeLoops.Append(array);
            }
        }
    }

    public partial class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; set; }

        public UV Max { get; set; }
    }

    public partial class FaceArray : IEnumerable<Face>
    {
        private readonly List<Face> faces = new List<Face>();

        public int Size => faces.Count;

        public bool IsEmpty => faces.Count == 0;

        public Face this[int index] => faces[index];

        public void Append(Face item) => faces.Add(item);

        public FaceArrayIterator ForwardIterator() => new FaceArrayIterator(faces);

        public IEnumerator<Face> GetEnumerator() => faces.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class FaceArrayIterator
    {
        private readonly IList<Face> faces;
        private int index = -1;

        internal FaceArrayIterator(IList<Face> faces)
        {
            this.faces = faces;
        }

        public object Current => index >= 0 && index < faces.Count ? faces[index] : null;

        public bool MoveNext() => ++index < faces.Count;

        public void Reset() => index = -1;
    }
}
