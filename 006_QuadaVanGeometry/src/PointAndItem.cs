using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// A point with the geometry item it was taken from (an edge, and which of its end points)
    /// </summary>
    public class PointAndItem
    {
        public XYZ Point { get; set; }
        public GeometryObject Item { get; set; }
        public int EndPointIndex { get; set; } = -1;

        public PointAndItem(XYZ point, GeometryObject item = null, int endPointIndex = -1)
        {
            Point = point;
            Item = item;
            EndPointIndex = endPointIndex;
        }

        /// <summary>
        /// The reference of the edge's end point, null when the item is no edge end point
        /// </summary>
        public Reference GetEndPointReference()
        {
            return Item is Edge edge && EndPointIndex >= 0 ? edge.GetEndPointReference(EndPointIndex) : null;
        }

        /// <summary>
        /// Of the end points of the faces' edges, taken through the transform: the one least far along the direction (min)
        /// and the one furthest along it (max)
        /// </summary>
        public static void GetMostDistantPointsByDirection(List<Face> faces, XYZ direction, Transform t, out PointAndItem min, out PointAndItem max)
        {
            min = null;
            max = null;
            double minDistance = double.MaxValue, maxDistance = double.MinValue;
            foreach (Face face in faces)
                foreach (EdgeArray loop in face.EdgeLoops)
                    foreach (Edge edge in loop)
                        for (int i = 0; i < 2; i++)
                        {
                            XYZ p = edge.AsCurve().GetEndPoint(i);
                            if (t != null)
                                p = t.OfPoint(p);

                            double d = p.DotProduct(direction);
                            if (d < minDistance)
                            {
                                minDistance = d;
                                min = new PointAndItem(p, edge, i);
                            }
                            if (d > maxDistance)
                            {
                                maxDistance = d;
                                max = new PointAndItem(p, edge, i);
                            }
                        }
        }
    }
}
