using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Boundaty planes parser.
    /// </summary>
    public interface IBoundingPlanesParser
    {
        /// <summary>
        /// Parse function.
        /// </summary>
        /// <param name="pv">Position vectors.</param>
        /// <param name="referenceData">Reference set of faces.</param>
        /// <param name="t">Transform.</param>
        /// <returns>Bonunding planes.</returns>
        BoundingPlanes Parse(PositionVectors pv,
            List<FaceInfo> referenceData,
            Transform t);
    }
}
