using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;

namespace QuadaVan.GeometryAnalyzer.HostModel
{
    /// <summary>
    /// Host (roof) model: its document, faces and the analysed layer.
    /// </summary>
    public class HostM
    {
        public DocumentContainer DocH { get; set; }
        public Transform TLinked { get; set; }
        public HostFaceM SelectedFace { get; set; }
        public List<HostFaceM> HostAllFaces { get; set; } = new List<HostFaceM>();
        public LayerType Layer { get; set; }

        /// <summary>
        /// Host faces which have the curve (or a part of it) among their edges.
        /// </summary>
        public List<HostFaceM> FindFacesByEdgeCurveInFace(Curve c)
        {
            if (c == null || HostAllFaces == null) return new List<HostFaceM>();
            return HostAllFaces.FindAll(x => x.FaceI != null && x.FaceI.FindEdgeCurve(c) != null);
        }
    }
}
