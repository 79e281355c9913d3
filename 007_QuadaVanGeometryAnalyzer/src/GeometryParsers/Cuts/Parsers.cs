/*
 * Chain-of-responsibility pieces for cut parsing, plus a BTL mortise parser. A ChainedParser runs
 * its CutParser when its Predicate accepts the cut. When the predicate rejects it or nothing comes
 * back, it hands the cut to Next. VoidParser ends a chain with an empty result, and VoidCutParser
 * is a parser that yields nothing. MortiseCutParserBTL post-processes the results of
 * GeneralMortiseCutParser.
 */
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class ChainedParser : IChainedCutParser
    {
        public Func<IParsedBeam, CutInfo, bool> Predicate { get; set; }
        public IChainedCutParser Next { get; set; }

        public ICutParser CutParser { get; set; }

        /// <summary>
        /// Null and empty results both fall through to Next, so Next must be set on every link that
        /// can fall through. A chain closed by a VoidParser returns an empty list.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo)
        {
            List<ICut> values = new List<ICut>();
            if (Predicate(beam, cutInfo))
            {
                values = CutParser.Calculate(beam, cutInfo);
            }
            if (values.IsNullOrEmptyIList())
            {
                values = Next.Calculate(beam, cutInfo);
            }
            return values;
        }
    }

    public class VoidParser : IChainedCutParser
    {
        public Func<IParsedBeam, CutInfo, bool> Predicate { get; set; }
        public IChainedCutParser Next { get; set; }

        public ICutParser CutParser { get; set; }

        public List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo)
        {
            return new List<ICut>();
        }

        /// <summary>
        /// Accepts every beam and cut, so it fits as the predicate of a last link.
        /// </summary>
        public static bool VoidPredicate(IParsedBeam beam, CutInfo cutInfo)
        {
            return true;
        }
    }

    public class VoidCutParser : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo)
        {
            return new List<ICut>();
        }
    }


    public class MortiseCutParserBTL : ICutParser
    {
        /// <summary>
        /// Only MortiseCut results are kept. Each gets its insertion point at the start of
        /// LengthCurve, its distance from the beam start plane, its distance to the right side
        /// plane, and its in-plane angle to the beam's location line. Any exception gives an empty
        /// list.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                GeneralMortiseCutParser gen = new GeneralMortiseCutParser();
                List<ICut> cuts = gen.Calculate(beamM, cut);

                if (!cuts.IsNullOrEmptyIList())
                {
                    List<ICut> valueCuts = new List<ICut>();
                    foreach (ICut cut2 in cuts)
                    {
                        if (cut2 is MortiseCut c)
                        {
                            c.InsertionPoint = CurveUtils.GetEndPoint(c.LengthCurve, 0);
                            c.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(c.InsertionPoint, beamM.BP.StartPlaneForDistance);
                            c.DistanceFromReferenceSide = c.InsertionPoint.DistanceTo(c.RightSidePlane.PointProjectionOnPlane(c.InsertionPoint));
                            // AngleOnPlaneTo measures from the mortise length direction to the
                            // beam direction around the cut plane's normal, so the value depends
                            // on which way that normal points. The result is then passed through
                            // RecalculateAngle.
                            c.Angle = c.LengthCurve.GetVectorOfCurve().AngleOnPlaneTo(beamM.LoctionLineDirection(), c.CutPositionPlane.Normal).RecalculateAngle();
                            valueCuts.Add(c);
                        }
                    }
                    return valueCuts;
                }
            }
            catch { }
            return new List<ICut>();
        }
    }

}
