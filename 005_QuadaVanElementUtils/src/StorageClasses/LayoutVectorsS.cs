namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// The serialisable layout vectors of a frame: left to right, bottom to top and the normal.
    /// </summary>
    public class LayoutVectorsS
    {
        public XYZPoint LRV { get; set; }

        public XYZPoint BTV { get; set; }

        public XYZPoint NV { get; set; }
    }
}
