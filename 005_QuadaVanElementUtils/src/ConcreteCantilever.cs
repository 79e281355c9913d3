using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// The offset of one slab boundary edge.
    /// </summary>
    public class ConcreteCantilever
    {
        public Curve Line { get; set; }

        public double Offset { get; set; }
    }
}
