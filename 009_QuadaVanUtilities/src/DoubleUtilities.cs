using System;

namespace QuadaVan.Utilities
{
    public static partial class DoubleUtilities
    {
        /// <summary>
        /// Default tolerance of the double comparisons (in feet where lengths are compared).
        /// </summary>
        public const double TOLERANCE = 0.0001;

        /// <summary>
        /// Return true if the two doubles differ by no more than the tolerance.
        /// </summary>
        public static bool IsDoublesEqual(this double a, double b, double tolerance = TOLERANCE)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }
}
