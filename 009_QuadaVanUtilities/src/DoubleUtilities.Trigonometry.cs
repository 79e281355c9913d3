using System;

namespace QuadaVan.Utilities
{
    /// <summary>
    /// safe trigonometry and angle tests
    /// </summary>
    public static partial class DoubleUtilities
    {
        /// <summary>
        /// smallest absolute value that a Safe... function returns, so that a result can always divide
        /// </summary>
        private const double SafeDivisor = 1e-9;

        private const double AngleTolerance = 0.001;

        public static double SafeSin(double angle)
        {
            return NotZero(Math.Sin(angle));
        }

        public static double SafeCos(double angle)
        {
            return NotZero(Math.Cos(angle));
        }

        public static double SafeTan(double angle)
        {
            // Near pi/2 the tangent is huge, not zero. Only values near multiples of pi are
            // replaced.
            return NotZero(Math.Tan(angle));
        }

        private static double NotZero(double value)
        {
            if (Math.Abs(value) < SafeDivisor)
            {
                // Keeps the sign: -1e-12 gives -1e-9. Zero, and -0 as well, gives +1e-9.
                return value < 0 ? -SafeDivisor : SafeDivisor;
            }
            return value;
        }

        public static bool IsBetween(this double value, double low, double high)
        {
            // Both ends count as inside, with no tolerance.
            return value >= low && value <= high;
        }

        /// <summary>
        /// true when the angle (radians) is a right angle, pi/2 or 3pi/2
        /// </summary>
        public static bool IsAnglePerpendicular(this double angle)
        {
            // The absolute value folded by pi puts every angle in 0..pi: 3pi/2 and -pi/2 both give
            // pi/2. The tolerance is 0.001 radians.
            return Math.Abs(Math.Abs(angle) % Math.PI - Math.PI / 2) < AngleTolerance;
        }
    }
}
