using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    /// <summary>
    /// Bounding planes parser: the six planes of the beam along its position vectors, through its outermost faces.
    /// </summary>
    public class BoundingPlanesParser : IBoundingPlanesParser
    {
        public BoundingPlanes Parse(PositionVectors pv, List<FaceInfo> referenceData, Transform t)
        {
            if (pv == null || referenceData == null || referenceData.Count == 0) return null;
            // The faces come from solids already extracted through t, so they are measured as they are
            // (as BeamSolidParser does with BeamBoundaryParser).
            var boundaryParser = new BeamBoundaryParser(null, pv, Transform.Identity);
            boundaryParser.CalculateBoundingPlanes(referenceData);
            BoundingPlanes bp = boundaryParser.BP;
            if (bp == null || !bp.NotEmpty) return null;
            BoundingPlanes.SetStartPlaneAsLeft(bp);
            return bp;
        }
    }
}
