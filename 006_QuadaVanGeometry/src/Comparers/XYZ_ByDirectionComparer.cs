using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.Geometry.Comparers
{
    /// <summary>
    /// Orders points along a direction: the point less far along it comes first (-1, 0 or 1)
    /// </summary>
    public class XYZ_ByDirectionComparer : IComparer<XYZ>
    {
        private readonly XYZ _direction;

        public XYZ_ByDirectionComparer(XYZ direction)
        {
            _direction = direction;
        }

        public int Compare(XYZ x, XYZ y)
        {
            return CompareAlong(_direction, x, y);
        }

        internal static int CompareAlong(XYZ direction, XYZ x, XYZ y)
        {
            double dx = x.DotProduct(direction);
            double dy = y.DotProduct(direction);
            if (dx.IsDoublesEqual(dy))
                return 0;

            return dx < dy ? -1 : 1;
        }
    }
}
