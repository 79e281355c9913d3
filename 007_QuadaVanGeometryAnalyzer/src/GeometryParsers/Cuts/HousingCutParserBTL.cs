/*
 * Turns a housing cut found on a beam solid into a MachineOperation. The cut faces are mapped to
 * beam sides, and DefineHousingCutPosition picks the main side. Depth, width, length, insertion
 * point and centre offset are then measured against the beam's bounding planes through
 * CutParsingHelperUtils. Any missing plane, face or point, and any exception, yields an empty
 * list.
 */
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class HousingCutParserBTL : ICutParser
    {
        /// <summary>
        /// The result holds a single MachineOperation of type Housing with Angle and Bevel at zero,
        /// or is empty when any step cannot be completed.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                List<CutPosition> cutSides = cut.HostSolidData.BF.FindCutPositions(cut.CutFaces);

                CutPosition position = DefineHousingCutPosition(cutSides);

                if (position != CutPosition.None)
                {

                    List<XYZ> allPoints = FaceInfo.CollectAllCutFacesPoints(cut.CutFaces);

                    if (!allPoints.IsNullOrEmptyIList())
                    {
                        Plane mainPlane = BeamData.BP.GetBoundingPlaneByPosition(position);
                        // Picks the cut face whose normal matches the main side plane. Its edges
                        // must exist, and its centre is later used for CrossMeas1.
                        FaceInfo fInfo = cut.CutFaces.Find(x => x.N.IsAlmostEqualTo(mainPlane.Normal));

                        if (fInfo != null && !fInfo.F.GetPointsOfFaceEadges().IsNullOrEmptyIList())
                        {
                            Plane farestPlane = null;
                            // The centre plane of the opening is chosen from cut.Position, and a
                            // null result stops the parse.
                            Plane centerline_plane = CutParsingHelperUtils.GetPlaneForOpeningCenterDistanceFromSide(BeamData, cut.Position, ref farestPlane);
                            if (centerline_plane != null)
                            {
                                // The width is measured against the first side in cutSides that is
                                // neither the main side nor Left or Right.
                                Plane width_plane = BeamData.BP.GetBoundingPlaneByPosition(cutSides.Find(x => x != position && x != CutPosition.Left && x != CutPosition.Right));
                                if (width_plane != null)
                                {
                                    MachineOperation cutInfo = new MachineOperation(cut);

                                    cutInfo.CutSidePosition = position;
                                    cutInfo.Type = CutType.Housing;
                                    cutInfo.Angle = 0;
                                    cutInfo.Bevel = 0;
                                    XYZ depthPoint = null;
                                    // Depth is measured from the main side plane. depthPoint is
                                    // reset before the width call so that call does not receive
                                    // the point left by this one.
                                    cutInfo.Depth = CutParsingHelperUtils.CalculateDepth(cut.CutFaces, mainPlane, ref depthPoint);
                                    // Length is worked out from the beam's location line and the
                                    // operation as filled so far.
                                    cutInfo.CutLenght = CutParsingHelperUtils.CalculateCutLenghtByLocationLine(BeamData, cutInfo);
                                    depthPoint = null;
                                    cutInfo.CutWidth = CutParsingHelperUtils.CalculateDepth(cut.CutFaces, width_plane, ref depthPoint);

                                    XYZ_ByDirectionComparer ptcomp = new XYZ_ByDirectionComparer(BeamData.LoctionLineDirection());
                                    // Face points are ordered with a comparer built on the beam's
                                    // location-line direction. The first one after sorting becomes
                                    // the insertion point and the base for DistanceFromStart.
                                    allPoints.Sort(ptcomp);
                                    XYZ firstPointOfOpening = allPoints.First();
                                    cutInfo.InsertionPoint = firstPointOfOpening;

                                    cutInfo.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(firstPointOfOpening, BeamData.BP.StartPlaneForDistance);

                                    XYZ faceCenter = fInfo.F.GetFaceCenter();
                                    XYZ paddingCenter = centerline_plane.PointProjectionOnPlane(faceCenter);
                                    // CrossMeas1 is the distance from the centre of the main face
                                    // to its projection on the centre plane. Example: a face
                                    // centre 40 units off that plane gives 40.
                                    cutInfo.CrossMeas1 = paddingCenter.DistanceTo(faceCenter);

                                    return new List<ICut>() { cutInfo };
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

        /// <summary>
        /// Chooses the reference side from the sides the cut touches. TopSide or TableSide wins
        /// over either fence side when both appear. Otherwise a single TopSide, FenceSide,
        /// FenceOpSide or TableSide is taken in that order. With none of these the result is None
        /// and no cut is made. Example: [FenceSide, TopSide] gives TopSide.
        /// </summary>
        CutPosition DefineHousingCutPosition(List<CutPosition> cutSides)
        {
            if (cutSides.Contains(CutPosition.TopSide) && cutSides.Contains(CutPosition.FenceOpSide))
            {
                return CutPosition.TopSide;
            }
            if (cutSides.Contains(CutPosition.TopSide) && cutSides.Contains(CutPosition.FenceSide))
            {
                return CutPosition.TopSide;
            }
            if (cutSides.Contains(CutPosition.TableSide) && cutSides.Contains(CutPosition.FenceOpSide))
            {
                return CutPosition.TableSide;
            }
            if (cutSides.Contains(CutPosition.TableSide) && cutSides.Contains(CutPosition.FenceSide))
            {
                return CutPosition.TableSide;
            }
            if (cutSides.Contains(CutPosition.TopSide))
            {
                return CutPosition.TopSide;
            }
            if (cutSides.Contains(CutPosition.FenceSide))
            {
                return CutPosition.FenceSide;
            }
            if (cutSides.Contains(CutPosition.FenceOpSide))
            {
                return CutPosition.FenceOpSide;
            }
            if (cutSides.Contains(CutPosition.TableSide))
            {
                return CutPosition.TableSide;
            }
            return CutPosition.None;
        }
    }
}
