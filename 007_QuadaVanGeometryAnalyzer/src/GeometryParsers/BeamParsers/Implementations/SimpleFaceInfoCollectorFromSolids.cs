/*
 * Collects every face of the given solids and returns them after removing faces whose area
 * compares equal to zero and all Hermite or ruled faces; no joined-face step follows.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class SimpleFaceInfoCollectorFromSolids : IFaceCollector<FaceInfo, List<Solid>>
    {
        public List<FaceInfo> CollectFaces(List<Solid> solids)
        {
            List<FaceInfo> faces = FaceInfo.GetFacesAll(solids);
            faces.RemoveAll(x => x.F.Area.IsDoublesEqual(0));
            faces.RemoveAll(x => x.F is HermiteFace || x.F is RuledFace);
            return faces;
        }
    }
}
