using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Chained cut parser.
    /// Chekain pattern object.
    /// </summary>
    public interface IChainedCutParser
    {
        /// <summary>
        /// Validation predicate.
        /// </summary>
        Func<IParsedBeam, CutInfo, bool> Predicate { get; set; }

        /// <summary>
        /// Next cut parser.
        /// </summary>
        IChainedCutParser Next { get; set; }

        /// <summary>
        /// Cut parser.
        /// </summary>
        ICutParser CutParser { get; set; }

        /// <summary>
        /// Calculates cuts.
        /// </summary>
        /// <param name="beam">Parsed beam to make cut by.</param>
        /// <param name="cutInfo">Info about cut.</param>
        /// <returns>Collection of calculated cuts.</returns>
        List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo);
    }
}
