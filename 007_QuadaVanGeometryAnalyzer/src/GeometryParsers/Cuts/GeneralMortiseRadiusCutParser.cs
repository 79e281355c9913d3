/*
 * Builds a mortise description for slot-with-radius cuts on one of four beam sides. Calculate uses
 * the same guard chain as the plain mortise builder: perpendicular walls, both side planes, an
 * opposite plane, and a closed edge loop. The loop's mean point becomes the insertion point, and a
 * probe into the beam gives the depth. Length, width and corner radius come from one of two
 * helpers chosen by the faces. An even, non-zero count of cylindrical faces selects the corner-arc
 * route; otherwise an outline made only of lines goes through the corner-segment route. Both
 * helpers pass the curves next to a corner to CutParsingHelperUtils.GetWHCurves. Any failure
 * yields an empty list.
 */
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
	public class GeneralMortiseRadiusCutParser : ICutParser
	{
		/// <summary>
		/// Returns at most one MortiseCut, and only when both a length and a width curve were
		/// found. The try here also covers the static arc helper, which has no handler of its own.
		/// </summary>
		public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
		{
			try
			{
				if (cut.Position == CutPosition.FenceOpSide || cut.Position == CutPosition.FenceSide || cut.Position == CutPosition.TableSide ||
					cut.Position == CutPosition.TopSide)
				{
					Document doc = beamM.Beam.Document;
					var cutType = CutInfo.DefinePosibleOpeningCutTypeByFaces(cut);
					if (cutType == CutType.MortiseRadius)
					{
						var edgesOnMainFace = FaceInfo.ExtractEagesOnFace(cut.MainFace, cut.CutFaces);
						var positionPlane = beamM.BP.GetBoundingPlaneByPosition(cut.Position);

						bool perpendicular = CutParsingHelperUtils.CheckIfFacesOfEdgesArePerpendicularToPositionPlane(edgesOnMainFace, cut.CutFaces, positionPlane);
						if (perpendicular)
						{

							Plane leftSidePlane = null;
							Plane rightSidePlane = null;
							beamM.BP.FindLeftRightSidePlanesForCutPossition(positionPlane, ref leftSidePlane, ref rightSidePlane);

							if (leftSidePlane != null && rightSidePlane != null)
							{
								var curves = edgesOnMainFace.GetEdgesAsCurves();

								if (!curves.IsNullOrEmptyIList())
								{
									CutPosition oppositePosition = CutPosition.None;
									Plane oppositePlane = CutParsingHelperUtils.GetOpositePlane(beamM, cut.Position, ref oppositePosition);

									if (oppositePlane != null)
									{
										XYZ closedLoopMeanPoint = null;
										if (FaceInfo.IsClosedLoopOnMainFace(cut.MainFace, cut.CutFaces))
										{
											closedLoopMeanPoint = PointUtils.GetMeanPoint(edgesOnMainFace.GetPoints());
										}

										if (closedLoopMeanPoint != null)
										{
											XYZ closedLoopMeanProjectionOnReferenceSide = ProjectionUtils.PointProjectionOnPlane(rightSidePlane, closedLoopMeanPoint);

											if (closedLoopMeanProjectionOnReferenceSide != null)
											{
												/// Insertion Point
												LineUtils.MakeLineUnbound(beamM.LC_by_Solids as Line);
												closedLoopMeanPoint = ProjectionUtils.PointProjectionOnPlane(positionPlane, closedLoopMeanPoint);

												// This is the same 1000-unit probe as for plain
												// mortises. The first cut face hit exactly once sets
												// the bottom point; otherwise the opposite plane
												// gives a through depth.
												XYZ closedLoopmeanPointToPlanePosition = closedLoopMeanPoint + (positionPlane.Normal.Negate()) * 1000;
												Line lineForCutSee = LineUtils.NewLine(closedLoopMeanPoint, closedLoopmeanPointToPlanePosition, true);

												XYZ DepthClosedLoopMeanPoint = ProjectionUtils.PointProjectionOnPlane(oppositePlane, closedLoopMeanPoint);
												double closedLoopMean_Depth = closedLoopMeanPoint.DistanceTo(DepthClosedLoopMeanPoint);

												//Instersection Point By Edge - Oppisite Plane
												foreach (FaceInfo f in cut.CutFaces)
												{
													try
													{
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

												Curve lenghtCurve = null;
												Curve widthCurve = null;
												double distanceRadius = 0.0;

												List<CylindricalFace> cylindricalFaces = cut.CutFaces.Where(x => x.F is CylindricalFace).Select(x => x.F as CylindricalFace).ToList();

												// Two, four or any other even count takes the arc
												// route. An odd count falls to the line route, which
												// also needs every outline curve to be a line.
												if (!cylindricalFaces.IsNullOrEmptyIList() && cylindricalFaces.Count % 2 == 0)
												{
													CalculateMortiseWHByCornerArcCurves(cylindricalFaces, closedLoopMeanPoint, curves,
														out distanceRadius, out lenghtCurve, out widthCurve);
												}
												else if (curves.All(x => x is Line))
												{
													CalculateMortiseWHByCurves(closedLoopMeanPoint, curves, out distanceRadius, out lenghtCurve, out widthCurve);
												}

												// Neither route may have run, or the chosen one may
												// have failed; both curves then stay null and
												// nothing is returned.
												if (lenghtCurve != null && widthCurve != null)
												{
													// The length curve is rebuilt from its end points,
													// sorted by the left side normal and the beam's
													// right normal, so its direction is repeatable.
													List<XYZ> Nps = lenghtCurve.GetEndPoints();
													Nps = Nps.SortPointsByMultipleDirections(leftSidePlane.Normal, beamM.BP.Right.Normal);
													lenghtCurve = LineUtils.NewLineBound(Nps[0], Nps[1]);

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

													mortiseCut.CornerRadius = distanceRadius;
													// Width and length are the measured lengths of the
													// two curves, not values derived from the radius.
													mortiseCut.CutWidth = widthCurve.ApproximateLength;
													mortiseCut.CutLenght = lenghtCurve.ApproximateLength;
													mortiseCut.LengthCurve = lenghtCurve;
													mortiseCut.WidthCurve = widthCurve;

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
			catch
			{
			}
			return new List<ICut>();
		}

		/// <summary>
		///	Get Width Curve by Notch Curves and Centerpoint
		///	smallest curves are the width and the rest are the length
		/// </summary>
		/// <param name="centerPoint">InsertionPoint</param>
		/// <param name="curves">Notch Curves</param>
		/// <param name="radius">Notch Radius</param>
		/// <param name="lenghtCurve">Notch Length</param>
		/// <param name="widthCurve">Notch Width</param>
		private void CalculateMortiseWHByCurves(XYZ centerPoint, List<Curve> curves, out double radius, out Curve lenghtCurve, out Curve widthCurve)
		{
			// All outputs start empty, so a failed step leaves the caller with null curves and a
			// zero radius.
			lenghtCurve = null;
			widthCurve = null;
			radius = 0.0;
			try
			{
				// The shortest curves are taken as corner segments, and exactly four of equal
				// length are required. For example, a plain rectangle with two short sides finds
				// only two and returns nothing.
				var minLenghtCurves = curves.Min(x => x.ApproximateLength);

				//define the min
				if (curves.FindAll(x => minLenghtCurves.IsDoublesEqual(x.ApproximateLength)).Count == 4)
				{
					// Only the first of the four corner segments is measured.
					Curve minCurve = curves.Find(x => minLenghtCurves.IsDoublesEqual(x.ApproximateLength));
					//find the curves connected with it
					var connectedCurves = CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, minCurve);

					if (connectedCurves.Count == 2)
					{
						// Clones are made unbounded so that the two neighbouring sides can meet at
						// the virtual sharp corner without altering the outline curves.
						Curve c1 = connectedCurves[0].Clone();
						c1.MakeUnbound();
						Curve c2 = connectedCurves[1].Clone();
						c2.MakeUnbound();
						XYZ intersectionCurvePoint = IntersectionUtils.GetIntersectPointsReal(c1, c2).FirstOrDefault();

						if (intersectionCurvePoint != null)
						{
							// The arc through the segment's two ends and that corner point gives
							// the reported radius.
							Arc accuateArc = CurveUtils.NewArc(CurveUtils.GetEndPoint(minCurve, 0), CurveUtils.GetEndPoint(minCurve, 1), intersectionCurvePoint);

							if (accuateArc != null)
							{
								radius = accuateArc.Radius;
								//find the lenght and width curve
								CutParsingHelperUtils.GetWHCurves(connectedCurves, curves, ref lenghtCurve, ref widthCurve);
							}

						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Extract Arc Parameters - Radius then find the other curves in scope
		/// </summary>
		private static void CalculateMortiseWHByCornerArcCurves(List<CylindricalFace> cylidricalFaces,
			XYZ centerPoint, List<Curve> curves, out double radius, out Curve lenghtCurve, out Curve widthCurve)
		{
			// There is no try block here; exceptions reach the handler in Calculate.
			radius = 0.0;
			lenghtCurve = null;
			widthCurve = null;

			// Measuring each radius vector from the centre point gives its plain length. All
			// lengths must agree with the first one within tolerance.
			List<XYZ> radiuses = cylidricalFaces.Select(x => x.get_Radius(0)).ToList();

			List<double> distances = radiuses.Select(x => centerPoint.DistanceTo(centerPoint + x)).ToList();

			if (distances.All(r => DoubleUtilities.IsDoublesEqual(r, distances[0])))
			{
				radius = distances[0];

				// Only the first arc in the outline is used. Its two neighbouring curves let
				// GetWHCurves pick the length and width.
				Arc arc = curves.Find(x => x is Arc) as Arc;
				//find the other curves
				List<Curve> connectedCurves = CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, arc);

				if (connectedCurves.Count == 2)
				{
					//find the lenght and width curve
					CutParsingHelperUtils.GetWHCurves(connectedCurves, curves, ref lenghtCurve, ref widthCurve);
				}
			}
		}
	}
}
