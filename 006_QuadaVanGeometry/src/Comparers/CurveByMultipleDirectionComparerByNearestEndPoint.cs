/*
 * Sorts curves by their nearest end. Each curve is reduced to the end point with the smaller dot
 * product on the primary direction, with ties going to the secondary. These points are then
 * compared along the primary direction, then the secondary.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.Comparers
{
    /// <summary>
    /// Orders curves by the end point least far along the primary direction, then along the secondary direction
    /// </summary>
    public class CurveByMultipleDirectionComparerByNearestEndPoint : IComparer<Curve>
    {
        private readonly XYZ _primary;
        private readonly XYZ _secondary;
        private readonly Document _doc;

        public CurveByMultipleDirectionComparerByNearestEndPoint(XYZ primary, XYZ secondary, Document doc)
        {
            _primary = primary;
            _secondary = secondary;
            _doc = doc;
        }

        public int Compare(Curve x, Curve y)
        {
            XYZ px = NearestEndPoint(x);
            XYZ py = NearestEndPoint(y);
            int result = XYZ_ByDirectionComparer.CompareAlong(_primary, px, py);
            return result != 0 ? result : XYZ_ByDirectionComparer.CompareAlong(_secondary, px, py);
        }

        private XYZ NearestEndPoint(Curve c)
        {
            // Ends at 5 and 3 along the primary give the second end; equal values fall to the
            // secondary.
            return new[] { c.GetEndPoint(0), c.GetEndPoint(1) }
                .OrderBy(p => p.DotProduct(_primary)).ThenBy(p => p.DotProduct(_secondary)).First();
        }
    }
}
