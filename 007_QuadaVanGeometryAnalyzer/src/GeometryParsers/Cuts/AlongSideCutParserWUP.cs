/*
 * Builds an along-side machine operation for the same four side positions as AlongSideCutParser,
 * with the same plane lookups, parallelism checks, point choice and azimuth steps. It reuses that
 * class's GetSidePlanes for side ordering. The difference is in the output: an insertion point
 * projected onto the beam's Left plane, an angle mirrored for the non-right side, an Order value
 * of 1 or 2, two cross measures and a distance to the Right plane. Any failed lookup, null or
 * exception gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.CollectionExtensions;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Has no fields; every value is computed afresh from the beam and cut passed to Calculate.
    /// </summary>
    public class AlongSideCutParserWUP : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                if (cut != null && cut.MainFace != null)
                {
                    // Any position other than these four returns an empty list.
                    if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)                    {
                        Plane cutPositionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);
                        if (cutPositionPlane != null)
                        {
                            // The plane opposite the position plane, found by the reversed normal;
                            // CrossMeas1 is measured to it.
                            Plane mainPositionPlane = beamM.BP.FindPlaneByNormal(cutPositionPlane.Normal.Negate(), false);
                            if (mainPositionPlane != null)
                            {
                                Plane sidePlane_1;
                                Plane sidePlane_2;
                                // The shared helper puts sidePlane_1 on the left of the position
                                // normal, matching the side conventions of AlongSideCutParser.
                                AlongSideCutParser.GetSidePlanes(beamM, cut, cutPositionPlane, out sidePlane_1, out sidePlane_2);
                                if (sidePlane_1 != null && sidePlane_2 != null)
                                {
                                    Document doc = beamM.Beam.Document;
                                    XYZ beamLengthAxis = beamM.BP.Right.Normal;

                                    Plane faceArcCenterPlane = cut.MainFace.PlaneByCenter;

                                    Line faceArcTopPlaneIntersectionLine = IntersectionUtils.PlanePlaneIntersection(cutPositionPlane, faceArcCenterPlane);

                                    Line faceArSidePlane_1IntersectionLine = IntersectionUtils.PlanePlaneIntersection(sidePlane_1, faceArcCenterPlane);

                                    Line faceArSidePlane_2IntersectionLine = IntersectionUtils.PlanePlaneIntersection(sidePlane_2, faceArcCenterPlane);
                                    // All three intersection lines must exist and run along the
                                    // beam length axis, in either sense; otherwise nothing is
                                    // returned.
                                    if (faceArSidePlane_1IntersectionLine != null
                                        && faceArSidePlane_1IntersectionLine.Direction.IsVectorsEqualAnySide(beamLengthAxis)
                                        && faceArSidePlane_2IntersectionLine != null
                                        && faceArSidePlane_2IntersectionLine.Direction.IsVectorsEqualAnySide(beamLengthAxis)
                                        && faceArcTopPlaneIntersectionLine != null
                                        && faceArcTopPlaneIntersectionLine.Direction.IsVectorsEqualAnySide(beamLengthAxis))
                                    {
                                        bool isCleanCutFace = CutInfo.IsCleanCutFace(cut.MainFace, beamM.BP, beamM.Faces);

                                        // The face normal, reversed for a non-clean face, is
                                        // tested for lying on the left of the position normal; the
                                        // result picks the side plane, the intersection line,
                                        // CutFaceSide, Angle and Order.
                                        bool isRightPlane = (isCleanCutFace ? faceArcCenterPlane.Normal : faceArcCenterPlane.Normal.Negate()).isOnTheLeftByCrossProduct(cutPositionPlane.Normal, beamM.BP.Left.Normal);
                                        XYZ NormalOfVertPlanePickedByAzimuth = isRightPlane ? sidePlane_1.Normal : sidePlane_2.Normal;

                                        // The sorted point list is kept, because it is sorted
                                        // again below along the position normal to find the
                                        // insertion points.
                                        List<XYZ> face_arc_points_cp = PointUtils.SortPointsInDirection(cut.MainFace.F.GetPointsOfFaceEadges(), NormalOfVertPlanePickedByAzimuth);
                                        XYZ pickedPointOfIntersection = face_arc_points_cp.FirstOrDefault();
                                        if (pickedPointOfIntersection != null)
                                        {
                                            Line sideIntersectionLine = isRightPlane ? faceArSidePlane_1IntersectionLine : faceArSidePlane_2IntersectionLine;
                                            // Vector between the picked point and its
                                            // perpendicular foot on the chosen side intersection
                                            // line; it is negated for a non-clean face.
                                            XYZ direction2 = ProjectionUtils.GetPointProjectedWith90Deg(sideIntersectionLine, pickedPointOfIntersection).GetVector(pickedPointOfIntersection);
                                            
                                            if (!isCleanCutFace)
                                            {
                                                direction2 = direction2.Negate();
                                            }

                                            // The argument order of AngleOnPlaneTo swaps when
                                            // isRightPlane differs from isCleanCutFace, which
                                            // reverses the sense of the measured rotation about
                                            // BP.Left's normal.
                                            double azimutRaw = 0;
                                            if (isRightPlane)
                                            {
                                                if (isCleanCutFace)
                                                {
                                                    azimutRaw = direction2.AngleOnPlaneTo(cutPositionPlane.Normal, beamM.BP.Left.Normal);
                                                }
                                                else
                                                {
                                                    azimutRaw = cutPositionPlane.Normal.AngleOnPlaneTo(direction2, beamM.BP.Left.Normal);
                                                }
                                            }
                                            else
                                            {
                                                if (isCleanCutFace)
                                                {
                                                    azimutRaw = cutPositionPlane.Normal.AngleOnPlaneTo(direction2, beamM.BP.Left.Normal);
                                                }
                                                else
                                                {
                                                    azimutRaw = direction2.AngleOnPlaneTo(cutPositionPlane.Normal, beamM.BP.Left.Normal);
                                                }
                                            }

                                            // Complement of the raw angle: a raw π/3 gives π/6,
                                            // and a non-clean face then gives -π/6.
                                            azimutRaw = Math.PI / 2 - azimutRaw;

                                            if (!isCleanCutFace)
                                            {
                                                azimutRaw = azimutRaw * -1;
                                            }

                                            MyUnit.ConvertFromApiWithRounding(azimutRaw, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, true, true);

                                            // Re-sorting along the position normal makes First and
                                            // Last the two extreme edge points in that direction;
                                            // the first one, projected onto BP.Left, is the
                                            // reference for DepthV.
                                            face_arc_points_cp = PointUtils.SortPointsInDirection(face_arc_points_cp, cutPositionPlane.Normal);
                                            XYZ InsertionPoint_left = ProjectionUtils.PointProjectionOnPlane(beamM.BP.Left, face_arc_points_cp.First());
                                            // For a clean face, InsertionPoint is the picked point
                                            // projected onto BP.Left; otherwise it is the last
                                            // point along the position normal. Angle depends only
                                            // on isRightPlane: the azimuth itself, or π minus it,
                                            // so π/6 becomes 5π/6 on the other side. Order is 1
                                            // when isRightPlane equals isCleanCutFace, and 2
                                            // otherwise.
                                            MachineOperation operation = new MachineOperation(cut)
                                            {
                                                CutFaceSide = isRightPlane ? Position.Left : Position.Right,
                                                DepthV = InsertionPoint_left.DistanceTo(ProjectionUtils.PointProjectionOnPlane(cutPositionPlane, InsertionPoint_left)),
                                                InsertionPoint = isCleanCutFace ? ProjectionUtils.PointProjectionOnPlane(beamM.BP.Left, pickedPointOfIntersection) : ProjectionUtils.PointProjectionOnPlane(beamM.BP.Left, face_arc_points_cp.Last()),
                                                Angle = isCleanCutFace ? (isRightPlane ? azimutRaw : Math.PI - azimutRaw) : (isRightPlane ? azimutRaw : Math.PI - azimutRaw),
                                                Order = isCleanCutFace ? (isRightPlane ? 1 : 2) : (isRightPlane ? 2 : 1)
                                            };
                                            // Set after the initializer because the non-clean
                                            // branch reads operation.InsertionPoint. The value is
                                            // the distance to the opposite plane, measured from
                                            // the picked point for a clean face and from the
                                            // insertion point otherwise.
                                            operation.CrossMeas1 = isCleanCutFace ? pickedPointOfIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(mainPositionPlane, pickedPointOfIntersection)) : operation.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(mainPositionPlane, operation.InsertionPoint));
                                            // Distance to sidePlane_2 whichever side was chosen,
                                            // taken from the same reference point as CrossMeas1.
                                            operation.CrossMeas2 = isCleanCutFace ? pickedPointOfIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane_2, pickedPointOfIntersection)) : operation.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane_2, operation.InsertionPoint));
                                            // Distance from the insertion point to the BP.Right
                                            // plane, which also provides the beam length axis
                                            // above.
                                            operation.DistanceFromEnd = operation.InsertionPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(beamM.BP.Right, operation.InsertionPoint));
                                            return new List<ICut>() { operation };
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
            // Both unmatched geometry and swallowed exceptions end here, so callers never receive
            // null.
            return new List<ICut>();
        }
    }
}
