namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    /// <summary>
    /// Orientation of a cut as written for the machine.
    /// </summary>
    public enum VectorDirection
    {
        Left = 0,
        Right = 1,
        Length = 2,
        Width = 3,
        A = 4,
        B = 5,
        ToStartSide = 6,
        ToEndSide = 7,
        VectorZAxis = 8,
        VectorHalfXHalfY = 9
    }
}
