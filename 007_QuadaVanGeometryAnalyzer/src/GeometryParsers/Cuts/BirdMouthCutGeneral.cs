/*
 * Finds simple bird's mouth notches among a cut's faces and describes each one as a
 * BirdMouthSimple. Calculate settles the cut side and requires every cut face to stand at a right
 * angle to the left side plane. It then orders the faces along the beam and pairs each face with a
 * connected face not yet used. It keeps only pairs that meet at a right angle and do not lean past
 * 90 degrees from the location line. CalculateBirdCut turns each kept pair into a cut with side
 * planes, face vectors, depth, length, width and distance from start. A failed check or any
 * exception yields an empty list or null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class BirdMouthCutGeneral : ICutParser
    {
        /// <summary>
        /// When true, Calculate lets CutInfo.CheckIfCutGoesThrough replace the cut side, based on
        /// the found positions, before the side planes are chosen.
        /// </summary>
        public bool CorrectPosition = true;


        public List<CutTypes.ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                List<CutPosition> cutPossitions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                // cutSide starts as the cut's own position and may be changed by reference in the
                // check below.
                var cutSide = cut.Position;
                
                //check if cut goes through one side of beam
                if(CorrectPosition)
                {
                    CutInfo.CheckIfCutGoesThrough(cut, cutPossitions, ref cutSide, false);
                }

                Plane leftSidePlane = null;
                Plane rightSidePlane = null;
                // The side planes depend on cutSide, so they must be found after any position
                // correction.
                beamM.BP.FindLeftRightSidePlanesForCutPossition(cutSide, ref leftSidePlane, ref rightSidePlane);


                //Check if cut is so far on the side that there is 90deg cut
                if (cut.CutFaces.All(cf => DoubleUtilities.IsDoublesEqual(cf.N.GetRealAngle(leftSidePlane.Normal), AngleUtils.PiBy2)))
                {
                    Document doc = beamM.Beam.Document;
                    // The bounding plane on the cut side is used later to measure how each pair
                    // leans relative to the location line.
                    Plane boundingPlane = beamM.BP.GetBoundingPlaneByPosition(cutSide);

                    // The faces are ordered by face center along the right normal from the beam
                    // start. This fixes the order in which faces are paired and which face of a
                    // pair comes first.
                    List<FaceInfo> orderedFaces = FaceInfo.
                        OrderFacesByDirectionByFaceCenterCorrect(cut.CutFaces, beamM.Start_P_by_Solids(), beamM.BP.Right.Normal, null).ToList();

                    // All ordered faces must pass the clean check; otherwise nothing is paired and
                    // an empty list results.
                    if(orderedFaces.All(f => CutInfo.CheckIfFacePlaneCutIsClean(f, orderedFaces, false)))
                    {
                        List<ConnectedFaces> facesToPlate = new List<ConnectedFaces>();
                        // The GUIDs of faces already paired are kept here so that each face joins
                        // at most one pair.
                        List<string> analyzedGuids = new List<string>();
                        foreach (FaceInfo fi in orderedFaces)
                        {
                            if (!analyzedGuids.Any(x => x == fi.GUID))
                            {
                                // Candidates exclude the face itself and any face already used in
                                // a pair.
                                FaceInfo faceInfoToPlate = FaceInfo.FindConnectedFace(fi,
                                    orderedFaces.FindAll(x => x.GUID != fi.GUID && !analyzedGuids.Any(g => g == x.GUID)));
                                if (faceInfoToPlate != null)
                                {
                                    Edge connectionToMakePlate = FaceInfo.GetConnectionEdge(fi, faceInfoToPlate);

                                    // Only a straight connection edge is accepted; a curved or
                                    // missing edge skips the face.
                                    if (connectionToMakePlate != null && connectionToMakePlate.AsCurve() is Line connectionLine)
                                    {
                                        // The pair is re-sorted with the same ordering, so the
                                        // face earlier along the beam becomes FI1, whichever face
                                        // started the search.
                                        List<FaceInfo> facesInfo = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(new List<FaceInfo> { fi, faceInfoToPlate }, beamM.Start_P_by_Solids(), beamM.BP.Right.Normal, null);

                                        XYZ v1 = null;
                                        XYZ v2 = null;
                                        FaceInfo.GetVectorsOnConnectedFaces(facesInfo[0], facesInfo[1], ref v1, ref v2,
                                            doc.Application.ShortCurveTolerance);

                                        CutParsingHelperUtils.GetPlaneForAngle(beamM, cutSide);

                                        // A near-zero cross product means v1 and v2 are parallel,
                                        // so no turning axis exists and the pair is skipped.
                                        XYZ crossProduct = v1.GetCrossProduct(v2).Normalize();

                                        if (!crossProduct.IsTwoPointsEqualByDoubleComparison(new XYZ(0, 0, 0), 0.0001))
                                        {
                                            XYZ middlePointOnConnectionLine = connectionLine.GetMiddlePointOfCurve();

                                            // The angle is measured from v1 to v2 about the axis,
                                            // or from v2 to v1 when v1 is not on the left relative
                                            // to the first face normal. Two perpendicular faces
                                            // give π/2 (about 1.5708) either way.
                                            double angle = v1.AngleOnPlaneTo(v2, crossProduct);
                                            if (!VectorUtils.isOnTheLeftByCrossProduct(v1, crossProduct, facesInfo[0].N))
                                                angle = v2.AngleOnPlaneTo(v1, crossProduct);

                                            MyUnit.ConvertFromApiWithRounding(angle, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                            // Pairs whose angle exceeds π are dropped, and their
                                            // faces stay free to pair with others.
                                            if (DoubleUtilities.IsLessOrEqual(angle, Math.PI))
                                            {
                                                facesToPlate.Add(new ConnectedFaces()
                                                {
                                                    FI1 = facesInfo[0],
                                                    FI2 = facesInfo[1],
                                                    V1 = v1,
                                                    V2 = v2,
                                                    V1ToV2Angle = angle
                                                });
                                                // Both faces are marked as used so that neither is
                                                // paired again.
                                                analyzedGuids.Add(fi.GUID);
                                                analyzedGuids.Add(faceInfoToPlate.GUID);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(facesToPlate))
                        {
                            List<CutTypes.ICut> birdPlate = new List<CutTypes.ICut>();

                            foreach (var bf in facesToPlate)
                            {
                                // The first face's plane is intersected with the cut-side bounding
                                // plane. The perpendicular from the face center to that line gives
                                // a vector from the line toward the face.
                                Line planesLine = bf.FI1.PlaneByCenter.PlanePlaneIntersection(boundingPlane);
                                if (planesLine != null)
                                {
                                    XYZ cutPoint = planesLine.GetPointProjectedWith90Deg(bf.FI1.C);
                                    if (cutPoint != null)
                                    {
                                        XYZ cutVector = VectorUtils.GetVector(cutPoint, bf.FI1.C);

                                        // This is the angle between the location line direction
                                        // and that vector. A vector along the line gives 0 and
                                        // passes; one pointing back gives π and fails the π/2
                                        // limit below.
                                        double cutToFlorAngle = beamM.LoctionLineDirection().GetRealAngle(cutVector);
                                        MyUnit.ConvertFromApiWithRounding(cutToFlorAngle, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, false, true);

                                        // A pair is kept only if it leans no more than π/2 and its
                                        // faces meet at π/2 within tolerance.
                                        if (DoubleUtilities.IsLessOrEqual(cutToFlorAngle, AngleUtils.PiBy2) && DoubleUtilities.IsDoublesEqual(bf.V1ToV2Angle, AngleUtils.PiBy2))
                                        {
                                            CutTypes.BirdMouthSimple bm = CalculateBirdCut(beamM, bf.FI1, bf.FI2, cutSide);
                                            if(bm != null)
                                                birdPlate.Add(bm);
                                        }
                                    }
                                }
                            }
                            // The list can be empty even when pairs were found, because the lean
                            // and right-angle checks may reject all of them.
                            return birdPlate;
                        }
                    }
                }
            }
            catch
            {
            }
            return new List<CutTypes.ICut>();
        }

        /// <summary>
        /// Builds one BirdMouthSimple from an ordered face pair on the given side. It returns null
        /// when any geometric step finds nothing, when the first face leans past π/2 from the
        /// location line, or when something throws.
        /// </summary>
        private CutTypes.BirdMouthSimple CalculateBirdCut(IParsedBeam beamM, FaceInfo fi1, FaceInfo fi2, CutPosition currentCutPos)
        {
            try
            {
                Plane currentSidePlane = beamM.BP.GetBoundingPlaneByPosition(currentCutPos);
                Plane leftSidePlane = null;
                Plane rightSidePlane = null;

                // The side planes are found again here from the passed position, so the stored cut
                // carries the planes for that side.
                beamM.BP.FindLeftRightSidePlanesForCutPossition(currentCutPos, ref leftSidePlane, ref rightSidePlane);

                if (currentSidePlane != null)
                {
                    Edge connectionEdge = FaceInfo.GetConnectionEdge(fi1, fi2);
                    if (connectionEdge != null)
                    {
                        Document doc = beamM.Beam.Document;
                        XYZ v1 = null;
                        XYZ v2 = null;
                        FaceInfo.GetVectorsOnConnectedFaces(fi1, fi2, ref v1, ref v2, doc.Application.ShortCurveTolerance);

                        if (v1 != null && v2 != null)
                        {
                            Line v1Line = LineUtils.NewLineBound(fi1.C, fi1.C + v1 * 1000);
                            Line v2Line = LineUtils.NewLineBound(fi2.C, fi2.C + v2 * 1000);

                            XYZ v1IntersectionWithCurveSide = v1Line.CurvePlaneIntersection(currentSidePlane, false);
                            XYZ v2IntersectionWithCurveSide = v2Line.CurvePlaneIntersection(currentSidePlane, false);

                            if (v1IntersectionWithCurveSide != null && v2IntersectionWithCurveSide != null)
                            {
                                // These vectors run from each plane intersection point back to the
                                // corresponding face center. They become the cut-plane vectors
                                // that the inclinations are later measured from.
                                XYZ v1VectorOnCurveSide = VectorUtils.GetVector(v1IntersectionWithCurveSide, fi1.C);

                                XYZ v2VectorOnCurveSide = VectorUtils.GetVector(v2IntersectionWithCurveSide, fi2.C);

                                // A CutInfo holding just the two faces serves as the base data of
                                // the new cut.
                                CutInfo birdMouthCutInfo = new CutInfo
                                {
                                    Type = CutType.BirdsMouth,
                                    CutFaces = new() { fi1, fi2 },
                                };

                                XYZ mainFaceNormal = fi1.N;

                                // This is the same perpendicular construction as in Calculate, but
                                // here its vector is compared with the location line in a signed
                                // way.
                                Line interSecLine = fi1.PlaneByCenter.PlanePlaneIntersection(currentSidePlane);

                                if (interSecLine != null)
                                {
                                    XYZ pointOnLine = interSecLine.GetPointProjectedWith90Deg(fi1.C);

                                    if (pointOnLine != null)
                                    {
                                        XYZ betweenVector = VectorUtils.GetVector(pointOnLine, fi1.C);
                                            XYZ crossProduct = betweenVector.GetCrossProduct(beamM.LoctionLineDirection()).Normalize();
                                            // The angle is measured from betweenVector to the
                                            // location line, or in reverse when betweenVector is
                                            // not on the left relative to the first face normal.
                                            double plateMiteringAngle = betweenVector.AngleOnPlaneTo(beamM.LoctionLineDirection(), crossProduct);
                                            if (!VectorUtils.isOnTheLeftByCrossProduct(betweenVector, crossProduct, fi1.N))
                                            {
                                                plateMiteringAngle = beamM.LoctionLineDirection().AngleOnPlaneTo(betweenVector, crossProduct);
                                            }
                                            MyUnit.ConvertFromApiWithRounding(plateMiteringAngle, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, false, true);

                                        // A lean of more than π/2 returns null.
                                        if(DoubleUtilities.IsLessOrEqual(plateMiteringAngle, AngleUtils.PiBy2))
                                        {
                                            CutTypes.BirdMouthSimple birdMouthCut = new CutTypes.BirdMouthSimple(birdMouthCutInfo)
                                            {
                                                Position = currentCutPos,
                                                ConnectionCurve = connectionEdge.AsCurve(),
                                                StartFace = fi1,
                                                EndFace = fi2,
                                                LeftSidePlane = leftSidePlane,
                                                RightSidePlane = rightSidePlane,
                                                StartFaceVectorFromConnection = v1,
                                                EndFaceVectorFromConnection = v2,
                                                StartFaceVectorFromCutPlane = v1VectorOnCurveSide,
                                                EndFaceVectorFromCutPlane = v2VectorOnCurveSide
                                            };


                                                //Start face cut calculation
                                                XYZ connectionCenterPoint = connectionEdge.AsCurve().GetMiddlePointOfCurve();
                                            XYZ planeProjectionPoint = currentSidePlane.PointProjectionOnPlane(connectionCenterPoint);
                                            // Depth is the perpendicular distance from the
                                            // midpoint of the connection edge to the cut-side
                                            // plane.
                                            birdMouthCut.DepthOfConnectionEdgeToCutPositionSide = connectionCenterPoint.DistanceTo(planeProjectionPoint);
                                                ////Cut length calculation
                                                birdMouthCut.CutLenght = CutParsingHelperUtils.CalculateCutLenghtByLocationLine(beamM, birdMouthCut);
                                                ////Cut width calculation
                                                XYZ intersectLeft = connectionEdge.AsCurve().CurvePlaneIntersection(leftSidePlane, true);
                                                XYZ intersectRight = connectionEdge.AsCurve().CurvePlaneIntersection(rightSidePlane, true);
                                                // Width is the distance between the points where the
                                                // connection edge meets the left and right side
                                                // planes. If either point is missing, the call
                                                // throws and the catch returns null.
                                                birdMouthCut.CutWidth = intersectLeft.DistanceTo(intersectRight);

                                                ////Position calculation
                                                birdMouthCut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(connectionCenterPoint, beamM.BP.StartPlaneForDistance);

                                                return birdMouthCut;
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
            // Reached on any failed check or on an exception.
            return null;
        }
    }
}
