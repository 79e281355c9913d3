/*
 * Helpers used while parsing beam cuts in Revit geometry: they turn a CutPosition into the
 * matching bounding planes, faces or side number, measure distances, lengths and depths of cut
 * faces, and cast test lines against faces to see whether they hit anything. The methods share no
 * state and each works only from its arguments, often the BP planes of an IParsedBeam. Most
 * position switches handle only FenceOpSide, FenceSide, TableSide and TopSide. For any other value
 * they return null or -1, or leave their ref arguments as they were. Most methods catch every
 * exception and return a fallback value: null, 0 or false, or true for the hit tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public static class CutParsingHelperUtils
    {
        /// <summary>
        /// Starts from the element's own location point and replaces it with the location of the
        /// first sub-component that is a FamilyInstance in the structural connections category, is
        /// named "Connector" and belongs to the family "CNC Connector". If no such sub-component
        /// exists, the element's point is kept. Any exception gives null.
        /// </summary>
        public static XYZ GetLocationPointByConnector(this FamilyInstance element)
        {
            try
            {
                var insertionPoint = LocationUtils.GetLocationPointPoint(element);
                // The null-conditional call leaves connector null when GetSubComponents returns
                // null, so the element's own point is used. Category is checked for null before
                // its Id is read.
                var connector = (element.GetSubComponents()?.Find(x =>
                    x.Category != null && x is FamilyInstance && x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructConnections && ((FamilyInstance)x as FamilyInstance).Name == "Connector" && ((FamilyInstance)x as FamilyInstance).Symbol.Family.Name == "CNC Connector")) as FamilyInstance;
                if (connector != null)
                {
                    insertionPoint = LocationUtils.GetLocationPointPoint(connector);
                }
                return insertionPoint;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Maps the four side positions to the numbers 1 to 4, for example TableSide gives 3. Left,
        /// Right and any other value give -1.
        /// </summary>
        public static int GetRederenceSide(this CutPosition position)
        {
            if (position == CutPosition.FenceOpSide)
            {
                return 2;
            }
            else if (position == CutPosition.FenceSide)
            {
                return 4;
            }
            else if (position == CutPosition.TableSide)
            {
                return 3;
            }
            else if (position == CutPosition.TopSide)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Measures the distance of p from startPlane with
        /// GetDistanceToPlaneWithRegardOfPlaneNormal. The Curve overload below calls it after
        /// finding a point on the curve.
        /// </summary>
        public static double DistanceFromStart(this XYZ p, Plane startPlane)
        {
            return p.GetDistanceToPlaneWithRegardOfPlaneNormal(startPlane);
        }

        /// <summary>
        /// Intersects the curve with the Top plane first and with the Back plane only if that
        /// fails, then measures the hit point from StartPlaneForDistance. A miss on both planes or
        /// an exception returns 0, which callers cannot tell apart from a real zero distance.
        /// </summary>
        public static double DistanceFromStart(Curve curve, BoundingPlanes bp)
        {
            try
            {
                XYZ fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, bp.Top, true);
                if (fenceIntersection == null)
                {
                    fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, bp.Back, true);
                }
                if (fenceIntersection != null)
                {
                    return DistanceFromStart(fenceIntersection, bp.StartPlaneForDistance);
                }
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Finds the point in the same way, Top first and then Back, but measures its distance to
        /// its own projection on the Left plane and hands the point back through the ref. The ref
        /// is written even when both intersections fail, so it can come back null together with a
        /// result of 0.
        /// </summary>
        public static double DistanceFromStartWithRef(Curve curve, BoundingPlanes bp, ref XYZ fenceIntersection)
        {
            try
            {
                fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, bp.Top, true);
                if (fenceIntersection == null)
                {
                    fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, bp.Back, true);
                }
                if (fenceIntersection != null)
                {
                    // A point-to-projection distance is never negative, so this value does not
                    // show which side of Left the point lies on.
                    return fenceIntersection.DistanceTo(bp.Left.PointProjectionOnPlane(fenceIntersection));
                }
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// For each loop edge, looks up the cut face that owns it and requires the angle between
        /// that face's N and the plane normal to equal π/2 within IsDoublesEqual's tolerance. Edges
        /// without a face are skipped, so an empty list, or one with no matches, gives true. An
        /// exception for one edge counts as a pass. An exception outside the loop gives false.
        /// </summary>
        public static bool CheckIfFacesOfEdgesArePerpendicularToPositionPlane(List<Edge> loopEdges, List<FaceInfo> cutFaces, Plane cutPositionPlane)
        {
            try
            {
                foreach (var edge in loopEdges)
                {
                    var edgeFaceInfo = FaceInfo.FindFaceByEdge(cutFaces, edge);
                    if (edgeFaceInfo != null && edgeFaceInfo.F != null)
                    {
                        try
                        {
                            if (!(cutPositionPlane.Normal.GetRealAngle(edgeFaceInfo.N).IsDoublesEqual(Math.PI / 2)))
                            {
                                return false;
                            }
                        }
                        catch { }
                    }
                }
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Runs the same right-angle test as the edge version, but straight over the faces. Null
        /// entries and entries whose F is null are skipped, so an empty list returns true.
        /// </summary>
        public static bool CheckIfFacesArePerpendicularToPositionPlane(List<FaceInfo> cutFaces, Plane cutPositionPlane)
        {
            try
            {
                foreach (var faceInfo in cutFaces)
                {
                    if (faceInfo != null && faceInfo.F != null)
                    {
                        try
                        {
                            if (!(cutPositionPlane.Normal.GetRealAngle(faceInfo.N).IsDoublesEqual(Math.PI / 2)))
                            {
                                return false;
                            }
                        }
                        catch { }
                    }
                }
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns the first cross-measurement plane and sets the second through the ref. The pairs
        /// match GetCutSidePlanes: FenceOpSide gives TableSide then TopSide, and FenceSide gives
        /// the same two in the opposite order. Any other position returns null and leaves
        /// crossMeas2Plane unchanged.
        /// </summary>
        public static Plane GetPlaneForOpeningCenterDistanceFromSide(IParsedBeam beamData, CutPosition position, ref Plane crossMeas2Plane)
        {
            Plane crossMeas1Plane = null;
            if (position == CutPosition.FenceOpSide)
            {
                crossMeas1Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.TableSide);
                crossMeas2Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.TopSide);
            }
            else if (position == CutPosition.FenceSide)
            {
                crossMeas1Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.TopSide);
                crossMeas2Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.TableSide);
            }
            else if (position == CutPosition.TableSide)
            {
                crossMeas1Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.FenceSide);
                crossMeas2Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
            }
            else if (position == CutPosition.TopSide)
            {
                crossMeas1Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                crossMeas2Plane = beamData.BP.GetBoundingPlaneByPosition(CutPosition.FenceSide);
            }

            return crossMeas1Plane;
        }

        /// <summary>
        /// Measures how far the cut reaches along the beam. All cut-face points are sorted by the
        /// location line direction, the first and last are projected at right angles onto an
        /// unbounded copy of LC_by_Solids, and the distance between the two projections is
        /// returned. For example, points that project 0.2 and 1.5 along the line give 1.3. No
        /// points, or any exception, gives 0.
        /// </summary>
        public static double CalculateCutLenghtByLocationLine(IParsedBeam beamData, ICut cut)
        {
            double res = 0;
            try
            {
                List<XYZ> insertionForCheck = FaceInfo.CollectAllCutFacesPoints(cut.CutData.CutFaces);
                if (!CollectionUtils.IsNullOrEmptyIList(insertionForCheck))
                {
                    XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(beamData.LoctionLineDirection());
                    insertionForCheck.Sort(comparer);
                    Line lineLC = (beamData.LC_by_Solids as Line).MakeLineUnbound();
                    var startPoint = lineLC.GetPointProjectedWith90Deg(insertionForCheck.First());
                    var endPoint = lineLC.GetPointProjectedWith90Deg(insertionForCheck.Last());
                    res = startPoint.DistanceTo(endPoint);
                }
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Sorts all cut-face points by the plane normal with XYZ_ByDirectionComparer and takes the
        /// first point in that order as the deepest. The depth is that point's distance to its
        /// projection on the plane, so a point 0.05 off the plane gives 0.05. With no points the
        /// ref is left unchanged and 0 is returned.
        /// </summary>
        public static double CalculateDepth(List<FaceInfo> cutFaces, Plane cutBoundingPlane, ref XYZ deepestPoint)
        {
            double res = 0;
            try
            {
                List<XYZ> insertionForCheck = FaceInfo.CollectAllCutFacesPoints(cutFaces);
                if (!CollectionUtils.IsNullOrEmptyIList(insertionForCheck))
                {
                    XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(cutBoundingPlane.Normal);
                    insertionForCheck.Sort(comparer);
                    deepestPoint = insertionForCheck.First();
                    res = deepestPoint.DistanceTo(cutBoundingPlane.PointProjectionOnPlane(deepestPoint));
                }
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Maps a lap-cut position to the plane used for distance measurement and sets the matching
        /// bounding position through the ref. For example, FenceOpSide gives the Back plane and
        /// TableSide. Other positions return null and leave the ref unchanged.
        /// </summary>
        public static Plane GetPlaneForLapCutForDistanceCalculation(IParsedBeam BeamData, CutPosition position, ref CutPosition boundingPlanePosition)
        {
            Plane planeForDistanceCalc = null;
            if (position == CutPosition.FenceOpSide)
            {
                boundingPlanePosition = CutPosition.TableSide;
                planeForDistanceCalc = BeamData.BP.Back;
            }
            else if (position == CutPosition.FenceSide)
            {
                boundingPlanePosition = CutPosition.TopSide;
                planeForDistanceCalc = BeamData.BP.Front;
            }
            else if (position == CutPosition.TableSide)
            {
                boundingPlanePosition = CutPosition.FenceSide;
                planeForDistanceCalc = BeamData.BP.Top;
            }
            else if (position == CutPosition.TopSide)
            {
                boundingPlanePosition = CutPosition.FenceOpSide;
                planeForDistanceCalc = BeamData.BP.Bottom;
            }
            return planeForDistanceCalc;
        }

        /// <summary>
        /// Returns the plane on the opposite side and sets the opposite position through the ref.
        /// Unlike the other switches, this one also swaps Left and Right. The returned plane
        /// matches the faces that FindEdgesOnBoundigFacesByPosition uses for the opposite position.
        /// For example, FenceOpSide gives FenceSide and the Top plane, and FenceSide is read from
        /// TopFaces.
        /// </summary>
        public static Plane GetOpositePlane(IParsedBeam BeamData, CutPosition position, ref CutPosition boundingPlaneForDistanceOpositePosition)
        {
            Plane planeForOpositeDistanceCalc = null;
            if (position == CutPosition.FenceOpSide)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.FenceSide;
                planeForOpositeDistanceCalc = BeamData.BP.Top;
            }
            else if (position == CutPosition.FenceSide)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.FenceOpSide;
                planeForOpositeDistanceCalc = BeamData.BP.Bottom;
            }
            else if (position == CutPosition.TableSide)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.TopSide;
                planeForOpositeDistanceCalc = BeamData.BP.Front;
            }
            else if (position == CutPosition.TopSide)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.TableSide;
                planeForOpositeDistanceCalc = BeamData.BP.Back;
            }
            else if (position == CutPosition.Left)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.Right;
                planeForOpositeDistanceCalc = BeamData.BP.Right;
            }
            else if (position == CutPosition.Right)
            {
                boundingPlaneForDistanceOpositePosition = CutPosition.Left;
                planeForOpositeDistanceCalc = BeamData.BP.Left;
            }
            return planeForOpositeDistanceCalc;
        }

        /// <summary>
        /// The two fence positions share the Front plane and TableSide and TopSide share the Bottom
        /// plane. Left, Right and any other value give null.
        /// </summary>
        public static Plane GetPlaneForAngle(IParsedBeam beamM, CutPosition position)
        {
            Plane planeForAngle = null;
            if (position == CutPosition.FenceOpSide || position == CutPosition.FenceSide)
            {
                planeForAngle = beamM.BP.Front;
            }
            else if (position == CutPosition.TableSide || position == CutPosition.TopSide)
            {
                planeForAngle = beamM.BP.Bottom;
            }
            return planeForAngle;
        }

        /// <summary>
        /// Uses the same side pairs as GetPlaneForOpeningCenterDistanceFromSide but returns both
        /// planes through refs. Any other position leaves both refs as they were.
        /// </summary>
        public static void GetCutSidePlanes(CutPosition currentCutPos, BoundingPlanes bp, ref Plane cutSide1Plane, ref Plane cutSide2Plane)
        {
            if (currentCutPos == CutPosition.FenceOpSide)
            {
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.TableSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.TopSide);
            }
            else if (currentCutPos == CutPosition.FenceSide)
            {
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.TopSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.TableSide);
            }
            else if (currentCutPos == CutPosition.TableSide)
            {
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceSide);
            }
            else if (currentCutPos == CutPosition.TopSide)
            {
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
            }
        }

        /// <summary>
        /// For the same side pairs as GetCutSidePlanes, also collects the cut-face edges that lie
        /// on each side's bounding faces. Any other position leaves all four refs untouched. Only
        /// the four handled positions are passed on, so FindEdgesOnBoundigFacesByPosition never
        /// returns null here.
        /// </summary>
        public static void GetCutSideEdges(BoundingFaces bf, BoundingPlanes bp, CutPosition currentCutPos, List<CutPosition> cutSides, List<FaceInfo> cutFaces, ref List<Edge> cutSide1Edges, ref List<Edge> cutSide2Edges, ref Plane cutSide1Plane, ref Plane cutSide2Plane)
        {
            if (currentCutPos == CutPosition.FenceOpSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.TableSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.TopSide, cutFaces);
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.TableSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.TopSide);
            }
            else if (currentCutPos == CutPosition.FenceSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.TopSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.TableSide, cutFaces);
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.TopSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.TableSide);
            }
            else if (currentCutPos == CutPosition.TableSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.FenceOpSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.FenceSide, cutFaces);
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceSide);
            }
            else if (currentCutPos == CutPosition.TopSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.FenceSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(bf, CutPosition.FenceOpSide, cutFaces);
                cutSide1Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceSide);
                cutSide2Plane = bp.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
            }
        }

        public static bool IsUnboundLineFromFaceCenterIntersecting(FaceInfo fi, XYZ dir, List<FaceInfo> faces, Transform centerPointTransform)
        {
            try
            {
                XYZ hitTestLineOrigin = centerPointTransform.OfPoint(fi.C);
                Line hitTestLine = LineUtils.NewLine(hitTestLineOrigin, hitTestLineOrigin + dir * 1000000, true);
                foreach (var fiOther in faces)
                {
                    if (fiOther.GUID != fi.GUID)
                    {
                        var intPoints = IntersectionUtils.FindIntersectionMethod(hitTestLine, fiOther.F);
                        if (!CollectionUtils.IsNullOrEmptyIList(intPoints))
                        {
                            if (intPoints.Any(x => !PointUtils.IsTwoPointsEqualByDoubleComparison(x, hitTestLineOrigin, 0.0001) && !PointUtils.IsPointOnFaceByPointDoubleCompare(fi.F, x))
                                && intPoints.Any(x => !fiOther.EdgesAll.Any(e => CurveUtils.IsOnCurve(e.AsCurve(), x, 0.001))))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Runs the same test as the method above, but from every distinct vertex of fi's edges
        /// plus the transformed C, and stops at the first line that hits. Any exception returns
        /// true.
        /// </summary>
        public static bool IsUnboundLineFromFaceEdgesIntersecting(FaceInfo fi, XYZ dir, List<FaceInfo> faces, Transform centerPointTransform)
        {
            try
            {
                List<XYZ> points = EdgeUtils.GetPoints(fi.EdgesAll).GetDistinctPoints();
                points.Add(centerPointTransform.OfPoint(fi.C));
                foreach (var pot in points)
                {
                    Line hitTestLine = LineUtils.NewLine(pot, pot + dir * 1000000, true);
                    foreach (var fiOther in faces)
                    {
                        if (fiOther.GUID != fi.GUID)
                        {
                            var intPoints = IntersectionUtils.FindIntersectionMethod(hitTestLine, fiOther.F);
                            if (!CollectionUtils.IsNullOrEmptyIList(intPoints))
                            {
                                if (intPoints.Any(x => !PointUtils.IsTwoPointsEqualByDoubleComparison(x, pot, 0.0001) && !PointUtils.IsPointOnFaceByPointDoubleCompare(fi.F, x))
                                && intPoints.Any(x => !fiOther.EdgesAll.Any(e => CurveUtils.IsOnCurve(e.AsCurve(), x, 0.001))))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch { }
            return true;
        }

        /// <summary>
        /// This variant uses fi.C without a transform and does not filter out intersections at the
        /// origin or on fi's own face. It only ignores points that lie on fiOther's edges. Any
        /// exception returns true.
        /// </summary>
        public static bool IsLenghtenedLineFromFaceCenterIntersecting(FaceInfo fi, XYZ dir, List<FaceInfo> faces)
        {
            try
            {
                Line hitTestLine = LineUtils.NewLine(fi.C, fi.C + dir * 1000000, true);
                foreach (var fiOther in faces)
                {
                    if (fiOther.GUID != fi.GUID)
                    {
                        var intPoints = IntersectionUtils.FindIntersectionMethod(hitTestLine, fiOther.F);
                        if (!CollectionUtils.IsNullOrEmptyIList(intPoints) && intPoints.Any(x => !fiOther.EdgesAll.Any(e => CurveUtils.IsOnCurve(e.AsCurve(), x, 0.001))))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Maps a position to the list of bounding faces whose edges are matched, for example
        /// FenceOpSide gives BottomFaces. An unknown position returns null, while the method it
        /// calls returns an empty list when nothing matches.
        /// </summary>
        public static List<Edge> FindEdgesOnBoundigFacesByPosition(BoundingFaces bf, CutPosition position, List<FaceInfo> faces)
        {
            if (position == CutPosition.FenceOpSide)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.BottomFaces, faces);
            }
            else if (position == CutPosition.FenceSide)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.TopFaces, faces);
            }
            else if (position == CutPosition.TableSide)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.BackFaces, faces);
            }
            else if (position == CutPosition.TopSide)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.FrontFaces, faces);
            }
            else if (position == CutPosition.Left)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.LeftFaces, faces);
            }
            else if (position == CutPosition.Right)
            {
                return FindEdgesWhichAreConnectedToFaces(bf.RightFaces, faces);
            }
            return null;
        }

        /// <summary>
        /// For each face, keeps the edges that EdgeUtils.IsEqual matches to any edge of any
        /// bounding face. Nothing is de-duplicated, so an edge reached through two faces is added
        /// once for each. An exception stops the loop and returns whatever was collected so far.
        /// </summary>
        public static List<Edge> FindEdgesWhichAreConnectedToFaces(List<FaceInfo> boundingFaces, List<FaceInfo> faces)
        {
            List<Edge> resList = new List<Edge>();
            try
            {
                foreach (FaceInfo fi in faces)
                {
                    List<Edge> eds = fi.EdgesAll.FindAll(e => boundingFaces.Any(bF => bF.EdgesAll.Any(me => EdgeUtils.IsEqual(e, me))));
                    if (!CollectionUtils.IsNullOrEmptyIList(eds))
                    {
                        resList.AddRange(eds);
                    }
                }
            }
            catch { }
            return resList;
        }

        /// <summary>
        /// Returns true as soon as one face is hit at a point that is off all of that face's edges
        /// (tolerance 0.001). An empty face list gives false, and any exception gives true.
        /// </summary>
        public static bool IsLineIntersectingAnyFaceNotOnEdge(Line hitTestLine, List<FaceInfo> faces)
        {
            try
            {
                foreach (var fiOther in faces)
                {
                    var intPoints = IntersectionUtils.FindIntersectionMethod(hitTestLine, fiOther.F);
                    if (!CollectionUtils.IsNullOrEmptyIList(intPoints) && intPoints.Any(x => !fiOther.EdgesAll.Any(e => CurveUtils.IsOnCurve(e.AsCurve(), x, 0.001))))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Gathers the points of the uncut beam lines and passes them to PointUtils.FindPoint with
        /// the two in-plane directions and the layer plane's normal.
        /// </summary>
        public static XYZ FindCorner(IParsedBeam beamModel, XYZ leftToRightDir, XYZ bottomToTopDir, Plane layerPlane)
        {
            var points = beamModel.BP.BeamUncutedLines.GetPointsOfCurves();
            return PointUtils.FindPoint(points, leftToRightDir, bottomToTopDir, layerPlane.Normal);
        }

        public static XYZ CalculateDepthPoint(XYZ insertionPoint, Plane cutPositionPlane, Plane opositeCutPositionPlane, List<FaceInfo> cutFaces, ref bool goesThrough)
        {
            XYZ p = insertionPoint + cutPositionPlane.Normal.Negate() * 1000;
            Line hitTestLine = LineUtils.NewLine(insertionPoint, p, true);
            XYZ tempIntersectPoint = opositeCutPositionPlane.PointProjectionOnPlane(insertionPoint);
            goesThrough = true;
            foreach (FaceInfo faceInfo in cutFaces)
            {
                try
                {
                    List<XYZ> intersections = IntersectionUtils.FindIntersectionMethod(hitTestLine, faceInfo.F);
                    if (!CollectionUtils.IsNullOrEmptyIList(intersections) && intersections.Count == 1)
                    {
                        tempIntersectPoint = intersections[0];
                        goesThrough = false;
                        break;
                    }
                }
                catch { }
            }
            return tempIntersectPoint;
        }

        /// <summary>
        /// Needs at least two entries in possibleWHCurves, because indexes 0 and 1 are read without
        /// a check. For each of the two curves, it finds another Line in curves that is parallel
        /// (tolerance 0.01) and equal to neither curve. If either partner is missing, both refs
        /// stay unchanged.
        /// </summary>
        public static void GetWHCurves(List<Curve> possibleWHCurves, List<Curve> curves, ref Curve lenghtCurveCenter, ref Curve widthCurveCenter)
        {
            Curve curve0 = possibleWHCurves[0];
            Curve curve1 = possibleWHCurves[1];
            Curve parallelCenterLine0 = curves.Find(x => x is Line && !x.IsCurvesEqualAnyDirection(curve0, 0.0001) && !x.IsCurvesEqualAnyDirection(curve1, 0.0001) && x.AreParallel(curve0, 0.01));
            Curve parallelCenterLine1 = curves.Find(x => x is Line && !x.IsCurvesEqualAnyDirection(curve0, 0.0001) && !x.IsCurvesEqualAnyDirection(curve1, 0.0001) && x.AreParallel(curve1, 0.01));
            if (parallelCenterLine0 != null && parallelCenterLine1 != null)
            {
                XYZ mp0 = curve0.GetMiddlePointOfCurve();
                XYZ mp00 = parallelCenterLine0.GetMiddlePointOfCurve();
                var distCurve0 = mp0.DistanceTo(mp00);
                XYZ mp1 = curve1.GetMiddlePointOfCurve();
                XYZ mp11 = parallelCenterLine1.GetMiddlePointOfCurve();
                var distCurve1 = mp1.DistanceTo(mp11);
                // The pair whose midpoints are farther apart becomes the length curve, and a tie
                // favours curve0. For example, distances 2.0 and 0.5 make the curve0 pair the
                // length curve and the curve1 pair the width curve.
                if (distCurve0.IsDoublesEqual(distCurve1))
                {
                    lenghtCurveCenter = LineUtils.NewLineBound(mp0, mp00);
                    widthCurveCenter = LineUtils.NewLineBound(mp1, mp11);
                }
                else if (distCurve0 > distCurve1)
                {
                    lenghtCurveCenter = LineUtils.NewLineBound(mp0, mp00);
                    widthCurveCenter = LineUtils.NewLineBound(mp1, mp11);
                }
                else
                {
                    lenghtCurveCenter = LineUtils.NewLineBound(mp1, mp11);
                    widthCurveCenter = LineUtils.NewLineBound(mp0, mp00);
                }
            }
        }

        /// <summary>
        /// Intersects every edge of the face with the plane and builds a bound line between the two
        /// points that are farthest apart. It returns null when there are no intersections, when
        /// those two points coincide within 0.0001, or when an exception occurs.
        /// </summary>
        public static Line FindFacePlaneIntersectionCurveByEdges(FaceInfo cutFace, Plane profileReadPlane)
        {
            try
            {
                List<XYZ> pots = IntersectionUtils.CurvePlaneIntersection(cutFace.EdgesAll.GetEdgesAsCurves(), profileReadPlane, false);
                if (!CollectionUtils.IsNullOrEmptyIList(pots))
                {
                    List<XYZ> mostDistPoints = pots.GetMostDistantTwoPoints();
                    if (!CollectionUtils.IsNullOrEmptyIList(mostDistPoints) && !(mostDistPoints[0].IsTwoPointsEqualByDoubleComparison(mostDistPoints[1], 0.0001)))
                    {
                        return LineUtils.NewLineBound(mostDistPoints[0], mostDistPoints[1]);
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
