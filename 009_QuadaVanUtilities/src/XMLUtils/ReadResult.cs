namespace QuadaVan.Utilities.XMLUtils
{
    /// <summary>
    /// Read result.
    /// </summary>
    public enum ReadResult
    {
        /// <summary>
        /// Success.
        /// </summary>
        Success,

        /// <summary>
        /// Failed.
        /// </summary>
        Failed
    }
}
