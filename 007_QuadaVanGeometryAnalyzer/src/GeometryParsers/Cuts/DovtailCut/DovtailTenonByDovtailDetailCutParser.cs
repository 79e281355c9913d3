/*
 * Recognises dovetail tenon family instances and turns one into a DovtailTenon cut measured
 * against a parsed beam. IsDovtailTenonsElement is the filter used by Calculate,
 * IsPossibleDovtailTenonCuts and FindDovtailTenons. CreateDovtailTenonFromElement builds the
 * geometry from the connector point, the facing and hand directions, and the beam's side planes,
 * and it uses OpositeSideLocationPoint for the far point. Failures come back as null, false or an
 * empty list, and exceptions are caught locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.DovtailCut
{
    public class DovtailTenonByDovtailDetailCutParser : ICutParser
    {
        /// <summary>
        /// Yields zero or one DovtailTenon; exceptions, a null cut among them, give an empty list
        /// instead.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> cuts = new List<ICut>();

                // A cutting element that is not a FamilyInstance becomes null through `as`, and
                // IsDovtailTenonsElement returns false for it.
                if (cut.CuttingElement != null && IsDovtailTenonsElement((cut.CuttingElement as FamilyInstance)))
                {
                    DovtailTenon dovtailTenon = CreateDovtailTenonFromElement(beam,
                        cut.CuttingElement as FamilyInstance,
                        cut.Position == CutPosition.Left ?
                        VectorDirection.Left :
                        VectorDirection.Right);
                    if (dovtailTenon != null)
                        cuts.Add(dovtailTenon);
                }

                return cuts;
            }
            catch { }
            return new List<ICut>();
        }

        /// <summary>
        /// Unlike the mortise parser, the orientation here chooses the reference normal for the
        /// plane search and the formulas for Angle and Bevel, so passing the wrong side changes the
        /// measured angles.
        /// </summary>
        public static DovtailTenon CreateDovtailTenonFromElement(IParsedBeam beamM, FamilyInstance tenon, VectorDirection orientation)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    // Starts from the connector point, not the element's location point.
                    XYZ locationPoint = tenon.GetLocationPointByConnector();
                    double len = tenon.GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();
                    // A zero "CNC Length" (within tolerance) rejects the element, since the depth
                    // point and the offset both depend on it.
                    if (locationPoint != null && !DoubleUtilities.IsDoublesEqual(0, len))
                    {

                        // The depth point lies half the length along the facing direction; for
                        // example, location (0,0,0), facing (1,0,0) and length 0.2 give (0.1,0,0).
                        XYZ depthPoint = locationPoint + tenon.FacingOrientation * (len / 2);
                        // Picks the beam side plane closest in angle to the facing direction,
                        // judged against the beam's left normal for Left or its right normal for
                        // Right.
                        Plane planeByDir = beamM.BP.FindSidePlaneBySmallestAngleToDir(tenon.FacingOrientation,
                            orientation == VectorDirection.Left ?
                            beamM.BP.Left.Normal :
                            beamM.BP.Right.Normal);
                        if (planeByDir != null)
                        {
                            // A side plane whose normal maps to no position rejects the element.
                            CutPosition pos = beamM.BP.FindPositionByNormal(planeByDir.Normal);
                            if (pos != CutPosition.None)
                            {
                                Plane left = null;
                                Plane right = null;
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(planeByDir, ref left, ref right);

                                if (left != null && right != null)
                                {
                                    // The plane at right angles to the chosen side plane is used
                                    // only to measure Bevel.
                                    Plane planeWith90DegAngle = beamM.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(planeByDir);
                                    DovtailTenon dovtailTenon = new DovtailTenon() { Orientation = orientation };
                                    dovtailTenon.Point = depthPoint;
                                    dovtailTenon.PointOposite = OpositeSideLocationPoint(tenon);
                                    dovtailTenon.Length = len;
                                    // Offset and DistanceFromStart are both measured from where
                                    // the location-to-depth segment meets the chosen side plane,
                                    // not from the raw location point.
                                    XYZ intersect = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(locationPoint, depthPoint), planeByDir, true);
                                    dovtailTenon.Offset = depthPoint.DistanceTo(intersect);
                                    dovtailTenon.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(intersect, beamM.BP.StartPlaneForDistance);
                                    dovtailTenon.Angle = Math.PI / 2;
                                    // The two sides use mirrored operands. Left measures Angle
                                    // from the reversed facing direction to the beam's right
                                    // normal, while Right measures it from the reversed left
                                    // normal to the facing direction. Bevel swaps hand orientation
                                    // and the 90° plane normal (negated on Right) in the same way.
                                    if (orientation == VectorDirection.Left)
                                    {
                                        dovtailTenon.Angle = AngleUtils.GetAngleOnPlane(tenon.FacingOrientation.Negate(), beamM.BP.Right.Normal, right.Normal);
                                        dovtailTenon.Bevel = AngleUtils.GetAngleOnPlane(planeWith90DegAngle.Normal, tenon.HandOrientation, tenon.FacingOrientation);
                                    }
                                    else
                                    {
                                        dovtailTenon.Angle = AngleUtils.GetAngleOnPlane(beamM.BP.Left.Normal.Negate(), tenon.FacingOrientation, right.Normal);
                                        dovtailTenon.Bevel = AngleUtils.GetAngleOnPlane(tenon.HandOrientation, planeWith90DegAngle.Normal.Negate(), tenon.FacingOrientation);
                                    }
                                    // Bevels above a right angle wrap down by a full turn; for
                                    // example, 3π/2 (270°) becomes -π/2 (-90°).
                                    if (dovtailTenon.Bevel > Math.PI / 2)
                                        dovtailTenon.Bevel -= 2 * Math.PI;

                                    dovtailTenon.Position = pos;

                                    dovtailTenon.ReferenceSide = tenon.GetParameter_InstanceOrType("CNC Reference side").GetParameterValueAsInteger(-1);
                                    dovtailTenon.Rotation = tenon.GetParameter_InstanceOrType("CNC Rotation").GetParameterValueAsDoubleNotNullable();
                                    dovtailTenon.Width = tenon.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable();
                                    dovtailTenon.Cone = tenon.GetParameter_InstanceOrType("CNC Cone").GetParameterValueAsDoubleNotNullable();
                                    dovtailTenon.Depth = tenon.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();
                                    // CrossMeas is the perpendicular distance from the connector
                                    // point (not the depth point) to the right side plane.
                                    dovtailTenon.CrossMeas = locationPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(right, locationPoint));
                                    dovtailTenon.MiddlePlane = tenon.GetParameter_InstanceOrType("CNC Center run").GetParameterValueAsDoubleNotNullable();
                                    return dovtailTenon;
                                }
                            }
                        }
                    }
                   
                }
            }
            catch { }
            // Reached when any lookup fails, the length is zero, or an exception is thrown.
            return null;
        }

        /// <summary>
        /// True only for a non-null cut whose element passes the tenon check and whose Type is
        /// already DovtailTenon; the beam argument is not read.
        /// </summary>
        public static bool IsPossibleDovtailTenonCuts(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                return cut != null
                    && cut.CuttingElement != null
                    && IsDovtailTenonsElement((cut.CuttingElement as FamilyInstance))
                    && cut.Type == CutType.DovtailTenon;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns an empty list for a null or empty input. An element is skipped when one already
        /// kept has the same host id and the same location point within tolerance, so for two
        /// tenons at one spot on one host only the first is kept.
        /// </summary>
        public static List<FamilyInstance> FindDovtailTenons(List<Element> elements)
        {
            List<FamilyInstance> resultElements = new List<FamilyInstance>();
            if (elements.IsNullOrEmptyIList() == false)
            {
                foreach (Element e in elements)
                {
                    if (IsDovtailTenonsElement(e as FamilyInstance)
                        && !resultElements.Any(c => (e as FamilyInstance).Host.Id == c.Host.Id && LocationUtils.GetLocationPointPoint(c).IsTwoPointsEqualByDoubleComparison(e.GetLocationPointPoint())))
                        resultElements.Add(e as FamilyInstance);
                }
            }
            return resultElements;
        }

        /// <summary>
        /// Requires a hosted instance whose symbol has "CNC Type" equal to "bvx" and "CNC Command"
        /// equal to "dovetail tenon", both compared after lower-casing. A null element returns
        /// false, and a symbol value that comes back null makes ToLower throw, which the catch
        /// turns into false.
        /// </summary>
        public static bool IsDovtailTenonsElement(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    List<string> familyNames = new List<string>()
                    {
                        "dovetail tenon"
                    };

                    return e != null
                        && e.Host != null
                        && e.Symbol.GetParameterValueString("CNC Type").ToLower() == "bvx"
                        && familyNames.Any(c => c == e.Symbol.GetParameterValueString("CNC Command").ToLower());
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Moves the connector point by "CNC Depth" along the unit cross product of hand and facing
        /// orientation. For example, hand (1,0,0), facing (0,1,0), point (2,3,0) and depth 0.5 give
        /// (2,3,0.5). A null point, a zero depth or an exception gives null.
        /// </summary>
        public static XYZ OpositeSideLocationPoint(FamilyInstance element)
        {
            try
            {
                XYZ point = element.GetLocationPointByConnector();
                if (point != null)
                {
                    double depth = element.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();
                    if (!depth.IsDoublesEqual(0))
                    {
                        XYZ dir = VectorUtils.GetCrossProduct(element.HandOrientation, element.FacingOrientation)?.Normalize();
                        if (dir != null)
                        {
                            return point + dir * depth;
                        }
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
