using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.Comparers
{
    /// <summary>
    /// Orders edges along a direction by their middle points (taken through the transform when there is one)
    /// </summary>
    public class EdgeByDirectionComparer : IComparer<Edge>
    {
        private readonly XYZ _direction;
        private readonly Document _doc;
        private readonly Transform _transform;

        public EdgeByDirectionComparer(XYZ direction, Document doc, Transform transform = null)
        {
            _direction = direction;
            _doc = doc;
            _transform = transform;
        }

        public int Compare(Edge x, Edge y)
        {
            return XYZ_ByDirectionComparer.CompareAlong(_direction, Middle(x), Middle(y));
        }

        private XYZ Middle(Edge edge)
        {
            XYZ p = edge.Evaluate(0.5);
            return _transform == null ? p : _transform.OfPoint(p);
        }
    }
}
