/*
 * Turns a lengthwise cut on one of four side positions of a parsed beam into a single machine
 * operation, and later merges pairs of such operations. Calculate looks up the position plane, the
 * plane facing it and two side planes put in a fixed order by GetSidePlanes. It then checks that
 * the cut face's plane meets each of those planes along the beam's length. Next it picks one edge
 * point of the face and derives an azimuth angle and three distances from that point. Every failed
 * lookup, null or exception ends in an empty list. GroupAlongSideCuts works in place on a beam
 * whose Cuts list already holds such operations.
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
    /// Has no fields, so one instance can serve any number of beams and cuts.
    /// </summary>
    public class AlongSideCutParser : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                // A null cut, or a cut without a main face, falls through to the empty list at the
                // end.
                if (cut != null && cut.MainFace != null)
                {
                    // Only these four positions are handled; any other CutPosition value returns
                    // an empty list.
                    if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)                    {
                        Plane positionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);
                        if (positionPlane != null)
                        {
                            // This is the bounding plane whose normal is the reverse of the
                            // position plane's normal, so it sits opposite the cut side; it is
                            // needed later for CrossMeas2.
                            Plane mainPositionPlane = beamM.BP.FindPlaneByNormal(positionPlane.Normal.Negate(), false);
                            if (mainPositionPlane != null)
                            {
                                Plane sidePlane_1;
                                Plane sidePlane_2;
                                // The pair comes back with sidePlane_1 on the left of the position
                                // normal. The isRightPlane selections and the Depth measurement
                                // below depend on that order.
                                GetSidePlanes(beamM, cut, positionPlane, out sidePlane_1, out sidePlane_2);
                                if (sidePlane_1 != null && sidePlane_2 != null)
                                {
                                    Document doc = beamM.Beam.Document;
                                    // The normal of the BP.Right plane serves as the beam's length
                                    // direction for the parallelism checks.
                                    XYZ beamLengthAxis = beamM.BP.Right.Normal;

                                    Plane CutFacePlane = cut.MainFace.PlaneByCenter;

                                    Line faceTopPositionPlanesIntersectionLine = IntersectionUtils.PlanePlaneIntersection(positionPlane, CutFacePlane);

                                    Line crossFaceFacePlanesIntersectionLine_1 = IntersectionUtils.PlanePlaneIntersection(sidePlane_1, CutFacePlane);

                                    Line crossFaceFacePlanesIntersectionLine_2 = IntersectionUtils.PlanePlaneIntersection(sidePlane_2, CutFacePlane);
                                    // A null line or a line that does not run along the length
                                    // axis (either sense) means the face is not a lengthwise cut,
                                    // and nothing is returned.
                                    if (crossFaceFacePlanesIntersectionLine_1 != null
                                        && crossFaceFacePlanesIntersectionLine_1.Direction.IsVectorsEqualAnySide(beamLengthAxis)
                                        && crossFaceFacePlanesIntersectionLine_2 != null
                                        && crossFaceFacePlanesIntersectionLine_2.Direction.IsVectorsEqualAnySide(beamLengthAxis)
                                        && faceTopPositionPlanesIntersectionLine != null
                                        && faceTopPositionPlanesIntersectionLine.Direction.IsVectorsEqualAnySide(beamLengthAxis))
                                    {
                                        // The result reverses the sense of the face normal and of
                                        // direction2, and flips the sign of the final angle.
                                        bool isCleanCutFace = CutInfo.IsCleanCutFace(cut.MainFace, beamM.BP, beamM.Faces);

                                        // The face normal, reversed for a non-clean face, is
                                        // tested for lying on the left of the position normal
                                        // about BP.Left's normal. The answer chooses which side
                                        // plane and which intersection line are used.
                                        bool isRightPlane = (isCleanCutFace ? CutFacePlane.Normal : CutFacePlane.Normal.Negate()).isOnTheLeftByCrossProduct(positionPlane.Normal, beamM.BP.Left.Normal);
                                        XYZ NormalOfVertPlanePickedByAzimuth = isRightPlane ? sidePlane_1.Normal : sidePlane_2.Normal;

                                        // The face edge point that sorts first along the chosen
                                        // side plane's normal becomes the reference point. With no
                                        // points, FirstOrDefault gives null and the method returns
                                        // an empty list.
                                        XYZ pickedPointOfIntersection = PointUtils.SortPointsInDirection(cut.MainFace.F.GetPointsOfFaceEadges(), NormalOfVertPlanePickedByAzimuth).FirstOrDefault();
                                        if (pickedPointOfIntersection != null)
                                        {
                                            Line sideIntersectionLine = isRightPlane ? crossFaceFacePlanesIntersectionLine_1 : crossFaceFacePlanesIntersectionLine_2;
                                            // The vector links the picked point with its
                                            // perpendicular foot on the chosen side intersection
                                            // line, so it runs square to the beam length.
                                            XYZ direction2 = ProjectionUtils.GetPointProjectedWith90Deg(sideIntersectionLine, pickedPointOfIntersection).GetVector(pickedPointOfIntersection);

                                            if (!isCleanCutFace)
                                            {
                                                direction2 = direction2.Negate();
                                            }

                                            // AngleOnPlaneTo is measured about BP.Left's normal.
                                            // It runs from direction2 to the position normal when
                                            // isRightPlane equals isCleanCutFace, and the other
                                            // way round otherwise, so the sense of rotation
                                            // follows the side and the face type.
                                            double azimutRaw = 0;
                                            if (isRightPlane)
                                            {
                                                if (isCleanCutFace)
                                                {
                                                    azimutRaw = direction2.AngleOnPlaneTo(positionPlane.Normal, beamM.BP.Left.Normal);
                                                }
                                                else
                                                {
                                                    azimutRaw = positionPlane.Normal.AngleOnPlaneTo(direction2, beamM.BP.Left.Normal);
                                                }
                                            }
                                            else
                                            {
                                                if (isCleanCutFace)
                                                {
                                                    azimutRaw = positionPlane.Normal.AngleOnPlaneTo(direction2, beamM.BP.Left.Normal);
                                                }
                                                else
                                                {
                                                    azimutRaw = direction2.AngleOnPlaneTo(positionPlane.Normal, beamM.BP.Left.Normal);
                                                }
                                            }

                                            // The raw angle is turned into its complement: a raw
                                            // π/3 (60°) becomes π/6 (30°), and the next step makes
                                            // it -π/6 for a non-clean face.
                                            azimutRaw = Math.PI / 2 - azimutRaw;

                                            if (!isCleanCutFace)
                                            {
                                                azimutRaw = azimutRaw * -1;
                                            }

                                            MyUnit.ConvertFromApiWithRounding(azimutRaw, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, doc, true, true);
                                            // CutFaceSide is the opposite of the chosen plane: a
                                            // right plane gives Position.Left. Depth is the
                                            // distance from the picked point to sidePlane_2,
                                            // whichever side was chosen. DepthV is the distance to
                                            // the position plane. CrossMeas2 is the distance to
                                            // the opposite plane.
                                            MachineOperation operation = new MachineOperation(cut)
                                            {
                                                CutFaceSide = isRightPlane ? Position.Left : Position.Right,
                                                DepthPoint = pickedPointOfIntersection,
                                                Depth = pickedPointOfIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane_2, pickedPointOfIntersection)),
                                                DepthV = pickedPointOfIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(positionPlane, pickedPointOfIntersection)),
                                                CrossMeas2 = pickedPointOfIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(mainPositionPlane, pickedPointOfIntersection)),
                                                Angle = azimutRaw

                                            };
                                            MyUnit.ConvertFromApiWithRounding(operation.DistanceFromStart, DisplayUnitType.DUT_MILLIMETERS, UnitType.UT_Length, doc, true, true);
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
            // Callers always get a list, never null; an empty list covers both unmatched geometry
            // and swallowed exceptions.
            return new List<ICut>();
        }

        /// <summary>
        /// Fetches the two cross-measure planes for the position. They are swapped unless lsp's
        /// normal lies on the left of the position normal about BP.Left's normal. If either plane
        /// is missing no swap happens, and the caller sees the null.
        /// </summary>
        public static void GetSidePlanes(IParsedBeam beamM, CutInfo cut, Plane cutPositionPlane, out Plane lsp, out Plane rsp)
        {
            lsp = null;
            rsp = null;
            beamM.BP.GetCrossMessPlanes(cut.Position, ref lsp, ref rsp);
            if (lsp != null && rsp != null && !lsp.Normal.isOnTheLeftByCrossProduct(cutPositionPlane.Normal, beamM.BP.Left.Normal))
            {
                Plane lspBeforeSwap = lsp;
                lsp = rsp;
                rsp = lspBeforeSwap;
            }
        }

        /// <summary>
        /// Folds two connected along-side cuts at the same position into one operation that carries
        /// the other in CombinedCut. The change is made directly in analyzedBeam.Cuts. Any
        /// exception, including a failed cast of an AlongSideCut entry to MachineOperation, leaves
        /// the list as it was at that moment.
        /// </summary>
        public static void GroupAlongSideCuts(IParsedBeamWithCuts analyzedBeam)
        {
            try
            {
                List<MachineOperation> alongSideCutsCandidates = analyzedBeam.Cuts.FindAll(x => x.Type == CutType.AlongSideCut).Cast<MachineOperation>().ToList();
                // At least two candidates are needed before any merge can happen.
                if (!alongSideCutsCandidates.IsNullOrEmptyIList() && alongSideCutsCandidates.Count > 1)
                {
                    var alongSideCutsGrouped = alongSideCutsCandidates.GroupBy(x => x.CutData.Position);
                    // The loop only runs if some position holds more than one candidate.
                    if (alongSideCutsGrouped.Any(x => x.Count() > 1))
                    {
                        // Editing Cuts inside this loop does not disturb enumeration, because the
                        // groups are built from the separate candidates list made by ToList.
                        foreach (var groupOfAlongSideCuts in alongSideCutsGrouped)
                        {
                            // Only groups of exactly two are merged; groups of three or more at
                            // one position are left as they are.
                            if (groupOfAlongSideCuts.Count() == 2)
                            {
                                List<FaceInfo> c1FaceInfo = groupOfAlongSideCuts.ElementAt(0).CutData.CutFaces;
                                List<FaceInfo> c2FaceInfo = groupOfAlongSideCuts.ElementAt(1).CutData.CutFaces;
                                // The pair counts as connected when any face of the first cut is
                                // connected to any face of the second.
                                if (c1FaceInfo.Any(c11 => c2FaceInfo.Any(c22 => FaceInfo.IsConnectedToFace(c11, c22))))
                                {
                                    // Both entries are removed and only the first is added back,
                                    // with the second attached. Example: Cuts [A(TopSide),
                                    // B(TopSide), C(FenceSide)] with A and B connected becomes [C,
                                    // A], with A.CombinedCut = B.
                                    analyzedBeam.Cuts.Remove(groupOfAlongSideCuts.ElementAt(0));
                                    analyzedBeam.Cuts.Remove(groupOfAlongSideCuts.ElementAt(1));

                                    MachineOperation newCut_x = groupOfAlongSideCuts.ElementAt(0);
                                    newCut_x.CombinedCut = groupOfAlongSideCuts.ElementAt(1);
                                    analyzedBeam.Cuts.Add(newCut_x);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
