/*
 * Turns a round-hole cut into at most one DrillCut, or an empty list when the cut is not accepted.
 * It checks the cut type and side, finds the bounding plane for that side, and meets the axis of
 * the first cylindrical face with that plane to get the insertion point. The depth is the distance
 * from that point to the cylinder origin. Two reference planes give the cross measurements and,
 * for the four non-end sides, the angle and bevel. Every rejected check and every exception
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Models;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut
{
    public class DrillCutByCylindricalFacesInfoParser : ICutParser
    {
        public List<ICut> Calculate(BeamParsers.Interfaces.IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // Only round holes are handled here; any other cut type gives an empty list rather
                // than an error.
                if (cut.Type != CutType.RoundHole)
                {
                    return new List<ICut>();
                }

                // Six positions are accepted: the four long sides plus Left and Right; every other
                // position is rejected.
                if ((cut.Position != CutPosition.FenceOpSide && cut.Position != CutPosition.FenceSide &&
                     cut.Position != CutPosition.TableSide && cut.Position != CutPosition.TopSide &&
                     cut.Position != CutPosition.Left && cut.Position != CutPosition.Right))
                {
                    return new List<ICut>();
                }

                var cutPositonPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

                // A hole whose faces are not perpendicular to its side plane is still parsed on
                // the four long sides; only Left and Right reject it.
                if (!CutParsingHelperUtils.CheckIfFacesArePerpendicularToPositionPlane(cut.CutFaces, cutPositonPlane))
                {
                    if (cut.Position == CutPosition.Left || cut.Position == CutPosition.Right)
                    {
                        return new List<ICut>();
                    }
                }

                Plane temporaryAnglePlane = null;
                // The helper returns the distance plane and fills temporaryAnglePlane through the
                // ref argument; for Left and Right both are replaced just below.
                var distancePlane = CutParsingHelperUtils.GetPlaneForOpeningCenterDistanceFromSide(beamM, cut.Position, ref temporaryAnglePlane);

                // if it is left or right, we got wrong side planes,
                if (cut.Position == CutPosition.Left || cut.Position == CutPosition.Right)
                {
                    distancePlane = beamM.BP.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                    temporaryAnglePlane = beamM.BP.GetBoundingPlaneByPosition(CutPosition.TopSide);
                }

                if (distancePlane == null)
                {
                    return new List<ICut>();
                }

                var cF = (cut.CutFaces[0].F as CylindricalFace);
                var axis = cF.Axis;
                var origin = cF.Origin;
                // The unbounded line along the cylinder axis is intersected with the side plane; a
                // null result (for example, an axis parallel to that plane) rejects the cut.
                var cCoordinatePointOnCutPositionPlane = (LineUtils.NewLineUnbound(origin, axis)).CurvePlaneIntersection(cutPositonPlane, true);
                if (cCoordinatePointOnCutPositionPlane == null)
                {
                    return new List<ICut>();
                }
                // Depth is how far the cylinder origin lies from the entry point; e.g. an origin
                // 0.25 ft behind the face gives 0.25, which also becomes Depth below.
                var cCoordinateFromOrigin = cCoordinatePointOnCutPositionPlane.DistanceTo(origin);

                // small cyllinders
                if (cCoordinateFromOrigin <= beamM.Beam.Document.Application.ShortCurveTolerance)
                    return new List<ICut>();

                var firstCrossMEasPoint = distancePlane.PointProjectionOnPlane(cCoordinatePointOnCutPositionPlane);
                var secondCrossMEasPoint = temporaryAnglePlane.PointProjectionOnPlane(cCoordinatePointOnCutPositionPlane);

                // Only the first projection is checked, because the second is used solely for Left
                // and Right in CrossMeas2.
                if (firstCrossMEasPoint == null)
                {
                    return new List<ICut>();
                }

                var drillCutSegregator = new DrillCut()
                {
                    CutData = cut
                };

                // End holes get a fixed angle of +90° (Left) or -90° (Right); the other sides
                // compute it from the axis below.
                if (cut.Position == CutPosition.Left)
                {
                    drillCutSegregator.Angle = Math.PI / 2;
                }
                else if (cut.Position == CutPosition.Right)
                {
                    drillCutSegregator.Angle = -Math.PI / 2;
                }

             if (cut.Position != CutPosition.Left && cut.Position != CutPosition.Right)
                {


                        Plane left = null;
                        Plane right = null;
                    beamM.BP.FindLeftRightSidePlanesForCutPossition(cutPositonPlane, ref left, ref right);

                    if (left != null && right != null)
                    {
                        // Angle
                        var normalized = axis.GetVectorOnPlane(right)?.Normalize();

                        if (normalized != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(normalized, XYZ.Zero, 0.0001))

                            drillCutSegregator.Angle = cutPositonPlane.Normal.GetAngleOnPlane(normalized, right.Normal);

                        // Bevel
                        var normalized2 = axis.GetVectorOnPlane(beamM.BP.Right)?.Normalize();
                        // Bevel uses the beam's own Right plane rather than the side-relative one,
                        // and is left unset when that projection collapses to zero.
                        if (normalized2 != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(normalized2, XYZ.Zero, 0.0001))
                            drillCutSegregator.Bevel = cutPositonPlane.Normal.GetAngleOnPlane(normalized2, beamM.BP.Right.Normal);
                    }
                }

                drillCutSegregator.Type = cut.Type;
                drillCutSegregator.InsertionPoint = cCoordinatePointOnCutPositionPlane;
                drillCutSegregator.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(
                    cCoordinatePointOnCutPositionPlane, beamM.BP.StartPlaneForDistance);
                drillCutSegregator.CutPositionPlane = cutPositonPlane;
                drillCutSegregator.crossMeasPlane1 = distancePlane;
                drillCutSegregator.crossMeasPlane2 = temporaryAnglePlane;
                drillCutSegregator.CrossMeas1 = cCoordinatePointOnCutPositionPlane.DistanceTo(firstCrossMEasPoint);
                // The second cross measurement is filled only for Left and Right; the long sides
                // store 0.
                drillCutSegregator.CrossMeas2 = (cut.Position == CutPosition.Left || cut.Position == CutPosition.Right) ? cCoordinatePointOnCutPositionPlane.DistanceTo(secondCrossMEasPoint) : 0;
                drillCutSegregator.Depth = cCoordinateFromOrigin;
                drillCutSegregator.InsertionPoint = cCoordinatePointOnCutPositionPlane;
                drillCutSegregator.DepthPoint = cCoordinatePointOnCutPositionPlane;
                // Radius comes from the first cut face only; Diameter is twice it, e.g. 0.05 gives
                // 0.1.
                drillCutSegregator.Radius = FaceUtils.GetCylindricalFaceRadius(cut.CutFaces[0].F as CylindricalFace);
                drillCutSegregator.Diameter = drillCutSegregator.Radius * 2;
                return new List<ICut>() { drillCutSegregator };
            }
            catch
            {
                return new List<ICut>();
            }
        }
    }
}
