using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Cut parser.
    /// </summary>
    public interface ICutParser
    {
        /// <summary>
        /// Calculates cuts.
        /// </summary>
        /// <param name="beam">Parsed beam to make cut by.</param>
        /// <param name="cutInfo">Info about cut.</param>
        /// <returns>Collection of cuts.</returns>
        List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo);
    }

}
