/*
 * Pairs a parsed beam with a list of cut objects; both are plain settable properties, and Cuts
 * starts null.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ParsedBeamWithCuts : IParsedBeamWithCuts
    {
        public IParsedBeam ParsedBeam { get; set; }
        public List<ICut> Cuts { get; set; }
    }
}
