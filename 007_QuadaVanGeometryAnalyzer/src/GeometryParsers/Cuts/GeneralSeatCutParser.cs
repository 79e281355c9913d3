/*
 * Builds a seat-cut layout for a beam from the faces of one cut. Each cut face is sliced by a
 * plane through the middle of the beam's CenterL to get a profile curve, and a strategy passed to
 * the constructor picks the center face. The center face is then measured between the left and
 * right side planes. Calculate first tries the cut's own position. If nothing results, it retries
 * once with the position CutInfo.CheckIfCutGoesThrough proposes. CalculateSeatCutForFaces may
 * switch cut.Position to its opposite and recurse with reversed set, so that switch happens at
 * most once per call chain. The two static methods are ready-made center-face strategies.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Its only state is the injected center-face strategy, and every Calculate call returns a list
    /// holding zero or one SeatCut.
    /// </summary>
    public class GeneralSeatCutParser : ICutParser
    {
        /// <summary>
        /// Takes the profile pairs and the cut-position plane and returns the center pair; a null
        /// result makes CalculateSeatCutForFaces return null.
        /// </summary>
        private Func<List<Tuple<Curve, FaceInfo>>, Plane, Tuple<Curve, FaceInfo>> _centerFaceExtractor;
        public GeneralSeatCutParser(Func<List<Tuple<Curve, FaceInfo>>, Plane, Tuple<Curve, FaceInfo>> centerFaceExtractor)
        {
            _centerFaceExtractor = centerFaceExtractor;
        }

        /// <summary>
        /// An exception raised anywhere in the geometry work gives the same empty list as a cut
        /// that yields no seat cut.
        /// </summary>
        public List<ICut> Calculate(QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces.IParsedBeam beam, QuadaVan.GeometryAnalyzer.Models.CutInfo cut)
        {
            try
            {
                var newCut = this.CalculateSeatCutForFaces(beam, cut);
                if (newCut == null)
                {
                    // cutPos keeps the original position so it can be put back, while cutPos2
                    // receives by ref the position the go-through check proposes.
                    var cutPos = cut.Position;
                    var cutPos2 = cut.Position;
                    // The retry runs only when the check succeeds with a different position,
                    // because the same position would repeat the attempt that just failed.
                    if (CutInfo.CheckIfCutGoesThrough(cut, ref cutPos2)
                        && cutPos2 != cutPos)
                    {
                        // CalculateSeatCutForFaces reads the position from cut, so it is swapped
                        // in for the call and restored afterwards, leaving the caller's CutInfo at
                        // its original position.
                        cut.Position = cutPos2;
                        newCut = this.CalculateSeatCutForFaces(beam, cut);
                        cut.Position = cutPos;
                    }
                }
                if (newCut != null)
                    return new List<ICut>() { newCut };
            }
            catch
            {

            }
            return new List<ICut>();
        }



        /// <summary>
        /// Returns null when any step fails: the cut does not go through, a face is missed by the
        /// middle plane, no center face is found, the side faces are not opposite, no connection
        /// edge exists, or a boundary line misses a side plane.
        /// </summary>
        private SeatCut CalculateSeatCutForFaces(IParsedBeam beamM, CutInfo cut, bool reversed = false)
        {
            var document = beamM.Beam.Document;
            // The positions the cut faces touch feed both the go-through check and the
            // four-position special case below.
            var allCutPositions = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);
            var cutPos = cut.Position;
            // cutPos may be changed by ref, and the changed value drives the planes and is stored
            // on the result.
            if (CutInfo.CheckIfCutGoesThrough(cut, allCutPositions, ref cutPos, true))
            {
                Plane cutPositionPlane = beamM.BP.GetBoundingPlaneByPosition(cutPos);
                Plane cutPositionPlane2 = null;
                Plane cutPositionPlane3 = null;
                // The left and right side planes for the position are filled by ref into planes 2
                // and 3.
                beamM.BP.FindLeftRightSidePlanesForCutPossition(cutPos, ref cutPositionPlane2, ref cutPositionPlane3);
                var leftSideSeatPossition = beamM.BP.FindPositionByNormal(cutPositionPlane2.Normal);
                var rightSideSeatPossition = beamM.BP.FindPositionByNormal(cutPositionPlane3.Normal);
                // The plane passes through the middle of CenterL with the right side plane's
                // normal, and slicing a cut face with it gives that face's profile curve.
                var temporaryPlane = PlaneUtils.NewPlane(cutPositionPlane3.Normal, beamM.BP.CenterL.GetMiddlePointOfCurve());

                var profileFaces = new List<Tuple<Curve, FaceInfo>>();
                foreach (var curFace in cut.CutFaces)
                {
                    var cc = CutParsingHelperUtils.FindFacePlaneIntersectionCurveByEdges(curFace, temporaryPlane);
                    if (cc != null)
                    {
                        profileFaces.Add(new Tuple<Curve, FaceInfo>(cc, curFace));
                    }
                }
                // Every cut face must give a profile curve, otherwise the profile is incomplete.
                if (!(profileFaces.Count == cut.CutFaces.Count))
                {
                    return null;
                }
                var centerFace = _centerFaceExtractor(profileFaces, cutPositionPlane);
                if (centerFace != null)
                {

                    // A two-face cut touching exactly these four positions can be read from either
                    // side. The position may be switched to its opposite and the calculation rerun
                    // once.
                    if (!reversed && profileFaces.Count == 2 && allCutPositions.Count == 4 &&
                        allCutPositions.Contains(CutPosition.FenceOpSide) &&
                            allCutPositions.Contains(CutPosition.FenceSide) &&
                            allCutPositions.Contains(CutPosition.TableSide) &&
                            allCutPositions.Contains(CutPosition.TopSide))
                    {
                        // Switches when a point far along the center face's N from its C is not in
                        // front of cutPositionPlane.
                        if (!PlaneUtils.IsPointInFrontOfPlaneByNormal(centerFace.Item2.C + centerFace.Item2.N * 10000, cutPositionPlane, false))
                        {
                            cut.Position = CutInfo.GetOpositePosition(cut.Position);
                            return this.CalculateSeatCutForFaces(beamM, cut, true);
                        }
                        else
                        {
                            {
                                // For each profile curve, take the endpoint that is neither the
                                // curve's hit on the cut plane (within 0.0001) nor closer to it
                                // than the short-curve tolerance. The vector from that endpoint to
                                // the hit gives the curve's heading toward the plane.
                                var intersection1sp = IntersectionUtils.CurvePlaneIntersection(profileFaces[0].Item1, cutPositionPlane, true);
                                if (intersection1sp != null)
                                {
                                    var c1 = profileFaces[0].Item1.GetEndPoints().Find(x => !x.IsTwoPointsEqualByDoubleComparison(intersection1sp, 0.0001)
                                    && x.DistanceTo(intersection1sp) > document.Application.ShortCurveTolerance);
                                    if (c1 != null)
                                    {
                                        var intersection2sp = IntersectionUtils.CurvePlaneIntersection(profileFaces[1].Item1, cutPositionPlane, true);
                                        if (intersection2sp != null)
                                        {
                                            var c2 = profileFaces[1].Item1.GetEndPoints().Find(x => !x.IsTwoPointsEqualByDoubleComparison(intersection2sp, 0.0001)
                                            && x.DistanceTo(intersection2sp) > document.Application.ShortCurveTolerance);
                                            if (c2 != null)
                                            {
                                                var cp1s = VectorUtils.GetVector(c1, intersection1sp);
                                                var cp2s = VectorUtils.GetVector(c2, intersection2sp);
                                                // Both vectors are measured from the cut-plane
                                                // normal about the right side normal. The face with
                                                // the smaller angle should be the center, and a
                                                // mismatch switches the position; equal angles never
                                                // switch.
                                                var a1s = AngleUtils.GetAngleOnPlane(cutPositionPlane.Normal, cp1s, cutPositionPlane3.Normal);
                                                var a2s = AngleUtils.GetAngleOnPlane(cutPositionPlane.Normal, cp2s, cutPositionPlane3.Normal);
                                                if ((a1s < a2s && centerFace.Item2.GUID == profileFaces[1].Item2.GUID) ||
                                                    (a2s < a1s && centerFace.Item2.GUID == profileFaces[0].Item2.GUID))
                                                {
                                                    cut.Position = CutInfo.GetOpositePosition(cut.Position);
                                                    return this.CalculateSeatCutForFaces(beamM, cut, true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // With the center removed, the remaining pairs are the side candidates.
                    profileFaces.RemoveAll(x => x.Item2.GUID == centerFace.Item2.GUID);
                    // The center line is oriented along Right.Normal so that its endpoint 0 and
                    // endpoint 1 can be matched to the faces joined at each end.
                    centerFace = new Tuple<Curve, FaceInfo>((centerFace.Item1 as Line).MakeLineGoDirection(beamM.BP.Right.Normal), centerFace.Item2);
                    var leftFace = profileFaces.FirstOrDefault(x => centerFace.Item1.AreConnectedInEndPoint(x.Item1, CurveUtils.GetEndPoint(centerFace.Item1, 0)));
                    var rightFace = profileFaces.FirstOrDefault(x => centerFace.Item1.AreConnectedInEndPoint(x.Item1, CurveUtils.GetEndPoint(centerFace.Item1, 1)));
                    // When both side faces exist, their N vectors must be near opposites,
                    // otherwise the shape is rejected.
                    if (leftFace != null && rightFace != null && !leftFace.Item2.N.IsAlmostEqualTo(rightFace.Item2.N.Negate()))
                    {
                        return null;
                    }

                    // The edge shared by the center face and the first remaining face gives the
                    // cut direction.
                    Curve connectionEdge = FaceInfo.GetConnectionEdge(centerFace.Item2, profileFaces.First().Item2)?.AsCurve();
                    if (connectionEdge != null)
                    {
                        var cutDirection = VectorUtils.GetVectorOfCurve(connectionEdge);
                        // Points of the center face's edges, with connected parallel edges joined
                        // first.
                        var faceCurves = centerFace.Item2.EdgesAll.GetEdgesAsCurves().ConnectecConnectedParallelCurves().GetPointsOfCurves();
                        List<XYZ> facePoints = new List<XYZ>();

                        foreach (var j in faceCurves)
                        {
                            // Each point is carried along the cut direction onto the right side
                            // plane.
                            var fp = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineUnbound(j, cutDirection), cutPositionPlane3, true);
                            if (fp != null)
                            {
                                facePoints.Add(fp);
                            }
                        }
                        // After sorting along Right.Normal, the first and last points bound the
                        // center face across its width. Lines through them along the cut direction
                        // are then clipped between the two side planes.
                        facePoints = facePoints.SortPointsInDirection(beamM.BP.Right.Normal);
                        var bndLeftLine = LineUtils.NewLineUnbound(facePoints.FirstOrDefault(), cutDirection);
                        var bndRightLine = LineUtils.NewLineUnbound(facePoints.LastOrDefault(), cutDirection);
                        var ip1 = IntersectionUtils.CurvePlaneIntersection(bndLeftLine, cutPositionPlane3, true);
                        var ip2 = IntersectionUtils.CurvePlaneIntersection(bndLeftLine, cutPositionPlane2, true);

                        var ip3 = IntersectionUtils.CurvePlaneIntersection(bndRightLine, cutPositionPlane3, true);
                        var ip4 = IntersectionUtils.CurvePlaneIntersection(bndRightLine, cutPositionPlane2, true);
                        if (ip1 != null && ip2 != null && ip3 != null && ip4 != null)
                        {
                            bndLeftLine = LineUtils.NewLineBound(ip1, ip2);
                            bndRightLine = LineUtils.NewLineBound(ip3, ip4);
                            SeatCut cncLayout = new SeatCut(cut);
                            cncLayout.Type = CutType.SeatCut;
                            cncLayout.Position = cutPos;
                            cncLayout.LeftSidePlane = cutPositionPlane2;
                            cncLayout.RightSidePlane = cutPositionPlane3;
                            cncLayout.CutPositionPlane = cutPositionPlane;
                            cncLayout.CenterFace = centerFace.Item2;
                            cncLayout.LeftFace = leftFace?.Item2;
                            cncLayout.RightFace = rightFace?.Item2;

                            cncLayout.LeftSideCenterFaceCurve = bndLeftLine;
                            cncLayout.RightSideCenterFaceCurve = bndRightLine;
                            // The top edge joins the plane-2 hits and the bottom edge joins the
                            // plane-3 hits, while the left and right edges run from plane 3 to
                            // plane 2.
                            cncLayout.TopSideCenterFaceCurve = LineUtils.NewLineBound(ip2, ip4);
                            cncLayout.BottomSideCenterFaceCurve = LineUtils.NewLineBound(ip1, ip3);
                            // The insertion point and the depth point are both the middle of the
                            // bottom edge.
                            cncLayout.InsertionPoint = (cncLayout.BottomSideCenterFaceCurve as Curve).GetMiddlePointOfCurve();
                            cncLayout.DepthPoint = (cncLayout.BottomSideCenterFaceCurve as Curve).GetMiddlePointOfCurve();
                            // Width is the span between the side planes, and length is the bottom
                            // edge across the center face.
                            cncLayout.CutWidth = cncLayout.LeftSideCenterFaceCurve.ApproximateLength;
                            cncLayout.CutLenght = (cncLayout.BottomSideCenterFaceCurve as Curve).ApproximateLength;
                            // Depth is the distance from DepthPoint to where a segment from it
                            // along the center face's N meets cutPositionPlane.
                            var depthIntersection = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(cncLayout.DepthPoint, cncLayout.DepthPoint + centerFace.Item2.N * 10000), cutPositionPlane, true);
                            cncLayout.CutDepth = cncLayout.DepthPoint.DistanceTo(depthIntersection);
                            return cncLayout;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Center-face strategy that returns the first profile whose curve direction is
        /// perpendicular to the cut-plane normal, or null.
        /// </summary>
        public static Tuple<Curve, FaceInfo> CenterFaceByPerpendcularFace(List<Tuple<Curve, FaceInfo>> cutFacesProfile, Plane cutPositionPlane)
        {
            return cutFacesProfile.Find(x=> x.Item1.GetVectorOfCurve().IsVectorsPerpendicular(cutPositionPlane.Normal));
        }
        /// <summary>
        /// Center-face strategy that accepts only exactly two normal groups. A lone face is the
        /// center, so normals {a, a, b} give the b face.
        /// </summary>
        public static Tuple<Curve, FaceInfo> CenterFaceByGrouping(List<Tuple<Curve, FaceInfo>> cutFacesProfile, Plane cutPositionPlane)
        {
            var groupedFaces = CutInfo.GroupCutFacesByNormal(cutFacesProfile.Select(x=>x.Item2).ToList());
            if (groupedFaces?.Count == 2)
            {
                if (groupedFaces.Any(x => x.Count == 1))
                {
                    var oneCutFaceInformations = groupedFaces.Find(x => x.Count == 1) ?. FirstOrDefault();
                    var centerFace = oneCutFaceInformations;
                    if (groupedFaces.All(x => x.Count == 1))
                    {
                        // When both groups hold one face, the face whose far point along N from C
                        // lies in front of the plane wins.
                        centerFace = groupedFaces.Find(x =>PlaneUtils.IsPointInFrontOfPlaneByNormal(x[0].C + x[0].N * 10000, cutPositionPlane, false)).FirstOrDefault();
                    }
                    if (centerFace != null)
                    {
                        // The chosen FaceInfo is mapped back to its profile pair by GUID.
                        return cutFacesProfile.Find(x => centerFace.GUID == x.Item2.GUID);
                    }
                }
            }
            return null;
        }
    }
}
