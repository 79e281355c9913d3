namespace QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// operations of the CNC roll-forming machine along a framing member
    /// </summary>
    public enum CncCommand
    {
        NONE,
        Dimple,
        Swage,
        End_Truss,
        Lip_Cut,
        Notch,
        Move
    }
}
