namespace QuadaVan.Utilities
{
    /// <summary>
    /// Values of grid cells and settings read as plain types.
    /// </summary>
    public static partial class ValueParser
    {
        /// <summary>
        /// The value as a bool: a bool, the text "true"/"false" in any case, or a number (not 0 is true); false otherwise.
        /// </summary>
        public static bool TryParseToBool(object value)
        {
            if (value is bool b)
            {
                return b;
            }
            string text = value?.ToString().Trim();
            if (bool.TryParse(text, out bool parsed))
            {
                return parsed;
            }
            return double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double number) && number != 0;
        }
    }
}
