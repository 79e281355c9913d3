/*
 * Fulfils the cut-parser contract by passing each call to a newly created parser and returning
 * that parser's list. If that call throws, an empty list is returned instead.
 */
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class SeatCutParserHundegger : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // A fresh instance per call means nothing carries over between cuts.
                var parser = new SeatCutParserHundeggerNew1();
                var result = parser.Calculate(beamM, cut);
                return result;
            }catch
            {

            }
            return new List<ICut>();
        }
    }
}
