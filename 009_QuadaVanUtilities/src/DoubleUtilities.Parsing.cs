using System;
using System.Globalization;

namespace QuadaVan.Utilities
{
    // Members of DoubleUtilities that parse decimal text and compare more-or-equal within 0.0001.
    public static partial class DoubleUtilities
    {
        /// <summary>
        /// a is more than b, or equal within 0.0001.
        /// </summary>
        public static bool IsMoreOrEqual(this double a, double b)
        {
            // Strictly under 0.0001: 0.99995 is more or equal to 1, 0.9998 is not.
            return a > b || Math.Abs(a - b) < 0.0001;
        }

        /// <summary>
        /// Parses the text with a point or a comma as decimal separator; the value is left as it was when the text is no number.
        /// </summary>
        public static bool TryParse(string s, ref double value)
        {
            // Null or blank text leaves value as it was.
            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }
            // A comma is always read as the decimal point, so "1,5" gives 1.5 and "1,000" gives 1.
            if (double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed))
            {
                value = parsed;
                return true;
            }
            return false;
        }
    }
}
