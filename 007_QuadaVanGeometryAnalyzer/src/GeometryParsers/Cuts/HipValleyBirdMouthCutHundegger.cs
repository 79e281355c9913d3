/*
 * Recognises a hip or valley rafter birdsmouth in one cut of a parsed beam and turns it into a
 * BirdMouthHipValley record with distance from start, bevel, left and right angles, ridge height,
 * offset from the right side and two purlin distances. Calculate runs a chain of nested geometric
 * tests: face count, the beam's left and right side planes, a main face standing across them, the
 * bounding plane and bevel, two connected side faces, and a ridge point shared by their edges with
 * the main face. A failed test or any exception leads to an empty list, so a caller gets either
 * one record or none. BirdMouthHipValleyPossible runs Calculate and reports whether a record came
 * back.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Holds no state, so a fresh instance can be created per call, as BirdMouthHipValleyPossible
    /// does.
    /// </summary>
    public class HipValleyBirdMouthCutHundegger : ICutParser
    {
        #region New Calculator

        /// <summary>
        /// Returns a single-element list when the cut matches the birdsmouth shape, otherwise an
        /// empty list; every intermediate value comes from the beam's planes and the cut's own
        /// faces.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // With distinct GUIDs, removing the main face from 3 or 5 faces leaves the 2 or 4
                // other faces that the count check further down expects.
                if (cut.CutFaces.Count == 3 || cut.CutFaces.Count == 5)
                {
                    var bFace = cut.HostSolidData.BF;

                    var cutPositions = bFace.FindCutPositions(cut.CutFaces);
                    var cPos = cut.Position;
                    // cPos is passed by ref and may be replaced; from here the adjusted position,
                    // not cut.Position, selects the side and bounding planes and is stored on the
                    // result.
                    CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref cPos);

                    Plane lPlane = null;
                    Plane rPlane = null;
                    // Both side planes are out values; if either stays null the cut is rejected.
                    beamM.BP.FindLeftRightSidePlanesForCutPossition(cPos, ref lPlane, ref rPlane);

                    if (lPlane != null && rPlane != null)
                    {
                        // The main face is the first cut face whose normal is at a right angle to
                        // the left plane's normal, so it spans between the two sides.
                        FaceInfo mainFace = cut.CutFaces.Find(cf => (cf.N.GetRealAngle(lPlane.Normal)).IsDoublesEqual(Math.PI / 2));

                        if (mainFace != null)
                        {
                            // Both lists must be non-empty, meaning the main face has edges lying
                            // on the left and on the right side planes.
                            var edgesLeft = mainFace.ExtractEagesOnPlane(lPlane);
                            var edgesRight = mainFace.ExtractEagesOnPlane(rPlane);

                            if (!CollectionUtils.IsNullOrEmptyIList(edgesLeft) && !CollectionUtils.IsNullOrEmptyIList(edgesRight))
                            {
                                var bPlane = beamM.BP.GetBoundingPlaneByPosition(cPos);

                                if (bPlane != null)
                                {
                                    // Bevel is the angle from the main face normal to the bounding
                                    // plane normal, measured around the left plane normal; only
                                    // values under 90 degrees (pi/2 radians) go on.
                                    double bevel = mainFace.N.AngleOnPlaneTo(bPlane.Normal, lPlane.Normal);

                                    if (bevel < Math.PI / 2)
                                    {
                                        var doc = beamM.Beam.Document;

                                        var otherCuts = cut.CutFaces.FindAll(cf => mainFace.GUID != cf.GUID);
                                        // Faces are ordered by their centres along the beam's
                                        // right normal from the solid start point; only the first
                                        // two are used below, so with four faces the remaining two
                                        // are ignored.
                                        otherCuts = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(otherCuts, beamM.Start_P_by_Solids(), beamM.BP.Right.Normal, null);

                                        if (otherCuts.Count == 2 || otherCuts.Count == 4)
                                        {
                                            // The two candidate faces must share an edge to form
                                            // the notch.
                                            if (FaceInfo.IsConnectedToFace(otherCuts[0], otherCuts[1]))
                                            {
                                                var lFace = otherCuts[0];
                                                var rFace = otherCuts[1];
                                                XYZ lVect = null;
                                                XYZ rVect = null;

                                                // This call may swap lFace and rFace and fills the
                                                // two direction vectors, using the document's short
                                                // curve tolerance; a null vector rejects the cut.
                                                FaceInfo.GetAndDefineLeftRightFaceAndVector(bPlane.Normal, beamM.BP.Left.Normal, ref lFace,
                                                    ref rFace, ref lVect, ref rVect, doc.Application.ShortCurveTolerance);

                                                if (lVect != null && rVect != null)
                                                {
                                                    // The shared edge of the two side faces gives the
                                                    // ridge point below.
                                                    var connectionEdge = FaceInfo.GetConnectionEdge(lFace, rFace);

                                                    if (connectionEdge != null)
                                                    {
                                                        var otherFaceConnectionEdgeLeft = FaceInfo.GetConnectionEdge(lFace, mainFace);
                                                        var otherFaceConnectionEdgeRight = FaceInfo.GetConnectionEdge(rFace, mainFace);
                                                        // Both edges with the main face must be straight
                                                        // lines, because their directions later set the
                                                        // purlin lines.
                                                        if (otherFaceConnectionEdgeLeft != null && otherFaceConnectionEdgeLeft.AsCurve() is Line
                                                            && otherFaceConnectionEdgeRight != null && otherFaceConnectionEdgeRight.AsCurve() is Line)
                                                        {
                                                            // Meeting point of the two main-face edges within
                                                            // 0.0001 tolerance, the corner where both side faces
                                                            // touch the main face.
                                                            var otherFaceConnectionEdgePointLeft = otherFaceConnectionEdgeLeft.AsCurve().
                                                                GetConnectionPoint(otherFaceConnectionEdgeRight.AsCurve(), 0.0001);

                                                            if (otherFaceConnectionEdgePointLeft != null)
                                                            {
                                                                var cPoints = connectionEdge.AsCurve().GetCurvePointsAll();
                                                                if (!CollectionUtils.IsNullOrEmptyIList(cPoints))
                                                                {
                                                                    // After sorting along the negated bounding-plane
                                                                    // normal, the last point of the shared edge is the
                                                                    // one farthest in that direction and becomes the
                                                                    // ridge point.
                                                                    cPoints = cPoints.SortPointsInDirection(bPlane.Normal.Negate());
                                                                    var cPointRidge = cPoints.Last();

                                                                    // The ridge point must coincide with the meeting
                                                                    // point found above; otherwise the faces do not form
                                                                    // this birdsmouth and nothing is returned.
                                                                    if (cPointRidge.IsTwoPointsEqualByDoubleComparison(otherFaceConnectionEdgePointLeft, 0.0001))
                                                                    {
                                                                        var edgesLeftPointsSorted = edgesLeft.GetPoints().SortPointsInDirection(beamM.BP.Right.Normal);
                                                                        var edgesRightPointsSorted = edgesRight.GetPoints().SortPointsInDirection(beamM.BP.Right.Normal);

                                                                        if (!CollectionUtils.IsNullOrEmptyIList(edgesLeftPointsSorted)
                                                                            && !CollectionUtils.IsNullOrEmptyIList(edgesRightPointsSorted))
                                                                        {
                                                                            // Ridge height is the perpendicular distance from
                                                                            // the ridge point to its projection on the bounding
                                                                            // plane; the next line does the same against the
                                                                            // right side plane.
                                                                            double rdgHeight = cPointRidge.DistanceTo(bPlane.PointProjectionOnPlane(cPointRidge));
                                                                            double cutCenterDistanceFromEdgeRight = cPointRidge.DistanceTo(rPlane.PointProjectionOnPlane(cPointRidge));

                                                                            CutType type = CutType.HipRafterBirdsmouth;

                                                                            // The angle from rVect to lVect around the
                                                                            // bounding-plane normal decides the type: for
                                                                            // example 200 degrees marks a valley, while 160
                                                                            // degrees keeps the hip.
                                                                            if (rVect.AngleOnPlaneTo(lVect, bPlane.Normal) > Math.PI)
                                                                                type = CutType.ValleyRafterBirdsmouth;

                                                                            // Both angles are measured around the main face
                                                                            // normal; for a valley the vector is negated and the
                                                                            // order reversed so the angle is taken from the
                                                                            // opposite side.
                                                                            double angleLeft = beamM.BP.Right.Normal.AngleOnPlaneTo(lVect, mainFace.N);
                                                                            if (type == CutType.ValleyRafterBirdsmouth)
                                                                                angleLeft = lVect.Negate().AngleOnPlaneTo(beamM.BP.Right.Normal, mainFace.N);
                                                                            double angleRight = rVect.AngleOnPlaneTo(beamM.BP.Right.Normal, mainFace.N);
                                                                            if (type == CutType.ValleyRafterBirdsmouth)
                                                                                angleRight = beamM.BP.Right.Normal.AngleOnPlaneTo(rVect.Negate(), mainFace.N);

                                                                            angleLeft.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                                                            angleRight.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);


                                                                            var birdsMouthInfo = new BirdMouthHipValley(cut);
                                                                            // Distance from start is measured from the ridge
                                                                            // point to the beam's start plane for distances.
                                                                            birdsMouthInfo.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cPointRidge, beamM.BP.StartPlaneForDistance);
                                                                            birdsMouthInfo.Type = type;
                                                                            birdsMouthInfo.Position = cPos;
                                                                            birdsMouthInfo.Bevel = bevel;
                                                                            birdsMouthInfo.Bevel.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                                                            birdsMouthInfo.AngleLeft = angleLeft;
                                                                            birdsMouthInfo.AngleRight = angleRight;
                                                                            birdsMouthInfo.CutCenterDistanceFromRightSide = cutCenterDistanceFromEdgeRight;
                                                                            birdsMouthInfo.RidgeHeight = rdgHeight;

                                                                            Autodesk.Revit.DB.Line purlinLine = null;
                                                                            Autodesk.Revit.DB.Line purlinLineOther = null;

                                                                            // For a valley each purlin line runs through the
                                                                            // point of that side's main-face edges farthest
                                                                            // along the right normal, in the direction of the
                                                                            // matching side face's edge with the main face.
                                                                            if (type == CutType.ValleyRafterBirdsmouth)
                                                                            {
                                                                                purlinLine = LineUtils.NewLineUnbound(edgesLeftPointsSorted.Last(), otherFaceConnectionEdgeLeft.AsCurve().GetVectorOfCurve());
                                                                                purlinLineOther = LineUtils.NewLineUnbound(edgesRightPointsSorted.Last(), otherFaceConnectionEdgeRight.AsCurve().GetVectorOfCurve());
                                                                            }
                                                                            else
                                                                            {
                                                                                // For a hip all main face edges are cut by a plane
                                                                                // through the ridge point with the left plane's
                                                                                // normal; the intersection farthest along the right
                                                                                // normal anchors both purlin lines, and an empty
                                                                                // result throws on Last and lands in the catch.
                                                                                var intersectionPoints = mainFace.EdgesAll.Select(x => x.AsCurve()).ToList().
                                                                                    CurvePlaneIntersection(lPlane.Normal.NewPlane(cPointRidge)).SortPointsInDirection(beamM.BP.Right.Normal);
                                                                                purlinLine = LineUtils.NewLineUnbound(intersectionPoints.Last(), otherFaceConnectionEdgeLeft.AsCurve().GetVectorOfCurve());
                                                                                purlinLineOther = LineUtils.NewLineUnbound(intersectionPoints.Last(), otherFaceConnectionEdgeRight.AsCurve().GetVectorOfCurve());
                                                                            }

                                                                            if (purlinLine != null && purlinLineOther != null)
                                                                            {
                                                                                // Each purlin value is the perpendicular distance
                                                                                // from the ridge point to its purlin line.
                                                                                birdsMouthInfo.PurlinLeft = cPointRidge.DistanceTo(ProjectionUtils.GetPointProjectedWith90Deg(purlinLine, cPointRidge));
                                                                                birdsMouthInfo.PurlinRight = cPointRidge.DistanceTo(ProjectionUtils.GetPointProjectedWith90Deg(purlinLineOther, cPointRidge));


                                                                                return new List<ICut> { birdsMouthInfo };
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // Reached after any failed test or swallowed exception, so callers never see null.
            return new List<ICut>();
        }

        /// <summary>
        /// Runs a full calculation on a new instance and discards the result, returning true only
        /// when at least one cut comes back.
        /// </summary>
        public static bool BirdMouthHipValleyPossible(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                var cutCalc = new HipValleyBirdMouthCutHundegger();
                var calculatedCuts = cutCalc.Calculate(beamM, cut);
                if (!CollectionUtils.IsNullOrEmptyIList(calculatedCuts))
                {
                    return true;
                }
            }
            catch
            {

            }
            return false;
        }

        #endregion
    }
}
