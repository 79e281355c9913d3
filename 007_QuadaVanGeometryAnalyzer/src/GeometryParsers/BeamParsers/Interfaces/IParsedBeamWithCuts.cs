using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Entity, containing parsed beam, along with list of cuts.
    /// </summary>
    public interface IParsedBeamWithCuts
    {
        /// <summary>
        /// Parsed beam.
        /// </summary>
        IParsedBeam ParsedBeam { get; set; }

        /// <summary>
        /// Cuts collection.
        /// </summary>
        List<ICut> Cuts { get; set; }
    }
}
