using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser
{
    /// <summary>
    /// Cuts parser.
    /// </summary>
    public interface IChainedCutsParser
    {
        /// <summary>
        /// Parsers hrain.
        /// </summary>
        IChainedCutParser ParserRules { get; set; }

        /// <summary>
        /// Analyzes beam for cuts collection.
        /// </summary>
        System.Collections.Generic.List<CutTypes.ICut> AnalyzeBeamForCuts(IParsedBeam beamM);

    }
}
