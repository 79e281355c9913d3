/*
 * Handles a rectangular cut on one of a beam's four long faces where one face is tilted, and
 * reports its signed rotation in a RectHoleCut. First it groups the cut faces by normal direction
 * and requires exactly two groups. One group must hold a single tilted face, and the other group
 * is tested for perpendicularity to the position plane. It reuses
 * GeneralRectHoleCutParser.GetEdgesAsCurvesOnCutPositionPlane and the same corner sorting to pick
 * length and width curves. Next it intersects the tilted face with the position plane and with the
 * opposite (depth) plane and builds two test planes from those intersections. It then derives a
 * length segment whose midpoint gives the insertion and depth points. Any failed check or
 * exception returns an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class GeneralRectRotatedHoleCutParser : ICutParser
    {
        /// <summary>
        /// Each nested guard must pass before the cut is built, and every failure falls through to
        /// the empty list at the end.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // Only these four positions are handled; any other position returns an empty list.
                if (cut.Position == Enums.CutPosition.FenceOpSide || cut.Position == Enums.CutPosition.FenceSide
                    || cut.Position == Enums.CutPosition.TableSide || cut.Position == Enums.CutPosition.TopSide)
                {
                    List<List<FaceInfo>> splitedCutFaces = new List<List<FaceInfo>>();

                    // Each face joins the first group that already holds a face whose normal
                    // matches by IsVectorsEqualAnySideByPointCompare, otherwise it starts a new
                    // group. So the number of groups is the number of distinct normal directions.
                    foreach (FaceInfo cutFace in cut.CutFaces)
                    {
                        if (splitedCutFaces.Any(x => x.Any(f => VectorUtils.IsVectorsEqualAnySideByPointCompare(f.N, cutFace.N))))
                        {
                            splitedCutFaces[splitedCutFaces.FindIndex(x => x.Any(f => VectorUtils.IsVectorsEqualAnySideByPointCompare(f.N, cutFace.N)))].Add(cutFace);
                        }
                        else
                        {
                            splitedCutFaces.Add(new List<FaceInfo>() { cutFace });
                        }
                    }

                    Plane positionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

                    // Exactly two distinct directions are required: a single tilted face and a set
                    // of side faces.
                    if (splitedCutFaces.Count == 2)
                    {
                        // A group with exactly one face must exist. That lone face is the tilted
                        // face used for the rotation.
                        if (splitedCutFaces.Find(x => x.Count == 1).Count == 1)
                        {
                            // The perpendicularity test is run on the group that holds two faces,
                            // so those walls must stand square to the position plane.
                            if (CutParsingHelperUtils.CheckIfFacesArePerpendicularToPositionPlane(splitedCutFaces.Find(x => x.Count == 2), positionPlane))
                            {
                                // Depth is measured toward the bounding plane whose normal is the
                                // reverse of the position plane's normal.
                                Plane depthdirPlane = beamM.BP.FindPlaneByNormal(positionPlane.Normal.Negate());

                                if (depthdirPlane != null)
                                {
                                    List<Edge> eagesOnCutSide = FaceInfo.ExtractEagesOnFace(cut.MainFace,
                                                cut.CutFaces);

                                    // The hole outline is built the same way as in the non-rotated
                                    // parser and must come back as a non-empty rectangular loop.
                                    List<Curve> curvesOnCutSide = GeneralRectHoleCutParser.GetEdgesAsCurvesOnCutPositionPlane(eagesOnCutSide, positionPlane);

                                    if (!curvesOnCutSide.IsNullOrEmptyIList())
                                    {

                                        Plane leftPlane = null;
                                        Plane rightPlane = null;

                                        beamM.BP.FindLeftRightSidePlanesForCutPossition(positionPlane, ref leftPlane, ref rightPlane);

                                        if (leftPlane != null && rightPlane != null)
                                        {
                                            List<XYZ> edgesPoints = curvesOnCutSide.GetAllPointsOfCurves(true);

                                            // Corner points are sorted by the beam's Right normal
                                            // and then the left plane normal so the first point is
                                            // a repeatable corner. Its curves feed GetWHCurves.
                                            edgesPoints = edgesPoints.SortPointsByMultipleDirections(beamM.BP.Right.Normal, leftPlane.Normal);

                                            var axp = curvesOnCutSide.GetCurvesWithEndPoint(edgesPoints.FirstOrDefault());

                                            Curve lengthComparer = null;
                                            Curve widthComparer = null;

                                            CutParsingHelperUtils.GetWHCurves(axp, curvesOnCutSide, ref lengthComparer, ref widthComparer);

                                            if (lengthComparer != null && widthComparer != null)
                                            {

                                                var axcp = lengthComparer.GetEndPoints();

                                                axcp = axcp.SortPointsByMultipleDirections(leftPlane.Normal, beamM.BP.Right.Normal);


                                                // The rebuilt length line gets a fixed direction
                                                // from its sorted endpoints, and the angle wrapper
                                                // later reads that direction.
                                                lengthComparer = LineUtils.NewLineBound(axcp[0], axcp[1]);

                                                // This is the single tilted face; its plane, centre
                                                // C and normal N drive the rotation below.
                                                var onlyFaceToCut = splitedCutFaces.Find(x => x.Count == 1)[0];

                                                // A 100000-unit segment is cast from the face centre
                                                // along its normal and intersected with the beam's
                                                // Right plane. No intersection gives Right and an
                                                // intersection gives Left, so the tilted face is
                                                // assigned to the side it faces.
                                                Enums.CutPosition cutPos = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(onlyFaceToCut.C, onlyFaceToCut.C + (onlyFaceToCut.N * 100000)), beamM.BP.Right, false) == null ? Enums.CutPosition.Right : Enums.CutPosition.Left;

                                                // The side plane matching cutPos is the one the end
                                                // points are projected onto below.
                                                Plane widthPositionPlane = cutPos == Enums.CutPosition.Left ? beamM.BP.Left : beamM.BP.Right;

                                                Plane planeOfInterest = onlyFaceToCut.P;

                                                var middlePoint = widthComparer.GetMiddlePointOfCurve();

                                                // The tilted face meets the position plane along one
                                                // line and the depth plane along another. These are
                                                // the top and bottom traces of the tilt.
                                                var intersectionLine = IntersectionUtils.PlanePlaneIntersection(planeOfInterest, positionPlane);

                                                var intersectionLineWl = IntersectionUtils.PlanePlaneIntersection(planeOfInterest, depthdirPlane);

                                                var pointOnInterLine = intersectionLine.GetPointProjectedPerpendicular(middlePoint);

                                                var pointOnInterLineWl = intersectionLineWl.GetPointProjectedPerpendicular(middlePoint);

                                                // Projecting the width curve's midpoint onto both
                                                // traces and joining the results gives a line across
                                                // the beam thickness along the tilted face. Its
                                                // direction defines the rotation.
                                                var rotCurve = LineUtils.NewLineBound(pointOnInterLine, pointOnInterLineWl);

                                                var direction = rotCurve.Direction;

                                                // The angle from GetAngleOnPlane is shifted by −2π
                                                // when above π. For example, 3π/2 becomes −π/2, so
                                                // the result is a signed angle in (−π, π] whose sign
                                                // chooses the branch below.
                                                double radAngle = direction.GetAngleOnPlane(depthdirPlane.Normal, rightPlane.Normal);

                                                if (radAngle > System.Math.PI)
                                                {
                                                    radAngle = radAngle - (System.Math.PI * 2);
                                                }

                                                MyUnit.ConvertFromApiWithRounding(radAngle, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document);

                                                var endPointOnPlaneLine = widthPositionPlane.PointProjectionOnPlane(pointOnInterLine);

                                                XYZ endPointOnPlaneLinely = widthPositionPlane.PointProjectionOnPlane(pointOnInterLineWl);

                                                // Of the two trace points, the one whose projection
                                                // onto the side plane moved farther is kept. It is
                                                // then flattened onto the position plane and, next,
                                                // onto the depth plane.
                                                XYZ endPointOnPlaneLinelyy = endPointOnPlaneLine.DistanceTo(pointOnInterLine) > endPointOnPlaneLinely.DistanceTo(pointOnInterLineWl) ? endPointOnPlaneLine : endPointOnPlaneLinely;

                                                endPointOnPlaneLinelyy = positionPlane.PointProjectionOnPlane(endPointOnPlaneLinelyy);

                                                var endPointOnPlaneLiney = depthdirPlane.PointProjectionOnPlane(endPointOnPlaneLinelyy);

                                                Plane rotatedTestPlane = null;
                                                Plane rotatedTestPlaneP = null;

                                                // The four branches pair the tilted face's side with
                                                // the angle's sign. An angle of exactly zero leaves
                                                // both test planes null, so no cut is returned.
                                                if (cutPos == Enums.CutPosition.Left)
                                                {
                                                    if (radAngle > 0)
                                                    {
                                                        // rotatedTestPlane is parallel to the tilted face
                                                        // through the chosen surface point.
                                                        // rotatedTestPlaneP has the rotation direction as
                                                        // its normal, placed through the point on the
                                                        // depth-plane intersection nearest the depth-side
                                                        // point.
                                                        rotatedTestPlane = PlaneUtils.NewPlane(planeOfInterest.Normal, endPointOnPlaneLinelyy);
                                                        var ydd = IntersectionUtils.PlanePlaneIntersection(depthdirPlane, rotatedTestPlane);
                                                        rotatedTestPlaneP = PlaneUtils.NewPlane(direction, ydd.GetPointProjectedPerpendicular(endPointOnPlaneLiney));
                                                    }
                                                    else if (radAngle < 0)
                                                    {

                                                        // Here the parallel plane passes through the
                                                        // depth-side point, and the normal plane passes
                                                        // through the tilted face's depth-plane trace point.
                                                        rotatedTestPlane = PlaneUtils.NewPlane(planeOfInterest.Normal, endPointOnPlaneLiney);
                                                        rotatedTestPlaneP = PlaneUtils.NewPlane(direction, pointOnInterLineWl);
                                                    }
                                                }
                                                else if (cutPos == Enums.CutPosition.Right)
                                                {
                                                    if (radAngle > 0)
                                                    {
                                                        // This mirrors the Left side with a negative angle:
                                                        // the parallel plane passes through the depth-side
                                                        // point and the normal plane through the depth-plane
                                                        // trace point.
                                                        rotatedTestPlane = PlaneUtils.NewPlane(planeOfInterest.Normal, endPointOnPlaneLiney);
                                                        rotatedTestPlaneP = PlaneUtils.NewPlane(direction, pointOnInterLineWl);
                                                    }
                                                    else if (radAngle < 0)
                                                    {
                                                        // This mirrors the Left side with a positive angle:
                                                        // the parallel plane passes through the surface
                                                        // point, and the normal plane through the nearest
                                                        // point on its depth-plane intersection.
                                                        rotatedTestPlane = PlaneUtils.NewPlane(planeOfInterest.Normal, endPointOnPlaneLinelyy);
                                                        var ydd = IntersectionUtils.PlanePlaneIntersection(depthdirPlane, rotatedTestPlane);
                                                        rotatedTestPlaneP = PlaneUtils.NewPlane(direction, ydd.GetPointProjectedPerpendicular(endPointOnPlaneLiney));

                                                    }
                                                }

                                                if (rotatedTestPlane != null && rotatedTestPlaneP != null)
                                                {
                                                    // Both the tilted face and the parallel test plane
                                                    // are cut by rotatedTestPlaneP. Projecting the width
                                                    // midpoint onto each line gives the two ends of the
                                                    // length segment wdir.
                                                    var trimmmedSide = IntersectionUtils.PlanePlaneIntersection(planeOfInterest, rotatedTestPlaneP);
                                                    var mainCut = IntersectionUtils.PlanePlaneIntersection(rotatedTestPlane, rotatedTestPlaneP);

                                                    var trimmedSidePoint = trimmmedSide.GetPointProjectedPerpendicular(middlePoint);
                                                    var mainCutPoint = mainCut.GetPointProjectedPerpendicular(middlePoint);

                                                    var wdir = LineUtils.NewLineBound(trimmedSidePoint, mainCutPoint);

                                                    // The midpoint of wdir is the centre of the cut in
                                                    // depth. Its projection onto the position plane is
                                                    // the insertion point.
                                                    var min = wdir.GetMiddlePointOfCurve();

                                                    if (min != null)
                                                    {

                                                        min = positionPlane.PointProjectionOnPlane(min);
                                                        // The insertion point's projection onto the right
                                                        // plane is kept for DistanceFromReferenceSide.
                                                        var wminr = rightPlane.PointProjectionOnPlane(min);

                                                        int kkk = 0;

                                                        XYZ oppp = wdir.GetMiddlePointOfCurve();

                                                        RectHoleCut rhc = new RectHoleCut(cut);

                                                        rhc.OpeningLoopOnPositionPlane = curvesOnCutSide;
                                                        rhc.Type = Enums.CutType.RectangularOpening;

                                                        if (kkk == 0)
                                                        {
                                                            rhc.Type = Enums.CutType.RectangularHole;
                                                        }

                                                        rhc.InsertionPoint = min;
                                                        rhc.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(min, beamM.BP.StartPlaneForDistance);
                                                        rhc.CutPositionPlane = positionPlane;
                                                        rhc.LeftSidePlane = leftPlane;
                                                        rhc.RightSidePlane = rightPlane;
                                                        rhc.DistanceFromReferenceSide = min.DistanceTo(wminr);
                                                        // The depth is measured from the surface insertion
                                                        // point to the unprojected midpoint of wdir, which
                                                        // is also stored as DepthPoint.
                                                        rhc.CutDepth = min.DistanceTo(oppp);
                                                        rhc.DepthPoint = oppp;
                                                        rhc.InsertionPoint = min;
                                                        rhc.CutWidth = widthComparer.ApproximateLength;
                                                        // The length comes from wdir rather than the
                                                        // outline's length curve, while LengthCurve still
                                                        // holds the outline curve.
                                                        rhc.CutLenght = wdir.ApproximateLength;
                                                        rhc.WidthCurve = widthComparer;
                                                        rhc.LengthCurve = lengthComparer;
                                                        // Rotation holds the signed angle in radians from
                                                        // the range adjustment above.
                                                        rhc.Rotation = radAngle;

                                                        return new List<ICut>() { rhc };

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

            // This is reached whenever a guard fails or an exception is caught.
            return new List<ICut>();
        }
    }
}
