/*
 * Housing parser that detects sides the same way as the BTL version but uses its own side
 * priority, fixes the angle at a right angle, and puts the insertion point at the middle of the
 * housing along the beam axis. Calculate fills a MachineOperation from the cut faces and beam
 * planes. It returns that operation in a single-element list, or an empty list when a plane or
 * projection is missing or an exception occurs.
 */
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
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
    public class HousingCutParserHundegger : ICutParser
    {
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

                        // The second side is the first entry of cutSides other than the main side
                        // and Left or Right. It supplies the cross measure and the width, and a
                        // null plane for it stops the parse.
                        Plane width_plane = BeamData.BP.GetBoundingPlaneByPosition(cutSides.Find(x => x != position && x != CutPosition.Left && x != CutPosition.Right));

                        if (mainPlane != null && width_plane != null)
                        {
                            MachineOperation cutInfo = new MachineOperation(cut);

                            cutInfo.CutSidePosition = position;
                            cutInfo.Type = CutType.Housing;
                            // Angle is fixed at π/2, a right angle in radians.
                            cutInfo.Angle = Math.PI / 2.0;
                            cutInfo.Bevel = 0;
                            XYZ depthPoint = null;
                            cutInfo.Depth = CutParsingHelperUtils.CalculateDepth(cutInfo.CutFaces, mainPlane, ref depthPoint);
                            cutInfo.CutLenght = CutParsingHelperUtils.CalculateCutLenghtByLocationLine(BeamData, cutInfo);
                            // CrossMeas1 and CutWidth both hold the extent measured against the
                            // second side plane.
                            cutInfo.CrossMeas1 = CutParsingHelperUtils.CalculateDepth(cutInfo.CutFaces, width_plane, ref depthPoint);
                            cutInfo.CutWidth = cutInfo.CrossMeas1;

                            // The location line is made unbound, so points beyond the beam's line
                            // ends still get a perpendicular projection.
                            Line locLine = LineUtils.MakeLineUnbound(BeamData.LC_by_Solids as Line);
                            List<XYZ> procjectedPoints = new List<XYZ>();
                            foreach (XYZ pt in allPoints)
                            {
                                XYZ projection = locLine.GetPointProjectedWith90Deg(pt);
                                // Projections that almost coincide are kept once, so face points
                                // in the same cross-section count a single time in the mean.
                                if (projection != null && !procjectedPoints.Any(x => x.IsAlmostEqualTo(projection)))
                                {
                                    procjectedPoints.Add(projection);

                                }
                            }
                            if (!procjectedPoints.IsNullOrEmptyIList())
                            {
                                // Example: a housing whose face points project to positions 100
                                // and 300 along the axis gets an insertion point at 200, the
                                // middle of the housing.
                                XYZ firstPointOfOpening = PointUtils.GetMeanPoint(procjectedPoints);
                                cutInfo.InsertionPoint = firstPointOfOpening;

                                cutInfo.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(firstPointOfOpening, BeamData.BP.StartPlaneForDistance);
                                return new List<ICut>() { cutInfo };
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
        /// Has the same single-side fallbacks as the BTL parser, but combinations resolve
        /// differently. Top with FenceOp gives TopSide, Top with Fence gives FenceSide, Table with
        /// FenceOp gives FenceOpSide, and Table with Fence gives TableSide. Single sides follow
        /// TopSide, FenceSide, FenceOpSide, TableSide, and anything else gives None.
        /// </summary>
        CutPosition DefineHousingCutPosition(List<CutPosition> cutSides)
        {
            if (cutSides.Contains(CutPosition.TopSide) && cutSides.Contains(CutPosition.FenceOpSide))
            {
                return CutPosition.TopSide;
            }
            if (cutSides.Contains(CutPosition.TopSide) && cutSides.Contains(CutPosition.FenceSide))
            {
                return CutPosition.FenceSide;
            }
            if (cutSides.Contains(CutPosition.TableSide) && cutSides.Contains(CutPosition.FenceOpSide))
            {
                return CutPosition.FenceOpSide;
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
