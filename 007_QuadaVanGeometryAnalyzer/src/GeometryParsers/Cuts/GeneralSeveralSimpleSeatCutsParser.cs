/*
 * Turns each face of a through cut that faces one of four beam sides (fence, fence-opposite, table
 * or top) into its own seat cut. The cut is rejected unless every face either faces that side or
 * lies along the right side's normal. Matching faces are ordered from the beam start along the
 * right normal. Each face's edge points are projected onto the right side plane. The outermost two
 * points give two short axes, whose hits on the left and right side planes frame the cut. Cuts
 * built before any exception are still returned.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	public class GeneralSeveralSimpleSeatCutsParser : ICutParser
	{
		public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
		{
			var returnCuts = new List<ICut>();

			try
			{
				// Only the four listed positions qualify, and only when the cut runs through the
				// beam.
				if ((cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.FenceOpSide ||
					cut.Position == CutPosition.TableSide || cut.Position == CutPosition.TopSide) &&
					CutInfo.CheckIfCutGoesThrough(cut))
				{
					var cutPositionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

					//variables
					var cutFacesInPosition = cut.CutFaces.FindAll(x => cutPositionPlane.Normal.IsVectorsEqual(x.N));

					if (CollectionUtils.IsNullOrEmptyIList(cutFacesInPosition)) return returnCuts;

					var allCutFacesAreWithCorrectNormal = true;
					// One face that neither faces the position nor is parallel, in either sense,
					// to the right normal rejects the whole cut. The document is regenerated
					// before the loop stops.
					foreach (var face in cut.CutFaces)
					{
						if (!cutPositionPlane.Normal.IsVectorsEqual(face.N)
								&& !beamM.BP.Right.Normal.IsVectorsEqualAnySideByPointCompare(face.N))
						{
							beamM.Beam.Document.Regenerate();
							allCutFacesAreWithCorrectNormal = false;
							break;
						}
					}


					if (allCutFacesAreWithCorrectNormal)
					{
						// The order set here becomes the order of the returned cuts.
						cutFacesInPosition = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(cutFacesInPosition, beamM.Start_P_by_Solids(), beamM.BP.Right.Normal, null);
						Plane leftSidePlane = null;
						Plane rightSidePlane = null;
						// Both planes are filled through the ref arguments; if either stays null,
						// no cuts are produced.
						beamM.BP.FindLeftRightSidePlanesForCutPossition(cut.Position, ref leftSidePlane, ref rightSidePlane);
						if (leftSidePlane != null && rightSidePlane != null)
						{
							var orientationVector = rightSidePlane.Normal;

							// Next CutX is not very logical but there are no other solutions
							foreach (var cutX in cutFacesInPosition)
							{
								// The face edges become curves, parallel connected curves are
								// joined, and their points are collected as candidate axis points.
								var axisPoints = CurveUtils.GetPointsOfCurves(CurveArrayUtils.ConnectecConnectedParallelCurves(EdgeUtils.GetEdgesAsCurves(cutX.EdgesAll), (List<Curve>)null), true, true, false);
								var newAxisPoints = new List<XYZ>();

								foreach (var cp in axisPoints)
								{
									// An unbound line through each point along the right plane's
									// normal, intersected with that plane, projects the point onto
									// it; points with no intersection are dropped.
									var newP = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineUnbound(cp, orientationVector), rightSidePlane, true);
									if (newP != null)
									{
										newAxisPoints.Add(newP);
									}
								}

								// After sorting, the first and last points are the two extremes of
								// the face across the beam.
								newAxisPoints = newAxisPoints.SortPointsInDirection(beamM.BP.Right.Normal);

								// Both axes are 10 units long and run along the orientation
								// vector; only their intersections with the two side planes are
								// used.
								var tempRightAxis = LineUtils.NewLineBound(newAxisPoints.FirstOrDefault(), newAxisPoints.FirstOrDefault() + orientationVector * 10);
								var tempLeftAxis = LineUtils.NewLineBound(newAxisPoints.LastOrDefault(), newAxisPoints.LastOrDefault() + orientationVector * 10);


								var tempRightAxisIntersectionWithSidePlaneOne = IntersectionUtils.CurvePlaneIntersection(tempRightAxis, rightSidePlane, true);
								var tempRightAxisIntersectionWithSidePlaneTwo = IntersectionUtils.CurvePlaneIntersection(tempRightAxis, leftSidePlane, true);

								var tempLeftAxisIntersectionWithSidePlaneOne = IntersectionUtils.CurvePlaneIntersection(tempLeftAxis, rightSidePlane, true);
								var tempLeftAxisIntersectionWithSidePlaneTwo = IntersectionUtils.CurvePlaneIntersection(tempLeftAxis, leftSidePlane, true);


								// A face whose axes miss either side plane produces no cut; the
								// loop moves on to the next face.
								if (tempRightAxisIntersectionWithSidePlaneOne != null && tempRightAxisIntersectionWithSidePlaneTwo != null && tempLeftAxisIntersectionWithSidePlaneOne != null && tempLeftAxisIntersectionWithSidePlaneTwo != null)
								{
									// New Axis Curves
									var sideOne = LineUtils.NewLineBound(tempRightAxisIntersectionWithSidePlaneOne, tempRightAxisIntersectionWithSidePlaneTwo);
									var sideTwo = LineUtils.NewLineBound(tempLeftAxisIntersectionWithSidePlaneOne, tempLeftAxisIntersectionWithSidePlaneTwo);

									var newCut = new SeatCut(cut);
									newCut.Type = CutType.SeatCut;
									newCut.Position = cut.Position;
									newCut.LeftSidePlane = leftSidePlane;
									newCut.RightSidePlane = rightSidePlane;
									newCut.CutPositionPlane = cutPositionPlane;
									newCut.CenterFace = cutX;
									newCut.LeftFace = null;
									newCut.RightFace = null;

									// Cut Curves
									newCut.LeftSideCenterFaceCurve = sideOne;
									newCut.RightSideCenterFaceCurve = sideTwo;
									// Top joins the two left-side-plane hits and bottom joins the
									// two right-side-plane hits, so with sideOne and sideTwo they
									// close a quadrilateral.
									newCut.TopSideCenterFaceCurve = LineUtils.NewLineBound(tempRightAxisIntersectionWithSidePlaneTwo, tempLeftAxisIntersectionWithSidePlaneTwo);
									newCut.BottomSideCenterFaceCurve = LineUtils.NewLineBound(tempRightAxisIntersectionWithSidePlaneOne, tempLeftAxisIntersectionWithSidePlaneOne);

									// Main Points
									newCut.InsertionPoint = newCut.BottomSideCenterFaceCurve.GetMiddlePointOfCurve();
									newCut.DepthPoint = newCut.BottomSideCenterFaceCurve.GetMiddlePointOfCurve();

									// Width is the span between the side planes; length is the
									// span between the two extreme axes along the bottom edge.
									newCut.CutWidth = newCut.LeftSideCenterFaceCurve.ApproximateLength;
									newCut.CutLenght = newCut.BottomSideCenterFaceCurve.ApproximateLength;
									// The depth point is pushed 10000 units along the face normal
									// and intersected with the position plane. For example, if
									// that plane lies 2 units along the normal, the depth is 2.
									var projectedDepthPoint = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(newCut.DepthPoint, newCut.DepthPoint + cutX.N * 10000), cutPositionPlane, true);

									newCut.CutDepth = newCut.DepthPoint.DistanceTo(projectedDepthPoint);

									returnCuts.Add(newCut);


								}

							}

						}
					}
				}
			}
			catch
			{
				// Ignored
			}

			return returnCuts;
		}
	}
}
