/*
 * Collects every face of the given solids, drops faces whose area compares equal to zero and all
 * Hermite or ruled faces, then hands the filtered list to JoinedFacesInfo.CollectJoinedFaces
 * before returning that same list.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class FaceInfoCollectorWithJoinedFacesCollector: IFaceCollector<FaceInfo, List<Solid>>
    {
        public List<FaceInfo> CollectFaces(List<Solid> solids)
        {
            List<FaceInfo> faces = FaceInfo.GetFacesAll(solids);
            faces.RemoveAll(x => x.F.Area.IsDoublesEqual(0));
            faces.RemoveAll(x => x.F is HermiteFace || x.F is RuledFace);
            JoinedFacesInfo.CollectJoinedFaces(faces);
            return faces;
        }
    }
}
