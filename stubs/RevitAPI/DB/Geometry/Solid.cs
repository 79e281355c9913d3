// Stand-in for Autodesk.Revit.DB.GeometryObject, Solid, GeometryElement, GeometryInstance and Options (Revit cannot be
// had here): a solid is a closed set of faces with outward normals, its volume by the divergence theorem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class GeometryObject
    {
        public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;
    }

    public partial class Solid : GeometryObject
    {
        /// <summary>How to build this solid again under a transform (its extrusion, or the solids it joins).</summary>
        internal Func<Transform, Solid> rebuild;

        internal Solid(IEnumerable<Face> faces, IEnumerable<Edge> edges)
        {
            Faces = new FaceArray();
            foreach (var face in faces)
            {
                Faces.Append(face);
            }
            Edges = new EdgeArray();
            foreach (var edge in edges)
            {
                Edges.Append(edge);
            }
        }

        public FaceArray Faces { get; }

        public EdgeArray Edges { get; }

        public double Volume => Faces.Sum(f => f.PositionFlux) / 3;

        public double SurfaceArea => Faces.Sum(f => f.Area);

        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = Edges.SelectMany(e => e.Tessellate()).ToList();
            if (points.Count == 0)
            {
                return new BoundingBoxXYZ();
            }
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }

        /// <summary>The centre of the edges' points (the centroid for the stand-in's prisms with one loop).</summary>
        public XYZ ComputeCentroid()
        {
            var points = Edges.SelectMany(e => new[] { e.AsCurve().GetEndPoint(0) }).ToList();
            return points.Aggregate(XYZ.Zero, (a, b) => a + b) / points.Count;
        }
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        public GeometryElement(IEnumerable<GeometryObject> objects)
        {
            this.objects = objects.ToList();
        }

        public GeometryElement GetTransformed(Transform transform) => new GeometryElement(objects.Select(o => Transformed(o, transform)));

        internal static GeometryObject Transformed(GeometryObject geometry, Transform transform)
        {
            switch (geometry)
            {
                case Solid solid: return SolidUtils.CreateTransformed(solid, transform);
                case Curve curve: return curve.CreateTransformed(transform);
                case GeometryInstance instance: return new GeometryInstance(instance.GetSymbolGeometry(), transform.Multiply(instance.Transform));
                case GeometryElement element: return element.GetTransformed(transform);
                // Any other geometry object is returned unmoved here, while Revit's GetTransformed
                // moves every object in the element.
                default: return geometry;
            }
        }

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement symbolGeometry;

        /// <summary>Stand-in only: the symbol's geometry placed by <paramref name="transform"/>.</summary>
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform)
        {
            this.symbolGeometry = symbolGeometry;
            Transform = transform;
        }

        public Transform Transform { get; }

        public GeometryElement GetSymbolGeometry() => symbolGeometry;

        public GeometryElement GetInstanceGeometry() => symbolGeometry.GetTransformed(Transform);

        public GeometryElement GetInstanceGeometry(Transform transform) => symbolGeometry.GetTransformed(transform.Multiply(Transform));
    }

    public partial class Options
    {
        public ViewDetailLevel DetailLevel { get; set; }

        public bool ComputeReferences { get; set; }

        public bool IncludeNonVisibleObjects { get; set; }

        public View View { get; set; }
    }
}
