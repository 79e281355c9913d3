using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Cuts a host by a layer plane and gives the face which the cut leaves on that plane.
    /// </summary>
    public class ReintersectOnLayerByPlane
    {
        /// <summary>
        /// Cuts the host's solids with the layer plane, keeps the part behind the plane (against its normal)
        /// and returns the top face of what remains: the planar face facing the plane normal that lies highest along it.
        /// </summary>
        public Face CutWithPlaneGetTopFace(HostObject host, Plane layerPlane)
        {
            if (host == null || layerPlane == null) return null;
            Face topFace = null;
            double topDistance = double.MinValue;
            Plane keepBehind = Plane.CreateByNormalAndOrigin(layerPlane.Normal.Negate(), layerPlane.Origin);
            foreach (Solid solid in SolidUtilities.GetVisibleSolids(host, Transform.Identity))
            {
                Solid remains = BooleanOperationsUtils.CutWithHalfSpace(solid, keepBehind);
                if (remains == null) continue;
                foreach (Face face in remains.Faces)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    if (planarFace != null && planarFace.FaceNormal.IsAlmostEqualTo(layerPlane.Normal))
                    {
                        double distance = planarFace.Origin.DotProduct(layerPlane.Normal);
                        if (distance > topDistance)
                        {
                            topDistance = distance;
                            topFace = planarFace;
                        }
                    }
                }
            }
            return topFace;
        }
    }
}
