/*
 * Turns an opening on one of four beam sides into a mortise description with two rounded ends.
 * Calculate checks the side, classifies the cut from its faces, and either builds the result
 * through CalculateMortise or hands slot-with-radius cuts to GeneralMortiseRadiusCutParser.
 * CalculateMortise passes a chain of guards: perpendicular walls, both side planes, an opposite
 * plane, and a closed edge loop on the main face. From the loop's mean point it derives the
 * insertion point, depth, reference-side distance, and the length and width curves taken from two
 * cylindrical faces. A failed guard or an exception yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class GeneralMortiseCutParser : ICutParser
    {
        /// <summary>
        /// Returns at most one cut. Other sides, and types other than Mortise or MortiseRadius,
        /// fall through to the empty list created below; exceptions from classifying or parsing are
        /// swallowed with the same result.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam BeamData, CutInfo cut)
        {
            List<ICut> cuts = new List<ICut>();
            try
            {
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.TableSide ||
                    cut.Position == CutPosition.TopSide)
                {
                    Document doc = BeamData.Beam.Document;
                    var cutType = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);
                    if (cutType == CutType.Mortise)
                    {
                        return CalculateMortise(BeamData, cut);
                    }
                    else if (cutType == CutType.MortiseRadius)
                    {
                        GeneralMortiseRadiusCutParser parser = new GeneralMortiseRadiusCutParser();
                        return parser.Calculate(BeamData, cut);
                    }
                }
            }
            catch
            {
            }
            return cuts;
        }

        /// <summary>
        /// Repeats the side and type checks of Calculate, so it can be called on its own. The only
        /// non-empty return is a single MortiseCut, built once exactly two cylindrical faces with
        /// equal radii are found.
        /// </summary>
        public List<ICut> CalculateMortise(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.TableSide ||
                    cut.Position == CutPosition.TopSide)
                {
                    Document doc = beamM.Beam.Document;
                    var cutType = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);
                    if (cutType == CutType.Mortise)
                    {
                        var edgesOnMainFace = FaceInfo.ExtractEagesOnFace(cut.MainFace, cut.CutFaces);
                        var positionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

                        // Only cuts whose walls stand perpendicular to the side plane are handled;
                        // any other cut gives an empty list.
                        bool perpendicular = CutParsingHelperUtils.CheckIfFacesOfEdgesArePerpendicularToPositionPlane(edgesOnMainFace, cut.CutFaces, positionPlane);
                        if (perpendicular)
                        {

                            Plane leftSidePlane = null;
                            Plane rightSidePlane = null;
                            // Both planes are filled by reference relative to the position plane;
                            // the right one later serves as the reference side.
                            beamM.BP.FindLeftRightSidePlanesForCutPossition(positionPlane, ref leftSidePlane, ref rightSidePlane);

                            if (leftSidePlane != null && rightSidePlane != null)
                            {
                                var curves = edgesOnMainFace.GetEdgesAsCurves();

                                if (!curves.IsNullOrEmptyIList())
                                {

                                    CutPosition oppositePosition = CutPosition.None;
                                    // The plane on the far side of the beam bounds the depth when
                                    // no cut face is hit below the insertion point.
                                    Plane oppositePlane = CutParsingHelperUtils.GetOpositePlane(beamM, cut.Position, ref oppositePosition);

                                    if (oppositePlane != null)
                                    {
                                        XYZ closedLoopMeanPoint = null;
                                        // The mean point is taken only for a closed loop of edges;
                                        // otherwise it stays null and the method returns empty.
                                        if (FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces))
                                        {
                                            closedLoopMeanPoint = PointUtils.GetMeanPoint(edgesOnMainFace.GetPoints());
                                        }

                                        if (closedLoopMeanPoint != null)
                                        {
                                            // This projection is taken from the mean point before
                                            // that point is moved onto the position plane below.
                                            XYZ closedLoopMeanProjectionOnReferenceSide = ProjectionUtils.PointProjectionOnPlane(rightSidePlane, closedLoopMeanPoint);

                                            if (closedLoopMeanProjectionOnReferenceSide != null)
                                            {
                                                /// Insertion Point
                                                LineUtils.MakeLineUnbound(beamM.LC_by_Solids as Line);
                                                // From here on, the mean point lies on the side
                                                // plane and is the insertion point.
                                                closedLoopMeanPoint = ProjectionUtils.PointProjectionOnPlane(positionPlane, closedLoopMeanPoint);

                                                // A segment 1000 units long, running into the beam
                                                // along the reversed side normal, probes for the
                                                // mortise bottom.
                                                XYZ closedLoopmeanPointToPlanePosition = closedLoopMeanPoint + (positionPlane.Normal.Negate()) * 1000;
                                                Line lineForCutSee = LineUtils.NewLine(closedLoopMeanPoint, closedLoopmeanPointToPlanePosition, true);

                                                // Default depth is the straight distance to the
                                                // opposite plane, i.e. a through cut; it is kept
                                                // when no cut face yields a single hit.
                                                XYZ DepthClosedLoopMeanPoint = ProjectionUtils.PointProjectionOnPlane(oppositePlane, closedLoopMeanPoint);
                                                double closedLoopMean_Depth = closedLoopMeanPoint.DistanceTo(DepthClosedLoopMeanPoint);

                                                //Instersection Point By Edge - Oppisite Plane
                                                foreach (FaceInfo f in cut.CutFaces)
                                                {
                                                    try
                                                    {
                                                        // The first face that the probe meets in exactly one
                                                        // point sets the bottom point and the depth. Faces
                                                        // with no hit or several hits, and faces whose
                                                        // intersection throws, are skipped.
                                                        List<XYZ> pointsIntersection = IntersectionUtils.FindIntersectionMethod(lineForCutSee, f.F);
                                                        if (!pointsIntersection.IsNullOrEmptyIList() && pointsIntersection.Count == 1)
                                                        {
                                                            DepthClosedLoopMeanPoint = pointsIntersection[0];
                                                            closedLoopMean_Depth = closedLoopMeanPoint.DistanceTo(pointsIntersection[0]);
                                                            break;
                                                        }
                                                    }
                                                    catch { }
                                                }

                                                // The rounded ends are the cylindrical faces.
                                                // Exactly two are required, so a cut with no arcs or
                                                // extra arcs returns empty.
                                                List<CylindricalFace> faces = cut.CutFaces.Where(x => x.F is CylindricalFace).Select(x => x.F as CylindricalFace).ToList();

                                                if (!faces.IsNullOrEmptyIList() && faces.Count == 2)
                                                {
                                                    XYZ localC1 = faces[0].get_Radius(0);
                                                    XYZ localC2 = faces[1].get_Radius(0);

                                                    // The distance from a point to that point plus the
                                                    // radius vector is the vector's length, i.e. the
                                                    // radius; e.g. a vector (0, 0.1, 0) gives 0.1.
                                                    double distance1 = closedLoopMeanPoint.DistanceTo(closedLoopMeanPoint + localC1);
                                                    double distance2 = closedLoopMeanPoint.DistanceTo(closedLoopMeanPoint + localC2);

                                                    // Both ends must share one radius within the
                                                    // tolerance of IsDoublesEqual.
                                                    if (DoubleUtilities.IsDoublesEqual(distance1, distance2))
                                                    {
                                                        MortiseCut mortiseCut = new MortiseCut(cut);
                                                        mortiseCut.Type = cutType;
                                                        mortiseCut.InsertionPoint = closedLoopMeanPoint;
                                                        mortiseCut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(closedLoopMeanPoint, beamM.BP.StartPlaneForDistance);
                                                        mortiseCut.CutPositionPlane = positionPlane;
                                                        mortiseCut.LeftSidePlane = leftSidePlane;
                                                        mortiseCut.RightSidePlane = rightSidePlane;
                                                        mortiseCut.DistanceFromReferenceSide = closedLoopMeanPoint.DistanceTo(closedLoopMeanProjectionOnReferenceSide);
                                                        mortiseCut.CutDepth = closedLoopMean_Depth;
                                                        mortiseCut.InsertionPoint = closedLoopMeanPoint;
                                                        mortiseCut.DepthPoint = DepthClosedLoopMeanPoint;

                                                        mortiseCut.CornerRadius = distance1;
                                                        // With round ends the slot is as wide as one full
                                                        // end, e.g. radius 0.1 gives width 0.2.
                                                        mortiseCut.CutWidth = distance1 * 2;

                                                        XYZ p1 = ProjectionUtils.PointProjectionOnPlane(positionPlane, faces[0].GetNotTransformedOrigin());
                                                        XYZ p2 = ProjectionUtils.PointProjectionOnPlane(positionPlane, faces[1].GetNotTransformedOrigin());

                                                        List<XYZ> Nps = new List<XYZ>() { p1, p2 };
                                                        // Sorting by the left side normal and then the
                                                        // beam's right normal fixes which origin becomes the
                                                        // start, so the length curve has a repeatable
                                                        // direction.
                                                        Nps = Nps.SortPointsByMultipleDirections(leftSidePlane.Normal, beamM.BP.Right.Normal);

                                                        mortiseCut.LengthCurve = LineUtils.NewLineBound(Nps[0], Nps[1]);
                                                        // The origin-to-origin line is passed the radius for
                                                        // both ends, and the resulting curve's length is
                                                        // stored as the cut length.
                                                        mortiseCut.LengthCurve = mortiseCut.LengthCurve.LenthenCurve(distance1, distance1);
                                                        mortiseCut.CutLenght = mortiseCut.LengthCurve.ApproximateLength;
                                                        // A clone of the length curve is rotated a quarter
                                                        // turn about the side normal at the insertion point
                                                        // to give the across-slot direction. Working on the
                                                        // clone leaves LengthCurve unchanged.
                                                        XYZ vectorOfCurveNotNormalized = (TransformUtils.GetLineTransformed(Transform.CreateRotationAtPoint(positionPlane.Normal, Math.PI / 2, closedLoopMeanPoint), mortiseCut.LengthCurve.Clone() as Line)).GetVectorOfCurve();
                                                        // The width curve is centred on the insertion point
                                                        // and reaches the direction vector times the radius
                                                        // to each side.
                                                        mortiseCut.WidthCurve = LineUtils.NewLineBound(closedLoopMeanPoint + vectorOfCurveNotNormalized * distance1, closedLoopMeanPoint + vectorOfCurveNotNormalized.Negate() * distance1);

                                                        return new List<ICut>() { mortiseCut };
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
            return new List<ICut>();
        }
    }
}
