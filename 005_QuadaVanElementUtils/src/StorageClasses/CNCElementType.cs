namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// kind of a light-gauge framing member for the CNC export
    /// </summary>
    public enum CNCElementType
    {
        Other,
        Stud,
        Plate,
        PlateWall
    }
}
