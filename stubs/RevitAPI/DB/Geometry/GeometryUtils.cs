// Stand-in for Autodesk.Revit.DB.GeometryCreationUtilities, SolidUtils and BooleanOperationsUtils (Revit cannot be had
// here), in their plainest working form: prisms extruded from planar curve loops, moved by a transform, and joined
// when they do not overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class GeometryCreationUtilities
    {
        /// <summary>The prism swept by the loops (the first the outer one, the others holes) along the direction.</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            var dir = extrusionDir.Normalize();
            if (dir.IsZeroLength() || extrusionDist <= 0 || profileLoops == null || profileLoops.Count == 0)
            {
                throw new ArgumentException("The profile, direction or distance is invalid.");
            }
            if (profileLoops.Any(l => l.IsOpen() || Math.Abs(l.GetPlane().Normal.DotProduct(dir)) < 1e-9))
            {
                throw new ArgumentException("The loops must be closed and not parallel to the direction.");
            }
            // outer loop counterclockwise about the direction, holes clockwise: then tangent x direction points out of the solid
            var loops = profileLoops.Select((l, i) => l.IsCounterclockwise(dir) == (i == 0) ? l : Reversed(l)).ToList();
            var height = dir * extrusionDist;
            var up = Transform.CreateTranslation(height);
            var faces = new List<Face>();
            var edges = new List<Edge>();
            var bottomEdges = new List<List<Edge>>();
            var topEdges = new List<List<Edge>>();
            var sides = new List<Tuple<Face, Edge[]>>();
            foreach (var loop in loops)
            {
                var curves = loop.ToList();
                var bottom = curves.Select(c => new Edge(c)).ToList();
                var top = curves.Select(c => new Edge(c.CreateTransformed(up))).ToList();
                var vertical = curves.Select(c => new Edge(Line.CreateBound(c.GetEndPoint(0), c.GetEndPoint(0) + height))).ToList();
                bottomEdges.Add(bottom);
                topEdges.Add(top);
                edges.AddRange(bottom.Concat(top).Concat(vertical));
                for (int k = 0; k < curves.Count; k++)
                {
                    sides.Add(Tuple.Create(SideFace(curves[k], dir, extrusionDist, up), new[] { bottom[k], vertical[(k + 1) % curves.Count], top[k], vertical[k] }));
                }
            }
            var bottomFace = new PlanarFace(loops, dir.Negate());
            bottomFace.SetEdgeLoops(bottomEdges);
            var topFace = new PlanarFace(loops.Select(l => l.CreateViaTransform(up)).ToList(), dir);
            topFace.SetEdgeLoops(topEdges);
            faces.Add(bottomFace);
            faces.Add(topFace);
            foreach (var side in sides)
            {
                side.Item1.SetEdgeLoops(new[] { side.Item2 });
                faces.Add(side.Item1);
            }
            return new Solid(faces, edges)
            {
                rebuild = t => CreateExtrusionGeometry(loops.Select(l => l.CreateViaTransform(t)).ToList(), t.OfVector(dir), extrusionDist),
            };
        }

        private static Face SideFace(Curve curve, XYZ dir, double distance, Transform up)
        {
            switch (curve)
            {
                case Line line:
                    var p0 = line.GetEndPoint(0);
                    var p1 = line.GetEndPoint(1);
                    var h = dir * distance;
                    return new PlanarFace(new[] { CurveLoop.Create(new Curve[]
                    {
                        line, Line.CreateBound(p1, p1 + h), Line.CreateBound(p1 + h, p0 + h), Line.CreateBound(p0 + h, p0),
                    }) });
                case Arc arc:
                    return new CylindricalFace(arc.Center, dir, arc.XDirection * arc.Radius, arc.YDirection * arc.Radius,
                        arc.GetEndParameter(0), arc.GetEndParameter(1), 0, distance, arc.Normal.DotProduct(dir) < 0);
                default:
                    return new RuledFace(curve, curve.CreateTransformed(up));
            }
        }

        private static CurveLoop Reversed(CurveLoop loop) => CurveLoop.Create(loop.Reverse().Select(c => c.CreateReversed()).ToList());
    }

    public static partial class SolidUtils
    {
        /// <summary>
        /// Revit transforms any solid, while this stub can move only solids built by its extrusion
        /// or union code and throws for any other.
        /// </summary>
        public static Solid CreateTransformed(Solid solid, Transform transform) =>
            solid.rebuild != null ? solid.rebuild(transform) : throw new InvalidOperationException("The solid cannot be transformed.");
    }

    public static partial class BooleanOperationsUtils
    {
        /// <summary>The union of two solids that touch or lie apart; overlapping solids are refused, as Revit does when it fails.</summary>
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
        {
            // Revit also computes Intersect and Difference, which this stub refuses.
            if (booleanType != BooleanOperationsType.Union)
            {
                throw new NotSupportedException("The stand-in only joins solids.");
            }
            BoundingBoxXYZ a = solid0.GetBoundingBox(), b = solid1.GetBoundingBox();
            // The test compares bounding boxes, so two solids that do not overlap but whose boxes
            // do, such as two interlocking L shapes, are refused here though Revit would join
            // them.
            var overlap = Math.Max(0, Math.Min(a.Max.X, b.Max.X) - Math.Max(a.Min.X, b.Min.X))
                * Math.Max(0, Math.Min(a.Max.Y, b.Max.Y) - Math.Max(a.Min.Y, b.Min.Y))
                * Math.Max(0, Math.Min(a.Max.Z, b.Max.Z) - Math.Max(a.Min.Z, b.Min.Z));
            if (overlap > 1e-9)
            {
                throw new InvalidOperationException("Failed to perform the Boolean operation for the two solids.");
            }
            // Revit merges touching solids and drops the shared faces, while this stub only
            // concatenates faces and edges. For example, two unit cubes sharing a face keep both
            // inner faces: their opposite fluxes cancel, so Volume is still 2, but SurfaceArea
            // gives 12 instead of Revit's 10.
            return new Solid(solid0.Faces.Concat(solid1.Faces), solid0.Edges.Concat(solid1.Edges))
            {
                rebuild = t => ExecuteBooleanOperation(SolidUtils.CreateTransformed(solid0, t), SolidUtils.CreateTransformed(solid1, t), booleanType),
            };
        }
    }
}
