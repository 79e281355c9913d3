/*
 * Turns one cut on a parsed Revit beam, made of two or three faces, into a single SeatCut with its
 * length, width, depth, angles, insertion point and distance from the beam start. Calculate
 * chooses a calculator by face count. Two-face cuts try CalculateSeatCutFor2Faces first and then
 * CalculateSeatCutFor2ForIBeam, which can also build curves by projecting edges onto the
 * evaluation plane; three-face cuts use CalculateSeatCutFor3Faces. If that gives nothing,
 * Calculate asks CutInfo.CheckIfCutGoesThrough for another position, writes it into the CutInfo
 * and runs the same calculators again. Shared state lives only in the CutInfo passed in: a
 * successful retry leaves the new position on it, and the three-face path sets its Type and
 * Position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;

using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;


namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Cut parser for seat cuts with no fields, so one instance can handle any number of beams and
    /// cuts in turn.
    /// </summary>
    public class SeatCutParserHundeggerNew1 : ICutParser
    {
        public SeatCutParserHundeggerNew1() { }

        /// <summary>
        /// Returns a list with exactly one SeatCut, or an empty list when no calculator succeeds,
        /// when the face count is neither 2 nor 3, or when an exception is thrown. The calculators
        /// read cut.Position, which is why the retry below changes it on the CutInfo itself.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            // One try covers both passes, so a geometry exception in the first pass also skips the
            // retry; an exception inside the retry also skips the restore of the original position
            // further down.
            try
            {
                //
                // 2 FACES
                //
                if (cut.CutFaces.Count == 2)
                {
                    // 1. METHOD TO CORECTLY GET BUILDING SEAT CUT SEATCUT
                    var ret = CalculateSeatCutFor2Faces(beam, cut);
                    // 2 METHOD TO GET BUILDING SEAT CUT SEATCUT
                    if (ret == null)
                    {
                        // Fallback for the case where the first two-face method finds no edges of
                        // the remaining face on the evaluation or opposite plane; the I-beam
                        // variant can then project edges onto the evaluation plane.
                        ret = CalculateSeatCutFor2ForIBeam(beam, cut);
                    }
                    // The first calculator that gives a non-null SeatCut ends the search, so the
                    // I-beam variant never overrides a result from the plain two-face method.
                    if (ret != null) { return new List<ICut>() { (ICut)ret }; }
                }
                //
                // 3 FACES
                //
                else if (cut.CutFaces.Count == 3)
                {
                    // 1 METHOD TO GET SEAT CUT
                    var ret = CalculateSeatCutFor3Faces(beam, cut);
                    // Three-face cuts have only one calculator and no fallback before the retry.
                    if (ret != null) { return new List<ICut>() { (ICut)ret }; }
                }
                // Kept so the CutInfo can be put back to its original position if the retry also
                // fails.
                CutPosition initPosition = cut.Position;
                // Passed by ref below; CheckIfCutGoesThrough may replace it with a different
                // position.
                CutPosition newPos = cut.Position;
                // The retry only runs when this returns true and the position really changed,
                // because a second run with the same position would repeat the failed first pass.
                if (CutInfo.CheckIfCutGoesThrough(cut, ref newPos))
                {
                    if (newPos != initPosition)
                    {
                        // Written into the CutInfo because every calculator starts from
                        // cut.Position; on success this new position stays on the cut.
                        cut.Position = newPos;
                        //
                        // 2 FACES
                        //
                        if (cut.CutFaces.Count == 2)
                        {
                            // 1. METHOD TO CORECTLY GET BUILDING SEAT CUT SEATCUT
                            var ret = CalculateSeatCutFor2Faces(beam, cut);
                            // 2 METHOD TO GET BUILDING SEAT CUT SEATCUT
                            if (ret == null)
                            {
                                // Same order as the first pass: plain two-face method first,
                                // I-beam variant only if it returns null.
                                ret = CalculateSeatCutFor2ForIBeam(beam, cut);
                            }
                            // A result here is returned at once, so the restore below is skipped
                            // and the caller's CutInfo keeps newPos.
                            if (ret != null) { return new List<ICut>() { (ICut)ret }; }
                        }
                        //
                        // 3 FACES
                        //
                        else if (cut.CutFaces.Count == 3)
                        {
                            // 1 METHOD TO GET SEAT CUT
                            var ret = CalculateSeatCutFor3Faces(beam, cut);
                            // Same three-face calculator as before, now with the changed position.
                            if (ret != null) { return new List<ICut>() { (ICut)ret }; }
                        }
                        // set initial position
                        cut.Position = initPosition;
                    }
                }
            }
            catch { }
            // Shared exit for every failed path: wrong face count, null from all calculators, an
            // unchanged position or a caught exception.
            return new List<ICut>();
        }

        /// <summary>
        /// Builds a seat cut from two faces at a right angle. The face touching the first connected
        /// group of edges on the cut side is the current face, and the other face is the remaining
        /// face. The length comes from the remaining face's edges on the evaluation plane or its
        /// opposite plane. Returns null whenever a required plane, edge set or the 90 degree check
        /// is missing or fails.
        /// </summary>
        private SeatCut CalculateSeatCutFor2Faces(IParsedBeam beamM, CutInfo cut)
        {
            // The document is needed by the edge comparer and by the unit conversion calls below.
            Document doc = beamM.Beam.Document;

            // The beam sides the cut faces touch; later a Right entry flips the current face
            // normal and a Left entry reverses the offset direction along the beam.
            var cutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
            // Starts from the position stored on the cut and may be replaced by
            // CheckIfCutGoesThrough through the ref argument, so the rest of the method works with
            // the resolved side.
            CutPosition cutFacesPosition = cut.Position;
            // delete for reamopved faces
            CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref cutFacesPosition);

            // base left and right planes correspond  bounding faces
            Plane leftCutCurrentPlane = null;
            Plane rightCutCurrentPlane = null;
            // Fills the two side planes next to the resolved cut side through ref arguments.
            beamM.BP.FindLeftRightSidePlanesForCutPossition(cutFacesPosition, ref leftCutCurrentPlane, ref rightCutCurrentPlane);

            // Side planes are turned back into positions so the edges the cut leaves on those side
            // faces can be collected.
            CutPosition leftCutFacePos = beamM.BP.FindPositionByNormal(leftCutCurrentPlane.Normal);
            CutPosition rightCutFacePos = beamM.BP.FindPositionByNormal(rightCutCurrentPlane.Normal);

            // Beam face on the cut side; depth is measured from it, and angles are taken about its
            // normal.
            Plane boundingPlane = beamM.BP.GetBoundingPlaneByPosition(cutFacesPosition);

            // Edges of the cut faces lying on the beam face at the resolved position; the first
            // connected group of them picks the current face.
            List<Edge> edgesOfMainSide = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, cutFacesPosition, cut.CutFaces);

            // Sorting is only needed, and only done, when there are at least two edges; the order
            // follows the beam's location line direction, so the grouping below begins with the
            // edge that comes first in that direction.
            if (!CollectionUtils.IsNullOrEmptyIList(edgesOfMainSide) && edgesOfMainSide.Count > 1)
            {
                EdgeByDirectionComparer edgeByDirection = new EdgeByDirectionComparer(beamM.LoctionLineDirection(), doc);
                edgesOfMainSide.Sort(edgeByDirection);
            }

            // Edges on both side faces must exist, together with the main-side edges, or the
            // method returns null at the end.
            List<Edge> edgesLeftPos = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, leftCutFacePos, cut.CutFaces);
            List<Edge> edgesRightPos = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, rightCutFacePos, cut.CutFaces);

            //  If two faces bounding this cut are not parallel means that this is not the beam with back seat cut
            // variant when cut side is not cut
            if (!CollectionUtils.IsNullOrEmptyIList(edgesOfMainSide) &&
               !CollectionUtils.IsNullOrEmptyIList(edgesLeftPos) && !CollectionUtils.IsNullOrEmptyIList(edgesRightPos) &&
                rightCutCurrentPlane != null && leftCutCurrentPlane != null &&
           DoubleUtilities.IsDoublesEqual(AngleUtils.RecalculateAngle(cut.CutFaces[0].N.AngleOnPlaneTo(cut.CutFaces[1].N, rightCutCurrentPlane.Normal)), AngleUtils.RadAngle_90Deg))
            {
                // grouping edges and find most left cut face (by main curve direction
                List<Edge> firstEdgeGroup = EdgeUtils.GroupConnectedEdges(edgesOfMainSide)[0];

                // The first connected group is used because of the sort above; its first edge
                // identifies which cut face is the current one.
                if (!CollectionUtils.IsNullOrEmptyIList(firstEdgeGroup))
                {
                    // The current face is the cut face that owns the first edge of that group.
                    var currentCutFace = FaceInfo.FindFaceByEdge(cut.CutFaces, firstEdgeGroup[0]);

                    // With exactly two cut faces, the remaining face is the other one, found by a
                    // different GUID.
                    FaceInfo remainedCutFace = cut.CutFaces.Find(x => x.GUID != currentCutFace.GUID);

                    // Shared edge of the two cut faces; its length becomes CutWidth further down.
                    Edge edgeOfTwoCutFaces = FaceInfo.GetConnectionEdge(currentCutFace, remainedCutFace);

                    XYZ currentCutFaceNormalVector = currentCutFace.N;

                    // When the cut touches the right side, the normal is negated; this shifts the
                    // raw angle measured below by 180 degrees before RecalculateAngle is applied.
                    if (cutPositions.Contains(CutPosition.Right))
                    {
                        currentCutFaceNormalVector = currentCutFace.N.Negate();
                    }

                    // Angle from the current face normal to the right side normal, measured on the
                    // bounding plane; it becomes SeatCut.Angle and drives the length scaling and
                    // the insertion offset.
                    var realAngle = AngleUtils.RecalculateAngle(
                    currentCutFaceNormalVector.AngleOnPlaneTo(rightCutCurrentPlane.Normal, boundingPlane.Normal));

                    double angle1 = AngleUtils.GetRealAngle(boundingPlane.Normal, currentCutFace.N);
                    double angle1Conv = angle1.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                    bool parallel = VectorUtils.AreParallel(remainedCutFace.N, boundingPlane.Normal);
                    //
                    CutPosition mainFacePosition = CutPosition.None;
                    // Plane used for distance measurement; mainFacePosition is set through ref and
                    // names the side it belongs to.
                    Plane planeToEvaluate = CutParsingHelperUtils.GetPlaneForLapCutForDistanceCalculation(beamM, cutFacesPosition, ref mainFacePosition);
                    //
                    CutPosition cutFacePosition = CutPosition.None;
                    // Plane opposite to the main face; edges of the remaining face may lie here
                    // instead of on the main plane.
                    Plane secondaryPlane = CutParsingHelperUtils.GetOpositePlane(beamM, mainFacePosition, ref cutFacePosition);

                    // Both planes are needed; if either is missing, the method falls through and
                    // returns null.
                    if (planeToEvaluate != null && secondaryPlane != null)
                    {
                        // find edges parrallel to main curve and nonparalell edges
                        List<Edge> edgesOnPlane1 = EdgeUtils.FindEdgesOnPlane(remainedCutFace.EdgesAll, planeToEvaluate);
                        // Edges of the remaining face lying on each plane are the candidates for
                        // the seat length.
                        List<Edge> edgesOnPlane2 = EdgeUtils.FindEdgesOnPlane(remainedCutFace.EdgesAll, secondaryPlane);

                        // Continues when at least one of the two planes holds edges; otherwise
                        // null is returned.
                        if (!CollectionUtils.IsNullOrEmptyIList(edgesOnPlane1) || !CollectionUtils.IsNullOrEmptyIList(edgesOnPlane2))
                        {
                            Curve maxCurveOnPlane = null;
                            bool secondarySideInUse = false;
                            // add all lines on main plane
                            if (!CollectionUtils.IsNullOrEmptyIList(edgesOnPlane1))
                            {
                                // The first edge on the main plane is the starting curve; further
                                // edges can only lengthen it by merging.
                                maxCurveOnPlane = edgesOnPlane1[0].AsCurve();

                                if (edgesOnPlane1.Count > 1)
                                {
                                    // try connect all parralel edgees on main plane
                                    try
                                    {
                                        // Each later edge parallel to the current curve within
                                        // 0.01 is passed to ConnectCurves; a null result keeps the
                                        // current curve, and an exception stops merging but keeps
                                        // what has been merged so far.
                                        for (int i = 1; i < edgesOnPlane1.Count; i++)
                                        {
                                            if (CurveUtils.AreParallel(maxCurveOnPlane, edgesOnPlane1[i].AsCurve(), 0.01))
                                            {
                                                var connect = CurveUtils.ConnectCurves(maxCurveOnPlane, edgesOnPlane1[i].AsCurve());
                                                if (connect != null)
                                                { maxCurveOnPlane = connect; }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            // Edges on the opposite plane are used either when the main plane has
                            // none or when they are longer.
                            if (!CollectionUtils.IsNullOrEmptyIList(edgesOnPlane2))
                            {
                                if (maxCurveOnPlane == null)
                                {
                                    // The secondary side is now in use, so the insertion point is
                                    // later moved back onto the main plane.
                                    maxCurveOnPlane = edgesOnPlane2[0].AsCurve();
                                    secondarySideInUse = true;
                                }
                                else if (maxCurveOnPlane.ApproximateLength < edgesOnPlane2[0].ApproximateLength &&
                                    !DoubleUtilities.IsDoublesEqual(maxCurveOnPlane.ApproximateLength, edgesOnPlane2[0].ApproximateLength))
                                {
                                    // Replaces the main-side curve only if the secondary first
                                    // edge is longer beyond tolerance; for example 0.40 ft against
                                    // 0.55 ft switches to the secondary edge, while two equal
                                    // lengths keep the main side.
                                    maxCurveOnPlane = edgesOnPlane2[0].AsCurve();
                                    secondarySideInUse = true;
                                }
                                // Merging on this side starts from whatever maxCurveOnPlane now
                                // holds, which may still be the main-side curve if that one was
                                // longer.
                                if (edgesOnPlane2.Count > 1)
                                {
                                    // try connect all parralel edgees on secondary plane
                                    try
                                    {
                                        for (int i = 1; i < edgesOnPlane2.Count; i++)
                                        {
                                            if (CurveUtils.AreParallel(maxCurveOnPlane, edgesOnPlane2[i].AsCurve(), 0.01))
                                            {
                                                var connect = CurveUtils.ConnectCurves(maxCurveOnPlane, edgesOnPlane2[i].AsCurve());
                                                if (connect != null)
                                                { maxCurveOnPlane = connect; }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            XYZ insertionPoint = null; ;
                            // A curve on the main plane already lies where the insertion point
                            // belongs, so its midpoint is used directly.
                            if (!secondarySideInUse)
                            {
                                // get position for insertion
                                insertionPoint = maxCurveOnPlane.GetMiddlePointOfCurve();
                            }
                            else
                            {
                                // The angle is folded into 0 to 90 degrees so the tangent below is
                                // never negative; 120 degrees becomes 60.
                                double angle = realAngle;

                                if (!DoubleUtilities.IsDoublesEqual(angle, AngleUtils.RadAngle_90Deg) && angle > AngleUtils.RadAngle_90Deg)
                                {
                                    angle = AngleUtils.RadAngle_180Deg - realAngle;
                                }

                                // The secondary curve midpoint is dropped onto the main plane, and
                                // the drop height is turned into an offset along the beam.
                                // Example: a height of 0.5 ft at 60 degrees gives 0.5 / 1.732 ≈
                                // 0.289 ft; near 90 degrees the offset is close to zero.
                                var n = maxCurveOnPlane.GetMiddlePointOfCurve();
                                var projPoint = ProjectionUtils.PointProjectionOnPlane(planeToEvaluate, n);
                                var Yside = n.DistanceTo(projPoint);
                                var Xside = Yside / Math.Tan(angle);

                                var vctr = beamM.LoctionLineDirection();
                                // The offset runs along the location line, reversed when the cut
                                // touches the left side.
                                if (cutPositions.Contains(CutPosition.Left))
                                {
                                    vctr = beamM.LoctionLineDirection().Negate();
                                }
                                // Insertion point on the main plane, moved along the beam by the
                                // computed offset.
                                insertionPoint = projPoint + vctr * Xside;
                            }

                            if (maxCurveOnPlane != null)
                            {
                                // The SeatCut is initialised from the CutInfo and then gets the
                                // resolved position, not the one stored on the cut.
                                SeatCut finalCut = new SeatCut(cut);
                                finalCut.Position = cutFacesPosition;

                                // Depth is the distance from the curve's midpoint (normalized
                                // parameter 0.5) to its projection on the bounding plane.
                                XYZ projPoint = ProjectionUtils.PointProjectionOnPlane(boundingPlane, maxCurveOnPlane.Evaluate(0.5, true));

                                finalCut.CenterFace = remainedCutFace;
                                finalCut.CutDepth = maxCurveOnPlane.Evaluate(0.5, true).DistanceTo(projPoint);
                                // The unfolded angle is stored; only the local copy is folded
                                // below.
                                finalCut.Angle = realAngle;

                                // Rotation is the angle between the bounding plane normal and the
                                // remaining face normal, as given by GetRealAngle.
                                finalCut.RotationAngle = AngleUtils.GetRealAngle(boundingPlane.Normal, remainedCutFace.N);
                                finalCut.RotationAngle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                finalCut.Type = CutType.SeatCut;

                                // Revit lengths are in feet, so the constant is one millimetre
                                // (1/304.8 ft) added to the measured curve length.
                                finalCut.CutLenght = maxCurveOnPlane.ApproximateLength + 0.0032808398950131233; // add overlaping millimeter

                                // Width is the length of the edge the two cut faces share.
                                finalCut.CutWidth = edgeOfTwoCutFaces.ApproximateLength;

                                // Folding to 90 degrees or less before the sine; for example 2.0
                                // ft + 1 mm at 60 degrees gives 2.00328 × 0.866 ≈ 1.735 ft, while
                                // an exact 90 degrees leaves the length unchanged.
                                if (!DoubleUtilities.IsDoublesEqual(realAngle, AngleUtils.RadAngle_90Deg) && realAngle > AngleUtils.RadAngle_90Deg)
                                {
                                    realAngle = AngleUtils.RadAngle_180Deg - finalCut.Angle;
                                }
                                finalCut.CutLenght = finalCut.CutLenght * Math.Sin(realAngle);

                                // The cut is returned only with an insertion point; its distance
                                // is measured from the beam's start plane for distances.
                                if (insertionPoint != null)
                                {
                                    finalCut.InsertionPoint = insertionPoint;
                                    finalCut.DistanceFromStart = insertionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                                    return finalCut;
                                }
                            }
                        }
                    }
                }
            }
            // Null signals to Calculate that the next method or the retry should be tried.
            return null;
        }

        /// <summary>
        /// Same steps as CalculateSeatCutFor2Faces, but it collects the remaining face's edges as
        /// curves. When neither the evaluation plane nor its opposite plane holds any, it projects
        /// the face's edges onto the evaluation plane and keeps those whose length does not change.
        /// Returns null under the same conditions as the two-face method.
        /// </summary>
        private SeatCut CalculateSeatCutFor2ForIBeam(IParsedBeam beamM, CutInfo cut)
        {
            Document doc = beamM.Beam.Document;

            // Side detection, position resolution and plane lookup below match
            // CalculateSeatCutFor2Faces step for step, so a change to one usually needs the same
            // change in the other.
            var cutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
            CutPosition cutFacesPosition = cut.Position;
            // delete for reamopved faces
            CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref cutFacesPosition);

            // base left and right planes correspond  bounding faces
            Plane leftCutCurrentPlane = null;
            Plane rightCutCurrentPlane = null;
            beamM.BP.FindLeftRightSidePlanesForCutPossition(cutFacesPosition, ref leftCutCurrentPlane, ref rightCutCurrentPlane);

            CutPosition leftCutFacePos = beamM.BP.FindPositionByNormal(leftCutCurrentPlane.Normal);
            CutPosition rightCutFacePos = beamM.BP.FindPositionByNormal(rightCutCurrentPlane.Normal);

            Plane boundingPlane = beamM.BP.GetBoundingPlaneByPosition(cutFacesPosition);

            List<Edge> edgesOfMainSide = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, cutFacesPosition, cut.CutFaces);

            // Sorted along the location line so the first connected group below starts from the
            // edge that comes first in that direction.
            if (!CollectionUtils.IsNullOrEmptyIList(edgesOfMainSide) && edgesOfMainSide.Count > 1)
            {
                EdgeByDirectionComparer edgeByDirection = new EdgeByDirectionComparer(beamM.LoctionLineDirection(), doc);
                edgesOfMainSide.Sort(edgeByDirection);
            }

            List<Edge> edgesLeftPos = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, leftCutFacePos, cut.CutFaces);
            List<Edge> edgesRightPos = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(beamM.BF, rightCutFacePos, cut.CutFaces);

            //  If two faces bounding this cut are not parallel means that this is not the beam with back seat cut
            // variant when cut side is not cut
            if (!CollectionUtils.IsNullOrEmptyIList(edgesOfMainSide) &&
               !CollectionUtils.IsNullOrEmptyIList(edgesLeftPos) && !CollectionUtils.IsNullOrEmptyIList(edgesRightPos)
               && rightCutCurrentPlane != null && leftCutCurrentPlane != null &&
           DoubleUtilities.IsDoublesEqual(AngleUtils.RecalculateAngle(cut.CutFaces[0].N.AngleOnPlaneTo(cut.CutFaces[1].N, rightCutCurrentPlane.Normal)), AngleUtils.RadAngle_90Deg))
            {
                // grouping edges and find most left cut face (by main curve direction
                List<Edge> firstEdgeGroup = EdgeUtils.GroupConnectedEdges(edgesOfMainSide)[0];

                if (!CollectionUtils.IsNullOrEmptyIList(firstEdgeGroup))
                {
                    // Current and remaining faces, shared edge and realAngle are found exactly as
                    // in the two-face method.
                    var currentCutFace = FaceInfo.FindFaceByEdge(cut.CutFaces, firstEdgeGroup[0]);

                    FaceInfo remainedCutFace = cut.CutFaces.Find(x => x.GUID != currentCutFace.GUID);

                    Edge edgeOfTwoCutFaces = FaceInfo.GetConnectionEdge(currentCutFace, remainedCutFace);

                    XYZ currentCutFaceNormalVector = currentCutFace.N;

                    // Same normal flip for right-side cuts, shifting the raw angle by 180 degrees.
                    if (cutPositions.Contains(CutPosition.Right))
                    {
                        currentCutFaceNormalVector = currentCutFace.N.Negate();
                    }

                    var realAngle = AngleUtils.RecalculateAngle(
                    currentCutFaceNormalVector.AngleOnPlaneTo(rightCutCurrentPlane.Normal, boundingPlane.Normal));

                    double angle1 = AngleUtils.GetRealAngle(boundingPlane.Normal, currentCutFace.N);
                    double angle1Conv = angle1.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                    bool parallel = VectorUtils.AreParallel(remainedCutFace.N, boundingPlane.Normal);
                    //
                    CutPosition mainFacePosition = CutPosition.None;
                    // Evaluation plane and its opposite, with the side names returned through ref.
                    Plane planeToEvaluate = CutParsingHelperUtils.GetPlaneForLapCutForDistanceCalculation(beamM, cutFacesPosition, ref mainFacePosition);
                    //
                    CutPosition cutFacePosition = CutPosition.None;
                    Plane secondaryPlane = CutParsingHelperUtils.GetOpositePlane(beamM, mainFacePosition, ref cutFacePosition);

                    if (planeToEvaluate != null && secondaryPlane != null)
                    {
                        // find edges parrallel to main curve and nonparalell edges
                        List<Curve> mainSideCurves = new List<Curve>();
                        // Curve lists instead of edge lists, so projected curves that have no edge
                        // of their own can be added next to real edge curves.
                        List<Curve> secondarySideCurves = new List<Curve>();

                        List<Edge> edgesOnPlane1 = EdgeUtils.FindEdgesOnPlane(remainedCutFace.EdgesAll, planeToEvaluate);
                        if (!CollectionUtils.IsNullOrEmptyIList(edgesOnPlane1))
                        { edgesOnPlane1.ForEach(x => mainSideCurves.Add(x.AsCurve())); }

                        List<Edge> edgesOnPlane2 = EdgeUtils.FindEdgesOnPlane(remainedCutFace.EdgesAll, secondaryPlane);
                        if (!CollectionUtils.IsNullOrEmptyIList(edgesOnPlane2))
                        { edgesOnPlane2.ForEach(x => secondarySideCurves.Add(x.AsCurve())); }

                        // for little beams when project edges on plane this none return because beams is on the bounding planes
                        if (CollectionUtils.IsNullOrEmptyIList(mainSideCurves) && CollectionUtils.IsNullOrEmptyIList(secondarySideCurves))
                        {
                            // Projection fallback: an edge keeps its length on projection only
                            // when it is parallel to the plane, for example a 1.0 ft edge stays
                            // 1.0 ft, while one tilted 30 degrees shrinks to about 0.866 ft and is
                            // dropped; curves that match an existing one within 0.0001 in either
                            // direction are skipped.
                            foreach (var item in remainedCutFace.EdgesAll)
                            {
                                Curve projected = ProjectionUtils.CurveProjectionOnPlane(item.AsCurve(), planeToEvaluate);
                                if (projected != null
                                    && DoubleUtilities.IsDoublesEqual(projected.ApproximateLength, item.AsCurve().ApproximateLength)
                                    && !mainSideCurves.Any(x => x.IsCurvesEqualAnyDirection(projected, 0.0001)))
                                { mainSideCurves.Add(projected); }
                            }
                        }

                        // Projected curves go only into the main-side list, so in the fallback
                        // case the insertion point is a main-plane midpoint.
                        if (!CollectionUtils.IsNullOrEmptyIList(mainSideCurves) || !CollectionUtils.IsNullOrEmptyIList(secondarySideCurves))
                        {
                            Curve maxCurveOnPlane = null;
                            bool secondarySideInUse = false;
                            // add all lines on main plane
                            if (!CollectionUtils.IsNullOrEmptyIList(mainSideCurves))
                            {
                                maxCurveOnPlane = mainSideCurves[0];

                                if (mainSideCurves.Count > 1)
                                {
                                    // try connect all parralel edgees on main plane
                                    try
                                    {
                                        // Parallel curves within 0.01 are merged into one; a null
                                        // from ConnectCurves keeps the current curve, and an
                                        // exception stops merging but keeps what has been merged
                                        // so far.
                                        for (int i = 1; i < mainSideCurves.Count; i++)
                                        {
                                            if (CurveUtils.AreParallel(maxCurveOnPlane, mainSideCurves[i], 0.01))
                                            {
                                                var connect = CurveUtils.ConnectCurves(maxCurveOnPlane, mainSideCurves[i]);
                                                if (connect != null)
                                                { maxCurveOnPlane = connect; }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            if (!CollectionUtils.IsNullOrEmptyIList(secondarySideCurves))
                            {
                                if (maxCurveOnPlane == null)
                                {
                                    maxCurveOnPlane = secondarySideCurves[0];
                                    secondarySideInUse = true;
                                }
                                else if (maxCurveOnPlane.ApproximateLength < secondarySideCurves[0].ApproximateLength &&
                                    !DoubleUtilities.IsDoublesEqual(maxCurveOnPlane.ApproximateLength, secondarySideCurves[0].ApproximateLength))
                                {
                                    maxCurveOnPlane = secondarySideCurves[0];
                                    secondarySideInUse = true;
                                }
                                if (secondarySideCurves.Count > 1)
                                {
                                    // try connect all parralel edgees on secondary plane
                                    try
                                    {
                                        // Merging here starts from the current maxCurveOnPlane,
                                        // which may be the longer main-side curve.
                                        for (int i = 1; i < secondarySideCurves.Count; i++)
                                        {
                                            if (CurveUtils.AreParallel(maxCurveOnPlane, secondarySideCurves[i], 0.01))
                                            {
                                                var connect = CurveUtils.ConnectCurves(maxCurveOnPlane, secondarySideCurves[i]);
                                                if (connect != null)
                                                { maxCurveOnPlane = connect; }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            XYZ insertionPoint = null; ;
                            if (!secondarySideInUse)
                            {
                                // get position for insertion
                                insertionPoint = maxCurveOnPlane.GetMiddlePointOfCurve();
                            }
                            else
                            {
                                // Folded to 90 degrees or less so Xside = Yside / tan(angle) stays
                                // non-negative.
                                double angle = realAngle;

                                if (!DoubleUtilities.IsDoublesEqual(angle, AngleUtils.RadAngle_90Deg) && angle > AngleUtils.RadAngle_90Deg)
                                {
                                    angle = AngleUtils.RadAngle_180Deg - realAngle;
                                }

                                var n = maxCurveOnPlane.GetMiddlePointOfCurve();
                                var projPoint = ProjectionUtils.PointProjectionOnPlane(planeToEvaluate, n);
                                var Yside = n.DistanceTo(projPoint);
                                var Xside = Yside / Math.Tan(angle);

                                var vctr = beamM.LoctionLineDirection();
                                // Offset direction is reversed for cuts touching the left side.
                                if (cutPositions.Contains(CutPosition.Left))
                                {
                                    vctr = beamM.LoctionLineDirection().Negate();
                                }
                                insertionPoint = projPoint + vctr * Xside;
                            }

                            if (maxCurveOnPlane != null)
                            {
                                SeatCut finalCut = new SeatCut(cut);
                                finalCut.Position = cutFacesPosition;

                                // Depth, angle, rotation, width and length are filled exactly as
                                // in the two-face method.
                                XYZ projPoint = ProjectionUtils.PointProjectionOnPlane(boundingPlane, maxCurveOnPlane.Evaluate(0.5, true));

                                finalCut.CenterFace = remainedCutFace;
                                finalCut.CutDepth = maxCurveOnPlane.Evaluate(0.5, true).DistanceTo(projPoint);
                                finalCut.Angle = realAngle;

                                finalCut.RotationAngle = AngleUtils.GetRealAngle(boundingPlane.Normal, remainedCutFace.N);
                                finalCut.RotationAngle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                finalCut.Type = CutType.SeatCut;

                                // One millimetre in feet is added before the sine scaling.
                                finalCut.CutLenght = maxCurveOnPlane.ApproximateLength + 0.0032808398950131233; // add overlaping millimeter

                                finalCut.CutWidth = edgeOfTwoCutFaces.ApproximateLength;

                                if (!DoubleUtilities.IsDoublesEqual(realAngle, AngleUtils.RadAngle_90Deg) && realAngle > AngleUtils.RadAngle_90Deg)
                                {
                                    realAngle = AngleUtils.RadAngle_180Deg - finalCut.Angle;
                                }
                                // Length is projected by the sine of the folded angle, as in the
                                // two-face method.
                                finalCut.CutLenght = finalCut.CutLenght * Math.Sin(realAngle);

                                if (insertionPoint != null)
                                {
                                    finalCut.InsertionPoint = insertionPoint;
                                    finalCut.DistanceFromStart = insertionPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                                    return finalCut;
                                }
                            }
                        }
                    }
                }
            }
            // Null lets Calculate move on to the position retry.
            return null;
        }

        /// <summary>
        /// Handles a three-face notch whose outer faces face each other, on the fence,
        /// fence-opposite, table or top side only. The faces are cut by a section plane at 90
        /// degrees to the bounding plane; the middle face's trace between the two outer traces
        /// gives the length and insertion point, and the first face gives the angle. On success the
        /// input CutInfo's Type and Position are overwritten.
        /// </summary>
        private SeatCut CalculateSeatCutFor3Faces(IParsedBeam BeamData, CutInfo cut)
        {
            // Any exception from the intersection helpers ends in null instead of reaching
            // Calculate.
            try
            {
                // Repeats the face-count check so the method also holds when called on its own.
                if (cut.CutFaces.Count == 3)
                {
                    Document doc = BeamData.Beam.Document;

                    // Faces are ordered by their centres from the beam's solid start point with
                    // the right plane normal, so index 1 is the middle face and indexes 0 and 2
                    // are the outer ones.
                    var facesOrdered = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(cut.CutFaces,
                                                        BeamData.Start_P_by_Solids(), BeamData.BP.Right.Normal);

                    // check if extremity faces are opposing each other
                    if (facesOrdered[0].N.IsAlmostEqualTo(facesOrdered[2].N.Negate()))
                    {
                        // The cut side is resolved the same way as in the two-face methods.
                        var cutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                        CutPosition cutFacesPosition = cut.Position;
                        CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref cutFacesPosition);

                        Plane leftCutCurrentPlane = null;
                        Plane rightCutCurrentPlane = null;
                        CutParsingHelperUtils.GetCutSidePlanes(cutFacesPosition, BeamData.BP, ref leftCutCurrentPlane, ref rightCutCurrentPlane);

                        // Without a bounding plane for the resolved side there is no reference for
                        // depth or angles, and null is returned.
                        Plane boundingPlane = BeamData.BP.GetBoundingPlaneByPosition(cutFacesPosition);

                        if (boundingPlane != null)
                        {
                            // FOR MIDDLE CUT THERE IS COMPLETLY DIFFERENT LOGIC
                            if (cutFacesPosition == CutPosition.FenceOpSide ||
                                cutFacesPosition == CutPosition.FenceSide ||
                                cutFacesPosition == CutPosition.TableSide ||
                                cutFacesPosition == CutPosition.TopSide
                                )
                            {
                                // Section plane at 90 degrees to the bounding plane, chosen with
                                // respect to the right plane; the face traces are intersected
                                // inside it.
                                Plane planeForDepthByCenterFacePlaneInstersetion =
                                                                BeamData.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(boundingPlane);

                                if (planeForDepthByCenterFacePlaneInstersetion != null)
                                {
                                    // calc line and plane intersection with same test
                                    Plane oppositePlaneForCutDepth = BeamData.BP.AllPlanes.Find(x => x.Normal.Negate().IsAlmostEqualTo(planeForDepthByCenterFacePlaneInstersetion.Normal));

                                    // The plane opposite the section plane is required to build
                                    // the line used for the angle.
                                    if (oppositePlaneForCutDepth != null)
                                    {
                                        // Trace of the middle face in the section plane.
                                        Line planeLine = IntersectionUtils.PlanePlaneIntersection(facesOrdered[1].PlaneByCenter, planeForDepthByCenterFacePlaneInstersetion);

                                        if (planeLine != null)
                                        {
                                            // Traces of the two outer faces in the same section
                                            // plane.
                                            Line line1 = IntersectionUtils.PlanePlaneIntersection(facesOrdered[0].PlaneByCenter, planeForDepthByCenterFacePlaneInstersetion);
                                            Line line2 = IntersectionUtils.PlanePlaneIntersection(facesOrdered[2].PlaneByCenter, planeForDepthByCenterFacePlaneInstersetion);

                                            if (line1 != null && line2 != null)
                                            {
                                                // Where the outer traces meet the middle trace: the
                                                // ends of the seat in section; their distance is the
                                                // raw length and their midpoint the insertion point.
                                                XYZ interSectionPoint1 = IntersectionUtils.GetCurvesIntersectionPoint(line1, planeLine);
                                                XYZ interSectionPoint2 = IntersectionUtils.GetCurvesIntersectionPoint(line2, planeLine);

                                                if (interSectionPoint1 != null && interSectionPoint2 != null)
                                                {
                                                    // calc depth
                                                    Line lenLine = IntersectionUtils.PlanePlaneIntersection(facesOrdered[0].PlaneByCenter, oppositePlaneForCutDepth);
                                                    // Line where the first face meets the bounding
                                                    // plane.
                                                    Line depthLine = IntersectionUtils.PlanePlaneIntersection(facesOrdered[0].PlaneByCenter, boundingPlane);

                                                    if (lenLine != null && depthLine != null)
                                                    {
                                                        // Both points lie on the first face's line on the
                                                        // bounding plane: one at the section plane, one at
                                                        // the opposite plane, so the vector between them
                                                        // follows that line.
                                                        XYZ interSectionPointLen = IntersectionUtils.GetCurvesIntersectionPoint(line1, depthLine);
                                                        XYZ interSectionPointDepth1 = IntersectionUtils.GetCurvesIntersectionPoint(lenLine, depthLine);

                                                        if (interSectionPointLen != null && interSectionPointDepth1 != null)
                                                        {
                                                            // calc angle by vectors
                                                            var vect1 = VectorUtils.GetCrossProduct(planeForDepthByCenterFacePlaneInstersetion.Normal, boundingPlane.Normal).Normalize();

                                                            // The angle is measured about the negated bounding
                                                            // normal, from the direction in the bounding plane
                                                            // at right angles to the section normal to the first
                                                            // face's line on that plane.
                                                            var vect2 = VectorUtils.GetVector(interSectionPointLen, interSectionPointDepth1);

                                                            double angle = vect1.AngleOnPlaneTo(vect2, boundingPlane.Normal.Negate());
                                                            angle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                                            // The input CutInfo is changed here, before the
                                                            // SeatCut is built from it, so these values are
                                                            // carried into the result and stay on the caller's
                                                            // cut.
                                                            cut.Type = CutType.SeatCut;
                                                            cut.Position = cutFacesPosition;

                                                            var seatCut = new SeatCut(cut);
                                                            seatCut.Type = CutType.SeatCut;
                                                            // The middle face becomes the centre face of the
                                                            // seat.
                                                            seatCut.CenterFace = facesOrdered[1];

                                                            // set width
                                                            Edge connectionEdge = FaceInfo.GetConnectionEdge(facesOrdered[1], facesOrdered[2]);
                                                            // Width comes from the edge between the middle face
                                                            // and the last face, falling back to the first face;
                                                            // if neither edge exists, CutWidth keeps its
                                                            // default.
                                                            if (connectionEdge == null)
                                                            { connectionEdge = FaceInfo.GetConnectionEdge(facesOrdered[1], facesOrdered[0]); }
                                                            if (connectionEdge != null) { seatCut.CutWidth = connectionEdge.ApproximateLength; }

                                                            // set angles
                                                            seatCut.Angle = angle;

                                                            // Bevel and rotation are only set when the middle
                                                            // face normal differs from the bounding normal;
                                                            // otherwise they keep their defaults.
                                                            if (!boundingPlane.Normal.IsAlmostEqualTo(facesOrdered[1].N))
                                                            {
                                                                // set bevel
                                                                XYZ leftSideVector = VectorUtils.GetVectorOnPlane(facesOrdered[1].N, BeamData.BP.Left).Normalize();
                                                                // Bevel is measured about the left plane normal.
                                                                // Below 90 degrees it is used as is, between 270 and
                                                                // 360 it becomes negative (350 becomes -10), and
                                                                // between 90 and 270 Bevel is left unset.
                                                                double bevelFace1 = boundingPlane.Normal.AngleOnPlaneTo(leftSideVector, BeamData.BP.Left.Normal);

                                                                // correct if angle is more then 90 deg
                                                                if (bevelFace1 < AngleUtils.RadAngle_90Deg) { seatCut.Bevel = bevelFace1; }
                                                                else if (DoubleUtilities.IsMoreOrEqual(bevelFace1, AngleUtils.RadAngle_270Deg) && DoubleUtilities.IsLessOrEqual(bevelFace1, AngleUtils.RadAngle_360Deg))
                                                                {
                                                                    bevelFace1 = bevelFace1 - AngleUtils.RadAngle_360Deg;
                                                                    seatCut.Bevel = bevelFace1;
                                                                }

                                                                bevelFace1 = bevelFace1.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                                                // USING MORE SIMPLE EQUATION
                                                                XYZ bottomFaceVectorOnMiddlePlane = VectorUtils.GetVectorOnPlane(facesOrdered[0].N, planeForDepthByCenterFacePlaneInstersetion).Normalize();
                                                                // The first face normal is flattened into the
                                                                // section plane and then into the bounding plane;
                                                                // the angle between the two gives the rotation.
                                                                XYZ regularizedBottomFaceVector = VectorUtils.GetVectorOnPlane(bottomFaceVectorOnMiddlePlane, boundingPlane).Normalize();

                                                                double angle2 = bottomFaceVectorOnMiddlePlane.AngleOnPlaneTo(regularizedBottomFaceVector, planeForDepthByCenterFacePlaneInstersetion.Normal);
                                                                // Rotation uses the same folding as the bevel: under
                                                                // 90 kept, 270 to 360 made negative, anything else
                                                                // left unset.
                                                                if (angle2 < AngleUtils.RadAngle_90Deg)
                                                                {
                                                                    seatCut.RotationAngle = angle2;
                                                                }
                                                                else if (DoubleUtilities.IsMoreOrEqual(angle2, AngleUtils.RadAngle_270Deg) && DoubleUtilities.IsLessOrEqual(angle2, AngleUtils.RadAngle_360Deg))
                                                                {
                                                                    angle2 = angle2 - AngleUtils.RadAngle_360Deg;
                                                                    seatCut.RotationAngle = angle2;
                                                                }

                                                                angle2 = angle2.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                                            }

                                                            // Raw length between the two section points, scaled
                                                            // by the sine of the angle; for example 1.2 ft at 60
                                                            // degrees gives about 1.039 ft.
                                                            seatCut.CutLenght = interSectionPoint1.DistanceTo(interSectionPoint2);
                                                            seatCut.CutLenght = seatCut.CutLenght * Math.Sin(seatCut.Angle);

                                                            // calculate insertion point
                                                            XYZ insertionPoint = PointUtils.GetMiddlePoint(interSectionPoint1, interSectionPoint2);
                                                            // Depth is the distance from the midpoint of the
                                                            // seat to its projection on the bounding plane.
                                                            seatCut.CutDepth = insertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(boundingPlane, insertionPoint));

                                                            seatCut.InsertionPoint = insertionPoint;
                                                            // Distance is measured from the beam's start plane
                                                            // for distances, as in the two-face methods.
                                                            seatCut.DistanceFromStart = insertionPoint.DistanceFromStart(BeamData.BP.StartPlaneForDistance);
                                                            return seatCut;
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
            catch { }
            // Reached when any check fails or an exception is caught; Calculate then tries the
            // position retry.
            return null;
        }
    }
}
