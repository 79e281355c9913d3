/*
 * Runs GeneralRectHoleCutParser and adds an Angle to each RectHoleCut it returns. Results of any
 * other ICut kind are dropped, and an empty result or an exception gives an empty list.
 */
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class RectHoleCutParserHundeggerWithAngle : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                GeneralRectHoleCutParser cp = new GeneralRectHoleCutParser();

                var calculatedCut = cp.Calculate(beamM, cut);

                if (!calculatedCut.IsNullOrEmptyIList())
                {
                    List<ICut> retVal = new List<ICut>();

                    foreach(var c in calculatedCut)
                    {
                        if (c is RectHoleCut)
                        {
                            RectHoleCut rc = c as RectHoleCut;

                            // The vector follows the length line's direction, which the base
                            // parser fixes by sorting its endpoints.
                            var lenc = rc.LengthCurve.GetVectorOfCurve();

                            // The angle is measured with the left side plane normal and the
                            // position plane normal, so it depends on both planes the base parser
                            // stored.
                            rc.Angle = lenc.GetAngleOnPlane(rc.LeftSidePlane.Normal, rc.CutPositionPlane.Normal);

                            retVal.Add(rc);
                        }
                    }
                    return retVal;
                }
            }
            catch
            {

            }

            return new List<ICut>();
        }
    }
}
