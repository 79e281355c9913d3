/*
 * Recognises a round opening or hole on a beam and returns it as a single DrillCut with its
 * centre, cross measures, depth and radius. Only the FenceOpSide, FenceSide, TableSide and TopSide
 * positions are accepted. The cut faces must stand perpendicular to the position plane, and the
 * centre is taken from the edges on the main face. A depth line is then run into the beam to tell
 * whether a cut face bounds it. Any failed test or exception yields an empty list.
 */
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;
using QuadaVan.CollectionExtensions;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class RoundCutParserHundegger : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                // Left, Right and all other positions fall through to the empty list.
                if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide
                    || cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide)
                {
                    // Only cuts that DefinePosibleOpeningCutTypeByFaces classifies as RoundOpening
                    // go further.
                    CutType DCType = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);
                    if (DCType == CutType.RoundOpening)
                    {
                        // MainEdges are the edges the cut faces share with the main face, which
                        // form the outline on the surface the cut enters.
                        List<Edge> MainEdges = FaceInfo.ExtractEagesOnFace(cut.MainFace, cut.CutFaces);
                        Plane CutPositionPlane = BeamData.BP.GetBoundingPlaneByPosition(cut.Position);
                        if (CutParsingHelperUtils.CheckIfFacesOfEdgesArePerpendicularToPositionPlane(MainEdges, cut.CutFaces, CutPositionPlane) && !MainEdges.GetEdgesAsCurves().IsNullOrEmptyIList())
                        {
                            CutPosition oppPos = CutPosition.None;
                            // The plane on the other side of the beam gives the default depth when
                            // no cut face is hit.
                            Plane OpositePlane = CutParsingHelperUtils.GetOpositePlane(BeamData, cut.Position, ref oppPos);
                            if (OpositePlane != null)
                            {
                                Plane CrossMeassPlane2 = null;
                                // These are the two planes from which the centre's cross distances
                                // are measured; CrossMeassPlane2 comes back by ref and may stay
                                // null.
                                Plane CrossMeassPlane1 = CutParsingHelperUtils.GetPlaneForOpeningCenterDistanceFromSide(BeamData, cut.Position, ref CrossMeassPlane2);
                                if (CrossMeassPlane1 != null)
                                {
                                    XYZ HoleCenter = null;
                                    // A closed loop gives the centre as the mean of its edge
                                    // points; otherwise the centre of the first arc edge found is
                                    // used.
                                    if (FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces))
                                    {
                                        HoleCenter = MainEdges.GetPoints().GetMeanPoint();
                                    }
                                    else if (DCType == CutType.RoundOpening)
                                    {
                                        Arc arc = MainEdges.Find((c) => c.AsCurve() is Arc).AsCurve() as Arc;
                                        if (arc != null)
                                        {
                                            HoleCenter = arc.Center;
                                        }
                                    }
                                    if (HoleCenter != null)
                                    {
                                        // The centre is moved onto the position plane so that
                                        // every later distance starts at the entry surface.
                                        HoleCenter = ProjectionUtils.PointProjectionOnPlane(CutPositionPlane, HoleCenter);
                                        XYZ TestPointMeas1 = ProjectionUtils.PointProjectionOnPlane(CrossMeassPlane1, HoleCenter);
                                        XYZ TestPointMeas2 = ProjectionUtils.PointProjectionOnPlane(CrossMeassPlane2, HoleCenter);
                                        if (TestPointMeas1 != null)
                                        {
                                            // This is the foot of the perpendicular from the
                                            // centre onto the unbounded LC_by_Solids line; it
                                            // feeds DistanceFromStart.
                                            XYZ InsertationPoint = (BeamData.LC_by_Solids as Line)
                                .MakeLineUnbound().GetPointProjectedWith90Deg(HoleCenter);
                                            if (InsertationPoint != null)
                                            {
                                                // The probe runs 1000 units from the centre against
                                                // the position normal, into the beam. With a normal
                                                // of (0,0,1) and a centre at (0,0,0), P2 is
                                                // (0,0,-1000).
                                                XYZ P2 = HoleCenter + CutPositionPlane.Normal.Negate() * 1000;
                                                Line DepthLine = LineUtils.NewLine(HoleCenter, P2, true);
                                                XYZ DepthPointToWerk2 = ProjectionUtils.PointProjectionOnPlane(OpositePlane, HoleCenter);
                                                double Depth = HoleCenter.DistanceTo(DepthPointToWerk2);
                                                bool isHole = true;
                                                // The first cut face that the probe meets in exactly
                                                // one point sets the depth; faces whose intersection
                                                // throws are skipped.
                                                foreach (FaceInfo ci in cut.CutFaces)
                                                {
                                                    try
                                                    {
                                                        var intPoints = DepthLine.FindIntersectionMethod(ci.F);
                                                        // Zero or several hits leave the default. For
                                                        // example, a single hit 40 below the centre on a
                                                        // beam 120 deep gives a Depth of 40 instead of 120.
                                                        if (!intPoints.IsNullOrEmptyIList() && intPoints.Count == 1)
                                                        {
                                                            DepthPointToWerk2 = intPoints[0];
                                                            Depth = HoleCenter.DistanceTo(intPoints[0]);
                                                            isHole = false;
                                                            break;
                                                        }
                                                    }
                                                    catch { }
                                                }
                                                DrillCut dcut = new DrillCut()
                                                {
                                                    CutData = cut
                                                };
                                                dcut.Type = DCType;
                                                dcut.InsertionPoint = InsertationPoint;
                                                dcut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(InsertationPoint, BeamData.BP.StartPlaneForDistance);
                                                dcut.CutPositionPlane = CutPositionPlane;
                                                dcut.crossMeasPlane1 = CrossMeassPlane1;
                                                dcut.crossMeasPlane2 = CrossMeassPlane2;
                                                dcut.CrossMeas1 = HoleCenter.DistanceTo(TestPointMeas1);
                                                dcut.CrossMeas2 = HoleCenter.DistanceTo(TestPointMeas2);
                                                dcut.Depth = Depth;
                                                // InsertionPoint is reassigned to the centre on the
                                                // position plane, so the axis point from above
                                                // survives only in DistanceFromStart.
                                                dcut.InsertionPoint = HoleCenter;
                                                dcut.DepthPoint = DepthPointToWerk2;

                                                // A cut face bounded the probe, so the type changes
                                                // from RoundOpening to RoundHole.
                                                if (!isHole)
                                                {
                                                    dcut.Type = CutType.RoundHole;
                                                }
                                                // get_Radius(0) gives a radius vector of the first
                                                // cut face's cylinder, and the distance from the
                                                // centre to the centre plus that vector is its
                                                // length. If CutFaces[0] is not a CylindricalFace,
                                                // the cast gives null and the outer catch returns an
                                                // empty list.
                                                XYZ rad = (cut.CutFaces[0].F as CylindricalFace).get_Radius(0);
                                                dcut.Radius = HoleCenter.DistanceTo(HoleCenter + rad);
                                                dcut.Diameter = dcut.Radius * 2;
                                                return new List<ICut>() { dcut };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            // Reached after any rejected test or any caught exception.
            return new List<ICut>();
        }
    }
}
