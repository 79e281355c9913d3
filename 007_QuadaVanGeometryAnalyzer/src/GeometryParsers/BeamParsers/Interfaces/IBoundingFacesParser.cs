using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Bounding faces parser.
    /// </summary>
    public interface IBoundingFacesParser
    {
        /// <summary>
        /// Function which returns all faces which lays at plane. Function has 3 parameters: plane, boundary planes
        /// and reference collection of faces.
        /// </summary>
        System.Func<Plane, BoundingPlanes, List<FaceInfo>, 
            List<FaceInfo>> ExtractStartEndBoundingFaces { get; set; }

        /// <summary>
        /// Parse function.
        /// </summary>
        /// <param name="pv">Position vectors.</param>
        /// <param name="bp">Bounding planes.</param>
        /// <param name="referenceData">Reference set of faces.</param>
        /// <returns>Bounding faces.</returns>
        BoundingFaces Parse(PositionVectors pv,
            BoundingPlanes bp,
            List<FaceInfo> referenceData);
    }

}
