/*
 * Turns a dovetail rectangle mortise family instance on a beam into three rectangular-hole cuts: a
 * centre slot and two flank slots tilted either way by the cone angle. Calculate takes the
 * instance's connector point and the point one CNC Depth away along the cross product of facing
 * and hand orientation. It uses that second point to choose the entry face, and the beam face
 * closest to the facing direction as the side face. The static helpers pick matching elements by
 * their type's CNC Type and CNC Command values, drop duplicates that share a host and location,
 * and supply the depth point and direction that the tenon parser also reuses.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class DovtailRectangleMortiseByDetailCutParser : ICutParser
    {
        /// <summary>
        /// Returns an empty list when the cut, element or beam is missing, the element fails the
        /// mortise test, or a plane is not found. It also returns an empty list when the side face
        /// equals the entry face or is neither neighbour of it. Otherwise it adds three cuts in
        /// this order: centre, anticlockwise flank, clockwise flank.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            var cuts = new List<ICut>();

            try

            {
                #region get narrow window
                if (cut != null && cut.CuttingElement is FamilyInstance && IsDovtailRectangleMortiseElement(cut.CuttingElement as FamilyInstance))
                {
                    var element = (cut.CuttingElement as FamilyInstance);

                    if (beamM != null && element != null)
                    {
                        var cutPoint = CutParsingHelperUtils.GetLocationPointByConnector(element);

                        if (cutPoint != null)
                        {
                            // The point one CNC Depth from the connector, not the connector
                            // itself, decides which beam face becomes wallPlane; it is also the
                            // centre slot's insertion point.
                            var cutPoint2 = OpositeSideLocationPoint(element);


                            var wallPlane = beamM.BP.FindNearestPlaneToPoint(cutPoint2);
                            if (wallPlane != null)
                            {
                                var cutPosition = beamM.BP.FindPositionByNormal(wallPlane.Normal);
                                // sidePlane is the beam face whose normal is at the smallest angle
                                // to FacingOrientation; it is the reference side, the plane the
                                // flank lines are clipped to, and the face the slot length is
                                // measured back from.
                                var sidePlane = beamM.BP.FindPlaneBySmallestAngleToDirInRegardsOfRightPlane(element.FacingOrientation, out CutPosition sidePlaneCP);

                                // The side face must have a position other than None and must be a
                                // different face from the entry face.
                                if (sidePlaneCP != CutPosition.None && sidePlaneCP != cutPosition && sidePlane != null)
                                {

                                    #region Get right and left planes

                                    Plane leftPlane = null;
                                    Plane rightPlane = null;
                                    beamM.BP.FindLeftRightSidePlanesForCutPossition(wallPlane, ref leftPlane, ref rightPlane);

                                    #endregion
                                    if (leftPlane != null && rightPlane != null)
                                    {
                                        // The side face must be one of the two faces next to the
                                        // entry face, matched by normal.
                                        if (sidePlane.Normal.IsTwoPointsEqualByDoubleComparison(leftPlane.Normal) || sidePlane.Normal.IsTwoPointsEqualByDoubleComparison(rightPlane.Normal))
                                        {

                                            #region get beam height and with and cut assignemnts


                                            var Offset_Top = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Offset"));
                                            var Offset_Top_Out_beam = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "Offset_Top"));
                                            // The slot width loses CNC Offset on both edges: Width
                                            // Max 0.5 with CNC Offset 0.05 gives Height_Max 0.4.
                                            var Height_Max = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "Width Max")) - Offset_Top * 2;

                                            var depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Depth"));
                                            var length = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Length"));
                                            // CNC Cone is passed straight to
                                            // Transform.CreateRotation, so it is taken in radians.
                                            var mortiseAngle = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Cone"));
                                            #endregion

                                            #region Convert values to corosponding refference line points / Get new coordinates of slots

                                            // The connector is carried along FacingOrientation
                                            // onto the side face, then stepped back half the CNC
                                            // Length, so cutPoint is mid-length and cutBottom the
                                            // far end: with length 0.4 they lie 0.2 and 0.4 behind
                                            // the side face.
                                            cutPoint = IntersectionUtils.CurvePlaneIntersection(Geometry.LineUtils.NewLineUnbound(cutPoint, element.FacingOrientation), sidePlane, true) + element.FacingOrientation.Negate() * (length / 2);

                                            var cutBottom = cutPoint + element.FacingOrientation.Negate() * (length / 2);
                                            #endregion

                                            #region Prep rotation of matrices
                                            var transformAntiClock = Transform.CreateRotation(wallPlane.Normal, mortiseAngle);
                                            // 2π minus the cone angle turns the same as minus the
                                            // cone angle, so the two transforms tilt the facing
                                            // direction equally to either side about the
                                            // entry-face normal.
                                            var transformClock = Transform.CreateRotation(wallPlane.Normal, 2 * Math.PI - mortiseAngle);



                                            #endregion

                                            #region Calculate new solid X,Y,Z

                                            var dirCutAnchorPoint = cutBottom;
                                            // Flank anchors sit half the slot width either side of
                                            // cutBottom, along the beam's Left and Right face
                                            // normals.
                                            var dirCutAnchorPoint1 = ((dirCutAnchorPoint + beamM.BP.Left.Normal * (Height_Max / 2)));
                                            var dirCutAnchorPoint2 = ((dirCutAnchorPoint + beamM.BP.Right.Normal * (Height_Max / 2)));

                                            var DirCutAnchorVector = transformAntiClock.OfVector(element.FacingOrientation);
                                            var DirCutAnchorVectorPoint = transformClock.OfVector(element.FacingOrientation);


                                            // Each flank line starts at its anchor, runs along its
                                            // tilted direction and is cut off where it meets the
                                            // side face; that segment gives the flank slot's
                                            // length.
                                            var Solid_PredZ_X_ls1 = Geometry.LineUtils.NewLineUnbound(dirCutAnchorPoint1, DirCutAnchorVector);
                                            var intersect = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls1, sidePlane, true);

                                            var Solid_PredZ_X_ls2 = LineUtils.NewLineBound(dirCutAnchorPoint1, intersect);

                                            var Solid_PredZ_X_ls3 = LineUtils.NewLineUnbound(dirCutAnchorPoint2, DirCutAnchorVectorPoint);

                                            var intersect1 = IntersectionUtils.CurvePlaneIntersection(Solid_PredZ_X_ls3, sidePlane, true);

                                            var Solid_PredZ_X_ls4 = LineUtils.NewLineBound(dirCutAnchorPoint2, intersect1);

                                            // A quarter turn about the entry-face normal, in
                                            // opposite senses for the two flanks, gives the
                                            // perpendicular along which each flank midpoint is
                                            // shifted by half the width to place that flank slot.
                                            var anchor2 = Transform.CreateRotation(wallPlane.Normal, -Math.PI / 2);
                                            var anchor2Point1 = Transform.CreateRotation(wallPlane.Normal, Math.PI / 2);
                                            var dirCutAnchor2 = anchor2.OfVector(DirCutAnchorVector);
                                            var dirCutAnchor2Point = anchor2Point1.OfVector(DirCutAnchorVectorPoint);


                                            var midCutPoint1 = CurveUtils.GetMiddlePointOfCurve(Solid_PredZ_X_ls2) + dirCutAnchor2 * (Height_Max / 2);
                                            var midCutPoint2 = CurveUtils.GetMiddlePointOfCurve(Solid_PredZ_X_ls4) + dirCutAnchor2Point * (Height_Max / 2);

                                            #endregion


                                            // Centre slot: its length is the CNC Length, and its
                                            // angle is FacingOrientation against the side-face
                                            // normal, measured in the entry-face plane.
                                            var prop1 = new RectHoleCut(cut);
                                            prop1.Type = CutType.RectangularHole;
                                            prop1.Position = cutPosition;
                                            prop1.Angle = AngleUtils.GetAngleOnPlane(element.FacingOrientation, sidePlane.Normal, wallPlane.Normal);
                                            prop1.CutDepth = depth;
                                            prop1.CutLenght = length;
                                            prop1.CutWidth = Height_Max;
                                            prop1.CutPositionPlane = wallPlane;
                                            prop1.DepthPoint = cutPoint;
                                            prop1.InsertionPoint = cutPoint2;
                                            prop1.DistanceFromStart =CutParsingHelperUtils.DistanceFromStart(cutPoint, beamM.BP.StartPlaneForDistance);
                                            // Distance from the reference side is the gap between
                                            // the point and its projection onto the side face.
                                            prop1.DistanceFromReferenceSide = cutPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane, cutPoint));
                                            
                                            cuts.Add(prop1);

                                            // Flank slots share the centre slot's position, depth,
                                            // width, plane and depth point, but take their length
                                            // from the clipped flank line, their angle from the
                                            // tilted direction, and their insertion point and
                                            // distances from the shifted midpoint.
                                            var prop2 = new RectHoleCut(cut);
                                            prop2.Type = CutType.RectangularHole;
                                            prop2.Position = cutPosition;
                                            prop2.Angle = AngleUtils.GetAngleOnPlane(sidePlane.Normal, DirCutAnchorVector, wallPlane.Normal);
                                            prop2.CutDepth = depth;
                                            prop2.CutLenght = Solid_PredZ_X_ls2.ApproximateLength;
                                            prop2.CutWidth = Height_Max;
                                            prop2.CutPositionPlane = wallPlane;
                                            prop2.DepthPoint = cutPoint;
                                            prop2.InsertionPoint = midCutPoint1;
                                            prop2.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(midCutPoint1, beamM.BP.StartPlaneForDistance);
                                            prop2.DistanceFromReferenceSide = midCutPoint1.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane, midCutPoint1));
                                            
                                            cuts.Add(prop2);


                                            var prop3 = new RectHoleCut(cut);
                                            prop3.Type = CutType.RectangularHole;
                                            prop3.Position = cutPosition;
                                            prop3.Angle = AngleUtils.GetAngleOnPlane(sidePlane.Normal, DirCutAnchorVectorPoint, wallPlane.Normal);
                                            prop3.CutDepth = depth;
                                            prop3.CutLenght = Solid_PredZ_X_ls4.ApproximateLength;
                                            prop3.CutWidth = Height_Max;
                                            prop3.CutPositionPlane = wallPlane;
                                            prop3.DepthPoint = cutPoint;
                                            prop3.InsertionPoint = midCutPoint2;
                                            prop3.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(midCutPoint2, beamM.BP.StartPlaneForDistance);
                                            prop3.DistanceFromReferenceSide = midCutPoint2.DistanceTo(ProjectionUtils.PointProjectionOnPlane(sidePlane, midCutPoint2));
                                            
                                            cuts.Add(prop3);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                #region Exceptions

                // Any exception throws away cuts already added, so the result holds all three
                // slots or none.
                cuts = new List<ICut>();

                #endregion
            }
            return cuts;
        }

        /// <summary>
        /// Besides the element test, the CutInfo must already be typed as DovtailRectangleMortise.
        /// </summary>
        public static bool IsPossibleDovtailRectangleMortiseCuts(IParsedBeam beam, CutInfo cut)
        {
            return cut != null && cut.CuttingElement != null &&
                   IsDovtailRectangleMortiseElement(cut.CuttingElement as FamilyInstance) &&
                   cut.Type == CutType.DovtailRectangleMortise;
        }

        /// <summary>
        /// A null or empty input gives an empty list; the first of several instances with the same
        /// host id and an equal location point is the one kept.
        /// </summary>
        public static List<FamilyInstance> FindDovtailRectangleMortises(List<Element> elements)
        {
            var fis = new List<FamilyInstance>();

            if (!elements.IsNullOrEmptyIList())
                foreach (var e in elements)
                {
                    // The mortise test runs first and requires a host, so Host.Id is read only on
                    // instances that passed it.
                    if (IsDovtailRectangleMortiseElement(e as FamilyInstance) && !fis.Any(c => (e as FamilyInstance).Host.Id == c.Host.Id && c.GetLocationPointPoint().IsTwoPointsEqualByDoubleComparison(e.GetLocationPointPoint())))
                        fis.Add(e as FamilyInstance);
                }
            return fis;
        }
        /// <summary>
        /// True only for a hosted instance whose type's CNC Type reads bvx and whose CNC Command
        /// reads dovetail rectangle mortise, both compared after lower-casing; null input or any
        /// exception while reading gives false.
        /// </summary>
        public static bool IsDovtailRectangleMortiseElement(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    var acceptableFamilyTypes = new List<string>() { "dovetail rectangle mortise" };

                    return (e != null && e.Host != null && e.Symbol.GetParameterValueString("CNC Type").ToLower() == "bvx" &&
                            acceptableFamilyTypes.Any(c => c == e.Symbol.GetParameterValueString("CNC Command").ToLower()));
                }

            }
            catch
            {

            }
            return false;
        }


        /// <summary>
        /// Moves the connector point CNC Depth along GetDirection: location (0,0,0), direction
        /// (0,0,1) and depth 0.3 give (0,0,0.3). Returns null for no location, zero depth, no
        /// direction, or an exception.
        /// </summary>
        public static XYZ OpositeSideLocationPoint(FamilyInstance element)
        {
            try
            {
                var location = CutParsingHelperUtils.GetLocationPointByConnector(element);
                if (location != null)
                {
                    var cutDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Depth"));
                    if (!cutDepth.IsDoublesEqual(0))
                    {
                        var direction = GetDirection(element);
                        if (direction != null)
                            return location + direction * cutDepth;
                    }
                }
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Unit vector perpendicular to both facing and hand orientation; any exception gives null.
        /// </summary>
        public static XYZ GetDirection(FamilyInstance element)
        {
            try
            {
                return VectorUtils.GetCrossProduct(element?.FacingOrientation, element?.HandOrientation)?.Normalize();
            }
            catch
            {

            }
            return null;
        }

    }
}
