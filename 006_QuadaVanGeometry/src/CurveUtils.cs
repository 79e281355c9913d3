using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class CurveUtils
    {
        /// <summary>
        /// End point 0 or 1 of a curve, null for a null or unbound curve
        /// </summary>
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            if (curve == null || !curve.IsBound)
                return null;

            return curve.GetEndPoint(index);
        }

        /// <summary>
        /// The end points of a bound curve, an empty list otherwise
        /// </summary>
        public static List<XYZ> GetCurvePoints(this Curve curve)
        {
            var points = new List<XYZ>();

            if (curve != null && curve.IsBound)
            {
                points.Add(curve.GetEndPoint(0));
                points.Add(curve.GetEndPoint(1));
            }

            return points;
        }
    }
}
