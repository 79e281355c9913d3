/*
 * Runs the general rectangular hole parser and then recomputes the measurements of each
 * rectangular hole it returns. The insertion point is moved to the start of the hole's length
 * curve. The distance from the beam start, the distance to the right side plane and the angle
 * between the length curve and the beam direction on the cut face are all recomputed from that
 * point. Results that are not rectangular holes are dropped.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class RectHoleCutParserBTL : ICutParser
    {
        /// <summary>
        /// Returns an empty list when the general parser gives nothing or when anything throws.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                GeneralRectHoleCutParser p = new GeneralRectHoleCutParser();

                // A new general parser is made on each call, and its results are modified in place
                // before being returned.
                List<ICut> cuts = p.Calculate(beamM, cut);

                if (!CollectionUtils.IsNullOrEmptyIList(cuts))
                {
                    List<ICut> result = new List<ICut>();

                    foreach (ICut c in cuts)
                    {
                        // Any result that is not a RectHoleCut is left out of the returned list.
                        RectHoleCut rect = c as RectHoleCut;

                        if (rect != null)
                        {
                            // End index 0 is the start of the length curve, which every later
                            // measurement uses as its origin.
                            rect.InsertionPoint = CurveUtils.GetEndPoint(rect.LengthCurve, 0);
                            rect.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(rect.InsertionPoint, beamM.BP.StartPlaneForDistance);
                            // Reference-side distance here is measured to the right side plane:
                            // the perpendicular distance from the insertion point to its
                            // projection on that plane.
                            rect.DistanceFromReferenceSide = rect.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(rect.RightSidePlane, rect.InsertionPoint));
                            // The angle runs from the length curve's direction to the beam's
                            // location-line direction, measured about the cut face normal, then
                            // passed through RecalculateAngle.
                            rect.Angle = rect.LengthCurve
                                .GetVectorOfCurve()
                                .AngleOnPlaneTo(beamM.LoctionLineDirection(), rect.CutPositionPlane.Normal)
                                .RecalculateAngle();

                            result.Add(rect);
                        }
                    }

                    return result;
                }
            }
            catch
            {
            }

            // Reached when the general parser returned null or an empty list, or after a swallowed
            // exception.
            return new List<ICut>();
        }
    }
}
