/*
 * Cut parser for profile openings whose Calculate ignores its beam and cut arguments and returns a
 * new empty list on every call.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.ProfileCutParser
{
    public class ProfileOpeningCutParserHundeger : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            return new List<ICut>();
        }
    }
}
