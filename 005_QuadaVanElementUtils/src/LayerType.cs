namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Which face layer of a host (floor, roof) to use.
    /// </summary>
    public enum LayerType
    {
        Undifiend,
        Top,
        Bottom,
        Flashing,
        ShinglesFlat,
        Substrate,
        Structure
    }
}
