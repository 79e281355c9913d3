/*
 * Turns an opening cut on one of four beam sides into a single machine operation with its
 * insertion point, depth, cross measures and angle. It rejects the cut unless the side position,
 * the opening type from the faces, and the perpendicularity of the cut faces to that side all fit.
 * The center of the opening is the mean of its edge points when they form a closed loop, or an
 * arc's center for a round opening. Depth is found by shooting a line from the center into the
 * beam: hitting a cut face makes the opening a blind hole, while missing every face leaves it
 * running through to the opposite side. Only rectangular openings produce an operation.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class RectHoleCutParserBTL1 : ICutParser
    {
        /// <summary>
        /// Returns one operation for a valid rectangular opening, null when a rectangular opening's
        /// edges are not a rectangle, and an empty list in every other rejected or failed case.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam BeamData, CutInfo cut)
        {
            try
            {
                // Only cuts on the fence-opposite, fence, table or top side are handled; any other
                // position returns an empty list.
                if (cut.Position != CutPosition.FenceOpSide
                 && cut.Position != CutPosition.FenceSide
                 && cut.Position != CutPosition.TableSide
                 && cut.Position != CutPosition.TopSide)
                    return new List<ICut>();
                Document doc = BeamData.Beam.Document;
                // The opening type is inferred from the cut faces; Undifiend means no opening this
                // parser can describe.
                CutType TypeOfOpeningCut = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);
                if (TypeOfOpeningCut == CutType.Undifiend)
                    return new List<ICut>();
                // Only the edges of the main face that border the cut faces are kept, giving the
                // outline of the opening on the side being cut.
                List<Edge> edgesOfMainFace = FaceInfo.ExtractEagesOnFace(cut.MainFace, cut.CutFaces);
                Plane CutPositionPlane = BeamData.BP.GetBoundingPlaneByPosition(cut.Position);
                // Cut faces that are not perpendicular to the side plane are rejected, since the
                // depth and cross measures below assume the opening runs straight into the beam.
                if (!CutParsingHelperUtils.CheckIfFacesOfEdgesArePerpendicularToPositionPlane(edgesOfMainFace, cut.CutFaces, CutPositionPlane))
                    return new List<ICut>();
                List<Curve> curvesOfEgdges = edgesOfMainFace.GetEdgesAsCurves();
                if (CollectionUtils.IsNullOrEmptyIList(curvesOfEgdges))
                    return new List<ICut>();
                List<Curve> cntlEdges = null;
                if (TypeOfOpeningCut == CutType.RectangularOpening)
                {
                    // For rectangular openings the outline curves are chained into a contiguous
                    // run that must form a rectangle; otherwise the method returns null.
                    cntlEdges = curvesOfEgdges.GetContiguosCurves();
                    if (CollectionUtils.IsNullOrEmptyIList(cntlEdges) || !cntlEdges.IsRectangular())
                        return null;
                }
                CutPosition opositeCutPosition = CutPosition.None;
                // The side opposite the cut is found here and later gives the through depth; the
                // opposite position returned through the ref argument is not used afterwards.
                Plane opositePositionPlane = CutParsingHelperUtils.GetOpositePlane(BeamData, cut.Position, ref opositeCutPosition);
                if (opositePositionPlane == null)
                    return new List<ICut>();
                Plane cntlMeasPlane = null;
                // Returns the plane for the first cross measure and fills the second one through
                // the ref argument; the opening center is measured to both.
                Plane crossMeasPlane = CutParsingHelperUtils.GetPlaneForOpeningCenterDistanceFromSide(BeamData, cut.Position, ref cntlMeasPlane);
                if (crossMeasPlane == null)
                    return new List<ICut>();
                XYZ cntlX2 = null;
                // A closed outline gives its center as the mean of its edge points, for example
                // (0,0), (0.6,0), (0.6,0.2) and (0,0.2) give (0.3,0.1); for an open round outline
                // the first arc's center is used.
                if (FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces))
                    cntlX2 = edgesOfMainFace.GetPoints().GetMeanPoint();
                else if (TypeOfOpeningCut == CutType.RoundOpening)
                {
                    Arc testArc = edgesOfMainFace.Find(c => c.AsCurve() is Arc).AsCurve() as Arc;
                    if (testArc != null)
                        cntlX2 = testArc.Center;
                }
                if (cntlX2 == null)
                    return new List<ICut>();
                XYZ pt1 = ProjectionUtils.PointProjectionOnPlane(crossMeasPlane, cntlX2);
                XYZ pt2 = ProjectionUtils.PointProjectionOnPlane(cntlMeasPlane, cntlX2);
                if (pt1 == null)
                    return new List<ICut>();
                // The beam axis comes from the solid-derived location line, extended to be
                // unbounded so that a perpendicular foot exists for any point along the beam.
                Line BeamLn = LineUtils.MakeLineUnbound(BeamData.LC_by_Solids as Line);
                // Foot of the perpendicular from the opening center to the beam axis.
                XYZ cntlX1 = ProjectionUtils.GetPointProjectedWith90Deg(BeamLn, cntlX2);
                if (cntlX1 == null)
                    return new List<ICut>();
                // A line of length 1000 from the center along the negated side normal reaches into
                // the beam, far enough to pass any cut face at the bottom of the opening.
                XYZ oppLocationPoint = cntlX2 + (CutPositionPlane.Normal.Negate() * 1000);
                Line cutLine = LineUtils.NewLine(cntlX2, oppLocationPoint, true);

                // The default depth is the distance to the opposite side, with the opening treated
                // as running through.
                XYZ X3 = ProjectionUtils.PointProjectionOnPlane(opositePositionPlane, cntlX2);
                double cut_Depth = cntlX2.DistanceTo(X3);
                bool cut_ThroughAll = true;
                // The first cut face that the line hits at exactly one point is taken as the
                // bottom of the opening; an exception on one face only skips that face.
                foreach (FaceInfo f in cut.CutFaces)
                {
                    try
                    {
                        List<XYZ> result = cutLine.FindIntersectionMethod(f.F);
                        // Example: a beam 0.5 deep whose bottom face is hit 0.3 from the center
                        // gives depth 0.3 and a blind hole, while no hit keeps depth 0.5 and a
                        // through opening.
                        if (!CollectionUtils.IsNullOrEmptyIList(result) && result.Count == 1)
                        {
                            X3 = result[0];
                            cut_Depth = cntlX2.DistanceTo(result[0]);
                            cut_ThroughAll = false;
                            break;
                        }
                    }
                    catch { }
                }

                // The operation is first filled with center-based values; the rectangular branch
                // below replaces the insertion point, distance from start, cross measures and
                // angle.
                MachineOperation mchOp = new MachineOperation(cut);
                mchOp.CutEdgesOnCutPositionFace = cntlEdges;
                mchOp.Type = TypeOfOpeningCut;
                mchOp.InsertionPoint = cntlX1;
                mchOp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cntlX1, BeamData.BP.StartPlaneForDistance);
                mchOp.CutPositionPlane = CutPositionPlane;
                mchOp.crossMeasPlane1 = crossMeasPlane;
                mchOp.crossMeasPlane2 = cntlMeasPlane;
                mchOp.CrossMeas1 = cntlX2.DistanceTo(pt1);
                mchOp.CrossMeas2 = cntlX2.DistanceTo(pt2);
                mchOp.Depth = cut_Depth;
                mchOp.InsertionPoint = cntlX2;
                mchOp.DepthPoint = X3;

                // Only this branch returns an operation; round and other opening types end in the
                // empty list below.
                if (TypeOfOpeningCut == CutType.RectangularOpening)
                {
                    if (!cut_ThroughAll)
                        mchOp.Type = CutType.RectangularHole;
                    // Sorting by length puts the two shortest edges first as candidates for the
                    // width edges of the rectangle.
                    cntlEdges = cntlEdges.OrderBy(x => x.ApproximateLength).ToList();

                    Curve widthCurve1 = cntlEdges[0];
                    Curve widthCurve2 = cntlEdges[1];
                    // If the two shortest edges meet at a corner they are adjacent sides, so
                    // widthCurve2 is replaced by a later edge not connected to widthCurve1, which
                    // is the opposite side.
                    if (widthCurve1.AreConnected(widthCurve2))
                        for (int i = 2; i < cntlEdges.Count; i++)
                        {
                            if (!cntlEdges[i].AreConnected(widthCurve1))
                                widthCurve2 = cntlEdges[i];
                        }

                    var cnc_insert = new List<XYZ> { widthCurve1.GetMiddlePointOfCurve(), widthCurve2.GetMiddlePointOfCurve() };
                    if (CollectionUtils.IsNullOrEmptyIList(cnc_insert))
                        return new List<ICut>();
                    // The midpoints of the two width edges are ordered along the negated first
                    // cross-measure normal, so min_l is the one nearer that reference side.
                    XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(crossMeasPlane.Normal.Negate());
                    cnc_insert.Sort(comparer);
                    
                    XYZ min_l = cnc_insert.First();
                    XYZ max_l = cnc_insert.Last();

                    // Width is the shortest edge and length the distance between the width edges'
                    // midpoints; a 0.2 by 0.6 rectangle gives width 0.2 and length 0.6.
                    mchOp.CutWidth = widthCurve1.ApproximateLength;
                    mchOp.CutLenght = min_l.DistanceTo(max_l);
                    var l = VectorUtils.GetVector(min_l, max_l);

                    // The angle runs from the min_l to max_l direction to the beam direction,
                    // measured about the side normal, then passed through RecalculateAngle.
                    mchOp.Angle = l.AngleOnPlaneTo(BeamData.LoctionLineDirection(), CutPositionPlane.Normal).RecalculateAngle();
                    // The insertion point and both cross measures are taken again from min_l, the
                    // midpoint of the width edge at the reference end, instead of the center.
                    cntlX1 = ProjectionUtils.GetPointProjectedWith90Deg(BeamLn, min_l);
                    mchOp.InsertionPoint = cntlX1;
                    mchOp.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cntlX1, BeamData.BP.StartPlaneForDistance);
                    XYZ p1 = ProjectionUtils.PointProjectionOnPlane(crossMeasPlane, min_l);
                    mchOp.CrossMeas1 = p1.DistanceTo(min_l);
                    XYZ p2 = ProjectionUtils.PointProjectionOnPlane(cntlMeasPlane, min_l);
                    mchOp.CrossMeas2 = p2.DistanceTo(min_l);
                    return new List<ICut>() { mchOp };
                }

                return new List<ICut>();
            }
            catch
            {
            }

            // Any exception during parsing yields an empty list.
            return new List<ICut>();
        }
    }
}
