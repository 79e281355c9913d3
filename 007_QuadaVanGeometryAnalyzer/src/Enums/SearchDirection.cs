namespace QuadaVan.GeometryAnalyzer.Enums
{
    /// <summary>
    /// Search direction.
    /// </summary>
    public enum SearchDirection
    {
        /// <summary>
        /// Directio not defined.
        /// </summary>
        Undifiend = 0,

        /// <summary>
        /// Left direction.
        /// </summary>
        Left = 1,

        /// <summary>
        /// Right direction.
        /// </summary>
        Right = 2
    }
}
