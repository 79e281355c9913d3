/*
 * Recognises a V-cut formed by exactly two planar faces that meet along a straight edge. The edge,
 * projected onto the beam's Left plane, must be parallel to a side-plane normal. Calculate works
 * out which end is nearer, picks reference side planes from the clipper side, reorders the faces,
 * and builds one VCutOperation. That operation holds its orientation, start distance, side
 * distance, angles and bevels. IsPossibleVCutOnEnd repeats the same edge and clipper checks on
 * bare bounding planes and then tests how the two face vectors open about the clipper normal.
 * Failed checks and exceptions give an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class VCutParserFrontBackHundegger : ICutParser
    {
       // Tried to parse only possible v-cut to ensure right BMG file generation.
        public List<ICut> Calculate(BeamParsers.Interfaces.IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // Checks if all are planars, and there are cut faces only two.
                var isValid = cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count == 2;

                if (!isValid)
                    return new List<ICut>();

                var face1 = cut.CutFaces[0];
                var face2 = cut.CutFaces[1];
                // We only must map vcut On clipper planes, plane without distance.
                var edgeBetweenTwoFaces = FaceInfo.GetConnectionEdge(face1, face2);

                // not found or is not a line
                if (edgeBetweenTwoFaces == null || !(edgeBetweenTwoFaces.AsCurve() is Line))
                {
                    return new List<ICut>();
                }

                var edgeProjectedOnStartPlane = edgeBetweenTwoFaces.AsCurve().CurveProjectionOnPlane(beamM.BP.Left);
                if (edgeProjectedOnStartPlane == null)
                    return new List<ICut>();
                // The projected edge direction must match some side-plane normal in either sense,
                // so the edge runs straight across the beam from one side to the other.
                var isClipper = beamM.BP.SidePlanes.Any(x => VectorUtils.IsVectorsEqualAnySide(x.Normal,
                    VectorUtils.GetVectorOfCurve(edgeProjectedOnStartPlane)));
                if (!isClipper)
                    return new List<ICut>();

                var vectorOfEdgeProjectedOnStartPlane = VectorUtils.GetVectorOfCurve(edgeProjectedOnStartPlane);
                var clipperSide = QuadaVan.GeometryAnalyzer.Enums.CutPosition.None;
                // FindPlaneByNormal returns the matching plane and reports its side through
                // clipperSide; both must be found.
                var clipperPlane = beamM.BP.FindPlaneByNormal(vectorOfEdgeProjectedOnStartPlane, ref clipperSide);
                if (clipperPlane == null || clipperSide == QuadaVan.GeometryAnalyzer.Enums.CutPosition.None)
                    return new List<ICut>();

                // Defines right left vector
                var leftRightSideHelpingVector = beamM.LoctionLineDirection();

                // imaginary lines for intersection with left and right planes
                var positiveLine = LineUtils.NewLine(face1.C,
                    face1.C + leftRightSideHelpingVector * 1000000,
                    true);
                var negativeLine = LineUtils.NewLine(face1.C,
                    face1.C + leftRightSideHelpingVector.Negate() * 1000000,
                    true);

                // intersections
                var leftCloserPoint1 = positiveLine.CurvePlaneIntersection(beamM.BP.Left);
                var leftCloserPoint2 = negativeLine.CurvePlaneIntersection(beamM.BP.Left);
                var leftCuttPoint = leftCloserPoint1 != null ? leftCloserPoint1 : leftCloserPoint2;

                var rigtCloserPoint1 = positiveLine.CurvePlaneIntersection(beamM.BP.Right);
                var rightCloserPoint2 = negativeLine.CurvePlaneIntersection(beamM.BP.Right);
                var rightCuttPoint = rigtCloserPoint1 != null ? rigtCloserPoint1 : rightCloserPoint2;

                if (leftCuttPoint == null || rightCuttPoint == null)
                    return new List<ICut>();

                // cut Side
                var cutPosition = leftCuttPoint.DistanceTo(face1.C) < rightCuttPoint.DistanceTo(face1.C)
                    ? CutPosition.Left
                    : CutPosition.Right;

                var cutSidePlane = beamM.BP.GetBoundingPlaneByPosition(cutPosition);

                // Other side
                var otherSidePosition = (clipperSide == CutPosition.FenceOpSide || clipperSide == CutPosition.FenceSide)
                    ? CutPosition.TableSide
                    : CutPosition.FenceOpSide;
                var otherSidePlane = beamM.BP.GetBoundingPlaneByPosition(otherSidePosition);

                var otherSidePosition2 =
                    otherSidePosition == CutPosition.TableSide ? CutPosition.FenceSide : CutPosition.TableSide;
                var otherSidePlane2 = beamM.BP.GetBoundingPlaneByPosition(otherSidePosition2);

                // Reversed plane , because there are parallel planes there and beamparser.FindPlaneByNormal gets first plane.
                var otherSideSamePlaneDifferentDirection =
                   beamM.BP.FindPlaneByNormal(otherSidePlane.Normal.Negate(), false);

                var otherSidePlane2SamePlaneDifferentDirection =
                    beamM.BP.FindPlaneByNormal(otherSidePlane2.Normal.Negate(), false);


                if (otherSidePlane != null && otherSidePlane2 != null)
                {
                    // We order faces by direction for having right order, because in some cases second face vector has opposite direction.
                    cut.CutFaces = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(cut.CutFaces, beamM.Start_P_by_Solids(),
                        otherSidePlane.Normal);

                    // for different parameter names to distinguis order
                    var cutfaceVector1 = cut.CutFaces[0];
                    var cutFaceVector2 = cut.CutFaces[1];
                    XYZ face1Vector = null;
                    XYZ face2Vector = null;
                    // Directions lying on each of the two connected faces are returned through the
                    // refs, using the document's short curve tolerance.
                    FaceInfo.GetVectorsOnConnectedFaces(cutfaceVector1, cutFaceVector2, ref face1Vector, ref face2Vector,
                        beamM.Beam.Document.Application.ShortCurveTolerance);

                    var vCutOperation = new VCutOperation(cut);
                    // Orientation is the opposite of the end the cut is nearer to: a Left cut
                    // points Right.
                    vCutOperation.Orientation = cutPosition == CutPosition.Left
                        ? VectorDirection.Right
                        : VectorDirection.Left;
                    vCutOperation.ReferenceSide = otherSidePosition;

                    // The cut centre is where the edge line, taken unbounded, crosses the second
                    // reference plane; without it no operation is returned.
                    var cutCenterOnTopSideProjection =
                        edgeBetweenTwoFaces.AsCurve().CurvePlaneIntersection(otherSidePlane2, true);

                    if (cutCenterOnTopSideProjection != null)
                    {
                        vCutOperation.DistanceFromStart =
                            CutParsingHelperUtils.DistanceFromStart(cutCenterOnTopSideProjection,
                                beamM.BP.StartPlaneForDistance);

                        // This is the perpendicular distance from the cut centre to the first
                        // reference plane, found by projecting the centre onto that plane.
                        vCutOperation.CutCenterDistanceFromRightSide =
                            cutCenterOnTopSideProjection.DistanceTo(otherSidePlane.PointProjectionOnPlane(
                                cutCenterOnTopSideProjection));

                        // red lines for v-cut between two faces
                        var lengthenedVectorLine = (edgeBetweenTwoFaces.AsCurve() as Line)
                            .LengthenLineToPoint(cutCenterOnTopSideProjection);

                        if (lengthenedVectorLine != null)
                        {
                            var dirVectorBetweenTwoFaces =
                                lengthenedVectorLine.GetVectorFromPoint(cutCenterOnTopSideProjection, true);

                            if (dirVectorBetweenTwoFaces != null)
                            {
                                // Both angles are measured about the reference plane normal. The
                                // Right case negates the side normal's partners and the axis so
                                // that the angle keeps the same sense as on the Left.
                                if (cutPosition == CutPosition.Left)
                                {
                                    vCutOperation.Angle1 = cutSidePlane.Normal.Negate()
                                        .AngleOnPlaneTo(dirVectorBetweenTwoFaces, otherSidePlane.Normal);
                                    vCutOperation.Angle2 = cutSidePlane.Normal.Negate()
                                        .AngleOnPlaneTo(dirVectorBetweenTwoFaces, otherSidePlane.Normal);
                                }
                                else if (cutPosition == CutPosition.Right)
                                {
                                    vCutOperation.Angle1 = cutSidePlane.Normal
                                        .AngleOnPlaneTo(dirVectorBetweenTwoFaces.Negate(),
                                            otherSidePlane.Normal.Negate());
                                    vCutOperation.Angle2 = cutSidePlane.Normal
                                        .AngleOnPlaneTo(dirVectorBetweenTwoFaces.Negate(),
                                            otherSidePlane.Normal.Negate());
                                }

                                MyUnit.ConvertFromApiWithRounding(vCutOperation.Angle1,
                                    DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                                // red bevel angles for v-cut between two faces
                                var cutIntersectionWithOtherSidePlane =
                                    edgeBetweenTwoFaces.AsCurve().CurvePlaneIntersection(otherSidePlane2SamePlaneDifferentDirection, true);

                                var lengthenedLineToCutIntersectionWithOtherSide =
                                    (edgeBetweenTwoFaces.AsCurve() as Line).LengthenLineToPoint(
                                        cutIntersectionWithOtherSidePlane);

                                // Helping the vector for ScreenAngle Measurment, direction translator need to see
                                // both sides. and now user can not see the green side normal vector
                                var originalVectorFromPoint = lengthenedLineToCutIntersectionWithOtherSide
                                    .GetVectorFromPoint(cutIntersectionWithOtherSidePlane, true).Negate();
                                PlaneUtils.NewPlane(originalVectorFromPoint, cutIntersectionWithOtherSidePlane);

                                // Bevel1 runs from the first face vector to the end plane normal,
                                // and Bevel2 from that normal to the second face vector. For a
                                // Right cut every vector is negated to mirror the sense.
                                if (cutPosition == CutPosition.Left)
                                {
                                    vCutOperation.Bevel1 =
                                        face1Vector.AngleOnPlaneTo(cutSidePlane.Normal, originalVectorFromPoint);
                                    vCutOperation.Bevel2 = cutSidePlane.Normal.AngleOnPlaneTo(face2Vector,
                                        originalVectorFromPoint);
                                }
                                else
                                {
                                    vCutOperation.Bevel1 = face1Vector.Negate()
                                        .AngleOnPlaneTo(cutSidePlane.Normal.Negate(),
                                            originalVectorFromPoint.Negate());
                                    vCutOperation.Bevel2 = cutSidePlane.Normal.Negate()
                                        .AngleOnPlaneTo(face2Vector.Negate(), originalVectorFromPoint.Negate());
                                }

                                MyUnit.ConvertFromApiWithRounding(vCutOperation.Bevel1,
                                    DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);
                                MyUnit.ConvertFromApiWithRounding(vCutOperation.Bevel2,
                                    DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);

                                // The operation is returned only when every nested lookup
                                // succeeded; otherwise control falls through to the empty list at
                                // the end.
                                vCutOperation.Type = CutType.VCut;

                                return new List<ICut>
                                {
                                    vCutOperation
                                };
                            }
                        }
                    }
                }
            }
            catch
            {
                return new List<ICut>();
            }

            return new List<ICut>();
        }

        /// <summary>
        /// The check mirrors Calculate's validation but needs only the bounding planes and the side
        /// position, not a parsed beam.
        /// </summary>
        public static bool IsPossibleVCutOnEnd(BoundingPlanes bp, List<FaceInfo> cutFaces, CutPosition position)
        {
            try
            {
                // Checks if all are planars, and there are cut faces only two.
                var isValid = cutFaces.All(f => f.F is PlanarFace) && cutFaces.Count == 2;

                if (!isValid)
                    return false;

                var face1 = cutFaces[0];
                var face2 = cutFaces[1];
                // We only must map vcut On clipper planes, plane without distance.
                var edgeBetweenTwoFaces = FaceInfo.GetConnectionEdge(face1, face2);

                // not found or is not a line
                if (edgeBetweenTwoFaces == null || !(edgeBetweenTwoFaces.AsCurve() is Line))
                {
                    return false;
                }

                var edgeProjectedOnStartPlane = edgeBetweenTwoFaces.AsCurve().CurveProjectionOnPlane(bp.Left);
                if (edgeProjectedOnStartPlane == null)
                    return false;
                var isClipper = bp.SidePlanes.Any(x => VectorUtils.IsVectorsEqualAnySide(x.Normal,
                    VectorUtils.GetVectorOfCurve(edgeProjectedOnStartPlane)));
                if (!isClipper)
                    return false;

                var vectorOfEdgeProjectedOnStartPlane = VectorUtils.GetVectorOfCurve(edgeProjectedOnStartPlane);
                var clipperSide = CutPosition.None;
                var clipperPlane = bp.FindPlaneByNormal(vectorOfEdgeProjectedOnStartPlane, ref clipperSide);
                var cutPositionPlane = bp.GetBoundingPlaneByPosition(position);
                if (clipperPlane == null || clipperSide == CutPosition.None)
                    return false;

                var farceRo = 0.0025602645572916664;

                var left = face1;
                var right = face2;
                XYZ leftVector = null;
                XYZ rightVector = null;
                // The two faces may be swapped into left and right order, and their vectors
                // returned, based on the clipper normal and the side plane normal.
                FaceInfo.GetAndDefineLeftRightFaceAndVector(clipperPlane.Normal, cutPositionPlane.Normal, ref left, ref right, ref leftVector,
                          ref rightVector, farceRo);

                // AngleOnPlaneTo returns 0 to 2π, so a quarter-turn (π/2) gives true and three
                // quarters (3π/2) gives false. A missing vector throws and the catch returns
                // false.
                return leftVector.AngleOnPlaneTo(rightVector, clipperPlane.Normal) < Math.PI;
            }
            catch
            {
                return false;
            }
        }
    }
}
