using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// angles between directions whose sense does not count
    /// </summary>
    public static partial class AngleUtils
    {
        /// <summary>
        /// the smaller angle between the two directions, 0 to pi/2
        /// </summary>
        public static double GetMinAngle(this XYZ vector1, XYZ vector2)
        {
            double angle = vector1.AngleTo(vector2);
            // AngleTo gives 0 to pi, and folding at pi/2 drops the sense; for example 3pi/4 gives
            // pi/4.
            return Math.Min(angle, Math.PI - angle);
        }
    }
}
