/*
 * Holds one cut found on a beam: its faces, main face, side position, host beam data and cutting
 * element. Its static helpers sort a cut into a CutType by counting planar and cylindrical faces,
 * checking the side position and testing whether the cut goes through the beam.
 * CheckIfCutGoesThrough is shared by the lap, housing and opening classifiers and reads
 * HostSolidData, so that must be set before classifying. IsCleanCutFace and IsCutFaceIsEndCut
 * instead test a single face against the bounding planes and the other faces. Most helpers catch
 * every exception and answer with false or CutType.Undifiend instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.Models
{
    public class CutInfo
    {
        public CutType Type;
        public CutPosition Position;
        public IParsedBeam HostSolidData { get; set; }
        public List<FaceInfo> CutFaces = new List<FaceInfo>();
        public List<FaceInfo> CutFacesOnSamePlanes = new List<FaceInfo>();
        public FaceInfo MainFace;
        /// <summary>
        /// Builds a new list on every read: all of CutFaces as they are, even repeats, and then
        /// each face of CutFacesOnSamePlanes whose GUID is not yet in the list. For example,
        /// CutFaces {A,B} and same-plane faces {B,C} give {A,B,C}. The check scans the whole list
        /// for each added face, so cost grows with the product of both counts.
        /// </summary>
        public List<FaceInfo> AllFaces
        {
            get
            {
                var a = new List<FaceInfo>();
                a.AddRange(CutFaces);
                foreach (var cF in CutFacesOnSamePlanes)
                {
                    if (a.All(fi => fi.GUID != cF.GUID))
                        a.Add(cF);
                }
                return a;
            }
        }
        public Element CuttingElement { get; set; }
        public bool IsDummyCut { get; set; }

        /// <summary>
        /// Throws a NullReferenceException when MainFace has not been assigned.
        /// </summary>
        public Plane MainFacePlane
        {
            get { return MainFace.P; }
        }

        /// <summary>
        /// Passes only a planar face that is parallel to none of the Back, Front, Top and Bottom
        /// planes and whose centered plane meets the Back plane. The face must then fail the
        /// fence-line test below, and CheckIfFacePlaneCutIsClean must also accept it against the
        /// other faces. Every other path, and any exception, returns false.
        /// </summary>
        public static bool IsCleanCutFace(FaceInfo fI, BoundingPlanes bp, List<FaceInfo> facesAll)
        {
            bool res = true;
            try
            {
                if (fI.F is PlanarFace)
                {
                    // Faces parallel to any of these four bounding planes are rejected at once.
                    if (VectorUtils.AreParallel(fI.PlaneByCenter.Normal, bp.Back.Normal)  == false
                        && VectorUtils.AreParallel(fI.PlaneByCenter.Normal, bp.Front.Normal) == false
                        && VectorUtils.AreParallel(fI.PlaneByCenter.Normal, bp.Top.Normal) == false
                        && VectorUtils.AreParallel(fI.PlaneByCenter.Normal, bp.Bottom.Normal) == false)
                    {
                        // A null here means no intersection line with the Back plane was found,
                        // and the face is rejected.
                        if (IntersectionUtils.PlanePlaneIntersection(fI.PlaneByCenter, bp.Back) != null)
                        {
                            var ipTableFenceL = IntersectionUtils.CurvePlaneIntersection(bp.TableFenceL, fI.PlaneByCenter, true);
                            var ipTableFenceOpositeL = IntersectionUtils.CurvePlaneIntersection(bp.TableFenceOpositeL, fI.PlaneByCenter, true);
                            var ipBoardTopFenceL = IntersectionUtils.CurvePlaneIntersection(bp.BoardTopFenceL, fI.PlaneByCenter, true);
                            var ipBoardTopOpositeFenceL = IntersectionUtils.CurvePlaneIntersection(bp.BoardTopOpositeFenceL, fI.PlaneByCenter, true);
                            // The branch runs when at least one of the four fence lines is missed
                            // by the face plane, or is hit only at an end point or off the curve
                            // within 0.0001. If the plane crosses the inside of all four lines,
                            // the face is not a clean cut.
                            if (ipTableFenceL == null || !CurveUtils.IsOnCurveAndNotEndPoint(bp.TableFenceL, ipTableFenceL, 0.0001)
                                || ipTableFenceOpositeL == null || !CurveUtils.IsOnCurveAndNotEndPoint(bp.TableFenceOpositeL, ipTableFenceOpositeL, 0.0001)
                                || ipBoardTopFenceL == null || !CurveUtils.IsOnCurveAndNotEndPoint(bp.BoardTopFenceL, ipBoardTopFenceL, 0.0001)
                                || ipBoardTopOpositeFenceL == null || !CurveUtils.IsOnCurveAndNotEndPoint(bp.BoardTopOpositeFenceL, ipBoardTopOpositeFenceL, 0.0001))
                            {
                                res = CheckIfFacePlaneCutIsClean(fI, facesAll);
                            }
                            else
                            {
                                res = false;
                            }
                        }
                        else
                        {
                            res = false;
                        }
                    }
                    else
                    {
                        res = false;
                    }
                }
                else
                {
                    res = false;
                }
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Scans every other face, by GUID, that is not on the same plane as fI. It intersects each
        /// of that face's edges with fI's centered plane and stops at the first failure. An edge
        /// that does not lie on the plane but is crossed away from both of its end points makes the
        /// cut unclean. When the crossing is at an end point, the two faces must touch at one point
        /// or more. Failing that, some joined face of fI on fI's own plane must touch the other
        /// face. The draw flag is not read.
        /// </summary>
        public static bool CheckIfFacePlaneCutIsClean(FaceInfo fI, List<FaceInfo> facesAll, bool draw = false)
        {
            bool res = true;
            try
            {
                foreach (var fIToIntersect in facesAll)
                {
                    if (fI.GUID != fIToIntersect.GUID)
                    {
                        if (PlaneUtils.IsTheSamePlane(fI.P, fIToIntersect.P) == false)
                        {
                            foreach (var edge in fIToIntersect.EdgesAll)
                            {
                                // A null point means this edge does not reach the plane and puts
                                // no limit on the cut.
                                var ip = IntersectionUtils.CurvePlaneIntersection(edge.AsCurve(), fI.PlaneByCenter,  false);
                                if (ip != null)
                                {
                                    var e0 = CurveUtils.GetEndPoint(edge.AsCurve(), 0);
                                    var e1 = CurveUtils.GetEndPoint(edge.AsCurve(), 1);
                                    if (PlaneUtils.LineLiesOnThePlane(fI.PlaneByCenter, edge.AsCurve()) == false)
                                    {
                                        // Tolerance 0.0001 on each coordinate. A crossing strictly
                                        // inside the edge means the plane slices through the
                                        // neighbour face.
                                        if (PointUtils.IsTwoPointsEqualByDoubleComparison(e0, ip, 0.0001) == false && 
                                            PointUtils.IsTwoPointsEqualByDoubleComparison(e1, ip, 0.0001) == false)
                                        {
                                            res = false;
                                            break;
                                        }
                                        else if (PointUtils.IsTwoPointsEqualByDoubleComparison(e0, ip, 0.0001)
                                            || PointUtils.IsTwoPointsEqualByDoubleComparison(e1, ip, 0.0001))
                                        {
                                            if (FaceInfo.IsConnectedToFaceAtleastByOnePoint(fI, fIToIntersect) == false)
                                            {
                                                // Joined faces that lie on fI's plane count as part
                                                // of the same cut surface, so touching through one
                                                // of them is enough.
                                                var fisS = fI.JoinedFaces.FindAll(x => PlaneUtils.IsTheSamePlane(x.JoinedFace.P, fI.P));
                                                if (CollectionUtils.IsNullOrEmptyIList(fisS) == false && fisS.Any(jfi => FaceInfo.IsConnectedToFaceAtleastByOnePoint(jfi.JoinedFace, fIToIntersect)))
                                                {
                                                    // Moves to the next edge. Otherwise res is false and
                                                    // the break below leaves the edge loop.
                                                    continue;
                                                }
                                                else
                                                    res = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // Carries the failure out of the outer face loop as well.
                            if (res == false)
                                break;
                        }
                    }
                }
            }
            catch
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Counts as an end cut only when the face is clean and a plane built from its normal and
        /// center C meets both the TableSide and FenceSide planes in lines that themselves
        /// intersect. A null result at any of these steps gives false.
        /// </summary>
        public static bool IsCutFaceIsEndCut(FaceInfo fI, BoundingPlanes bp, List<FaceInfo> facesAll)
        {
            if (IsCleanCutFace(fI, bp, facesAll))
            {
                var p = PlaneUtils.NewPlane(fI.N, fI.C);
                {
                    var p1 = bp.TableSide;
                    var l1 = IntersectionUtils.PlanePlaneIntersection(p, p1);
                    if (l1 != null)
                    {
                        var p2 = bp.FenceSide;
                        var l2 = IntersectionUtils.PlanePlaneIntersection(p, p2);
                        if (l2 != null)
                        {
                            var intersect = IntersectionUtils.GetLinesIntersectionPoint(l1, l2);
                            if (intersect != null)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs all cut faces planar, 2, 3 or 5 of them, a position on one of the four long sides,
        /// and a cut that goes through the beam. A through cut with exactly 2 faces, neither
        /// matching the position's normal, is a BirdsMouth. Every other through cut that passes
        /// these checks is a SeatCut. For example, 2 faces where one shares the TopSide plane's
        /// normal give SeatCut. The through check reads cut.HostSolidData, while BeamData is used
        /// only for the normal comparison.
        /// </summary>
        public static CutType DefinePosibleLapOrBirdCutTypeByFaces(IParsedBeam BeamData, CutInfo cut)
        {
            CutType type = CutType.Undifiend;
            try
            {
                if (cut.CutFaces.All(x => x.F is PlanarFace))
                {
                    if (cut.CutFaces.Count == 2 || cut.CutFaces.Count == 3 || cut.CutFaces.Count == 5)
                    {
                        if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                            cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                        {
                            if (CheckIfCutGoesThrough(cut))
                            {
                                if (cut.CutFaces.Count == 2 && !IsAnyCutFaceParallelToCutPosition(BeamData, cut))
                                {
                                    type = CutType.BirdsMouth;
                                }
                                else
                                {
                                    type = CutType.SeatCut;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                type = CutType.Undifiend;
            }
            return type;
        }

        /// <summary>
        /// Compares each cut face normal with the normal of the bounding plane at the cut's
        /// position, and then with the normals of the beam faces at that position. IsAlmostEqualTo
        /// matches same-direction vectors only, so an opposite normal does not count. An exception
        /// or an empty face list gives false.
        /// </summary>
        public static bool IsAnyCutFaceParallelToCutPosition(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                var cpos = cut.Position;
                var cutPositionPlane = BeamData.BP.GetBoundingPlaneByPosition(cpos);
                if (cut.CutFaces.Any(cf => cutPositionPlane.Normal.IsAlmostEqualTo(cf.N)))
                    return true;
                else
                {
                    var cutPosFaces = BeamData.BF.GetFacesByPosition(cpos);
                    if (!CollectionUtils.IsNullOrEmptyIList(cutPosFaces))
                    {
                        return
                            cut.CutFaces.Any(cf => cutPosFaces.Any(cpf => cpf.N.IsAlmostEqualTo(cf.N)));
                    }
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order and the first match returns, so a closed loop of 4 planar
        /// faces is RectangularOpening before the Mortise rule is tried. Closed loops on the main
        /// face are tested by counts: 2 cylindrical, or 3 with 2 cylindrical, gives RoundOpening. 4
        /// or 5 planar gives RectangularOpening. 2 cylindrical with 2 or 3 planar gives Mortise. 8
        /// planar, 4 cylindrical with 4 planar, or 4 cylindrical with 5 planar gives MortiseRadius.
        /// Anything unmatched stays Undifiend.
        /// </summary>
        public static CutType DefinePosibleOpeningCutTypeByFaces(CutInfo cut)
        {
            CutType type = CutType.Undifiend;
            try
            {
                List<Edge> loops = null;
                // Decided once and reused by every branch below.
                bool isClosedOnMain = FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces, ref loops);
                if (isClosedOnMain)
                {
                    if (cut.CutFaces.Count == 2 && cut.CutFaces.All(x => x.F is CylindricalFace) ||
                        cut.CutFaces.Count == 3 && cut.CutFaces.Count(x => x.F is CylindricalFace) == 2)
                    {
                        type = CutType.RoundOpening;
                        return type;
                    }
                }
                if (isClosedOnMain)
                {
                    if (cut.CutFaces.Count == 4 && cut.CutFaces.All(x => x.F is PlanarFace) ||
                        cut.CutFaces.Count == 5 && cut.CutFaces.All(x => x.F is PlanarFace))
                    {
                        type = CutType.RectangularOpening;
                        return type;
                    }
                }
                if(isClosedOnMain)
                {
                    // Since && binds tighter than ||, this reads as (4 faces with 2 cylindrical
                    // and 2 planar) or (5 faces with 2 cylindrical and 3 planar).
                    if (cut.CutFaces.Count == 4 &&
                        (cut.CutFaces.Count(x => x.F is CylindricalFace) == 2 &&
                        cut.CutFaces.Count(x => x.F is PlanarFace) == 2) ||
                        (cut.CutFaces.Count == 5 &&
                        cut.CutFaces.Count(x => x.F is CylindricalFace) == 2 &&
                        cut.CutFaces.Count(x => x.F is PlanarFace) == 3))
                    {
                        type = CutType.Mortise;
                        return type;
                    }
                }
                if (isClosedOnMain)
                {
                    if (cut.CutFaces.Count == 8 && cut.CutFaces.Count(x => x.F is PlanarFace) == 8 ||
                        (cut.CutFaces.Count == 8 &&
                        cut.CutFaces.Count(x => x.F is CylindricalFace) == 4 &&
                        cut.CutFaces.Count(x => x.F is PlanarFace) == 4)||
                        (cut.CutFaces.Count == 9 &&
                        cut.CutFaces.Count(x => x.F is CylindricalFace) == 4 &&
                        cut.CutFaces.Count(x => x.F is PlanarFace) == 5))
                    {
                        type = CutType.MortiseRadius;
                        return type;
                    }
                }
                // An open loop can still be a RectangularOpening: three planar faces that go
                // through the beam and whose connected faces are perpendicular.
                if(!isClosedOnMain && cut.CutFaces.Count == 3)
                {
                    if (cut.CutFaces.Count(x => x.F is PlanarFace) == 3 && CheckIfCutGoesThrough(cut) && FaceInfo.CheckIfConnectedFacesArePerpendicular(cut.CutFaces))
                    {
                        type = CutType.RectangularOpening;
                    }
                }
            }
            catch
            {
                type = CutType.Undifiend;
            }
            return type;
        }

        /// <summary>
        /// A Housing has only planar faces, 3 or 4 of them, on one of the four long sides, does not
        /// go through the beam, and its connected faces are perpendicular. The through check is
        /// negated here, so a missing HostSolidData, which makes it false, lets this test pass.
        /// </summary>
        public static CutType DefinePosibleHousingCutTypeByFaces(CutInfo cut)
        {
            CutType type = CutType.Undifiend;
            try
            {
                if (cut.CutFaces.All(x => x.F is PlanarFace))
                {
                    if (cut.CutFaces.Count == 3 || cut.CutFaces.Count == 4)
                    {
                        if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide ||
                            cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                        {
                            if (!CheckIfCutGoesThrough(cut) && FaceInfo.CheckIfConnectedFacesArePerpendicular(cut.CutFaces))
                            {
                                type = CutType.Housing;
                            }
                        }
                    }
                }
            }
            catch
            {
                type = CutType.Undifiend;
            }
            return type;
        }

        /// <summary>
        /// Collects the sides that the cut faces reach and runs the core check on a copy of
        /// Position, so any adjusted position is thrown away. A null cut or missing HostSolidData
        /// gives false.
        /// </summary>
        public static bool CheckIfCutGoesThrough(CutInfo cut)
        {
            if (cut != null && cut.HostSolidData != null)
            {
                var positions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                var pos = cut.Position;
                return CheckIfCutGoesThrough(cut, positions, ref pos);
            }
            return false;
        }
        /// <summary>
        /// Same as above, but hands the adjusted position back to the caller. It starts from
        /// cut.Position, not from the value passed in.
        /// </summary>
        public static bool CheckIfCutGoesThrough(CutInfo cut, ref CutPosition recalculatedPosition)
        {
            if (cut != null && cut.HostSolidData != null)
            {
                var positions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
                recalculatedPosition = cut.Position;
                return CheckIfCutGoesThrough(cut, positions, ref recalculatedPosition);
            }
            return false;
        }
        /// <summary>
        /// The branch is chosen by cut.Position, not currentCutPos, and Left or Right positions
        /// always give false. A cut on a fence side goes through when the faces reach both Top and
        /// Table sides. Failing that, it goes through when they reach both fence sides, and
        /// currentCutPos is moved to TableSide or TopSide whenever one was reached, whatever the
        /// result. For example, FenceSide with sides {FenceSide, FenceOpSide, TableSide} gives true
        /// and TableSide. Table and Top cuts mirror this with the axes swapped.
        /// </summary>
        public static bool CheckIfCutGoesThrough(CutInfo cut, List<CutPosition> allSides, ref CutPosition currentCutPos, bool checkIfAllSidesContainCurrentPos = false)
        {
            bool res = false;
            try
            {
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide)
                {
                    res =
                        allSides.Any(x => x == CutPosition.TopSide) && allSides.Any(x => x == CutPosition.TableSide);
                    if (!res)
                    {
                        res =
                            allSides.Any(x => x == CutPosition.FenceOpSide) && allSides.Any(x => x == CutPosition.FenceSide);
                        if (allSides.Any(x => x == CutPosition.TableSide))
                            currentCutPos = CutPosition.TableSide;
                        else if (allSides.Any(x => x == CutPosition.TopSide))
                            currentCutPos = CutPosition.TopSide;
                    }
                    else
                    {
                        // Only when the first test passed: if the current position is not among
                        // the reached sides, it is moved to a reached fence side.
                        if (checkIfAllSidesContainCurrentPos)
                        {
                            var cP = currentCutPos;
                            if (!allSides.Any(s => s == cP))
                            {
                                if (allSides.Any(x => x == CutPosition.FenceOpSide))
                                    currentCutPos = CutPosition.FenceOpSide;
                                else if (allSides.Any(x => x == CutPosition.FenceSide))
                                    currentCutPos = CutPosition.FenceSide;
                            }
                        }
                    }
                }
                else if (cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                {
                    res =
                        allSides.Any(x => x == CutPosition.FenceOpSide) && allSides.Any(x => x == CutPosition.FenceSide);
                    if (!res)
                    {
                        res =
                            allSides.Any(x => x == CutPosition.TableSide) && allSides.Any(x => x == CutPosition.TopSide);
                        // Unlike the fence branch, the position is moved only when this second
                        // test succeeds.
                        if (res)
                        {
                            if (allSides.Any(x => x == CutPosition.FenceOpSide))
                                currentCutPos = CutPosition.FenceOpSide;
                            else if (allSides.Any(x => x == CutPosition.FenceSide))
                                currentCutPos = CutPosition.FenceSide;
                        }
                    }
                }
            }
            catch
            {

            }
            return res;
        }

        /// <summary>
        /// Swaps each side with its opposite. Any value without a pair is returned unchanged.
        /// </summary>
        public static CutPosition GetOpositePosition(CutPosition cutPosition)
        {
            switch(cutPosition)
            {
                case CutPosition.Left:
                    return CutPosition.Right;

                case CutPosition.Right:
                    return CutPosition.Left;

                case CutPosition.FenceSide:
                    return CutPosition.FenceOpSide;

                case CutPosition.FenceOpSide:
                    return CutPosition.FenceSide;

                case CutPosition.TopSide:
                    return CutPosition.TableSide;

                case CutPosition.TableSide:
                    return CutPosition.TopSide;
            }
            return cutPosition;
        }

        /// <summary>
        /// A null cut passes a null list, which yields an empty result.
        /// </summary>
        public static List<List<FaceInfo>> GroupCutFacesByNormal(CutInfo cut)
        {
            return GroupCutFacesByNormal(cut?.CutFaces);
        }

        /// <summary>
        /// Groups faces greedily in input order. Each face not yet used starts a group and pulls in
        /// every later unused face whose normal matches in either direction. Matches are compared
        /// only with the group's first face. Faces with a repeated GUID are skipped. For example,
        /// normals A(+X), B(-X), C(+Y) give [[A,B],[C]].
        /// </summary>
        public static List<List<FaceInfo>> GroupCutFacesByNormal(List<FaceInfo> cutFaces)
        {
            var result = new List<List<FaceInfo>>();

            if (cutFaces != null)
            {
                var processedGUIDs = new List<string>();

                foreach (var cutFace in cutFaces)
                {
                    if (!processedGUIDs.Any(x => x == cutFace.GUID))
                    {
                        processedGUIDs.Add(cutFace.GUID);
                        var faceList = new List<FaceInfo> { cutFace };

                        foreach (var otherCutFace in cutFaces)
                        {
                            if (!processedGUIDs.Any(x => x == otherCutFace.GUID))
                            {
                                if (cutFace.N.IsVectorsEqualAnySideByPointCompare(otherCutFace.N) == true)
                                {
                                    processedGUIDs.Add(otherCutFace.GUID);
                                    faceList.Add(otherCutFace);
                                }
                            }
                        }

                        result.Add(faceList);
                    }
                }
            }

            return result;
        }
    }
}
