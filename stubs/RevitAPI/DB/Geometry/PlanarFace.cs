// Stand-in for Autodesk.Revit.DB.PlanarFace (Revit cannot be had here): a region of a plane bounded by an outer loop
// and hole loops; (u, v) are the coordinates along XVector and YVector from Origin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class PlanarFace : Face
    {
        private readonly List<List<UV>> polygons;

        /// <summary>Stand-in only: the face bounded by <paramref name="loops"/> (the first the outer one); its normal is the
        /// loops' own normal, or <paramref name="normal"/>'s side of the plane when given.</summary>
        public PlanarFace(IList<CurveLoop> loops, XYZ normal = null)
        {
            var plane = loops[0].GetPlane();
            if (normal != null && normal.DotProduct(plane.Normal) < 0)
            {
                plane = Plane.CreateByOriginAndBasis(plane.Origin, plane.YVec, plane.XVec);
            }
            Origin = plane.Origin;
            XVector = plane.XVec;
            YVector = plane.YVec;
            FaceNormal = plane.Normal;
            polygons = loops.Select(l => l.SelectMany(c => c.Tessellate()).Select(ToUV).ToList()).ToList();
            SetEdgeLoops(loops.Select(l => l.Select(c => new Edge(c))));
        }

        public XYZ Origin { get; }

        public XYZ XVector { get; }

        public XYZ YVector { get; }

        public XYZ FaceNormal { get; }

        private UV ToUV(XYZ point) => new UV((point - Origin).DotProduct(XVector), (point - Origin).DotProduct(YVector));

        public override XYZ Evaluate(UV params0) => Origin + XVector * params0.U + YVector * params0.V;

        public override XYZ ComputeNormal(UV point) => FaceNormal;

        internal override UV ProjectToSurface(XYZ point) => ToUV(point);

        public override BoundingBoxUV GetBoundingBox() =>
            new BoundingBoxUV(polygons[0].Min(p => p.U), polygons[0].Min(p => p.V), polygons[0].Max(p => p.U), polygons[0].Max(p => p.V));

        /// <summary>Inside the outer loop and outside the holes; the boundary counts as inside.</summary>
        public override bool IsInside(UV point)
        {
            bool In(List<UV> polygon, bool boundary)
            {
                var inside = false;
                for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                {
                    UV a = polygon[j], b = polygon[i];
                    var ab = b - a;
                    var length2 = ab.U * ab.U + ab.V * ab.V;
                    var t = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((point.U - a.U) * ab.U + (point.V - a.V) * ab.V) / length2));
                    if (new UV(a.U + ab.U * t, a.V + ab.V * t).DistanceTo(point) < Curve.IntersectionTolerance)
                    {
                        return boundary;
                    }
                    if ((a.V > point.V) != (b.V > point.V) && point.U < a.U + (point.V - a.V) / (b.V - a.V) * ab.U)
                    {
                        inside = !inside;
                    }
                }
                return inside;
            }
            return In(polygons[0], true) && !polygons.Skip(1).Any(hole => In(hole, false));
        }

        private static double SignedArea(List<UV> polygon)
        {
            double area = 0;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                area += polygon[j].U * polygon[i].V - polygon[i].U * polygon[j].V;
            }
            return area / 2;
        }

        public override double Area => Math.Abs(SignedArea(polygons[0])) - polygons.Skip(1).Sum(h => Math.Abs(SignedArea(h)));

        internal override double PositionFlux => Origin.DotProduct(FaceNormal) * Area;
    }
}
