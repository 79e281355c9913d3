/*
 * Recognises a birds-mouth cut among the faces that a cut removes from a beam, and turns it into
 * machine operations, one per face. Calculate fixes the cut side and requires every cut face to be
 * perpendicular to the first side plane and clean. It then pairs neighbouring faces that meet
 * along a straight edge at an opening of at most π. Each right-angled pair that passes the slope
 * test goes to the two-face CalculateBirdCut, which extends each face to a bounding plane and
 * builds one operation per face through the single-face overload. Every method catches all
 * exceptions and falls back to an empty list, null or CutPosition.None.
 */
namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    using QuadaVan.Geometry;
    using QuadaVan.GeometryAnalyzer.Enums;
    using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
    using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
    using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
    using QuadaVan.GeometryAnalyzer.Models;
    using Autodesk.Revit.DB;
    using QuadaVan.Revit.UnitUtilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuadaVan.Utilities;

    /// <summary>
    /// Has no fields, so each call works only from its arguments.
    /// </summary>
    public class BirdMouthCutWUP : ICutParser
    {
        /// <summary>
        /// Returns a non-null list; any failed check or exception falls through to the empty list
        /// at the end.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                var positions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                var currentCutPos = cut.Position;
                // May replace currentCutPos through the ref; the adjusted value, not cut.Position,
                // drives the side planes, the bounding plane and both operations below.
                CutInfo.CheckIfCutGoesThrough(cut, positions, ref currentCutPos);
                Plane cutSide1Plane = null;
                Plane cutSide2Plane = null;

                //Определяем плоскости по сторонам в зависимости от позиции среза (привязываясь к первой)
                CutParsingHelperUtils.GetCutSidePlanes(currentCutPos, BeamData.BP, ref cutSide1Plane, ref cutSide2Plane);
                //Если все грани горизонтальный то это вайпкат, если не горизонтальные, то он и есть
                if (cut.CutFaces.All(cf => DoubleUtilities.IsDoublesEqual(cf.N.GetRealAngle(cutSide1Plane.Normal), Math.PI / 2)))
                {
                    var doc = BeamData.Beam.Document;
                    // The beam's bounding face on the cut's side; each paired face plane is
                    // intersected with it further down.
                    var boundPlane = BeamData.BP.GetBoundingPlaneByPosition(currentCutPos);
                    //Сортировка граней вдоль параллепипеда
                    var orderedFaces = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(
                            cut.CutFaces,
                            BeamData.Start_P_by_Solids(),
                            BeamData.BP.Right.Normal,
                            null);
                    // If any single face fails the clean check, the whole cut is rejected and an
                    // empty list is returned.
                    if (orderedFaces.All(f => CutInfo.CheckIfFacePlaneCutIsClean(f, orderedFaces, false)))
                    {
                        var facesConnectedEdge = new List<ConnectedFaces>();
                        // Holds faces already paired, so each face joins at most one pair; the
                        // greedy walk goes in sorted order, so for adjacent faces A, B, C the pair
                        // A–B is taken and C is left over unless another unpaired face touches it.
                        var analyzedGuids = new List<string>();
                        //Для всех отсортированных плоскостей
                        foreach (var fi in orderedFaces)
                        {
                            if (!analyzedGuids.Any(x => x == fi.GUID))
                            {
                                //Находим соседнюю плоскость
                                var connectedFace = FaceInfo.FindConnectedFace(fi, orderedFaces.FindAll(x => x.GUID != fi.GUID && !analyzedGuids.Any(g => g == x.GUID)));
                                // Candidates exclude the face itself and every face already
                                // paired; with none left the face is skipped.
                                if (connectedFace != null)
                                {
                                    //Определяем ребро соединения
                                    var connectionEdge = FaceInfo.GetConnectionEdge(fi, connectedFace);
                                    // Only straight connection edges qualify; curved joins are
                                    // ignored.
                                    if (connectionEdge != null && connectionEdge.AsCurve() is Line)
                                    {
                                        // Sorts the pair with the same inputs as the whole list,
                                        // so which face gives V1 follows the along-beam order
                                        // rather than which face the loop reached first.
                                        var faces = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(
                                            new List<FaceInfo>() { fi, connectedFace },
                                            BeamData.Start_P_by_Solids(),
                                            BeamData.BP.Right.Normal,
                                            null);
                                        XYZ connectedFaceLinesV1 = null;
                                        XYZ connectedFaceLinesV2 = null;

                                        // Определяем вектор №1 (со стороны первой плоскости)
                                        FaceInfo.GetVectorsOnConnectedFaces(
                                            faces[0],
                                            faces[1],
                                            ref connectedFaceLinesV1,
                                            ref connectedFaceLinesV2,
                                            doc.Application.ShortCurveTolerance);
                                        // If either vector is missing, the pair is not recorded
                                        // and both faces stay free for later pairing.
                                        if (connectedFaceLinesV1 != null && connectedFaceLinesV2 != null)
                                        {
                                            var cutVectors = CutParsingHelperUtils.GetPlaneForAngle(BeamData, currentCutPos);
                                            // planeN is normal to both face vectors, so the angle
                                            // below is measured in the plane that contains them.
                                            var planeN = VectorUtils.GetCrossProduct(connectedFaceLinesV1, connectedFaceLinesV2).Normalize();
                                            var p = CurveUtils.GetMiddlePointOfCurve(connectionEdge.AsCurve());
                                            var angle = connectedFaceLinesV1.AngleOnPlaneTo(connectedFaceLinesV2, planeN);
                                            // AngleOnPlaneTo gives a turn in one rotational sense;
                                            // when V1 is not on the left relative to the first
                                            // face's normal, the turn is taken from V2 to V1
                                            // instead, e.g. a 270° reading becomes 90°, so the
                                            // value is the opening between the faces.
                                            if (!connectedFaceLinesV1.isOnTheLeftByCrossProduct(planeN, faces[0].N))
                                            { angle = connectedFaceLinesV2.AngleOnPlaneTo(connectedFaceLinesV1, planeN); }
                                            var givenVal = angle;// Проверка на наклон только внутрь
                                            var someVal1 = MyUnit.ConvertFromApiWithRounding(givenVal, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                            // Reflex openings above π are dropped; only accepted
                                            // pairs mark both GUIDs as used.
                                            if (DoubleUtilities.IsLessOrEqual(givenVal, Math.PI))
                                            { facesConnectedEdge.Add(new ConnectedFaces() { FI1 = faces[0], FI2 = faces[1], V1 = connectedFaceLinesV1, V2 = connectedFaceLinesV2, V1ToV2Angle = givenVal }); analyzedGuids.Add(fi.GUID); analyzedGuids.Add(connectedFace.GUID); }
                                        }
                                    }
                                }
                            }
                        }

                        // With no pairs, control falls through to the empty list.
                        if (!facesConnectedEdge.IsNullOrEmptyIList())
                        {
                            var machineOperations = new List<ICut>();
                            foreach (var fc in facesConnectedEdge)
                            {
                                var fp = fc.FI1.PlaneByCenter;
                                //Определяем линию пересечения плоскости грани и граничной плоскости
                                var planeIntersection = IntersectionUtils.PlanePlaneIntersection(fp, boundPlane);
                                if (planeIntersection != null)
                                {
                                    //Определяем точку проекции на на линию пересечения
                                    var pointProjected = ProjectionUtils.GetPointProjectedWith90Deg(planeIntersection, fc.FI1.C);
                                    if (pointProjected != null)
                                    {
                                        // Runs from that intersection line to the first face's
                                        // centre, i.e. the in-face direction away from where the
                                        // face meets the bounding plane.
                                        var projectedV = VectorUtils.GetVector(pointProjected, fc.FI1.C);
                                        var givenVal = BeamData.LoctionLineDirection().GetRealAngle(projectedV);
                                        var someVal1 = MyUnit.ConvertFromApiWithRounding(givenVal, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);
                                        // Keeps a pair only if that direction is within 90° of the
                                        // beam's location line and the opening is a right angle
                                        // within tolerance; a pair opening at 100° passes the π
                                        // test above but is rejected here.
                                        if (DoubleUtilities.IsLessOrEqual(givenVal, Math.PI / 2) && DoubleUtilities.IsDoublesEqual(fc.V1ToV2Angle, Math.PI / 2))
                                        {
                                            var mo = CalculateBirdCut(BeamData, fc.FI1, fc.FI2, currentCutPos);
                                            if (!mo.IsNullOrEmptyIList())
                                            {
                                                // Each accepted pair adds two operations, so n pairs
                                                // give up to 2n entries.
                                                machineOperations.AddRange(mo);
                                            }
                                        }
                                    }
                                }
                            }
                            return machineOperations;
                        }
                    }
                }
            }
            catch
            {
            }
            return new List<ICut>();
        }

        /// <summary>
        /// Builds the two operations for one face pair, or returns null if either cannot be built.
        /// </summary>
        private List<ICut> CalculateBirdCut(IParsedBeam beamM, FaceInfo fi1, FaceInfo fi2, CutPosition currentCutPos)
        {
            //возвращает 2а резца
            try
            {
                var boundPlane = beamM.BP.GetBoundingPlaneByPosition(currentCutPos);
                if (boundPlane != null)
                {
                    // The opposite bounding face, found by the negated normal; it is the fallback
                    // target when a face's extension misses the near one.
                    var boundPlane1 = beamM.BP.FindPlaneByNormal(boundPlane.Normal.Negate());
                    if (boundPlane1 != null)
                    {
                        var connectionEdge = FaceInfo.GetConnectionEdge(fi1, fi2);
                        // The connection edge must run along a beam frame axis, otherwise no depth
                        // direction exists and the pair yields nothing.
                        if (connectionEdge != null && CalculateDepthVectorByConnectiobEdge(connectionEdge.AsCurve(), beamM) != null)
                        {
                            var doc = beamM.Beam.Document;
                            XYZ connectedFaceLinesV1 = null;
                            XYZ connectedFaceLinesV2 = null;

                            // Определяем вектор №1 (со стороны первой плоскости)
                            FaceInfo.GetVectorsOnConnectedFaces(
                                fi1,
                                fi2,
                                ref connectedFaceLinesV1,
                                ref connectedFaceLinesV2,
                                doc.Application.ShortCurveTolerance);
                            if (connectedFaceLinesV1 != null && connectedFaceLinesV2 != null)
                            {
                                //extend lines
                                var l1 = LineUtils.NewLineBound(fi1.C, fi1.C + connectedFaceLinesV1 * 10000);//Найдем точку пересечения по контурной плоскости
                                var l2 = LineUtils.NewLineBound(fi2.C, fi2.C + connectedFaceLinesV2 * 10000);
                                var cutPlane1 = boundPlane;
                                var intrsctCutPlane1 = IntersectionUtils.CurvePlaneIntersection(l1, cutPlane1, false);
                                // Falls back to the opposite bounding plane when the near one is
                                // not hit.
                                if (intrsctCutPlane1 == null)
                                {
                                    cutPlane1 = boundPlane1;
                                    intrsctCutPlane1 = IntersectionUtils.CurvePlaneIntersection(l1, cutPlane1, false);
                                }
                                var cutPlane2 = boundPlane;
                                var intrsctCutPlane2 = IntersectionUtils.CurvePlaneIntersection(l2, cutPlane2, false);
                                if (intrsctCutPlane2 == null)
                                {
                                    cutPlane2 = boundPlane1;
                                    intrsctCutPlane2 = IntersectionUtils.CurvePlaneIntersection(l2, cutPlane2, false);
                                }
                                // Both faces must reach some bounding plane, otherwise the pair
                                // returns null.
                                if (intrsctCutPlane1 != null && intrsctCutPlane2 != null)
                                {
                                    var mo1 = CalculateBirdCut(beamM, fi1, connectedFaceLinesV1, cutPlane1, intrsctCutPlane1, connectionEdge.AsCurve());
                                    if (mo1 != null)
                                    {
                                        // If the second operation fails after the first succeeded,
                                        // the pair still returns null, so operations only come in
                                        // twos.
                                        mo1.Order = 1;
                                        var mo2 = CalculateBirdCut(beamM, fi2, connectedFaceLinesV2, cutPlane2, intrsctCutPlane2, connectionEdge.AsCurve());
                                        if (mo2 != null)
                                        {
                                            mo2.Order = 2;
                                            // Faces that reach opposite bounding planes both get
                                            // Order 1; faces reaching the same plane keep 1 and 2.
                                            if (!cutPlane1.Normal.IsAlmostEqualTo(cutPlane2.Normal))
                                            {
                                                mo2.Order = 1;
                                            }
                                            return new List<ICut> { mo1, mo2 };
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
            return null;
        }

        /// <summary>
        /// Builds one birds-mouth operation for a single face, using the shared edge for depth and
        /// the hit point of the face vector on cutPlane for placement.
        /// </summary>
        private MachineOperation CalculateBirdCut(IParsedBeam beamM, FaceInfo fi, XYZ fiV, Plane cutPlane, XYZ fiVHitP, Curve fiDepthCurve)
        {
            try
            {
                var doc = beamM.Beam.Document;
                //определить направление вглубь
                var depthV = CalculateDepthVectorByConnectiobEdge(fiDepthCurve, beamM);
                if (depthV != null)
                {
                    var mdPoint = CurveUtils.GetMiddlePointOfCurve(fiDepthCurve);
                    // An unbounded line through the edge midpoint along depthV meets cutPlane; the
                    // vector from the midpoint to that hit gives the depth direction with its
                    // sign, which selects the side.
                    var intrsctCutPlane = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineUnbound(mdPoint, depthV), cutPlane, true);
                    if (intrsctCutPlane != null)
                    {
                        var depthDirV = VectorUtils.GetVector(mdPoint, intrsctCutPlane);
                        var position = DefinePositionByVectors(depthDirV, beamM);
                        // A direction along LeftToRight or any unmatched one yields None, and the
                        // face produces no operation.
                        if (position != CutPosition.None)
                        {
                            var mo = new MachineOperation(new CutInfo
                            {
                                Type = CutType.BirdsMouth,
                                CutFaces = new List<FaceInfo> { fi },
                                Position = position
                            });
                            var projectionPointOnPlane = ProjectionUtils.PointProjectionOnPlane(cutPlane, mdPoint);
                            // Perpendicular distance from the edge midpoint to the cut plane, i.e.
                            // the notch depth on this face.
                            mo.DepthV = mdPoint.DistanceTo(projectionPointOnPlane);
                            // The same hit point serves as insertion point and as the reference
                            // for the distance from the beam start plane.
                            mo.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(fiVHitP, beamM.BP.StartPlaneForDistance);
                            mo.InsertionPoint = fiVHitP;
                            // Points from the cut plane back toward the face centre.
                            var negFiV = fiV.Negate();
                            // planeAB lies in the cut plane and is perpendicular to PV.Right; it
                            // serves only as the reference for the side test below.
                            var planeAB = VectorUtils.GetCrossProduct(beamM.PV.Right, cutPlane.Normal).Normalize();
                            var planeN = VectorUtils.GetCrossProduct(beamM.PV.Right, negFiV).Normalize();
                            // Angle from PV.Right to the reversed face vector; when PV.Right is on
                            // the left relative to planeAB the turn is measured the other way, so
                            // the bevel does not depend on which side the face lies.
                            var angle = beamM.PV.Right.AngleOnPlaneTo(negFiV, planeN);
                            if (beamM.PV.Right.isOnTheLeftByCrossProduct(cutPlane.Normal, planeAB))
                            { angle = negFiV.AngleOnPlaneTo(beamM.PV.Right, planeN); }
                            var givenVa = angle;
                            var someV1al = MyUnit.ConvertFromApiWithRounding(givenVa, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc);

                            //Определяем угол под которым действительно под каким углом резы расположены друг относительно друга именно в плоскости резов
                            mo.Bevel = angle;
                            // Fixed at a right angle, because Calculate passes only pairs whose
                            // opening equals π/2.
                            mo.Angle = (Math.PI / 2);
                            return mo;
                        }
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Maps the edge direction, in either orientation, to a depth axis: an edge along Normal
        /// gives BottomToTop, and an edge along LeftToRight or BottomToTop gives Normal; any other
        /// direction gives null.
        /// </summary>
        private XYZ CalculateDepthVectorByConnectiobEdge(Curve line, IParsedBeam beamM)
        {
            try
            {
                var dirv = VectorUtils.GetVectorOfCurve(line);
                if (dirv.IsAlmostEqualTo(beamM.FrameVectors().Normal) || dirv.Negate().IsAlmostEqualTo(beamM.FrameVectors().Normal))
                { return beamM.FrameVectors().BottomToTop; }
                if (dirv.IsAlmostEqualTo(beamM.FrameVectors().LeftToRight) || dirv.Negate().IsAlmostEqualTo(beamM.FrameVectors().LeftToRight))
                { return beamM.FrameVectors().Normal; }
                if (dirv.IsAlmostEqualTo(beamM.FrameVectors().BottomToTop) || dirv.Negate().IsAlmostEqualTo(beamM.FrameVectors().BottomToTop))
                { return beamM.FrameVectors().Normal; }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Tests the vector against the signed frame axes in order and returns the first match;
        /// directions along LeftToRight, and anything unmatched, give None.
        /// </summary>
        private CutPosition DefinePositionByVectors(XYZ v, IParsedBeam beamM)
        {
            try
            {
                if (v.IsAlmostEqualTo(beamM.FrameVectors().Normal))
                { return CutPosition.Right; }
                if (v.Negate().IsAlmostEqualTo(beamM.FrameVectors().Normal))
                { return CutPosition.TopSide; }
                if (v.IsAlmostEqualTo(beamM.FrameVectors().BottomToTop))
                { return CutPosition.Left; }
                if (v.Negate().IsAlmostEqualTo(beamM.FrameVectors().BottomToTop))
                { return CutPosition.Left | CutPosition.Right; }
                if (v.IsAlmostEqualTo(beamM.FrameVectors().LeftToRight))
                { return CutPosition.None; }
                if (v.Negate().IsAlmostEqualTo(beamM.FrameVectors().LeftToRight))
                { return CutPosition.None; }
            }
            catch
            {
            }
            return CutPosition.None;
        }
    }
}
