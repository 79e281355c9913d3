using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// intersections of two curves
    /// </summary>
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// the point where the two curves meet
        /// return null if they don't meet in one point
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve curve1, Curve curve2, object notUsed = null)
        {
            try
            {
                // Any exception from Intersect falls through to null, as does a null curve.
                if (curve1 != null && curve2 != null
                    && curve1.Intersect(curve2, out IntersectionResultArray results) == SetComparisonResult.Overlap
                    && results != null && results.Size > 0)
                {
                    // With several meeting points, only the first result is returned.
                    return results[0].XYZPoint;
                }
            }
            catch { }
            return null;
        }
    }
}
