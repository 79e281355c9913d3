namespace QuadaVan.GeometryAnalyzer.HostModel
{
    /// <summary>
    /// Type of a roof edge beam.
    /// </summary>
    public enum RoofBeamType
    {
        Common = 0,
        Hip = 1,
        Valley = 2,
        HipRafter = 3,
        ValleyRafter = 4,
        Ridge = 5,
        Purlin = 6,
        Rake = 7,
        Eave = 8
    }
}
