using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Dimensioning target: a planar face with its transform, or the reference of an edge end point.
    /// </summary>
    public class FaceAndReference
    {
        public PlanarFace Face { get; set; }
        public Transform T { get; set; }
        public Reference Reference { get; set; }
        public PointAndItem Point { get; set; }

        public FaceAndReference(PlanarFace face, Transform t)
        {
            Face = face;
            T = t;
            Reference = face?.Reference;
        }

        public FaceAndReference(Reference r, PointAndItem p)
        {
            Reference = r;
            Point = p;
        }
    }
}
