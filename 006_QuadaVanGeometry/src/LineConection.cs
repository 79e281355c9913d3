namespace QuadaVan.Geometry
{
    /// <summary>
    /// Which end points two connected lines meet at
    /// </summary>
    public enum LineConection
    {
        NotPositioned,
        SourceFirstPoint,
        SourceSecondPoint
    }
}
