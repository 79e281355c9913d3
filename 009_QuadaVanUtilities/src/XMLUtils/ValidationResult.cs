namespace QuadaVan.Utilities.XMLUtils
{
    /// <summary>
    /// Validation result.
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>
        /// Success.
        /// </summary>
        Success,

        /// <summary>
        /// Failed.
        /// </summary>
        Failed,
    }
}
