using Autodesk.Revit.DB;
using System.Collections.Generic;

using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.BeamPositionAnalyzer
{
    /// <summary>
    /// Contract for computing beam marking positions and writing them to each beam's position
    /// parameter.
    /// </summary>
    public interface IBeamsPositionAnalyzer
    {
        /// <summary>
        /// Beams provider.
        /// </summary>
        IValueProvider<Document, List<Element>> BeamsProvider { get; set; }

        /// <summary>
        /// Multy filter.
        /// </summary>
        IFilter<Element> MultiFilter { get; set; }
        /// <summary>
        /// Runs once per parsed beam, against all parsed beams, before markings are calculated.
        /// </summary>
        IConnectedParsedBeamsCollector ConnectedBeamsCollector { get; set; }

        /// <summary>
        /// Beam parser.
        /// </summary>
        IBeamParser BeamsParser { get; set; }

        /// <summary>
        /// Receives one joined marking string per beam.
        /// </summary>
        IValueGeterAndSetter<Element, object> PostionParameterProvider { get; set; }
        /// <summary>
        /// Calculates marking positions of filtered beams and writes them into the position parameter.
        /// </summary>
        /// <returns>True if the position value was written, false otherwise.</returns>
        bool CalculatePositions();
    }

}
