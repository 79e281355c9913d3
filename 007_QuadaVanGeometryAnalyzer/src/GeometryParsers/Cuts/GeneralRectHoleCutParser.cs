/*
 * Turns a CutInfo on one of a beam's four long faces into a single RectHoleCut. If any check
 * fails, it returns an empty list instead. Calculate asks CutInfo for a possible opening type from
 * the cut faces and collects the edges on the main face. GetEdgesAsCurvesOnCutPositionPlane turns
 * those edges into a rectangular loop flattened onto the beam's bounding plane for that position.
 * From the loop it picks length and width curves and takes the mean point as the insertion point.
 * It then measures depth toward the bounding plane whose normal is opposite. Every step runs only
 * when the previous one produced a usable value, and an exception also ends in the empty list.
 * GetEdgesAsCurvesOnCutPositionPlane is public static, and the rotated-hole parser reuses it.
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
    public class GeneralRectHoleCutParser : ICutParser
    {
        /// <summary>
        /// Each guard below that fails falls through to the shared empty-list return at the end, so
        /// callers never get null from this method.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // Only these four positions are handled; any other position returns an empty list.
                if (cut.Position == Enums.CutPosition.FenceOpSide || cut.Position == Enums.CutPosition.FenceSide
                    || cut.Position == Enums.CutPosition.TableSide || cut.Position == Enums.CutPosition.TopSide)
                {
                    Autodesk.Revit.DB.Document document = beamM.Beam.Document;

                    // The type is derived from the cut faces alone. Only RectangularHole or
                    // RectangularOpening go on, and this value may still be replaced by
                    // RectangularHole further down.
                    Enums.CutType posibleOpeningType = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);

                    if (posibleOpeningType == Enums.CutType.RectangularHole || posibleOpeningType == Enums.CutType.RectangularOpening)
                    {
                        List<Edge> eagesOnCutSide = FaceInfo.ExtractEagesOnFace(cut.MainFace, cut.CutFaces);
                        // This bounding plane is the beam face the cut sits on, and every later
                        // point is projected onto it.
                        Plane positionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

                        // The hole's side faces must be perpendicular to the position plane,
                        // otherwise no cut is produced here.
                        if (CutParsingHelperUtils.CheckIfFacesOfEdgesArePerpendicularToPositionPlane(eagesOnCutSide, cut.CutFaces, positionPlane))
                        {
                            // This is null unless the edges form a rectangular loop, and the next
                            // check stops on null or empty.
                            List<Curve> edgesOnCutSide = GetEdgesAsCurvesOnCutPositionPlane(eagesOnCutSide, positionPlane);

                            if (!edgesOnCutSide.IsNullOrEmptyIList())
                            {
                                Plane leftPlane = null;
                                Plane rightPlane = null;

                                // Both side planes are filled through ref and must be non-null
                                // before any measurement is taken.
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(positionPlane, ref leftPlane, ref rightPlane);

                                if (leftPlane != null && rightPlane != null)
                                {
                                    List<XYZ> edgesPoints = edgesOnCutSide.GetAllPointsOfCurves(true);

                                    // Sorting every corner point by the beam's Right normal and
                                    // then the left plane normal makes the first point a
                                    // repeatable corner. The curves ending there are the
                                    // candidates for length and width.
                                    edgesPoints = edgesPoints.SortPointsByMultipleDirections(beamM.BP.Right.Normal, leftPlane.Normal);

                                    var axp = edgesOnCutSide.GetCurvesWithEndPoint(edgesPoints.FirstOrDefault());

                                    Curve lengthComparer = null;
                                    Curve widthComparer = null;

                                    // GetWHCurves assigns the length and width curves through ref,
                                    // and both must come back non-null.
                                    CutParsingHelperUtils.GetWHCurves(axp, edgesOnCutSide, ref lengthComparer, ref widthComparer);

                                    if (lengthComparer != null && widthComparer != null)
                                    {

                                        var axcp = lengthComparer.GetEndPoints();

                                        // Re-sorting the two endpoints by the left normal and then
                                        // the Right normal, and rebuilding the line from them,
                                        // gives the length curve a fixed direction. The angle
                                        // wrappers read that direction from LengthCurve.
                                        axcp = axcp.SortPointsByMultipleDirections(leftPlane.Normal, beamM.BP.Right.Normal);

                                        lengthComparer = LineUtils.NewLineBound(axcp[0], axcp[1]);

                                        // Depth is measured toward the bounding plane whose normal
                                        // is the reverse of the position plane's normal.
                                        Plane depthdirPlane = beamM.BP.FindPlaneByNormal(positionPlane.Normal.Negate());

                                        if (depthdirPlane != null)
                                        {
                                            // The mean of the loop's curve points serves as the
                                            // centre of the rectangle.
                                            var mrpo = edgesOnCutSide.GetPointsOfCurves().GetMeanPoint();

                                            if (mrpo != null)
                                            {
                                                // The centre's projection onto the right plane is
                                                // kept for DistanceFromReferenceSide.
                                                var mrpoOnBeam = rightPlane.PointProjectionOnPlane(mrpo);

                                                if (mrpoOnBeam != null)
                                                {
                                                    // The centre is flattened onto the position plane so
                                                    // the insertion point lies on the beam surface.
                                                    mrpo = positionPlane.PointProjectionOnPlane(mrpo);
                                                    bool distanceChanged = false;
                                                    // CalculateDepthPoint returns the depth point and
                                                    // reports through distanceChanged whether its
                                                    // distance was altered.
                                                    var angledMrpo = CutParsingHelperUtils.CalculateDepthPoint(mrpo, positionPlane, depthdirPlane, cut.CutFaces, ref distanceChanged);

                                                    RectHoleCut rhc = new RectHoleCut(cut);

                                                    rhc.OpeningLoopOnPositionPlane = edgesOnCutSide;
                                                    rhc.Type = posibleOpeningType;

                                                    // When distanceChanged stays false, the type becomes
                                                    // RectangularHole regardless of what the faces
                                                    // suggested.
                                                    if (!distanceChanged)
                                                    {
                                                        rhc.Type = Enums.CutType.RectangularHole;
                                                    }

                                                    rhc.InsertionPoint = mrpo;
                                                    rhc.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(mrpo, beamM.BP.StartPlaneForDistance);
                                                    rhc.CutPositionPlane = positionPlane;
                                                    rhc.LeftSidePlane = leftPlane;
                                                    rhc.RightSidePlane = rightPlane;
                                                    // This is the distance from the surface centre to
                                                    // its projection on the right plane. For example, a
                                                    // centre 40 units from that plane gives 40.
                                                    rhc.DistanceFromReferenceSide = mrpo.DistanceTo(mrpoOnBeam);
                                                    // The depth is the straight distance from the
                                                    // surface centre to the depth point.
                                                    rhc.CutDepth = mrpo.DistanceTo(angledMrpo);
                                                    rhc.DepthPoint = angledMrpo;
                                                    rhc.InsertionPoint = mrpo;
                                                    rhc.CutWidth = widthComparer.ApproximateLength;
                                                    // Both sizes are the approximate lengths of the
                                                    // chosen curves, so the width curve decides CutWidth
                                                    // and the rebuilt length line decides CutLenght.
                                                    rhc.CutLenght = lengthComparer.ApproximateLength;
                                                    rhc.WidthCurve = widthComparer;
                                                    rhc.LengthCurve = lengthComparer;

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
            catch
            {

            }

            // This is reached whenever a guard fails or an exception is caught.
            return new List<ICut>();
        }

        /// <summary>
        /// Converts the loop edges to curves and adds a fourth side when exactly three are present.
        /// It keeps the contiguous chain and, only if that chain is rectangular, returns it
        /// projected onto cutPositionPlane. Empty input or a non-rectangular chain gives null.
        /// </summary>
        public static List<Curve> GetEdgesAsCurvesOnCutPositionPlane(List<Edge> loopEdges, Plane cutPositionPlane)
        {
            List<Curve> eagesAsCurves = loopEdges.GetEdgesAsCurves();

            List<Curve> eagesAsCurvesOnWallSurface = null;

            if (!eagesAsCurves.IsNullOrEmptyIList())
            {
                // With three curves, one side of the loop is absent, and
                // TryToCloseLoopByOneMissing is asked to supply it before the rectangle test.
                if (eagesAsCurves.Count == 3)
                {
                    eagesAsCurves = eagesAsCurves.TryToCloseLoopByOneMissing();
                }

                eagesAsCurvesOnWallSurface = eagesAsCurves.GetContiguosCurves();

                if (!eagesAsCurvesOnWallSurface.IsNullOrEmptyIList() && eagesAsCurvesOnWallSurface.IsRectangular())
                {
                    // Projecting flattens the loop onto the position plane so later point sorting
                    // and lengths are measured on that plane.
                    eagesAsCurvesOnWallSurface = cutPositionPlane.CurvesProjectionOnPlane(eagesAsCurvesOnWallSurface);

                    return eagesAsCurvesOnWallSurface;
                }
            }

            return null;
        }
    }
}
