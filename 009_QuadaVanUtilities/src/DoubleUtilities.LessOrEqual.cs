namespace QuadaVan.Utilities
{
    public static partial class DoubleUtilities
    {
        /// <summary>
        /// a is less than b, or equal to it within the tolerance.
        /// </summary>
        public static bool IsLessOrEqual(this double a, double b)
        {
            // The tolerance here is the one IsDoublesEqual applies.
            return a < b || a.IsDoublesEqual(b);
        }
    }
}
