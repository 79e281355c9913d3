using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// curve helpers for the middle point of a curve
    /// </summary>
    public static partial class CurveUtils
    {
        /// <summary>
        /// the point in the middle of the curve's length
        /// </summary>
        public static XYZ GetMiddlePointOfCurve(this Curve curve)
        {
            // Normalized 0.5 is halfway through the parameter range; for lines and arcs that is
            // half the length.
            return curve.Evaluate(0.5, true);
        }
    }
}
