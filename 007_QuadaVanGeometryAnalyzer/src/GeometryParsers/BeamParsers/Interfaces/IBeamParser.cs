using Autodesk.Revit.DB;
using System.Collections.Generic;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Parser for beams.
    /// </summary>
    public interface IBeamParser
    {
        /// <summary>
        /// Calculators provider.
        /// </summary>
        IValueProvider<Element, IPositionVectorsCalculator> PositionVectorsCalculatorProvider { get; set; }

        /// <summary>
        /// Solids extractor.
        /// </summary>
        ISolidExtractor SolidsExtractor { get; set; }

        /// <summary>
        /// Faces collector.
        /// </summary>
        IFaceCollector<FaceInfo, List<Solid>> BeamFacesCollector { get; set; }

        /// <summary>
        /// Bounding paln parser.
        /// </summary>
        IBoundingPlanesParser BoundaryPlanesParser { get; set; }

        /// <summary>
        /// Boundaty planes parser.
        /// </summary>
        IBoundingFacesParser BoundaryFacesParser { get; set; }

        /// <summary>
        /// Cuts pre-collector.
        /// </summary>
        ICutsPrecollector InitialCutsCollector { get; set; }

        /// <summary>
        /// BeamsPositionAnalyzer calls this collector after connections are set and caches its
        /// result under "Markings". Parse is called there with Transform.Identity and may receive a
        /// null element.
        /// </summary>
        IMarkingInfoCollector MarkingCollector { get; set; }
        /// <summary>
        /// Parse method.
        /// </summary>
        /// <param name="beam">Beam.</param>
        /// <returns>Parsed beam.</returns>
        IParsedBeam Parse(Element beam, Transform t);
    }
}
