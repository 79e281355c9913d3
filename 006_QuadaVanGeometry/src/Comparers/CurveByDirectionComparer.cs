using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.Comparers
{
    /// <summary>
    /// Orders curves along a direction by their middle points
    /// </summary>
    public class CurveByDirectionComparer : IComparer<Curve>
    {
        private readonly XYZ _direction;

        public CurveByDirectionComparer(XYZ direction)
        {
            _direction = direction;
        }

        public int Compare(Curve x, Curve y)
        {
            return XYZ_ByDirectionComparer.CompareAlong(_direction, x.Evaluate(0.5, true), y.Evaluate(0.5, true));
        }
    }
}
