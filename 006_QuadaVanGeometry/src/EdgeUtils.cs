using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// Edges of faces: their points and curves, how they lie and hang together
    /// </summary>
    public static class EdgeUtils
    {
        private const double Tolerance = 0.001;

        /// <summary>
        /// The edges of all loops of the face
        /// </summary>
        public static List<Edge> GetEdges(this Face face)
        {
            var edges = new List<Edge>();
            foreach (EdgeArray loop in face.EdgeLoops)
                foreach (Edge edge in loop)
                    edges.Add(edge);

            return edges;
        }

        public static List<Edge> GetEdges(this List<Face> faces)
        {
            return faces.SelectMany(f => GetEdges(f)).ToList();
        }

        /// <summary>
        /// The points of the edges (their tessellation)
        /// </summary>
        public static List<XYZ> GetPoints(this List<Edge> edges)
        {
            return edges.SelectMany(e => e.Tessellate()).ToList();
        }

        public static List<Curve> GetEdgesAsCurves(this List<Edge> edges)
        {
            return edges.Select(e => e.AsCurve()).ToList();
        }

        /// <summary>
        /// True when the edges have the same curve, in either direction
        /// </summary>
        public static bool IsEqual(this Edge a, Edge b)
        {
            if (a == null || b == null)
                return false;

            return ReferenceEquals(a, b) || a.AsCurve().IsCurvesEqualAnyDirection(b.AsCurve(), Tolerance)
                && a.Evaluate(0.5).DistanceTo(b.Evaluate(0.5)) <= Tolerance;
        }

        /// <summary>
        /// The edges that lie on the plane entirely
        /// </summary>
        public static List<Edge> FindEdgesOnPlane(this List<Edge> edges, Plane plane)
        {
            return edges.FindAll(e => e.Tessellate().All(p => PlaneUtils.IsPointOnPlane(p, plane, Tolerance)));
        }

        /// <summary>
        /// The edges sorted into groups that hang together by their end points
        /// </summary>
        public static List<List<Edge>> GroupConnectedEdges(this List<Edge> edges)
        {
            var groups = new List<List<Edge>>();
            var rest = edges.ToList();
            while (rest.Count > 0)
            {
                var group = new List<Edge> { rest[0] };
                rest.RemoveAt(0);
                for (int i = 0; i < group.Count; i++)
                {
                    Curve c = group[i].AsCurve();
                    var connected = rest.FindAll(e => c.AreConnected(e.AsCurve()));
                    group.AddRange(connected);
                    rest.RemoveAll(connected.Contains);
                }

                groups.Add(group);
            }

            return groups;
        }

        /// <summary>
        /// True when the edges make a closed loop
        /// </summary>
        public static bool CheckIfLoopIsClosed(List<Edge> edges)
        {
            return GetEdgesAsCurves(edges).CheckIfLoopIsClosed();
        }

        /// <summary>
        /// The loop of edges with the greatest length
        /// </summary>
        public static EdgeArray GetLongestEdgeLoop(this EdgeArrayArray loops)
        {
            return loops.Cast<EdgeArray>().OrderBy(l => l.Cast<Edge>().Sum(e => e.ApproximateLength)).LastOrDefault();
        }

        /// <summary>
        /// Of the end points of the faces' edges, taken through the transform: the one least far along the direction (min)
        /// and the one furthest along it (max)
        /// </summary>
        public static void GetMostDistantPointsByDirection(Document doc, List<Face> faces, XYZ direction, Transform t, out PointAndItem min, out PointAndItem max)
        {
            PointAndItem.GetMostDistantPointsByDirection(faces, direction, t, out min, out max);
        }
    }
}
