/*
 * Turns the same dovetail mortise family instance into the tenon side of the joint: one square
 * tenon plus two seat cuts on the faces either side of it. Calculate finds the beam face whose
 * normal matches the instance's facing orientation and builds two flank lines tilted by the cone
 * angle from the tenon's base. It then clips those lines against that face and the face opposite
 * it. The element test, the depth point and the depth direction come from the mortise parser, so
 * both parsers accept the same instances.
 */
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class DovtailRectangleTenonByDetailCutParser : ICutParser
    {
        /// <summary>
        /// Returns an empty list unless the element passes the mortise test and has a connector
        /// point. A face matching its facing orientation, with both neighbouring faces, must also
        /// be found. Otherwise it returns the tenon, then the right seat, then the left seat.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            var cuts = new List<ICut>();
            try
            {
                //Tenon
                if (cut != null && cut.CuttingElement is FamilyInstance && DovtailRectangleMortiseByDetailCutParser.IsDovtailRectangleMortiseElement(cut.CuttingElement as FamilyInstance))
                {
                    var element = (cut.CuttingElement as FamilyInstance);

                    if (beamM != null && element != null)
                    {
                        var cutPoint = CutParsingHelperUtils.GetLocationPointByConnector(element);

                        if (cutPoint != null)
                        {
                            #region get beam height and with and cut assignemnts

                            // cut.Position picks the face whose normal is the axis for the cone
                            // rotation: Left gives the beam's Left face, any other value the Right
                            // face; the same test sets the tenon's orientation to B or A.
                            var planeByD = cut.Position == CutPosition.Left ? beamM.BP.Left : beamM.BP.Right;

                            // Point one CNC Depth from the connector; only the tenon's distance
                            // from start is measured from it.
                            var cutPoint2 = DovtailRectangleMortiseByDetailCutParser.OpositeSideLocationPoint(element);

                            var posssitions = new CutPosition();

                            // The entry face is the one whose normal matches FacingOrientation;
                            // its position comes back through posssitions, and None stops the
                            // parse.
                            var cutPossitionPlane = beamM.BP.FindPlaneByNormal(element.FacingOrientation, ref posssitions);
                            if (posssitions != CutPosition.None && cutPossitionPlane != null)
                            {
                                Plane leftPlane = null;
                                Plane rightPlane = null;
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(cutPossitionPlane, ref leftPlane, ref rightPlane);

                                if (leftPlane != null && rightPlane != null)
                                {
                                    #region Get input parameters
                                    var Offset_Top = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Offset"));
                                    var Offset_Top_Out_beam = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "Offset_Top"));

                                    var Height_Max = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "Width Max"));

                                    // Two widths come from Width Max: the tenon width subtracts
                                    // Offset_Top once, the flank spacing subtracts CNC Offset on
                                    // both edges. Width Max 0.5, Offset_Top 0.15 and CNC Offset
                                    // 0.05 give Height_Multiple 0.35 and width 0.4.
                                    var Height_Multiple = Height_Max - Offset_Top_Out_beam;

                                    var width = Height_Max - Offset_Top * 2;

                                    var depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Depth"));
                                    var length = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Length"));
                                    var mortiseAngle = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Cone"));
                                    #endregion

                                    #region Convert values to corosponding refference line points / Get new coordinates of slots

                                    // As in the mortise parser, cutPoint lies half the CNC Length
                                    // and cutBottom a full length behind the face, here the entry
                                    // face itself.
                                    cutPoint = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineUnbound(cutPoint, element.FacingOrientation), cutPossitionPlane, true) + element.FacingOrientation.Negate() * (length / 2);

                                    var cutBottom = cutPoint +  element.FacingOrientation.Negate()*(length/2);
                                    #endregion

                                    #region Prep rotation of matrices
                                    var transformAntiClock = Transform.CreateRotation(planeByD.Normal, mortiseAngle);
                                    var transformClock = Transform.CreateRotation(planeByD.Normal, 2 * Math.PI - mortiseAngle);
                                    #endregion

                                    #region Calculate new solid X,Y,Z

                                    var dirCutAnchorPoint = cutBottom;
                                    // Anchors lie half of width out along the normals of the faces
                                    // next to the entry face.
                                    var dirCutAnchorPoint1 = ((dirCutAnchorPoint + leftPlane.Normal * (width/2)));
                                    var dirCutAnchorPoint2 = ((dirCutAnchorPoint + rightPlane.Normal * (width / 2)));

                                    var DirCutAnchorVector = transformAntiClock.OfVector(element.FacingOrientation);
                                    var DirCutAnchorVectorPoint = transformClock.OfVector(element.FacingOrientation);

                                    var Solid_PredZ_X_ls1 = Geometry.LineUtils.NewLineUnbound(dirCutAnchorPoint1, DirCutAnchorVector);
                                    // Each tilted flank line is met with two faces: the one
                                    // opposite the entry face, for seat depth, and the entry face,
                                    // to bound the segment whose midpoint places the seat.
                                    var intersectPlane =beamM.BP.FindPlaneByNormal(cutPossitionPlane.Normal.Negate(), false);
                                    var intersectOpposite = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls1, intersectPlane, true);
                                    var intersect = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls1, cutPossitionPlane, true);

                                    var Solid_PredZ_X_ls2 = LineUtils.NewLineBound(dirCutAnchorPoint1, intersect);

                                    var Solid_PredZ_X_ls3 = LineUtils.NewLineUnbound(dirCutAnchorPoint2, DirCutAnchorVectorPoint);
                                    var intersectPlane1 = intersectPlane;
                                    var intersectOpposite1 = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls3, intersectPlane1, true);
                                    var intersect1 = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls3, cutPossitionPlane, true);

                                    var Solid_PredZ_X_ls4 = LineUtils.NewLineBound(dirCutAnchorPoint2, intersect1);

                                    #endregion

                                    var tenon = new Tenon();

                                    tenon.Position = posssitions;
                                    // The tenon is square, set at π/2 with no bevel; its cross
                                    // measure is the distance from the mid-length point to the
                                    // right face.
                                    tenon.Angle = Math.PI / 2;
                                    tenon.Bevel = 0;
                                    tenon.Depth = depth;
                                    tenon.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(cutPoint2, beamM.BP.StartPlaneForDistance);
                                    tenon.Length = length;
                                    tenon.Width = Height_Multiple;
                                    tenon.CrossMeas = cutPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(rightPlane, cutPoint));

                                    tenon.Shape = TenonShape.Square;
                                    tenon.Orientation = cut.Position == CutPosition.Left ? VectorDirection.B : VectorDirection.A;
                                    cuts.Add(tenon);

                                    var direction = DovtailRectangleMortiseByDetailCutParser.GetDirection(element);
                                    // Seat points are the flank midpoints moved half the CNC Depth
                                    // along the mortise depth direction.
                                    var seatPoint1 = CurveUtils.GetMiddlePointOfCurve(Solid_PredZ_X_ls2) + direction * (depth / 2);
                                    var seatPoint2 = CurveUtils.GetMiddlePointOfCurve(Solid_PredZ_X_ls4) + direction * (depth / 2);

                                    // Right seat: bevel is minus the cone angle, length is CNC
                                    // Depth, and depth is how far the right flank line's hit on
                                    // the opposite face lies from the right face.
                                    var cutSeat = new SeatCut(null);
                                    cutSeat.Type = CutType.SeatCut;
                                    cutSeat.Position = beamM.BP.FindPositionByNormal(rightPlane.Normal);
                                    cutSeat.Angle = Math.PI / 2;
                                    cutSeat.Bevel = -mortiseAngle;
                                    var projection = ProjectionUtils.PointProjectionOnPlane(rightPlane, intersectOpposite1);
                                    cutSeat.CutDepth = intersectOpposite1.DistanceTo(projection);
                                    cutSeat.CutLenght = depth;
                                    cutSeat.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(seatPoint2, beamM.BP.StartPlaneForDistance);
                                    cuts.Add(cutSeat);

                                    // The left seat mirrors it with the left flank line and left
                                    // face, and a positive bevel.
                                    var cutSeat1 = new SeatCut(null);
                                    cutSeat1.Type = CutType.SeatCut;
                                    cutSeat1.Position = beamM.BP.FindPositionByNormal(leftPlane.Normal);
                                    cutSeat1.Angle = Math.PI / 2;
                                    cutSeat1.Bevel = mortiseAngle;
                                    var projection1 = ProjectionUtils.PointProjectionOnPlane(leftPlane, intersectOpposite);
                                    cutSeat1.CutDepth = intersectOpposite.DistanceTo(projection1);
                                    cutSeat1.CutLenght = depth;
                                    cutSeat1.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(seatPoint1, beamM.BP.StartPlaneForDistance);
                                    cuts.Add(cutSeat1);
                                }
                            }

                            #endregion
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                #region Exception

                // Any exception throws away the tenon and any seats already added, giving an empty
                // result.
                cuts = new List<ICut>();

                #endregion
            }
            return cuts;
        }
    }
}
