/*
 * Turns each planar face of a cut into seat cuts on a parsed beam. Calculate screens the faces,
 * and CalculateSeatCutForFaces projects each face's edge points onto the right and left side
 * planes to get four corners, p1 to p4, of a seat. From those corners it may also ask
 * CalculateAdditionalSeatCut for a flat seat at the start or end side, where an adjoining face
 * stands at a right angle. Nothing is kept between calls: each face is worked out from the beam
 * and the face alone, and any exception makes Calculate return an empty list.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.CollectionExtensions;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class GeneralSeatCutByOneFaceParser : ICutParser
    {
        /// <summary>
        /// Seat cuts from every face that passes the filter are appended in face order, so one face
        /// can add up to three entries.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> cuts = new List<ICut>();
                foreach (FaceInfo fi in cut.CutFaces)
                {
                    // A face is used only if its F is not a CylindricalFace and an unbound line
                    // from its edges along fi.N does not hit the beam faces, as
                    // IsUnboundLineFromFaceEdgesIntersecting decides with no transform.
                    if (!(fi.F is CylindricalFace) 
                        && !CutParsingHelperUtils
                        .IsUnboundLineFromFaceEdgesIntersecting(fi, fi.N, beam.Faces, Transform.Identity))
                    {
                        var temp = CalculateSeatCutForFaces(beam, fi);
                        if (!temp.IsNullOrEmptyIList())
                        {
                            cuts.AddRange(temp);
                        }
                    }
                }
                return cuts;
            }
            catch { }
            // Reached only after an exception; any seats already collected for earlier faces are
            // dropped with it.
            return new List<ICut>();
        }

        /// <summary>
        /// Gives zero to three seats for one face: optional start and end seats first, then the
        /// main seat. The list stays empty when a plane is missing, when the edge lines hit the
        /// beam, or when the final main-seat test fails, because the end seats are built only
        /// inside that test.
        /// </summary>
        private List<SeatCut> CalculateSeatCutForFaces(IParsedBeam beamM, FaceInfo fi)
        {
            List<SeatCut> resultCuts = new List<SeatCut>();
            // center is the side plane that FindSidePlaneBySmallestAngleToDir picks for fi.N;
            // every later depth and intersection is measured against it.
            Plane center = beamM.BP.FindSidePlaneBySmallestAngleToDir(fi.N, beamM.BP.Right.Normal);
            if (center != null)
            {
                CutPosition cutPosition = beamM.BP.FindPositionByNormal(center.Normal);
                if (cutPosition != CutPosition.None)
                {
                    Plane leftSidePlane = null;
                    Plane rightSidePlane = null;
                    // Both side planes come back by ref and either may stay null, which the next
                    // test catches.
                    beamM.BP.FindLeftRightSidePlanesForCutPossition(center, ref leftSidePlane, ref rightSidePlane);
                    // The face's edge lines must also stay clear of the beam faces along both side
                    // plane normals, not only along fi.N as in Calculate.
                    if (leftSidePlane != null && rightSidePlane != null
                        && !CutParsingHelperUtils
                         .IsUnboundLineFromFaceEdgesIntersecting(fi, leftSidePlane.Normal, beamM.Faces, Transform.Identity)
                        && !CutParsingHelperUtils
                         .IsUnboundLineFromFaceEdgesIntersecting(fi, rightSidePlane.Normal, beamM.Faces, Transform.Identity))
                    {
                        // Edge points are deduplicated, projected onto the right side plane and
                        // deduplicated again, since distinct points can land on one spot. The two
                        // points farthest apart then span the seat's length.
                        var temp = ProjectionUtils.PointsProjectionOnPlane(rightSidePlane, fi.EdgesAll.GetPoints().GetDistinctPoints()).GetDistinctPoints().GetMostDistantTwoPoints();
                        if (!temp.IsNullOrEmptyIList())
                        {
                            // Sorting along beamM.BP.Right.Normal fixes which corner is p1 and
                            // which is p2; the start and end seats below rely on this order.
                            temp = PointUtils.SortPointsInDirection(temp, beamM.BP.Right.Normal);
                            XYZ p1 = temp[0];
                            XYZ p2 = temp[1];
                            // p3 and p4 are p1 and p2 carried onto the left side plane, so p1-p3
                            // and p2-p4 cross the width while p1-p2 and p3-p4 run along the
                            // length.
                            var proj1 = ProjectionUtils.PointsProjectionOnPlane(leftSidePlane, temp);
                            XYZ p3 = proj1[0];
                            XYZ p4 = proj1[1];
                            SeatCut seatCut = new SeatCut(null);
                            seatCut.Type = CutType.SeatCut;
                            seatCut.Position = cutPosition;
                            seatCut.CutPositionPlane = center;
                            seatCut.LeftSidePlane = leftSidePlane;
                            seatCut.RightSidePlane = rightSidePlane;
                            seatCut.CenterFace = fi;
                            // Worked: with p1 and p2 150 apart, CutLenght is 150 and
                            // InsertionPoint lies 75 from each of them; DepthPoint is that same
                            // point.
                            seatCut.CutLenght = p1.DistanceTo(p2);
                            seatCut.TopSideCenterFaceCurve = LineUtils.NewLineBound(p3, p4);
                            seatCut.BottomSideCenterFaceCurve = LineUtils.NewLineBound(p1, p2);
                            seatCut.InsertionPoint = PointUtils.GetMiddlePoint(p1, p2);
                            seatCut.DepthPoint = seatCut.InsertionPoint;
                            seatCut.CutWidth = PlaneUtils.GetDistanceBetweenPlanes(leftSidePlane, rightSidePlane);
                            seatCut.LeftSideCenterFaceCurve = LineUtils.NewLineBound(p1, p3);
                            seatCut.RightSideCenterFaceCurve = LineUtils.NewLineBound(p2, p4);
                            // fi.N flattened into the right side plane is the slope along which
                            // the side edges are slid onto center. The ?. leaves it null when
                            // GetVectorOnPlane returns null.
                            XYZ vectorBasedOnCutedSideOfSegment = fi.N.GetVectorOnPlane(rightSidePlane)?.Normalize();
                            // Each corner runs along that slope until it meets center, so these
                            // curves are the face's side edges carried onto the cut position
                            // plane.
                            seatCut.LeftSideCenterFaceCurveOnCutPosition = LineUtils.NewLineBound(
                                 LineUtils.NewLineUnbound(p1, vectorBasedOnCutedSideOfSegment).CurvePlaneIntersection(center, true)
                                ,LineUtils.NewLineUnbound(p3, vectorBasedOnCutedSideOfSegment).CurvePlaneIntersection(center, true));
                            seatCut.RightSideCenterFaceCurveOnCutPosition = LineUtils.NewLineBound(
                                LineUtils.NewLineUnbound(p2, vectorBasedOnCutedSideOfSegment).CurvePlaneIntersection(center, true)
                                , LineUtils.NewLineUnbound(p4, vectorBasedOnCutedSideOfSegment).CurvePlaneIntersection(center, true));
                            // Seats are kept only when fi.N differs from center's normal beyond
                            // 0.0001 and both p1 and p2 lie off center; otherwise this face yields
                            // nothing, end seats included.
                            if (!fi.N.IsTwoPointsEqualByDoubleComparison(center.Normal, 0.0001)
                                && p1.DistanceTo(ProjectionUtils.PointProjectionOnPlane(center, p1)) > 0
                                && p2.DistanceTo(ProjectionUtils.PointProjectionOnPlane(center, p2)) > 0)
                            {
                                // f1 is the face joined to fi along the p1-p3 edge, the start
                                // side; f2 does the same along p2-p4.
                                FaceInfo f1 = fi.FindJoindedFaceByEdgeCurve(LineUtils.NewLineBound(p1, p3));
                                // A start seat is tried only when f1.N measures exactly a right
                                // angle to center's normal in the right plane, as checked by
                                // IsDoublesEqual.
                                if (f1 != null && DoubleUtilities.IsDoublesEqual(Math.PI / 2, f1.N.GetSmallestAngleOnPlane(center.Normal, rightSidePlane.Normal)))
                                {
                                    SeatCut tempAdditionalStartSeat = CalculateAdditionalSeatCut(beamM, cutPosition, fi, f1, VectorDirection.ToStartSide, center, leftSidePlane, rightSidePlane, p3, p4, p1, p2);
                                    if(tempAdditionalStartSeat != null)
                                    {
                                        resultCuts.Add(tempAdditionalStartSeat);
                                    }
                                }
                                FaceInfo f2 = fi.FindJoindedFaceByEdgeCurve(LineUtils.NewLineBound(p2, p4));
                                if (f2 != null && DoubleUtilities.IsDoublesEqual(Math.PI / 2, f2.N.GetSmallestAngleOnPlane(center.Normal, rightSidePlane.Normal)))
                                {
                                    SeatCut tempAdditionalEndSeat = CalculateAdditionalSeatCut(beamM, cutPosition, fi, f2, VectorDirection.ToEndSide, center, leftSidePlane, rightSidePlane, p3, p4, p1, p2);
                                    if(tempAdditionalEndSeat != null)
                                    {
                                        resultCuts.Add(tempAdditionalEndSeat);
                                    }
                                }
                                // Adding the main seat after the end seats keeps the order start,
                                // end, main.
                                resultCuts.Add(seatCut);
                            }


                        }
                    }
                }


            }
            return resultCuts;
        }
        /// <summary>
        /// Builds a seat flattened onto a plane parallel to the cut position plane, through sRp for
        /// the start side or eRp for the end side. Callers pass p3, p4, p1 and p2 as sLp, eLp, sRp
        /// and eRp. Returns null if either flattened vector is null, if the angle test fails or if
        /// anything throws.
        /// </summary>
        private SeatCut CalculateAdditionalSeatCut(IParsedBeam beamM, CutPosition cutPosition, FaceInfo fi, FaceInfo faceOnEnd, VectorDirection side, Plane cutPositionPlane, Plane leftSidePlane, Plane rightSidePlane, XYZ sLp, XYZ eLp, XYZ sRp, XYZ eRp)
        {
            try
            {
                
                // Both normals are flattened into the right side plane so that the angle between
                // the end face and the seat face is measured in one plane.
                XYZ vectorBasedOnStartCut = faceOnEnd.N.GetVectorOnPlane(rightSidePlane)?.Normalize();
                XYZ vectorBasedOnCurentCut = fi.N.GetVectorOnPlane(rightSidePlane)?.Normalize();
                if (vectorBasedOnStartCut != null && vectorBasedOnCurentCut != null)
                {
                    // The operands swap with side: the start side measures from the end face's
                    // vector to fi's vector, and the end side measures the other way, both about
                    // the right plane normal.
                    double angle = side == VectorDirection.ToStartSide ? vectorBasedOnStartCut.GetAngleOnPlane(vectorBasedOnCurentCut, rightSidePlane.Normal) : vectorBasedOnCurentCut.GetAngleOnPlane(vectorBasedOnStartCut, rightSidePlane.Normal);

                    // Only angles below 90 degrees give a seat; for example, 1.2 rad passes and
                    // 1.6 rad fails.
                    if (angle < Math.PI / 2)
                    {
                        // Start seats are levelled at sRp (p1) and end seats at eRp (p2).
                        XYZ projectionPoint = side == VectorDirection.ToStartSide ? sRp : eRp;

                        // All four corners are projected onto this parallel plane, so the seat is
                        // flat at the level of projectionPoint.
                        var projectionPlane = PlaneUtils.NewPlane(cutPositionPlane.Normal, projectionPoint);
                        XYZ newSP = ProjectionUtils.PointProjectionOnPlane(projectionPlane, sRp);
                        XYZ newSL = ProjectionUtils.PointProjectionOnPlane(projectionPlane, sLp);
                        XYZ newEP = ProjectionUtils.PointProjectionOnPlane(projectionPlane, eRp);
                        XYZ newEL = ProjectionUtils.PointProjectionOnPlane(projectionPlane, eLp);

                        SeatCut seatCut = new SeatCut(null);
                        seatCut.Type = CutType.SeatCut;
                        seatCut.Position = cutPosition;
                        seatCut.CutPositionPlane = cutPositionPlane;
                        seatCut.LeftSidePlane = leftSidePlane;
                        seatCut.RightSidePlane = rightSidePlane;
                        seatCut.CenterFace = null;
                        seatCut.CutLenght = newSP.DistanceTo(newEP);
                        seatCut.TopSideCenterFaceCurve = LineUtils.NewLineBound(newSL, newEL);
                        seatCut.BottomSideCenterFaceCurve = LineUtils.NewLineBound(newSP, newEP);
                        seatCut.LeftSideCenterFaceCurve = LineUtils.NewLineBound(newSP, newSL);
                        seatCut.RightSideCenterFaceCurve = LineUtils.NewLineBound(newEP, newEL);
                        XYZ cutPositionNormal = cutPositionPlane.Normal;
                        // Here the corners drop straight along the cut position normal, unlike the
                        // main seat, which follows the face's slope.
                        seatCut.LeftSideCenterFaceCurveOnCutPosition = LineUtils.NewLineBound(
                             LineUtils.NewLineUnbound(newSP, cutPositionNormal).CurvePlaneIntersection(cutPositionPlane, true)
                            , LineUtils.NewLineUnbound(newSL, cutPositionNormal).CurvePlaneIntersection(cutPositionPlane, true));
                        seatCut.RightSideCenterFaceCurveOnCutPosition = LineUtils.NewLineBound(
                            LineUtils.NewLineUnbound(newEP, cutPositionNormal).CurvePlaneIntersection(cutPositionPlane, true)
                            , LineUtils.NewLineUnbound(newEL, cutPositionNormal).CurvePlaneIntersection(cutPositionPlane, true));
                        seatCut.InsertionPoint = PointUtils.GetMiddlePoint(newSP, newEP);
                        seatCut.DepthPoint = seatCut.InsertionPoint;
                        // Depth is the distance from the middle of the flattened bottom edge to
                        // the cut position plane. Since all corners share one parallel plane, it
                        // equals that plane's offset.
                        seatCut.CutDepth = seatCut.DepthPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(cutPositionPlane, seatCut.DepthPoint));
                        seatCut.CutWidth = PlaneUtils.GetDistanceBetweenPlanes(leftSidePlane, rightSidePlane);

                        return seatCut;
                    }
                }
                
            }
            catch {}return null;
            
        }
    }
}
