/*
 * Recognizes a one-sided birdsmouth notch on a hip or valley rafter from a pair of planar cut
 * faces and turns it into a single BirdMouthHipValley cut. Calculate first asks
 * CalculateInitialInfo to check the two faces and to pick the side plane they notch into, an angle
 * plane, the inclined face and the bevel angle. That helper also writes the chosen side into
 * cut.Position, which Calculate later copies onto the result. Calculate then measures the notch
 * against the beam's planes and edges to fill in distance, ridge height, right angle and purlin
 * values. Any failed check, or any exception, gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class HipValleyOneSideBirdMouthCutHundegger:ICutParser
    {
        /// <summary>
        /// Returns either one cut or none. Every check that fails falls through to the empty list
        /// at the end, as does an angleRight of exactly a right angle.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {


				// This call must come first because it sets cut.Position, which the result copies
				// below.
				var birdInitialInfo = CalculateInitialInfo(beamM, cut);

                if(birdInitialInfo!=null)
                {
                    // Takes the beam plane facing the opposite way to the angle plane, so the
                    // notch lies between the angle plane and this plane.
                    var sidePlane = beamM.BP.FindPlaneByNormal(birdInitialInfo.AnglePlane.Normal.Negate());




                    // The angle between the inclined face normal and the side-plane normal,
                    // measured on the angle plane, only chooses the orientation below.
                    var angle = birdInitialInfo.MainFI.N.AngleOnPlaneTo(birdInitialInfo.PositionPlane.Normal, birdInitialInfo.AnglePlane.Normal);
                    var mainFi = birdInitialInfo.MainFI;
                    // Edges of the inclined face that lie on the angle plane form the low level,
                    // and edges on the opposite plane form the high level. Both must exist, or no
                    // cut is produced.
                    var minRoofFAce = mainFi.ExtractEagesOnPlane(birdInitialInfo.AnglePlane);
                    var maxroofFace = mainFi.ExtractEagesOnPlane(sidePlane);
                    if (!CollectionUtils.IsNullOrEmptyIList(minRoofFAce) && !CollectionUtils.IsNullOrEmptyIList(maxroofFace))
                    {
                        var ptsMinLevel = CurveUtils.GetPointsOfCurves(EdgeUtils.GetEdgesAsCurves(minRoofFAce));
                        if (!CollectionUtils.IsNullOrEmptyIList(ptsMinLevel))
                        {
	                        // After sorting along the negated side-plane normal, the last point
	                        // becomes the reference point of the notch.
	                        ptsMinLevel = ptsMinLevel.SortPointsInDirection(birdInitialInfo.PositionPlane.Normal.Negate());
							var ptMin = ptsMinLevel.Last();

	                        // Moves the reference point 0.001 along the beam's right normal, so
	                        // later distances are taken just inside that edge.
	                        ptMin = ptMin + 0.001 * beamM.BP.Right.Normal;
							var orientation = VectorDirection.VectorZAxis;
	                        // An angle below a right angle (for example 1.2 rad) switches the
	                        // orientation from the Z axis to half X, half Y.
	                        if (angle < Math.PI / 2)
	                        {
		                        orientation = VectorDirection.VectorHalfXHalfY;
	                        }

							if (ptMin != null)
                            {


                                var positionStartRemark = ptMin.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                                // The perpendicular distance from the reference point to the side
                                // plane, for example 0.3 when the point lies 0.3 off that plane,
                                // becomes RidgeHeight.
                                var cutCenter = ptMin.DistanceTo( ProjectionUtils.PointProjectionOnPlane(birdInitialInfo.PositionPlane, ptMin));
                                // The connection line is stretched by 1000000 at both ends so that
                                // it reaches both planes before it is intersected with them.
                                var lengthenedConnection = birdInitialInfo.ConnectionLine.LengthenLine(1000000, 1000000);
                                var intersectSide = IntersectionUtils.CurvePlaneIntersection(lengthenedConnection, birdInitialInfo.AnglePlane, false);
                                var intersectBottom = IntersectionUtils.CurvePlaneIntersection(lengthenedConnection, sidePlane, false);
                                // The vector runs from the hit on the angle plane to the hit on
                                // the opposite plane, giving the direction of the notch bottom.
                                var vectorBottom = VectorUtils.GetVector(intersectSide, intersectBottom);
                                var type = CutType.HipRafterBirdsmouth;
                                var dirRight = beamM.BP.Right.Normal;
                                // The angle from the right direction to the notch-bottom vector,
                                // measured on the inclined face's plane, decides between hip and
                                // valley.
                                double angleRight = dirRight.AngleOnPlaneTo(vectorBottom, mainFi.N);
                                if(!DoubleUtilities.IsDoublesEqual(angleRight, Math.PI / 2))
                                {
	                                // Above a right angle the cut counts as a valley birdsmouth,
	                                // and the angle is measured again from the notch bottom to the
	                                // left direction, so both types report it from their own side.
	                                if (angleRight > Math.PI / 2) 
	                                {
		                                
		                                
		                                type = CutType.ValleyRafterBirdsmouth;
		                                angleRight =  vectorBottom.AngleOnPlaneTo(dirRight.Negate(), mainFi.N);
	                                }
	                                var retCut = new BirdMouthHipValley(cut);
	                                retCut.Orientation = orientation;
	                                retCut.DistanceFromStart = ptMin.DistanceFromStart(beamM.BP.StartPlaneForDistance);
	                                retCut.Type = type;
	                                retCut.Position = cut.Position;
	                                retCut.Bevel = birdInitialInfo.BevelAngle;
	                                retCut.AngleRight = angleRight;
	                                retCut.CutCenterDistanceFromRightSide = 0.0;
	                                retCut.RidgeHeight = cutCenter;
	                                EdgeUtils.GetPoints(minRoofFAce).SortPointsInDirection(beamM.BP.Right.Normal);
	                                EdgeUtils.GetPoints(maxroofFace).SortPointsInDirection(beamM.BP.Right.Normal);

	                                // The point of the high-level edges that lies farthest from
	                                // the reference point serves as the far end of the notch.
	                                var ptmostIn = PointUtils.GetMostDistantPoint(EdgeUtils.GetPoints(maxroofFace), ptMin);
	                                var lineRot = LineUtils.NewLineUnbound(ptmostIn, birdInitialInfo.ConnectionLine.GetVectorOfCurve());
	                                // The perpendicular foot of the reference point on a line
	                                // through the far point, parallel to the connection line,
	                                // gives the notch depth across that line.
	                                var ptBottLine = lineRot.GetPointProjectedWith90Deg(ptMin);
	                                var dist = ptMin.DistanceTo(ptBottLine);
	                                // Both purlin values get the same depth because only one side
	                                // is notched.
	                                retCut.PurlinRight = dist;
	                                retCut.PurlinLeft = dist;
	                                return new List<ICut>(){retCut};


                                }
                            }
                        }
                    }

                }

               
            }
            catch
            {
                // ignored
            }
            // Reached when any check fails, when angleRight equals a right angle, or after a
            // swallowed exception.
            return new List<ICut>();
        }

        /// <summary>
        /// Returns null unless the two cut faces form a valid one-sided birdsmouth. On success it
        /// also writes the recognized side into cut.Position.
        /// </summary>
        internal static OneSidedBirdInitialInfo CalculateInitialInfo(IParsedBeam beam, CutInfo cut)
        {
            OneSidedBirdInitialInfo birdInitialInfo = null;
            // Exactly two faces are needed, and both must be planar.
            if (cut.CutFaces.All(f => f.F is PlanarFace) && cut.CutFaces.Count == 2)
            {
                // The shared edge of the two faces must be a straight line. Its direction drives
                // every later intersection test.
                var fPlanes = FaceInfo.GetConnectionEdge(cut.CutFaces[0], cut.CutFaces[1]);
                if (fPlanes != null && fPlanes.AsCurve() is Line)
                {
                    var connectionLine = fPlanes.AsCurve() as Line;
                    fPlanes.AsCurve().CurveProjectionOnPlane(beam.BP.Left);
                    // A connection line parallel to a side-plane normal, in either sense, is
                    // rejected.
                    if (!beam.BP.SidePlanes.Any(x => x.Normal.IsVectorsEqualAnySideByPointCompare(connectionLine.GetVectorOfCurve())))
                    {
                        var lengthended = connectionLine.LengthenLine(1000000, 1000000);
                        // The stretched line may touch the beam only along edges. If it passes
                        // through the inside of any face, the pair is not treated as this notch.
                        if (!CutParsingHelperUtils.IsLineIntersectingAnyFaceNotOnEdge(lengthended, beam.Faces))
                        {
	                        var intersectigPlanesByConnectioEdge = beam.BP.FindIntersectingPlanes(lengthended, true, true, false);
	                        // The line must cross exactly two beam planes, and their normals must
	                        // be opposite within 0.0001, meaning it runs straight across the beam.
	                        if (intersectigPlanesByConnectioEdge.Count == 2 && intersectigPlanesByConnectioEdge[0].Item2.Normal.IsTwoPointsEqualByDoubleComparison(intersectigPlanesByConnectioEdge[1].Item2.Normal.Negate(), 0.0001))
	                        {

		                        var ptf1 = cut.CutFaces[0];
		                        var ptf2 = cut.CutFaces[1];

		                        XYZ vector1 = null;
		                        XYZ vector2 = null;
		                        // Gets a direction lying in each face, using the document's
		                        // short-curve tolerance.
		                        FaceInfo.GetVectorsOnConnectedFaces(ptf1, ptf2, ref vector1, ref vector2, beam.Beam.Document.Application.ShortCurveTolerance);

		                        // Rays of length 1000000 from each face centre, along its normal
		                        // and along its in-face vector, find the beam planes that each
		                        // face points towards.
		                        var lineN1 = LineUtils.NewLineBound(cut.CutFaces[0].C, cut.CutFaces[0].C + cut.CutFaces[0].N * 1000000);
		                        var lineN2 = LineUtils.NewLineBound(cut.CutFaces[1].C, cut.CutFaces[1].C + cut.CutFaces[1].N * 1000000);


		                        var lineV1 = LineUtils.NewLineBound(cut.CutFaces[0].C, cut.CutFaces[0].C + vector1 * 1000000);
		                        var lineV2 = LineUtils.NewLineBound(cut.CutFaces[1].C, cut.CutFaces[1].C + vector2 * 1000000);


		                        var intersectigPlanes = beam.BP.FindIntersectingPlanes(lineN1, true, true, false);



		                        var intersectigPlanes2 = beam.BP.FindIntersectingPlanes(lineN2, true, true, false);


		                        intersectigPlanes.AddRange(beam.BP.FindIntersectingPlanes(lineV1, true, true, false));
		                        intersectigPlanes2.AddRange(beam.BP.FindIntersectingPlanes(lineV2, true, true, false));

		                        var l1 = beam.BP.FindIntersectingPlanes(lineV1, true, true, false);
		                        var l2 = beam.BP.FindIntersectingPlanes(lineV2, true, true, false);
		                        if (intersectigPlanes.Count > 0 && intersectigPlanes2.Count > 0)
		                        {
			                        // Left and right planes are dropped, and each position is kept
			                        // once, keeping its first hit.
			                        intersectigPlanes.RemoveAll(x => x.Item1 == CutPosition.Left || x.Item1 == CutPosition.Right);
			                        intersectigPlanes2.RemoveAll(x => x.Item1 == CutPosition.Left || x.Item1 == CutPosition.Right);

			                        intersectigPlanes = intersectigPlanes.GroupBy(p => p.Item1).Select(g => g.First()).ToList();
			                        intersectigPlanes2 = intersectigPlanes2.GroupBy(p => p.Item1).Select(g => g.First()).ToList();

			                        // Positions already crossed by the connection line are
			                        // removed, so only the plane the notch opens into remains.
			                        intersectigPlanes.RemoveAll(x => intersectigPlanesByConnectioEdge.Any(y => y.Item1 == x.Item1));
			                        intersectigPlanes2.RemoveAll(x => intersectigPlanesByConnectioEdge.Any(y => y.Item1 == x.Item1));



			                        // A position counts only if both faces' rays hit it.
			                        var common = intersectigPlanes.FindAll(x => intersectigPlanes2.Find(y => y.Item1 == x.Item1) != null);

			                        // Exactly one shared position is allowed, and its normal must
			                        // match a beam side plane. That plane becomes the side or
			                        // position plane.
			                        if (common.Count == 1 && beam.BP.SidePlanes.Any(x => PointUtils.IsTwoPointsEqual(common[0].Item2.Normal, x.Normal)))
			                        {
				                        var sidePlane = common[0].Item2;

				                        var anglePlane = beam.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(sidePlane);

				                        // Both face vectors are projected onto the angle plane so
				                        // they can be compared in two dimensions.
				                        var VonF1 = vector1.GetVectorOnPlane(anglePlane);
				                        var VonF2 = vector2.GetVectorOnPlane(anglePlane);

				                        var side1 = ptf1;
				                        var side2 = ptf2;

				                        // The helper may reorder the faces and projected vectors
				                        // into left and right. When it reports a swap, the raw
				                        // vectors are swapped too so they stay paired with their
				                        // projections.
				                        if (CutsRecognizer.CutsRecognizeUtils.GetAndDefineLeftRightSides(sidePlane.Normal, anglePlane.Normal, ref side1, ref side2, ref VonF1, ref VonF2)
				                        )
				                        {
					                        PointUtils.SwapPoints(ref vector1, ref vector2);
				                        }



				                        // The two projected vectors must stand at a right angle on
				                        // the angle plane.
				                        if (VonF1.AngleOnPlaneTo(VonF2, anglePlane.Normal).IsDoublesEqual(Math.PI / 2))
				                        {
					                        // At least one raw vector must already lie in the
					                        // angle plane. That vector is taken as the top-face
					                        // direction.
					                        if(PointUtils.IsTwoPointsEqual(vector1, VonF1) || PointUtils.IsTwoPointsEqual(vector2, VonF2))
					                        {
						                        var taOnTopFace = PointUtils.IsTwoPointsEqual(vector1, VonF1) ? VonF1 : VonF2;
						                        // The inclined face is the face whose normal equals
						                        // the top-face direction, and otherwise the second
						                        // face.
						                        var taInclinedPlane = PointUtils.IsTwoPointsEqual(side1.N, taOnTopFace) ? side1 : side2;


						                        var vPosition = sidePlane.Normal;


						                        CutsRecognizer.CutsRecognizeUtils.GetAndDefineLeftRightVectors(sidePlane.Normal, anglePlane.Normal, ref vPosition, ref taOnTopFace);

						                        // The bevel is the angle on the angle plane between
						                        // the side-plane normal and the top-face direction,
						                        // after both are oriented left or right.
						                        var cutAngle = AngleUtils.GetAngleOnPlane(vPosition, taOnTopFace, anglePlane.Normal);
						                        // Only bevels strictly between 0 and a right angle
						                        // are accepted: 0.6 rad passes, while 0 or π/2 give
						                        // null.
						                        if (cutAngle<Math.PI / 2 &&  !cutAngle.IsDoublesEqual(Math.PI / 2)
						                            && !cutAngle.IsDoublesEqual(0))
						                        {
							                        QuadaVan.Revit.UnitUtilities.MyUnit.ConvertFromApiWithRounding(cutAngle, DisplayUnitType.DUT_DECIMAL_DEGREES, UnitType.UT_Angle, beam.Beam.Document, true, true);

							                        // This overwrites the caller's cut with the
							                        // recognized side before the info object is built.
							                        cut.Position = common[0].Item1;

							                        birdInitialInfo = new OneSidedBirdInitialInfo
							                        {
								                        MainFI = taInclinedPlane,
								                        FL = side1,
								                        FR = side2,
								                        ConnectionLine = connectionLine,
								                        VonFL = vector1,
								                        VonFR = vector2,
								                        VonFLP = VonF1,
								                        VonFRP = VonF2,
								                        VForBevel = PointUtils.IsTwoPointsEqual(vector1, VonF1) ? VonF1 : VonF2,
								                        PositionPlane = sidePlane,
								                        AnglePlane = anglePlane,
								                        BevelAngle = cutAngle

							                        };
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

            // Null means one of the checks above failed.
            return birdInitialInfo;
        }
    }
}
