/*
 * Builds one V-cut from a cut made of exactly two planar faces joined by a straight edge. That
 * edge, projected on the left side plane, must be parallel to one of the beam's side planes. The
 * end plane, left or right, nearer the first face's centre becomes the reference cutting side. The
 * edge's side position then chooses a pair of bounding planes, which fix the reference side, the
 * distances and the angles. The faces are reordered in place on the cut. A failed check or an
 * exception returns an empty list.
 */
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	//******************************************************
	//                 VCutParserFrontBackBTLX
	//******************************************************
	public class VCutParserFrontBackBTLX : ICutParser
	{
		// Faces 2 Cut - Only Planar in oposite positions - Points are ordered from RIGHT TO LEFT (side)
		public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
		{
			try
			{
				if (cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count == 2)
				{
					var f0 = cut.CutFaces[0];
					var f1 = cut.CutFaces[1];

					// Get Conection of Faces
					var edge = FaceInfo.GetConnectionEdge(f0, f1);

					if (edge != null && edge.AsCurve() is Line)
					{
						// Project the Curve on the VCut Face - Edge Connection
						var projected = ProjectionUtils.CurveProjectionOnPlane(edge.AsCurve(), beamM.BP.Left);
						// The projected edge direction must match some side plane normal in either
						// sense; otherwise no V-cut is built.
						if (projected != null && beamM.BP.SidePlanes.Any(x => x.Normal.IsVectorsEqualAnySide(projected.GetVectorOfCurve())))
						{

							// cut Vector- is also the Impacted Plane Normal
							var refVector = projected.GetVectorOfCurve();
							
							// This take also on consideration with the VCut is Parallel to any Side of BeamType
							var refPosition = CutPosition.None;
							// FindPlaneByNormal writes the position of the plane matching the edge
							// direction into refPosition.
							if (beamM.BP.FindPlaneByNormal(refVector, ref refPosition) != null && refPosition != CutPosition.None)
							{
								var lineVector = beamM.LoctionLineDirection();

								// Make Two Lines at each side of 
								var l1 = LineUtils.NewLine(f0.C, f0.C + lineVector * 1000000, true);
								// Two rays of 1,000,000 units from the first face's centre, one
								// each way along the beam's location line. Whichever one meets an
								// end plane gives that plane's point.
								var l2 = LineUtils.NewLine(f0.C, f0.C + lineVector.Negate() * 1000000, true);

								var p1_l = IntersectionUtils.CurvePlaneIntersection(l1, beamM.BP.Left, false);
								var p2_l = IntersectionUtils.CurvePlaneIntersection(l2, beamM.BP.Left, false);
								var p_Left = p1_l != null ? p1_l : p2_l;

								var p1_r = IntersectionUtils.CurvePlaneIntersection(l1, beamM.BP.Right, false);
								var p2_r = IntersectionUtils.CurvePlaneIntersection(l2, beamM.BP.Right, false);
								var p_Right = p1_r != null ? p1_r : p2_r;

								if (p_Left != null && p_Right != null)
								{
									// Reference Cutting Position Side
									var referenceCuttingSide = p_Left.DistanceTo(f0.C) < p_Right.DistanceTo(f0.C) ? CutPosition.Left : CutPosition.Right;

									var referenceCuttingSidePlane = beamM.BP.GetBoundingPlaneByPosition(referenceCuttingSide);

									// Get Side to apply bevel scew on it - sides are opisite in the model
									var f0PlanePosition = (refPosition == CutPosition.FenceOpSide || refPosition == CutPosition.FenceSide) ? CutPosition.TableSide : CutPosition.FenceOpSide;
									var f1PlanePosition = f0PlanePosition == CutPosition.TableSide ? CutPosition.FenceSide : CutPosition.TableSide;

									// Planes on female side
									var f0Plane = beamM.BP.GetBoundingPlaneByPosition(f0PlanePosition);

									var f1Plane = beamM.BP.GetBoundingPlaneByPosition(f1PlanePosition);
									// The plane opposite f1 is later where the edge is cut to fix
									// the bevel axis.
									var f1PlaneOp = beamM.BP.FindPlaneByNormal(f1Plane.Normal.Negate(), false);

									if (f0Plane != null && f1Plane != null)
									{
										// Order Top and Bottom Faces
										cut.CutFaces = FaceInfo.OrderFacesByDirectionByFaceCenterCorrect(cut.CutFaces, beamM.Start_P_by_Solids(), f0Plane.Normal, null);

										var topFace = cut.CutFaces[0];
										var bottomFace = cut.CutFaces[1];

										// Get Vectors on Each side of Connected Faces - Down0 and Up1
										XYZ bevel1 = null, bevel2 = null;
										// Fills one vector on each connected face, using the
										// document's short curve tolerance.
										FaceInfo.GetVectorsOnConnectedFaces(topFace, bottomFace, ref bevel1, ref bevel2, beamM.Beam.Document.Application.ShortCurveTolerance);

										// Cut Construction
										var newCut = new VCutOperation(cut);

										// Always it is in Center of Face
										newCut.Orientation = referenceCuttingSide == CutPosition.Left ? VectorDirection.Left : VectorDirection.Right;

										// ********************************************************
										//			 Unwed1 Cutting Points
										// ********************************************************
										newCut.ReferenceSide = f1PlanePosition;

										// Where the edge meets the f1 plane is the reference point
										// for distance from start and centre distance.
										XYZ dfsp = IntersectionUtils.CurvePlaneIntersection(edge.AsCurve(), f1Plane, true);
										if (dfsp != null)
										{
											newCut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(dfsp, beamM.BP.StartPlaneForDistance);

											// This is the point's distance from its projection on
											// the f0 plane, i.e. its offset from that plane.
											newCut.CutCenterDistanceFromRightSide = dfsp.DistanceTo(ProjectionUtils.PointProjectionOnPlane(f0Plane, dfsp));

											var angleLine = LineUtils.LengthenLineToPoint(edge.AsCurve() as Line, dfsp);
											if (angleLine != null)
											{
												// The direction along the edge taken from the
												// reference point gives the cut angle.
												var angleVector = VectorUtils.GetVectorFromPoint(angleLine, dfsp, true);
												if (angleVector != null)
												{
													// Angles are measured about the f0 plane normal,
													// starting from the reference side's inward normal.
													newCut.Angle1 = referenceCuttingSidePlane.Normal.Negate().AngleOnPlaneTo(angleVector, f0Plane.Normal);
													newCut.Angle2 = referenceCuttingSidePlane.Normal.Negate().AngleOnPlaneTo(angleVector, f0Plane.Normal);

													MyUnit.ConvertFromApiWithRounding(newCut.Angle1, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true , true);

													// The edge direction at the point on the plane
													// opposite f1, reversed, is the axis both bevels are
													// measured about.
													XYZ distancePoint = IntersectionUtils.CurvePlaneIntersection(edge.AsCurve(), f1PlaneOp, true);
													var distanceVector = VectorUtils.GetVectorFromPoint(
														LineUtils.LengthenLineToPoint(edge.AsCurve() as Line,
														distancePoint),
														distancePoint, true).Negate();
													
													PlaneUtils.NewPlane(distanceVector, distancePoint);

													// The two bevels are measured in opposite senses,
													// from the first face vector to the reference normal
													// and from the reference normal to the second.
													newCut.Bevel1 = bevel1.AngleOnPlaneTo(referenceCuttingSidePlane.Normal, distanceVector);
													newCut.Bevel2 = referenceCuttingSidePlane.Normal.AngleOnPlaneTo(bevel2, distanceVector);

													MyUnit.ConvertFromApiWithRounding(newCut.Bevel1, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);
													MyUnit.ConvertFromApiWithRounding(newCut.Bevel2, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beamM.Beam.Document, true, true);
													// Change Type at the END
													newCut.Type = CutType.VCut;
													return new List<ICut>() { newCut };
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
				// Ignored
			}

			return new List<ICut>();
		}
		

	}
}
