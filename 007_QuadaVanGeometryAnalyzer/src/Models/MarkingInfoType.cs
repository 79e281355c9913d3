namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Type of marking info.
    /// </summary>
    public enum MarkingInfoType
    {
        /// <summary>
        /// Beam is 0, so an unset marking type reads as Beam.
        /// </summary>
        Beam = 0,
        Dummy = 1
    }
}
