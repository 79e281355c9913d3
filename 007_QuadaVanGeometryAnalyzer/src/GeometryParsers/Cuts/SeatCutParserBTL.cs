/*
 * Post-processes seat cuts produced by another ICutParser into the measurements needed for
 * machining. Calculate passes the beam and cut to the wrapped parser, keeps only the SeatCut
 * results, and recomputes each one's angles, projected length, depth, insertion point and
 * distances to the beam's start and end planes from that cut's own curves and planes. Two private
 * helpers build a MachineOperation straight from face geometry: one for a seat bounded by two
 * faces, and one for three faces whose outer faces point at each other. Both helpers return null
 * as soon as any geometric lookup comes back empty. Exceptions in Calculate and in the three-face
 * helper are swallowed and become an empty list or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Geometry.Comparers;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;
using MachineOperation = QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes.MachineOperation;
using QuadaVan.Utilities;


namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Wraps another cut parser. The only state it keeps is that parser; all geometry comes from
    /// the parser's results or from the beam passed in.
    /// </summary>
    public class SeatCutParserBTL : ICutParser
    {
        /// <summary>
        /// Inner parser whose results Calculate adjusts; it is set once in the constructor. If it
        /// is null, Calculate throws inside its try block and returns an empty list.
        /// </summary>
        ICutParser _generalSeatCutParser;
        public SeatCutParserBTL(ICutParser generalSeatCutParser)
        {
            _generalSeatCutParser = generalSeatCutParser;
        }
        /// <summary>
        /// Returns the wrapped parser's seat cuts with their measurements rewritten in place. It
        /// returns an empty list when the inner result is null or empty, when it holds no SeatCut,
        /// or when any step throws.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                 // Every cut returned here comes from the inner parser; this method only edits
                 // those objects and creates none.
                 var Return = _generalSeatCutParser.Calculate(beamM, cut);

                // A null or empty inner result falls through to the empty list at the end of the
                // method.
                if(!CollectionUtils.IsNullOrEmptyIList(Return))
              {
                    var cutsToReturn = new List<ICut>();

                    foreach (var item in Return)
                    {
                        // Items that are not SeatCut are dropped from the output rather than
                        // passed through unchanged.
                        if (item is SeatCut)
                        {
                            var seatCut = item as SeatCut;
                            var CutVector = seatCut.LeftSideCenterFaceCurve.GetVectorOfCurve();
                            // Angle is the direction of the left-side center-face curve, measured
                            // by GetAngleOnPlane with the left plane normal and the center face
                            // normal. It falls back to a right angle when there is no center face.
                            seatCut.Angle = seatCut.CenterFace != null ? CutVector.GetAngleOnPlane(beamM.BP.Left.Normal, seatCut.CenterFace.N) : (Math.PI / 2);
                            // Projects the inner parser's length by the sine of the new angle,
                            // changing the object in place. For example, at 30° a length of 100
                            // becomes 50; at 90° (no center face) the length is unchanged.
                            seatCut.CutLenght = seatCut.CutLenght * Math.Sin(seatCut.Angle);
                            // Same right-angle fallback as the cut angle. Otherwise the center
                            // face normal is measured with the right plane normal and the left
                            // side plane normal.
                            var angleRot = seatCut.CenterFace != null ? seatCut.CenterFace.N.GetAngleOnPlane(beamM.BP.Right.Normal, seatCut.LeftSidePlane.Normal) : (Math.PI / 2);
                            seatCut.RotationAngle = angleRot;

                            // Depth is recomputed only for a tilted seat. At exactly 90° the depth
                            // from the inner parser is kept.
                            if (!seatCut.RotationAngle.IsDoublesEqual(Math.PI / 2))
                            {
                                var endPointStart = CurveUtils.GetEndPoint(seatCut.LeftSideCenterFaceCurve, 0);
                                // The perpendicular distance from the start of the left-side curve
                                // to the cut position plane, found as the distance to its own
                                // projection.
                                seatCut.CutDepth = endPointStart.DistanceTo(ProjectionUtils.PointProjectionOnPlane(seatCut.CutPositionPlane, endPointStart));
                            }
                            // Prefers the curve clipped to the cut position and falls back to the
                            // full left-side curve when that one is null.
                            seatCut.InsertionPoint = CurveUtils.GetEndPoint(seatCut.LeftSideCenterFaceCurveOnCutPosition ?? seatCut.LeftSideCenterFaceCurve, 0);
                            seatCut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(seatCut.InsertionPoint, beamM.BP.StartPlaneForDistance);
                            // Measured from the right-side curve's start point against the end
                            // plane. Here the full curve is tried first and the cut-position curve
                            // is the fallback, the reverse of the insertion point order.
                            seatCut.DistanceFromEnd = CutParsingHelperUtils.DistanceFromStart(CurveUtils.GetEndPoint(seatCut.RightSideCenterFaceCurve ?? seatCut.RightSideCenterFaceCurveOnCutPosition, 0), beamM.BP.EndPlaneForDistance);


                            cutsToReturn.Add(seatCut as ICut);
                        }
                    }
                    return cutsToReturn;
                }
            }
            catch
            {
            }

            // Reached on a null or empty inner result and after any exception, so callers cannot
            // tell failure from "no seat cuts".
            return new List<ICut>();
        }


        /// <summary>
        /// Builds a seat-cut operation for two cut faces from their edges on the beam's bounding
        /// and side planes. It returns null whenever a required edge, plane or curve is missing.
        /// Only the edge-merging loops catch exceptions; any other exception reaches the caller.
        /// </summary>
        private MachineOperation CalculateSeatCutFor2Faces(IParsedBeam BeamData, CutInfo cut)
        {
            var doc = BeamData.Beam.Document;
            var cutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
            var pos = cut.Position;
     
            // May change pos through the ref argument. Every later plane and edge lookup uses the
            // adjusted position, so this call must stay ahead of them.
            CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref pos, false);

            var boundingPLane = BeamData.BP.GetBoundingPlaneByPosition(pos);
            var botEdges = CutParsingHelperUtils.FindEdgesOnBoundigFacesByPosition(BeamData.BF, pos, cut.CutFaces);

            // Sorting only matters with two or more edges. A null transform is passed to the
            // comparer, which orders edges by the location line direction.
            if (!CollectionUtils.IsNullOrEmptyIList(botEdges) && botEdges.Count > 1)
            {
                var transform = (Transform)null;

                var edgeOrientationComparer = new EdgeByDirectionComparer(BeamData.LoctionLineDirection(), doc, transform);
                botEdges.Sort(edgeOrientationComparer);
            }

            var cutSide1Edges = (List<Edge>)null;
            var cutSide2Edges = (List<Edge>)null;
            var cutSide1Plane = (Plane)null;
            var cutSide2Plane = (Plane)null;

            // Fills the four locals through ref. Any that come back null or empty are rejected by
            // the check below.
            CutParsingHelperUtils.GetCutSideEdges(BeamData.BF, BeamData.BP, pos, cutPositions, cut.CutFaces, ref cutSide1Edges,
                ref cutSide2Edges, ref cutSide1Plane, ref cutSide2Plane);

            // Also requires every cut face to be perpendicular to the side-1 plane. A face tilted
            // out of that plane sends the method to return null.
            if (!CollectionUtils.IsNullOrEmptyIList(botEdges) &&
                !CollectionUtils.IsNullOrEmptyIList(cutSide1Edges) &&
                !CollectionUtils.IsNullOrEmptyIList(cutSide2Edges) &&
                cutSide1Plane != null &&
                cutSide2Plane != null &&
                cut.CutFaces.All(cf => cf.N.GetRealAngle(cutSide1Plane.Normal).IsDoublesEqual(Math.PI / 2)))
            {
                // Only the first group of connected bottom edges is used, and its first edge
                // identifies which cut face lies on the bounding side.
                var groupedBotEdges = botEdges.GroupConnectedEdges();
                var cutEdge = groupedBotEdges[0];

                if (!CollectionUtils.IsNullOrEmptyIList(cutEdge))
                {
                    var cutCFace = FaceInfo.FindFaceByEdge(cut.CutFaces, cutEdge[0]);
                    // The opposite face is the first cut face with a different GUID. With two
                    // faces, that is simply the other one.
                    var oppositeCFace = cut.CutFaces.Find(x => x.GUID != cutCFace.GUID);
                    var connCutEdge = FaceInfo.GetConnectionEdge(cutCFace, oppositeCFace);
                    var contrfaceNormal = cutCFace.N;
                    // For a cut on the right side the face normal is reversed, so the angle below
                    // is measured from the same side for both positions.
                    if (cutPositions.Contains(CutPosition.Right))
                    {
                        contrfaceNormal = cutCFace.N.Negate();
                    }

                    // Angle on the bounding plane from the (possibly flipped) face normal to the
                    // side-1 normal, normalized by RecalculateAngle. It becomes the operation's
                    // Angle and drives the length projection.
                    var angle = contrfaceNormal.AngleOnPlaneTo(cutSide1Plane.Normal, boundingPLane.Normal).RecalculateAngle();

                    var rAngle = boundingPLane.Normal.GetRealAngle(cutCFace.N).ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);

                    var isParallel = oppositeCFace.N.AreParallel(boundingPLane.Normal);

                    var pos1 = CutPosition.None;
                    // Despite its name, this local holds a plane: it is used below to find edges
                    // on it and to project points onto it. pos1 receives the position that plane
                    // belongs to.
                    var cutSide2edge = CutParsingHelperUtils.GetPlaneForLapCutForDistanceCalculation(BeamData, pos, ref pos1);

                    var pos2 = CutPosition.None;
                    // The plane opposite the one found for pos1, with its position returned in
                    // pos2.
                    var cutSide1edge = CutParsingHelperUtils.GetOpositePlane(BeamData, pos1, ref pos2);

                    if (cutSide2edge != null && cutSide1edge != null)
                    {
                        var cutSide2EdgesOnOppositeFace = oppositeCFace.EdgesAll.FindEdgesOnPlane(cutSide2edge);
                        var cutSide1EdgesOnOppositeFace = oppositeCFace.EdgesAll.FindEdgesOnPlane(cutSide1edge);

                        // At least one of the two planes must carry an edge of the opposite face.
                        // That edge becomes the curve the length and depth are taken from.
                        if (!CollectionUtils.IsNullOrEmptyIList(cutSide2EdgesOnOppositeFace) || !CollectionUtils.IsNullOrEmptyIList(cutSide1EdgesOnOppositeFace))
                        {
                            Curve cutCurve = null;
                            bool cutCurveFromSideCut = false;
                            // Starts from the first side-2 edge. Further edges parallel within
                            // 0.01 are joined onto it; an exception stops the joining but keeps
                            // what was merged so far.
                            if (!CollectionUtils.IsNullOrEmptyIList(cutSide2EdgesOnOppositeFace))
                            {
                                cutCurve = cutSide2EdgesOnOppositeFace[0].AsCurve();

                                if (cutSide2EdgesOnOppositeFace.Count > 1)
                                {
                                    try
                                    {
                                        for (int i = 1; i < cutSide2EdgesOnOppositeFace.Count; i++)
                                        {
                                            if (cutCurve.AreParallel(cutSide2EdgesOnOppositeFace[i].AsCurve(), 0.01))
                                            {
                                                var connectedCurve = cutCurve.ConnectCurves(cutSide2EdgesOnOppositeFace[i].AsCurve());
                                                if (connectedCurve != null)
                                                {
                                                    cutCurve = connectedCurve;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            if (!CollectionUtils.IsNullOrEmptyIList(cutSide1EdgesOnOppositeFace))
                            {
                                // A side-1 edge is used when no side-2 curve exists.
                                // cutCurveFromSideCut records that the curve came from this side.
                                if (cutCurve == null)
                                {
                                    cutCurve = cutSide1EdgesOnOppositeFace[0].AsCurve();
                                    cutCurveFromSideCut = true;
                                }
                                else if ((cutCurve.ApproximateLength < cutSide1EdgesOnOppositeFace[0].ApproximateLength) && !cutCurve.ApproximateLength.IsDoublesEqual(cutSide1EdgesOnOppositeFace[0].ApproximateLength))
                                {
                                    cutCurve = cutSide1EdgesOnOppositeFace[0].AsCurve();
                                    cutCurveFromSideCut = true;
                                }

                                // The remaining side-1 edges are merged into whichever curve was
                                // chosen, using the same parallel test and exception handling as
                                // for side 2.
                                if (cutSide1EdgesOnOppositeFace.Count > 1)
                                {
                                    try
                                    {
                                        for (int i = 1; i < cutSide1EdgesOnOppositeFace.Count; i++)
                                        {
                                            if (cutCurve.AreParallel(cutSide1EdgesOnOppositeFace[i].AsCurve(), 0.01))
                                            {
                                                var connectedCurve = cutCurve.ConnectCurves(cutSide1EdgesOnOppositeFace[i].AsCurve());
                                                if (connectedCurve != null)
                                                {
                                                    cutCurve = connectedCurve;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            if (!cutCurveFromSideCut)
                            {
                                var depthPoint = cutCurve.GetMiddlePointOfCurve();
                            }
                            else
                            {
                                var jackToUse = angle;
                                // Folds an obtuse angle to its acute supplement, for example 120°
                                // becomes 60°, so the tangent below stays positive. 90° is left as
                                // is.
                                if (!jackToUse.IsDoublesEqual(Math.PI / 2) && jackToUse > Math.PI / 2)
                                {
                                    jackToUse = Math.PI - angle;
                                }

                                var m = cutCurve.GetMiddlePointOfCurve();
                                var pr = ProjectionUtils.PointProjectionOnPlane(cutSide2edge, m);
                                var hir = m.DistanceTo(pr);
                                // Horizontal run along the beam for a height hir at the folded
                                // angle. For example, hir 10 at 45° gives 10; at 30° it gives
                                // about 17.32.
                                var l = hir / Math.Tan(jackToUse);
                                var dir = BeamData.LoctionLineDirection();
                                // For a left-side cut the run is measured against the beam's
                                // location direction.
                                if (cutPositions.Contains(CutPosition.Left))
                                {
                                    dir = BeamData.LoctionLineDirection().Negate();
                                }

                                var depthPoint = pr + dir * l;
                            }

                            if (cutCurve != null)
                            {
                                var tmp = new MachineOperation(cut);
                                tmp.CutSidePosition = pos;
                                // Evaluate with normalized parameter 0.5 gives the curve midpoint.
                                // Depth is that point's perpendicular distance to the bounding
                                // plane.
                                var locPointProkected = ProjectionUtils.PointProjectionOnPlane(boundingPLane, cutCurve.Evaluate(0.5, true));
                                tmp.DepthFace = oppositeCFace;
                                tmp.Depth = cutCurve.Evaluate(0.5, true).DistanceTo(locPointProkected);
                                tmp.Angle = angle;
                                tmp.RotationAngle = boundingPLane.Normal.GetRealAngle(oppositeCFace.N);
                                tmp.RotationAngle.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                tmp.Type = CutType.SeatCut;
                                tmp.CutLenght = cutCurve.ApproximateLength;
                                // Width is the length of the edge shared by the two cut faces.
                                tmp.CutWidth = connCutEdge.ApproximateLength;

                                // The same obtuse-to-acute fold, applied only to the length
                                // factor; tmp.Angle keeps the unfolded value. For example, at 150°
                                // the factor is sin 30° = 0.5, so a 200-long curve becomes 100.
                                if (!angle.IsDoublesEqual(Math.PI / 2) && angle > Math.PI / 2)
                                {
                                    angle = Math.PI - tmp.Angle;
                                }
                                tmp.CutLenght = tmp.CutLenght * Math.Sin(angle);

                                var strtPoint = CurveUtils.GetEndPoint(cutCurve, 0);
                                var endPoint = CurveUtils.GetEndPoint(cutCurve, 1);

                                if (strtPoint != null && endPoint != null)
                                {
                                    // The location line is made unbounded so endpoints beyond the
                                    // beam's solid extent still get a perpendicular foot.
                                    var f = LineUtils.MakeLineUnbound(BeamData.LC_by_Solids as Line);

                                    var point1proj = ProjectionUtils.GetPointProjectedWith90Deg(f, strtPoint);
                                    var point2proj = ProjectionUtils.GetPointProjectedWith90Deg(f, endPoint);

                                    // The endpoint whose foot lies nearer the beam start becomes
                                    // the insertion point, so the operation is always anchored at
                                    // its start-side end.
                                    if (point1proj.DistanceTo(BeamData.Start_P_by_Solids()) <
                                        point2proj.DistanceTo(BeamData.Start_P_by_Solids()))
                                    {
                                        tmp.InsertionPoint = strtPoint;
                                        tmp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(strtPoint, BeamData.BP.StartPlaneForDistance);
                                    }
                                    else
                                    {
                                        tmp.InsertionPoint = endPoint;
                                        tmp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(endPoint, BeamData.BP.StartPlaneForDistance);
                                    }

                                    return tmp;
                                }
                            }
                        }
                    }
                }
            }

            // Any failed check above leads here.
            return null;
        }

        /// <summary>
        /// Builds a seat-cut operation from exactly three cut faces: two outer faces with opposite
        /// normals and a middle depth face. It works by intersecting the faces' center planes with
        /// a section plane perpendicular to the bounding side. Any failure or exception returns
        /// null.
        /// </summary>
        private MachineOperation CalculateSeatCutFor3Faces(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                if (cut.CutFaces.Count == 3)
                {
                    var doc = BeamData.Beam.Document;
                    // After ordering, index 1 is treated as the middle face and indexes 0 and 2 as
                    // the outer walls.
                    var cutFaces = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(cut.CutFaces, BeamData.Start_P_by_Solids(), BeamData.BP.Right.Normal, null);

                    // Proceeds only when the outer faces point exactly opposite each other, as
                    // parallel seat walls do.
                    if (cutFaces[0].N.IsAlmostEqualTo(cutFaces[2].N.Negate()))
                    {
                        var cutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                        var pos = cut.Position;
                        CutInfo.CheckIfCutGoesThrough(cut, cutPositions, ref pos, false);

                        var cutPLane1 = (Plane)null;
                        var cutPLane2 = (Plane)null;

                        CutParsingHelperUtils.GetCutSidePlanes(pos, BeamData.BP, ref cutPLane1, ref cutPLane2);

                        var boundingPLane = BeamData.BP.GetBoundingPlaneByPosition(pos);

                        if (boundingPLane != null)
                        {
                            // Only these four positions are handled; any other position returns
                            // null.
                            if (pos == CutPosition.FenceOpSide || pos == CutPosition.FenceSide || pos == CutPosition.TableSide || pos == CutPosition.TopSide)
                            {
                                var planeForDepthByCenterFacePlaneInstersetion = BeamData.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(boundingPLane);

                                if (planeForDepthByCenterFacePlaneInstersetion != null)
                                {
                                    // The beam plane whose normal is exactly opposite the section
                                    // plane's normal; it is used below to bound the first outer
                                    // face.
                                    var depthPointProjectionPlane = BeamData.BP.AllPlanes.Find(x => x.Normal.Negate().IsAlmostEqualTo(planeForDepthByCenterFacePlaneInstersetion.Normal));

                                    if (depthPointProjectionPlane != null)
                                    {
                                        var tA = cutFaces[1].PlaneByCenter;

                                        // The middle face's center plane cut by the section plane
                                        // gives the seat's bottom line.
                                        var line = tA.PlanePlaneIntersection(planeForDepthByCenterFacePlaneInstersetion);

                                        if (line != null)
                                        {
                                            var line1 = cutFaces[0].PlaneByCenter.PlanePlaneIntersection(planeForDepthByCenterFacePlaneInstersetion);
                                            var line2 = cutFaces[2].PlaneByCenter.PlanePlaneIntersection(planeForDepthByCenterFacePlaneInstersetion);

                                            if (line1 != null && line2 != null)
                                            {
                                                // Each outer wall's line meets the bottom line at
                                                // one corner, giving the two bottom corners of the
                                                // seat in the section.
                                                var cutPoint1 = line1.GetCurvesIntersectionPoint(line);
                                                var cutPoint2 = line2.GetCurvesIntersectionPoint(line);

                                                if (cutPoint1 != null && cutPoint2 != null)
                                                {
                                                    var line3 = cutFaces[0].PlaneByCenter.PlanePlaneIntersection(depthPointProjectionPlane);
                                                    var line4 = cutFaces[0].PlaneByCenter.PlanePlaneIntersection(boundingPLane);

                                                    if (line3 != null && line4 != null)
                                                    {
                                                        // Both points lie on the line where the first outer
                                                        // face meets the bounding plane. One is taken at the
                                                        // section plane, the other at the opposite beam
                                                        // plane, so their vector runs along the wall's trace
                                                        // on the beam surface.
                                                        var cutPoint3 = line1.GetCurvesIntersectionPoint(line4);
                                                        var cutPoint4 = line3.GetCurvesIntersectionPoint(line4);

                                                        if (cutPoint3 != null && cutPoint4 != null)
                                                        {
                                                            var crossDirection = VectorUtils.GetCrossProduct(planeForDepthByCenterFacePlaneInstersetion.Normal, boundingPLane.Normal).Normalize();
                                                            var cutVector = VectorUtils.GetVector(cutPoint3, cutPoint4);
                                                            // Angle of that trace from the section's in-plane
                                                            // cross direction, measured about the reversed
                                                            // bounding normal.
                                                            var ang = crossDirection.AngleOnPlaneTo(cutVector, boundingPLane.Normal.Negate());

                                                            ang.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);

                                                            // Type and position are written to the input cut
                                                            // before the operation is built from it, so the
                                                            // CutInfo passed in is changed as a side effect.
                                                            cut.Type = CutType.SeatCut;
                                                            cut.Position = pos;

                                                            var tmp = new MachineOperation(cut);
                                                            tmp.DepthFace = cutFaces[1];

                                                            // Width comes from the edge the middle face shares
                                                            // with the third face, then with the first. If
                                                            // neither exists, CutWidth is left unset.
                                                            var widthEdge = FaceInfo.GetConnectionEdge(cutFaces[1], cutFaces[2]);
                                                            if (widthEdge == null)
                                                            {
                                                                widthEdge = FaceInfo.GetConnectionEdge(cutFaces[1], cutFaces[0]);
                                                            }

                                                            if (widthEdge != null)
                                                            {
                                                                tmp.CutWidth = widthEdge.ApproximateLength;
                                                            }

                                                            tmp.Angle = ang;

                                                            // Bevel and rotation are set only when the middle
                                                            // face is not flush with the bounding side;
                                                            // otherwise both keep their defaults.
                                                            if (!boundingPLane.Normal.IsAlmostEqualTo(cutFaces[1].N))
                                                            {
                                                                var v1 = cutFaces[1].N.GetVectorOnPlane(BeamData.BP.Left).Normalize();
                                                                var ang1 = boundingPLane.Normal.AngleOnPlaneTo(v1, BeamData.BP.Left.Normal);
                                                                // Angles below 90° are used as is. Angles from 270°
                                                                // to 360° are shifted to negative, so 350° becomes
                                                                // -10°. Angles between 90° and 270° leave Bevel
                                                                // unset.
                                                                if (ang1 < Math.PI / 2)
                                                                {
                                                                    tmp.Bevel = ang1;
                                                                }
                                                                else if (ang1.IsMoreOrEqual(3 * Math.PI / 2) && ang1.IsLessOrEqual(2 * Math.PI))
                                                                {
                                                                    ang1 = ang1 - 2 * Math.PI;
                                                                    tmp.Bevel = ang1;
                                                                }
                                                                ang1.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);

                                                                var v = cutFaces[0].N.GetVectorOnPlane(planeForDepthByCenterFacePlaneInstersetion).Normalize();
                                                                var w = v.GetVectorOnPlane(boundingPLane).Normalize();
                                                                // Rotation is the turn from the first wall's normal
                                                                // in the section plane to its projection on the
                                                                // bounding plane. It follows the same range rule as
                                                                // the bevel.
                                                                var ang2 = v.AngleOnPlaneTo(w, planeForDepthByCenterFacePlaneInstersetion.Normal);
                                                                if (ang2 < Math.PI / 2)
                                                                {
                                                                    tmp.RotationAngle = ang2;
                                                                }
                                                                else if (ang2.IsMoreOrEqual(3 * Math.PI / 2) && ang2.IsLessOrEqual(2 * Math.PI))
                                                                {
                                                                    ang2 = ang2 - 2 * Math.PI;
                                                                    tmp.RotationAngle = ang2;
                                                                }

                                                                ang2.ConvertFromApiWithRounding(DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                                            }

                                                            // Length is the distance between the two bottom
                                                            // corners, and depth is their midpoint's
                                                            // perpendicular distance to the bounding plane.
                                                            tmp.CutLenght = cutPoint1.DistanceTo(cutPoint2);

                                                            var middlePoint = cutPoint1.GetMiddlePoint(cutPoint2);

                                                            tmp.Depth = middlePoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(boundingPLane, middlePoint));

                                                            // The corner whose foot on the unbounded location
                                                            // line lies nearer the beam start becomes the
                                                            // insertion point, as in the two-face case.
                                                            var f = LineUtils.MakeLineUnbound(BeamData.LC_by_Solids as Line);

                                                            var point1proj = ProjectionUtils.GetPointProjectedWith90Deg(f, cutPoint1);
                                                            var point2proj = ProjectionUtils.GetPointProjectedWith90Deg(f, cutPoint2);

                                                            if (point1proj.DistanceTo(BeamData.Start_P_by_Solids()) <
                                                                point2proj.DistanceTo(BeamData.Start_P_by_Solids()))
                                                            {
                                                                tmp.InsertionPoint = cutPoint1;
                                                                tmp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cutPoint1, BeamData.BP.StartPlaneForDistance);
                                                            }
                                                            else
                                                            {
                                                                tmp.InsertionPoint = cutPoint2;
                                                                tmp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cutPoint2, BeamData.BP.StartPlaneForDistance);
                                                            }

                                                            return tmp;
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


            // Reached when any geometric check fails or any exception is caught above.
            return null;
        }




    }
}
