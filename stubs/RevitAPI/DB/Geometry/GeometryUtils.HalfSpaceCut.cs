// Stand-in for Autodesk.Revit.DB.BooleanOperationsUtils.CutWithHalfSpace (Revit cannot be had here), in its plainest
// working form: a solid of planar faces cut by a plane, each face's loops clipped to the kept side (curved edges by
// their tessellation), the cut closed by planar cap faces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class BooleanOperationsUtils
    {
        private const double CutTolerance = 1e-9;

        /// <summary>The part of the solid on the side the plane's normal points to; null when nothing of it is there.
        /// Solids with faces that are not planar are refused.</summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            // Revit's own CutWithHalfSpace also cuts solids with cylindrical or other curved
            // faces; here any face that is not planar makes the call throw NotSupportedException,
            // which Revit does not do for such solids.
            if (solid.Faces.Any(f => !(f is PlanarFace)))
            {
                throw new NotSupportedException("The stand-in cuts solids of planar faces only.");
            }
            var normal = plane.Normal.Normalize();
            double Side(XYZ p) => (p - plane.Origin).DotProduct(normal);
            var faces = new List<Face>();
            var capSegments = new List<Tuple<XYZ, XYZ>>();
            foreach (PlanarFace face in solid.Faces)
            {
                var loops = new List<CurveLoop>();
                foreach (EdgeArray edgeLoop in face.EdgeLoops)
                {
                    var points = Clip(LoopPoints(face, edgeLoop), Side);
                    if (points.Count < 3)
                    {
                        continue;
                    }
                    for (int i = 0; i < points.Count; i++)
                    {
                        XYZ a = points[i], b = points[(i + 1) % points.Count];
                        if (Math.Abs(Side(a)) < 1e-6 && Math.Abs(Side(b)) < 1e-6 && Math.Abs(face.FaceNormal.DotProduct(normal)) < 1 - 1e-9)
                        {
                            capSegments.Add(Tuple.Create(a, b));
                        }
                    }
                    // Each kept loop is rebuilt only from straight Lines between the clipped
                    // points, so an arc edge of an input face comes back as a chain of short
                    // lines, whereas Revit's cut keeps curved edges as curves.
                    loops.Add(CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % points.Count])).ToList()));
                }
                if (loops.Count > 0)
                {
                    faces.Add(new PlanarFace(loops, face.FaceNormal));
                }
            }
            if (faces.Count == 0)
            {
                return null;
            }
            foreach (var cap in Chain(capSegments))
            {
                faces.Add(new PlanarFace(new[] { CurveLoop.Create(cap.Select((p, i) => (Curve)Line.CreateBound(p, cap[(i + 1) % cap.Count])).ToList()) }, normal.Negate()));
            }
            return new Solid(faces, faces.SelectMany(f => f.EdgeLoops.SelectMany(l => l)))
            {
                rebuild = t => CutWithHalfSpace(SolidUtils.CreateTransformed(solid, t), Plane.CreateByNormalAndOrigin(t.OfVector(normal), t.OfPoint(plane.Origin))),
            };
        }

        /// <summary>The corners of the loop in the order its edges follow each other (joined end to end), curved edges by
        /// their tessellation.</summary>
        private static List<XYZ> LoopPoints(Face face, EdgeArray loop)
        {
            var rest = loop.Select(e => e.AsCurveFollowingFace(face).Tessellate().ToList()).ToList();
            var points = new List<XYZ>(rest[0]);
            rest.RemoveAt(0);
            while (rest.Count > 0)
            {
                var end = points[points.Count - 1];
                var next = rest.FirstOrDefault(c => c[0].DistanceTo(end) <= Line.ShortCurveTolerance)
                    ?? rest.FirstOrDefault(c => c[c.Count - 1].DistanceTo(end) <= Line.ShortCurveTolerance);
                if (next == null)
                {
                    break;
                }
                rest.Remove(next);
                if (next[0].DistanceTo(end) > Line.ShortCurveTolerance)
                {
                    next.Reverse();
                }
                points.AddRange(next.Skip(1));
            }
            if (points.Count > 1 && points[0].DistanceTo(points[points.Count - 1]) <= Line.ShortCurveTolerance)
            {
                points.RemoveAt(points.Count - 1);
            }
            return points;
        }

        /// <summary>The polygon clipped to where side(p) >= 0 (Sutherland-Hodgman), without points too close together.</summary>
        private static List<XYZ> Clip(List<XYZ> polygon, Func<XYZ, double> side)
        {
            var result = new List<XYZ>();
            void Add(XYZ p)
            {
                if (result.Count == 0 || result[result.Count - 1].DistanceTo(p) > Line.ShortCurveTolerance)
                {
                    result.Add(p);
                }
            }
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                double da = side(a), db = side(b);
                if (da >= -CutTolerance)
                {
                    Add(a);
                }
                if ((da > CutTolerance && db < -CutTolerance) || (da < -CutTolerance && db > CutTolerance))
                {
                    Add(a + (b - a) * (da / (da - db)));
                }
            }
            if (result.Count > 1 && result[0].DistanceTo(result[result.Count - 1]) <= Line.ShortCurveTolerance)
            {
                result.RemoveAt(result.Count - 1);
            }
            return result;
        }

        /// <summary>The segments joined end to end into closed loops.</summary>
        private static List<List<XYZ>> Chain(List<Tuple<XYZ, XYZ>> segments)
        {
            var loops = new List<List<XYZ>>();
            var rest = segments.ToList();
            while (rest.Count > 0)
            {
                var loop = new List<XYZ> { rest[0].Item1, rest[0].Item2 };
                rest.RemoveAt(0);
                while (true)
                {
                    var end = loop[loop.Count - 1];
                    var next = rest.FirstOrDefault(s => s.Item1.DistanceTo(end) <= Line.ShortCurveTolerance || s.Item2.DistanceTo(end) <= Line.ShortCurveTolerance);
                    if (next == null)
                    {
                        break;
                    }
                    rest.Remove(next);
                    loop.Add(next.Item1.DistanceTo(end) <= Line.ShortCurveTolerance ? next.Item2 : next.Item1);
                }
                if (loop.Count > 3 && loop[0].DistanceTo(loop[loop.Count - 1]) <= Line.ShortCurveTolerance)
                {
                    loop.RemoveAt(loop.Count - 1);
                    loops.Add(loop);
                }
            }
            return loops;
        }
    }
}
