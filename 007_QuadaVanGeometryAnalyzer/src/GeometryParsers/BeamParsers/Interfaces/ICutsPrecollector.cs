using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Cuts pre-collector.
    /// </summary>
    public interface ICutsPrecollector
    {
        /// <summary>
        /// Cuts.
        /// </summary>
        List<CutInfo> Cuts { get; set; }
       
        /// <summary>
        /// Calculates possible cuts.
        /// </summary>
        /// <param name="pv">Position vector.</param>
        /// <param name="bp">Boundary planes.</param>
        /// <param name="boundingFaces">Boundary faces.</param>
        /// <param name="allFacesCur">All faces.</param>
        /// <returns>Possible cuts collection.</returns>
        List<CutInfo> CollectPossibleCuts(PositionVectors pv,
            BoundingPlanes bp,
            BoundingFaces boundingFaces,
            List<FaceInfo> allFacesCur);
    }
}
