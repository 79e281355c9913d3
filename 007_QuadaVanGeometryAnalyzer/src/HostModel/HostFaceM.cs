using QuadaVan.ElementUtils;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.HostModel
{
    /// <summary>
    /// One face of a host (roof), with its profile and vectors.
    /// </summary>
    public class HostFaceM
    {
        public FaceInfo FaceI { get; set; }
        public ProfileByVectors HostFaceProfileByVectors { get; set; }
        public FrameVectorBase FaceVectors { get; set; }
        public LayerType Layer { get; set; }
    }
}
