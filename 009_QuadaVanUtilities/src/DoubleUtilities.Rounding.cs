using System;

namespace QuadaVan.Utilities
{
    // Members of DoubleUtilities that round off to a number of decimal places.
    public static partial class DoubleUtilities
    {
        /// <summary>
        /// The value rounded off to the given number of decimal places (z = 1.0000000001 gives 1 for 5),
        /// so that values a rounding error apart compare as the same.
        /// </summary>
        public static double RoundOff(this double value, double decimals)
        {
            // decimals is cut to a whole number, so 2.7 acts as 2. Outside 0..15 Math.Round
            // throws. Midpoints round to even: 2.5 gives 2 for 0 decimals.
            return Math.Round(value, (int)decimals);
        }
    }
}
