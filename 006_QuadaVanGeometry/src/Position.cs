namespace QuadaVan.Geometry
{
    /// <summary>
    /// The side of a profile or a beam that a curve or a face lies on
    /// </summary>
    public enum Position
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Middle,
        LeftRight
    }
}
