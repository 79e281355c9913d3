// Stand-in for Autodesk.Revit.DB.Edge, EdgeArray, EdgeArrayIterator and EdgeArrayArray (Revit cannot be had here):
// an edge is a bound curve between the two faces that share it.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class Edge : GeometryObject
    {
        private readonly Curve curve;
        internal readonly Face[] faces = new Face[2];

        internal Edge(Curve curve)
        {
            this.curve = curve;
        }

        public Curve AsCurve() => curve.Clone();

        /// <summary>The curve in the direction the face's loop runs (reversed for the face on the edge's second side).</summary>
        public Curve AsCurveFollowingFace(Face face) => face == faces[1] && faces[0] != faces[1] ? curve.CreateReversed() : curve.Clone();

        public double ApproximateLength => curve.Length;

        public IList<XYZ> Tessellate() => curve.Tessellate();

        public XYZ Evaluate(double parameter) => curve.Evaluate(parameter, true);

        public Face GetFace(int index) => faces[index];

        public Reference Reference { get; internal set; }
    }

    public partial class EdgeArray : IEnumerable<Edge>
    {
        private readonly List<Edge> edges = new List<Edge>();

        public int Size => edges.Count;

        public bool IsEmpty => edges.Count == 0;

        public Edge this[int index] => edges[index];

        public void Append(Edge item) => edges.Add(item);

        public EdgeArrayIterator ForwardIterator() => new EdgeArrayIterator(edges);

        public IEnumerator<Edge> GetEnumerator() => edges.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class EdgeArrayIterator
    {
        private readonly IList<Edge> edges;
        private int index = -1;

        internal EdgeArrayIterator(IList<Edge> edges)
        {
            this.edges = edges;
        }

        public object Current => index >= 0 && index < edges.Count ? edges[index] : null;

        public bool MoveNext() => ++index < edges.Count;

        public void Reset() => index = -1;
    }

    public partial class EdgeArrayArray : IEnumerable<EdgeArray>
    {
        private readonly List<EdgeArray> loops = new List<EdgeArray>();

        public int Size => loops.Count;

        public bool IsEmpty => loops.Count == 0;

        public EdgeArray this[int index] => loops[index];

        public void Append(EdgeArray item) => loops.Add(item);

        public IEnumerator<EdgeArray> GetEnumerator() => loops.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
