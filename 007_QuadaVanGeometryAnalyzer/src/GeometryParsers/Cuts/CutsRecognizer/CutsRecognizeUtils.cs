/*
 * Pre-classifies a machined cut on a parsed beam by its faces before a dedicated parser handles
 * it. Most checks test the count and surface type of `cut.CutFaces`, the cut's `CutPosition`,
 * whether `CutInfo.CheckIfCutGoesThrough` holds, and rays cast from face centres against the
 * beam's bounding planes (`beam.BP`) or its faces. Some checks build on others: the
 * rotated-housing and rectangular-opening checks reject what the housing check accepts. Several
 * checks accept the same face sets, so the order in which callers try them decides the result.
 * `IsPossibleBirdMouthOnEdge` also writes `cut.Position` when it succeeds.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using QuadaVan.Utilities;


namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsRecognizer
{
    public static class CutsRecognizeUtils
    {
        /// <summary>
        /// Asks `HipValleyOneSideBirdMouthCutHundegger.CalculateInitialInfo` to build its initial
        /// data. Returns true only if that call returns a non-null result. Any exception it throws
        /// is swallowed and the method returns false.
        /// </summary>
        public static bool IsPossibleOneSidedBirdMouthHipValleyCut(this IParsedBeam beam, CutInfo cut)
        {
            try
            {
                var info = HipValleyOneSideBirdMouthCutHundegger.CalculateInitialInfo(beam, cut);
                if (info == null)
                    return false;
                return true;
            }
            catch { }

            return false;
        }
        /// <summary>
        /// Orders the two vectors with `GetAndDefineLeftRightVectors` and swaps `fiL` and `fiR`
        /// whenever the vectors were swapped, so each face stays paired with its own vector. If
        /// either vector is null, nothing changes and the result is false. The return value tells
        /// the caller whether a swap happened.
        /// </summary>
        public static bool GetAndDefineLeftRightSides(XYZ vectorBy, XYZ angleOnNormal, ref FaceInfo fiL, ref FaceInfo fiR, ref XYZ vL, ref XYZ vR)
        {
            bool isSwapped = false;
            if (vL != null && vR != null)
            {
                isSwapped = GetAndDefineLeftRightVectors(vectorBy, angleOnNormal, ref vL, ref vR);
                if (isSwapped)
                {
                    var acp = fiL;
                    fiL = fiR;
                    fiR = acp;
                }
            }

            return isSwapped;
        }
        /// <summary>
        /// Puts the vector that counts as "left" relative to `vectorBy` and `angleOnNormal` into
        /// `vL`. It returns true if the two references were exchanged. When exactly one vector is
        /// on the left, that one ends in `vL`. When both are on the same side, the decision
        /// compares their in-plane angles to `vectorBy`. If either vector is null, it returns false
        /// and leaves both unchanged.
        /// </summary>
        public static bool GetAndDefineLeftRightVectors(XYZ vectorBy, XYZ angleOnNormal, ref XYZ vL, ref XYZ vR)
        {
            bool isSwapped = false;
            if (vL != null && vR != null)
            {
                // When both vectors are off the left side, `vL` keeps the smaller angle. For
                // example, angleL 1.2 and angleR 0.5 trigger a swap, so `vL` ends up holding the
                // 0.5 vector.
                if (!vL.isOnTheLeftByPlane(vectorBy, angleOnNormal) && !vR.isOnTheLeftByPlane(vectorBy, angleOnNormal))
                {
                    double angleL = vL.AngleOnPlaneTo(vectorBy, angleOnNormal);
                    double angleR = vR.AngleOnPlaneTo(vectorBy, angleOnNormal);

                    if (angleR < angleL)
                        isSwapped = true;
                }
                else if (vL.isOnTheLeftByPlane(vectorBy, angleOnNormal) && vR.isOnTheLeftByPlane(vectorBy, angleOnNormal))
                {
                    double angleL = vL.AngleOnPlaneTo(vectorBy, angleOnNormal);
                    double angleR = vR.AngleOnPlaneTo(vectorBy, angleOnNormal);

                    // When both vectors are on the left, the rule reverses and `vL` keeps the
                    // larger angle to `vectorBy`.
                    if (angleR > angleL)
                        isSwapped = true;
                }
                else if (!vL.isOnTheLeftByPlane(vectorBy, angleOnNormal))
                {
                    // This branch is reached only when the sides are mixed. Since `vL` is not on
                    // the left, `vR` must be, so the two are exchanged.
                    isSwapped = true;
                }

                if (isSwapped)
                {
                    var acp = vL;
                    vL = vR;
                    vR = acp;
                }
            }

            return isSwapped;
        }
        /// <summary>
        /// Tests for a V-shaped end cut. The cut must have exactly two planar faces joined by a
        /// straight edge, and at least one face must be oblique to every bounding plane. The edge,
        /// projected onto the Left plane, must match both the Top and Bottom normals. Each face
        /// normal must reach the same side plane. Lines along the edge must miss the beam faces.
        /// Along the beam's location-line direction, each face must be free of beam faces in one
        /// sense and cross the Left plane in some sense.
        /// </summary>
        public static bool IsPossibleVEndCut(this IParsedBeam beam, CutInfo cut)
        {
            if (cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count == 2)
            {
                var edg = FaceInfo.GetConnectionEdge(cut.CutFaces[0], cut.CutFaces[1]);
                if (edg != null && edg.AsCurve() is Line)
                {
                    // Rejects the cut when every face normal matches some bounding-plane normal. A
                    // face pair lying flat on the beam's own sides is not a V end.
                    if (!cut.CutFaces.All(x => beam.BP.AllPlanes.Any(p => p.Normal.IsVectorsEqualAnySide(x.N))))
                    {
                        // The projected edge direction must match both Top and Bottom normals, so
                        // the V ridge runs from top to bottom of the beam.
                        var l = edg.AsCurve().CurveProjectionOnPlane(beam.BP.Left);
                        if (l != null && beam.BP.Bottom.Normal.IsVectorsEqualAnySide(l.GetVectorOfCurve()) && beam.BP.Top.Normal.IsVectorsEqualAnySide(l.GetVectorOfCurve()))
                        {
                            // From each face centre, a ray along that face's own normal must hit
                            // the Left plane. Alternatively, every such ray must hit the Right
                            // plane. Mixed outcomes fail.
                            if (cut.CutFaces.All(cf => IntersectingPlaneFromFaceCenter(cf, cf.N, beam.BP.Left)) || cut.CutFaces.All(cf => IntersectingPlaneFromFaceCenter(cf, cf.N, beam.BP.Right)))
                            {
                                XYZ vEnd = edg.AsCurve().GetVectorOfCurve();
                                // All four unbounded lines (both faces, both senses of the edge
                                // direction) must miss the beam's faces.
                                if (!CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cut.CutFaces[0], vEnd, beam.Faces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cut.CutFaces[0], vEnd.Negate(), beam.Faces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cut.CutFaces[1], vEnd, beam.Faces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cut.CutFaces[1], vEnd.Negate(), beam.Faces, Transform.Identity))
                                {
                                    // This probe direction is what separates this overload from
                                    // the one below, which uses the Right plane normal instead.
                                    XYZ dir = beam.LoctionLineDirection();
                                    if (NoIntersectionToOneOrOtherSideFromFaceCenter(cut.CutFaces[0], dir, beam.Faces) &&
                                        NoIntersectionToOneOrOtherSideFromFaceCenter(cut.CutFaces[1], dir, beam.Faces) &&
                                        IntersectingPlaneToOneOrOtherSideFromFaceCenter(cut.CutFaces[0], dir, beam.BP.Left) &&
                                        IntersectingPlaneToOneOrOtherSideFromFaceCenter(cut.CutFaces[1], dir, beam.BP.Left))
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Runs the same V-end test as the extension overload, but on explicit bounding planes and
        /// face lists instead of an `IParsedBeam`. The beam-direction probe is replaced by
        /// `bp.Right.Normal`.
        /// </summary>
        public static bool IsPossibleVEndCut(BoundingPlanes bp, List<FaceInfo> allFaces, List<FaceInfo> cutFaces)
        {
            if (cutFaces.All(f => f.F is PlanarFace) && cutFaces.Count == 2)
            {
                var edg = FaceInfo.GetConnectionEdge(cutFaces[0], cutFaces[1]);
                if (edg != null && edg.AsCurve() is Line)
                {
                    if (!cutFaces.All(x => bp.AllPlanes.Any(p => p.Normal.IsVectorsEqualAnySide(x.N))))
                    {
                        var l = edg.AsCurve().CurveProjectionOnPlane(bp.Left);
                        if (l != null && bp.Bottom.Normal.IsVectorsEqualAnySide(l.GetVectorOfCurve()) && bp.Top.Normal.IsVectorsEqualAnySide(l.GetVectorOfCurve()))
                        {
                            if (cutFaces.All(cf => IntersectingPlaneFromFaceCenter(cf, cf.N, bp.Left)) || cutFaces.All(cf => IntersectingPlaneFromFaceCenter(cf, cf.N, bp.Right)))
                            {
                                XYZ vEnd = edg.AsCurve().GetVectorOfCurve();
                                if (!CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cutFaces[0], vEnd, allFaces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cutFaces[0], vEnd.Negate(), allFaces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cutFaces[1], vEnd, allFaces, Transform.Identity) &&
                                    !CutParsingHelperUtils.IsUnboundLineFromFaceCenterIntersecting(cutFaces[1], vEnd.Negate(), allFaces, Transform.Identity))
                                {
                                    XYZ dir = bp.Right.Normal;
                                    if (NoIntersectionToOneOrOtherSideFromFaceCenter(cutFaces[0], dir, allFaces) &&
                                        NoIntersectionToOneOrOtherSideFromFaceCenter(cutFaces[1], dir, allFaces) &&
                                        IntersectingPlaneToOneOrOtherSideFromFaceCenter(cutFaces[0], dir, bp.Left) &&
                                        IntersectingPlaneToOneOrOtherSideFromFaceCenter(cutFaces[1], dir, bp.Left))
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Fails only when the lengthened line from the face centre hits one of `faces` in both
        /// `dir` and `-dir`. A free path in either sense is enough to pass.
        /// </summary>
        public static bool NoIntersectionToOneOrOtherSideFromFaceCenter(FaceInfo fi, XYZ dir, List<FaceInfo> faces)
        {
            return !CutParsingHelperUtils.IsLenghtenedLineFromFaceCenterIntersecting(fi, dir, faces) ||
                !CutParsingHelperUtils.IsLenghtenedLineFromFaceCenterIntersecting(fi, dir.Negate(), faces);
        }
        /// <summary>
        /// Builds two bound segments from the face centre, each 1,000,000 times `dir` long, one in
        /// each sense. Returns true if either crosses plane `p`. A plane farther away than that
        /// reach counts as not intersected.
        /// </summary>
        public static bool IntersectingPlaneToOneOrOtherSideFromFaceCenter(FaceInfo fi, XYZ dir, Plane p)
        {
            Line lineOnePositive = LineUtils.NewLine(fi.C, fi.C + dir * 1000000, true);
            Line lineOneNegative = LineUtils.NewLine(fi.C, fi.C + dir.Negate() * 1000000, true);
            return lineOnePositive.CurvePlaneIntersection(p, false) != null || lineOneNegative.CurvePlaneIntersection(p, false) != null;
        }
        /// <summary>
        /// Uses a single 1,000,000×`dir` segment in the positive sense only, so a plane lying
        /// behind the face centre is not found.
        /// </summary>
        public static bool IntersectingPlaneFromFaceCenter(FaceInfo fi, XYZ dir, Plane p)
        {
            Line lineOnePositive = LineUtils.NewLine(fi.C, fi.C + dir * 1000000, true);
            return lineOnePositive.CurvePlaneIntersection(p, false) != null;
        }
        /// <summary>
        /// Needs exactly four planar faces and a through cut. A four-face set also satisfies
        /// `IsPossibleSeveralBirdCuts`.
        /// </summary>
        public static bool IsPossibleTwoBirdCuts(this IParsedBeam beam, CutInfo cut)
        {
            return cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count == 4 && CutInfo.CheckIfCutGoesThrough(cut);
        }
        /// <summary>
        /// Accepts any even number of planar faces on a through cut. An empty face list passes both
        /// face tests and leaves the decision to `CheckIfCutGoesThrough`.
        /// </summary>
        public static bool IsPossibleSeveralBirdCuts(this IParsedBeam beam, CutInfo cut)
        {
            return cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count % 2 == 0 && CutInfo.CheckIfCutGoesThrough(cut);
        }
        /// <summary>
        /// Housing: three or four planar faces, on one of FenceOpSide, FenceSide, TableSide or
        /// TopSide. The cut must not go through, and the connected faces must be perpendicular.
        /// </summary>
        public static bool IsPosibleHousingCutTypeByFaces(this IParsedBeam beam, CutInfo cut)
        {
            if (cut.CutFaces.All(x => x.F is PlanarFace))
            {
                if (cut.CutFaces.Count == 3 || cut.CutFaces.Count == 4)
                {
                    if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                        cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                    {

                        if (!CutInfo.CheckIfCutGoesThrough(cut))
                        {
                            return FaceInfo.CheckIfConnectedFacesArePerpendicular(cut.CutFaces);
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Rotated housing on an end: three perpendicular-connected planar faces on one of the four
        /// listed sides that the housing check rejects. With every other housing condition already
        /// met here, that rejection means the cut goes through. The faces must also touch the Left
        /// or Right position but neither plane flanking the host plane. Finally, the faces must
        /// split into two parallel groups, and the pair must be perpendicular to the host plane.
        /// </summary>
        public static bool IsPosibleRotatedHousingOnEndCutTypeByFaces(this IParsedBeam beam, CutInfo cut)
        {
            var res = false;
            if (cut.CutFaces.All(x => x.F is PlanarFace) && cut.CutFaces.Count == 3 && FaceInfo.CheckIfConnectedFacesArePerpendicular(cut.CutFaces))
            {
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                    cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                {
                    // Housing is tested first and wins, so a face set matching both is never
                    // treated as rotated housing.
                    if (!IsPosibleHousingCutTypeByFaces(beam, cut))
                    {
                        var pos = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                        if (pos.Any(x => x == CutPosition.Left || x == CutPosition.Right))
                        {
                            var hostspos = cut.Position;
                            // This overload may replace `hostspos` with another host position
                            // derived from the face positions. Everything after uses that updated
                            // position rather than `cut.Position`.
                            if (CutInfo.CheckIfCutGoesThrough(cut, pos, ref hostspos))
                            {
                                var hostPositionPlane = beam.BP.GetBoundingPlaneByPosition(hostspos);
                                Plane leftSidePlane = null;
                                Plane rightSidePlane = null;
                                beam.BP.FindLeftRightSidePlanesForCutPossition(hostPositionPlane, ref leftSidePlane, ref rightSidePlane);

                                CutPosition leftSidePosition = beam.BP.FindPositionByNormal(leftSidePlane.Normal);
                                CutPosition rightSidePosition = beam.BP.FindPositionByNormal(rightSidePlane.Normal);

                                // The face positions must include neither plane adjacent to the
                                // host plane.
                                if (!pos.Any(x => x == leftSidePosition) && !pos.Any(x => x == rightSidePosition))
                                {
                                    // Groups faces by parallel normals, adding each face to the
                                    // first group holding a matching normal. With three faces and
                                    // two groups, the sizes are 2 and 1, so `Find(x => x.Count ==
                                    // 2)` always has a match when `Count == 2` is checked.
                                    var parallTypes = new List<List<FaceInfo>>();
                                    foreach (var cutFace in cut.CutFaces)
                                    {
                                        if (parallTypes.Any(x => x.Any(f => f.N.IsVectorsEqualAnySideByPointCompare(cutFace.N))))
                                        {
                                            parallTypes[parallTypes.FindIndex(x => x.Any(f => f.N.IsVectorsEqualAnySideByPointCompare(cutFace.N)))].Add(cutFace);
                                        }
                                        else
                                        {
                                            parallTypes.Add(new List<FaceInfo>() { cutFace });
                                        }
                                    }
                                    res = parallTypes.Count == 2 && CutParsingHelperUtils.CheckIfFacesArePerpendicularToPositionPlane(parallTypes.Find(x => x.Count == 2), hostPositionPlane);
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Round opening: exactly two cylindrical faces, or exactly three faces of which exactly
        /// two are cylindrical, whatever the third is. For example, two faces with one planar fall
        /// into the first branch, fail the count-of-three test, and return false.
        /// </summary>
        public static bool IsPosibleRoundOpening(this IParsedBeam beam, CutInfo cut)
        {
            if (cut.CutFaces.Count != 2 || !cut.CutFaces.All(x => x.F is CylindricalFace))
            {
                if (cut.CutFaces.Count == 3)
                {
                    return cut.CutFaces.Count(x => x.F is CylindricalFace) == 2;
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rectangular opening is accepted in two ways. The first is a closed edge loop on the main
        /// face formed by four or five planar faces. The second is a fallback for three-face sets,
        /// which needs no closed loop.
        /// </summary>
        public static bool IsPosibleRectangularOpening(this IParsedBeam beam, CutInfo cut)
        {
            List<Edge> loopEdges = null;
            var isClosedLoop = FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces, ref loopEdges);
            var res = isClosedLoop &&
                ((cut.CutFaces.Count == 4 && cut.CutFaces.All(x => x.F is PlanarFace)) ||
                    (cut.CutFaces.Count == 5 && cut.CutFaces.All(x => x.F is PlanarFace)));

            if (!res)
            {
                // The fallback accepts three faces that are not a housing, go through (with a
                // possibly updated host position), touch neither flanking side, are all planar,
                // sit on one of the four listed sides, and meet perpendicularly.
                if (cut.CutFaces.Count == 3 && !IsPosibleHousingCutTypeByFaces(beam, cut))
                {
                    var pos = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                    var hostspos = cut.Position;
                    if (CutInfo.CheckIfCutGoesThrough(cut, pos, ref hostspos))
                    {
                        var hostPositionPlane = beam.BP.GetBoundingPlaneByPosition(hostspos);
                        Plane leftSidePlane = null;
                        Plane rightSidePlane = null;
                        beam.BP.FindLeftRightSidePlanesForCutPossition(hostPositionPlane, ref leftSidePlane, ref rightSidePlane);

                        CutPosition leftSidePosition = beam.BP.FindPositionByNormal(leftSidePlane.Normal);
                        CutPosition rightSidePosition = beam.BP.FindPositionByNormal(rightSidePlane.Normal);
                        if (!pos.Any(x => x == leftSidePosition) && !pos.Any(x => x == rightSidePosition))
                        {
                            res = cut.CutFaces.All(x => x.F is PlanarFace) && (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                                cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide) && FaceInfo.CheckIfConnectedFacesArePerpendicular(cut.CutFaces);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Mortise needs a closed loop on the main face. Any of four cylinder-and-plane mixes is
        /// accepted: 4 faces as 2+2, 5 as 2+3, 9 as 4+5, 8 as 4+4. Outside those mixes, only eight
        /// all-planar faces pass. For example, a closed loop of six planar faces returns false, and
        /// eight planar faces return true.
        /// </summary>
        public static bool IsPosibleMortise(this IParsedBeam beam, CutInfo cut)
        {
            List<Edge> loopEdges = null;
            var isClosedLoop = FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces, ref loopEdges);
            if (isClosedLoop && !(
                (cut.CutFaces.Count == 4 && cut.CutFaces.Count(x => x.F is CylindricalFace) == 2 && cut.CutFaces.Count(x => x.F is PlanarFace) == 2) ||
                (cut.CutFaces.Count == 5 && cut.CutFaces.Count(x => x.F is CylindricalFace) == 2 && cut.CutFaces.Count(x => x.F is PlanarFace) == 3) ||
                (cut.CutFaces.Count == 9 && cut.CutFaces.Count(x => x.F is CylindricalFace) == 4 && cut.CutFaces.Count(x => x.F is PlanarFace) == 5) ||
                (cut.CutFaces.Count == 8 && cut.CutFaces.Count(x => x.F is CylindricalFace) == 4 && cut.CutFaces.Count(x => x.F is PlanarFace) == 4)))
            {
                if (cut.CutFaces.Count == 8)
                {
                    return cut.CutFaces.Count(x => x.F is PlanarFace) == 8;
                }
                return false;
            }
            return isClosedLoop;
        }

        /// <summary>
        /// Rotated seat: three faces forming two normal groups, one holding two faces, with no
        /// normal matching the cut-position plane. All faces must be planar, on one of the four
        /// listed sides, and part of a through cut. Every face normal must be at π/2 to the left
        /// side plane's normal. Any exception yields false.
        /// </summary>
        public static bool IsPosibleRotatedSeatCut(this IParsedBeam beam, CutInfo cut)
        {
            try
            {
                if (cut.CutFaces.Count == 3)
                {
                    var alarr = CutInfo.GroupCutFacesByNormal(cut);
                    if (alarr.Count == 2)
                    {
                        if (alarr.Any(x => x?.Count == 2))
                        {
                            var cutPositionPlane = beam.BP.GetBoundingPlaneByPosition(cut.Position);
                            if (cut.CutFaces.All(x => !x.N.IsVectorsEqualAnySideByPointCompare(cutPositionPlane.Normal)))
                            {
                                Plane leftSidePlane = null;
                                Plane rightSidePlane = null;
                                beam.BP.FindLeftRightSidePlanesForCutPossition(cut.Position, ref leftSidePlane, ref rightSidePlane);
                                return cut.CutFaces.All(x => x.F is PlanarFace) && (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                                            cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide) &&
                                            CutInfo.CheckIfCutGoesThrough(cut) &&
                                            cut.CutFaces.All(cf => DoubleUtilities.IsDoublesEqual(cf.N.GetRealAngle(leftSidePlane.Normal), Math.PI / 2));
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Lap or bird cut: 2, 3 or 5 planar faces on one of the four listed sides, on a through
        /// cut. A follow-up angle test then runs on the side planes next to the updated host
        /// position. It returns false if either plane is missing.
        /// </summary>
        public static bool IsPosibleLapOrBirdCutTypeByFaces(IParsedBeam beamM, CutInfo cut)
        {
            var res = cut.CutFaces.All(x => x.F is PlanarFace) && (
                cut.CutFaces.Count == 2 ||
                cut.CutFaces.Count == 3 ||
                cut.CutFaces.Count == 5) && (
                cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide) &&
                    CutInfo.CheckIfCutGoesThrough(cut);
            if (res)
            {
                //one plane's normal is perpendicular to another plane in cutFaces, if not than not LaP type
                var hostspos = cut.Position;
                var pos = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                // Only the updated `hostspos` is used here. The boolean result is ignored, because
                // through-cutting was already required above.
                CutInfo.CheckIfCutGoesThrough(cut, pos, ref hostspos, true);
                Plane hostPositionPlane = null;
                Plane rightPositionPlane = null;
                // The plane held in `hostPositionPlane` is the left-side plane returned by this
                // call, not the host plane.
                beamM.BP.FindLeftRightSidePlanesForCutPossition(hostspos, ref hostPositionPlane, ref rightPositionPlane);
                if (rightPositionPlane != null && hostPositionPlane != null)
                {
                    foreach (var cutFace in cut.CutFaces)
                    {
                        // Each face plane must cross the right-side plane. A face parallel to it
                        // makes the whole test fail.
                        var lsO = IntersectionUtils.PlanePlaneIntersection(cutFace.P, rightPositionPlane);
                        if (lsO != null)
                        {
                            foreach (var cutFace2 in cut.CutFaces)
                            {
                                if (cutFace.GUID != cutFace2.GUID)
                                {
                                    // The cross product of two face normals gives the direction of
                                    // their shared line, and it becomes the normal of the
                                    // comparison plane. For example, normals (0,0,1) and (1,0,0)
                                    // give (0,1,0). Parallel faces give a zero vector, so the
                                    // right-side plane is kept.
                                    var newN = VectorUtils.GetCrossProduct(cutFace.N, cutFace2.N)?.Normalize();
                                    Plane rightPlane = rightPositionPlane;
                                    if (newN != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(newN, XYZ.Zero))
                                    {
                                        rightPlane = PlaneUtils.NewPlane(newN, rightPlane.Origin);
                                    }
                                    var ls = IntersectionUtils.PlanePlaneIntersection(cutFace2.P, rightPlane);
                                    if (ls != null)
                                    {
                                        // The two traced lines must be parallel (angle 0) or
                                        // square (π/2) on that plane. Any other angle, or a
                                        // missing intersection line, rejects the cut at once.
                                        var angle = lsO.Direction.GetSmallestAngleOnPlane(ls.Direction, rightPlane.Normal);
                                        if (DoubleUtilities.IsDoublesEqual(angle, 0) || DoubleUtilities.IsDoublesEqual(angle, Math.PI / 2))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    res = false;
                }
            }
            return res;
        }

        /// <summary>
        /// Bird mouth on an edge: two planar faces whose straight shared edge matches a side-plane
        /// normal. The faces must map to exactly three positions, including Left or Right. Rays
        /// along the two face normals must meet, and each ray must cross exactly two bounding
        /// planes, sharing exactly one. That shared plane must be a side plane. The faces are then
        /// ordered left/right, their vectors must be at π/2, and each must lie within π/2 of the
        /// shared plane's normal. Exceptions yield false.
        /// </summary>
        public static bool IsPossibleBirdMouthOnEdge(this IParsedBeam beam, CutInfo cut)
        {

            try
            {
                if (cut.CutFaces.All(x => x.F is PlanarFace) && (cut.CutFaces.Count == 2))
                {
                    var edg = FaceInfo.GetConnectionEdge(cut.CutFaces[0], cut.CutFaces[1]);
                    if (edg != null && edg.AsCurve() is Line connectionLine && beam.BP.SidePlanes.Any(x => x.Normal.IsVectorsEqualAnySideByPointCompare(connectionLine.Direction)))
                    {
                        var positions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                        if (positions.Count == 3 && positions.Any(x => x == CutPosition.Left || x == CutPosition.Right))
                        {
                            // Each ray runs 1,000,000 units along its face normal from the face
                            // centre. The rays must intersect for the two faces to open toward a
                            // common corner.
                            var lsF1 = LineUtils.NewLineBound(cut.CutFaces[0].C, cut.CutFaces[0].C + (cut.CutFaces[0].N * 1000000));
                            var lsF2 = LineUtils.NewLineBound(cut.CutFaces[1].C, cut.CutFaces[1].C + (cut.CutFaces[1].N * 1000000));
                            if (lsF1.GetCurvesIntersectionPoint(lsF2) != null)
                            {
                                var intersectigPlanes1 = beam.BP.FindIntersectingPlanes(lsF1, false, true);
                                var intersectigPlanes2 = beam.BP.FindIntersectingPlanes(lsF2, false, true);
                                if (intersectigPlanes1.Count == 2 && intersectigPlanes2.Count == 2)
                                {
                                    // Keeps the entries of the first list whose position (`Item1`)
                                    // also appears in the second list.
                                    var common = intersectigPlanes1.FindAll(x => intersectigPlanes2.Find(y => y.Item1 == x.Item1) != null);
                                    if (common.Count == 1)
                                    {
                                        if (beam.BP.SidePlanes.Any(x => common[0].Item2.Normal.IsTwoPointsEqual(x.Normal)))
                                        {
                                            var PlaneOnePlus90Deg = common[0].Item2;
                                            var planeOne = beam.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(PlaneOnePlus90Deg);
                                            var fJ = cut.CutFaces[0];
                                            var hundK = cut.CutFaces[1];
                                            XYZ vLeft = null;
                                            XYZ vRight = null;
                                            // Orders `fJ`/`hundK` and the vectors `vLeft`/`vRight`
                                            // against these two normals, using the document's
                                            // short-curve tolerance.
                                            FaceInfo.GetAndDefineLeftRightFaceAndVector(planeOne.Normal, PlaneOnePlus90Deg.Normal, ref fJ, ref hundK, ref vLeft, ref vRight, beam.Beam.Document.Application.ShortCurveTolerance);
                                            if (vLeft.AngleOnPlaneTo(vRight, planeOne.Normal).IsDoublesEqual(Math.PI / 2))
                                            {
                                                var ha = vLeft.AngleOnPlaneTo(PlaneOnePlus90Deg.Normal, planeOne.Normal);
                                                var ha2 = PlaneOnePlus90Deg.Normal.AngleOnPlaneTo(vRight, planeOne.Normal);
                                                if (ha < Math.PI / 2 && ha2 < Math.PI / 2)
                                                {
                                                    // On success the cut is moved to the shared plane's
                                                    // position, so this check changes its input.
                                                    cut.Position = common[0].Item1;
                                                    return true;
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
            return false;
        }

        /// <summary>
        /// Profile opening: a closed loop on the main face made of planar faces in any number, on
        /// one of the four listed sides, going through the beam. A closed planar loop that stops
        /// inside the beam returns false.
        /// </summary>
        public static bool IsPosibleProfileOpening(this IParsedBeam beam, CutInfo cut)
        {
            List<Edge> loopEdges = null;
            var isClosedLoop = FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces, ref loopEdges);

            if (isClosedLoop && cut.CutFaces.All(x => x.F is PlanarFace))
            {
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                {
                    return CutInfo.CheckIfCutGoesThrough(cut);
                }
            }
            return false;
        }
    }
}
