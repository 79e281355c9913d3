/*
 * Builds Tenon cut records from tenon/mortise family instances and can add the drill cuts nested
 * inside those instances. Calculate first checks the element with the mortise parser's
 * IsTenonMortiseElement. It then creates a Tenon through CreateTenonFromElement, using a direction
 * chosen from the cut position. If a drill parser was injected, it also collects drill
 * sub-components via DrillCutByDetailParser.ExtractDrillDetailsCuts and passes each one to that
 * parser's Calculate. The static helpers classify rounded tenons, remove duplicates and map the
 * CNC shape text; all of them catch exceptions and return a neutral value.
 */
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut
{
    /// <summary>
    /// class for parsing tenon by tenon mortise cut
    /// </summary>
    public class TenonByTenonMortiseDetailCutParser : ICutParser
    {
        /// <summary>
        /// When this is null, drill sub-components of the tenon element are not turned into cuts.
        /// </summary>
        private ICutParser _drillByDetailParser = null;

        /// <summary>
        /// class for parsing tenon or mortise elements
        /// </summary>
        /// <param name="drillByDetailParser">parser for drill by detail, can be null</param>
        public TenonByTenonMortiseDetailCutParser(ICutParser drillByDetailParser)
        {
            _drillByDetailParser = drillByDetailParser;
        }

        /// <summary>
        /// calculates tenon by tenon mortise technical specification
        /// </summary>
        /// <param name="beam">parsed beam</param>
        /// <param name="cut">cut info</param>
        /// <returns>returns list of cut objects</returns>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> cuts = new List<ICut>();

                // A null cut throws here, and the catch below then returns an empty list.
                if (cut.CuttingElement != null && MortiseByTenonMortiseDetailCutParser.IsTenonMortiseElement(cut.CuttingElement as FamilyInstance))
                {
                    // A cut at the Left position gives VectorDirection.Left; every other position,
                    // including None, gives Right.
                    Tenon? tenon = CreateTenonFromElement(beam, cut.CuttingElement as FamilyInstance, cut.Position == CutPosition.Left ? VectorDirection.Left : VectorDirection.Right);
                    if (tenon != null)
                    {
                        cuts.Add(tenon);
                    }

                    if (_drillByDetailParser != null)
                    {
                        // The returned list may be null, which the emptiness check guards against.
                        // Each drill's resulting cuts are appended after the tenon, so the tenon
                        // comes first in the list.
                        var drillDetails = Cuts.RoundHoleCut.DrillCutByDetailParser.ExtractDrillDetailsCuts(cut.CuttingElement as FamilyInstance);
                        if (!drillDetails.IsNullOrEmptyIList())
                        {
                            foreach (CutInfo drillCut in drillDetails)
                                cuts.AddRange(_drillByDetailParser.Calculate(beam, drillCut));
                        }
                    }
                }

                return cuts;
            }
            catch { }

            return new List<ICut>();
        }

        /// <summary>
        /// Returns null when either argument is null, the connector point is missing, CNC Length is
        /// zero, any plane lookup fails, or an exception is thrown.
        /// </summary>
        public static Tenon? CreateTenonFromElement(IParsedBeam beamM, FamilyInstance? tenon, VectorDirection orientation)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    XYZ? point = CutParsingHelperUtils.GetLocationPointByConnector(tenon);
                    double length = tenon.GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();
                    if (point != null && !length.IsDoublesEqual(0))
                    {
                        // The connector point is shifted half the tenon length against
                        // FacingOrientation. For example, a point at (0,0,0) with facing (1,0,0)
                        // and a length of 0.5 ft gives (-0.25,0,0).
                        XYZ tenonGlobalPoint = point + tenon.FacingOrientation.Negate() * (length / 2.0);

                        // The face is the beam side plane closest to the negated facing direction.
                        // The left or right beam normal is passed as the second argument,
                        // according to the orientation.
                        Plane plane = beamM.BP.FindSidePlaneBySmallestAngleToDir(tenon.FacingOrientation.Negate(), orientation == VectorDirection.Left ? beamM.BP.Left.Normal : beamM.BP.Right.Normal);
                        if (plane != null)
                        {
                            CutPosition position = beamM.BP.FindPositionByNormal(plane.Normal);
                            if (position != CutPosition.None)
                            {
                                Plane leftPlane = null;
                                Plane rightPlane = null;
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(plane, ref leftPlane, ref rightPlane);
                                if (leftPlane != null && rightPlane != null)
                                {
                                    Tenon result = new Tenon();
                                    result.Orientation = orientation;
                                    result.Point = tenonGlobalPoint;
                                    result.PointOposite = MortiseByTenonMortiseDetailCutParser.OpositeSideLocationPoint(tenon);
                                    result.Width = tenon.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable();
                                    result.Shape = GetShapeFromCNCShapeParameter(tenon);
                                    result.Radius = tenon.GetParameter_InstanceOrType("CNC Corner radius").GetParameterValueAsDoubleNotNullable();
                                    result.Depth = tenon.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();
                                    // This is the perpendicular distance from the shifted point to
                                    // the right plane.
                                    result.CrossMeas = tenonGlobalPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(rightPlane, tenonGlobalPoint));

                                    Plane posDeg90Plane = beamM.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(plane);

                                    result.Angle = Math.PI / 2; //as default value
                                    // The two orientations measure Angle and Bevel with mirrored
                                    // argument orders. On the Right branch the vectors are swapped
                                    // or negated, and the angle is taken about the negated facing
                                    // direction.
                                    if (orientation == VectorDirection.Left)
                                    {
                                        result.Angle = AngleUtils.GetAngleOnPlane(tenon.FacingOrientation, beamM.BP.Right.Normal, rightPlane.Normal);

                                        result.Bevel = AngleUtils.GetAngleOnPlane(tenon.HandOrientation, posDeg90Plane.Normal, tenon.FacingOrientation);
                                    }
                                    else
                                    {
                                        result.Angle = AngleUtils.GetAngleOnPlane(beamM.BP.Left.Normal, tenon.FacingOrientation, rightPlane.Normal);
                                        result.Bevel = AngleUtils.GetAngleOnPlane(posDeg90Plane.Normal.Negate(), tenon.HandOrientation, tenon.FacingOrientation.Negate());
                                    }
                                    // A bevel above π/2 is shifted down by 2π. For example, 3π/2
                                    // becomes -π/2.
                                    if (result.Bevel > Math.PI / 2)
                                    {
                                        result.Bevel = result.Bevel - 2 * Math.PI;
                                    }

                                    result.Position = position;
                                    result.ReferenceSide = tenon.GetParameter_InstanceOrType("CNC Reference side").GetParameterValueAsInteger(-1);

                                    // The segment from the connector point to the shifted point is
                                    // intersected with the face plane. Offset is the distance from
                                    // the shifted point to that intersection, and distance from
                                    // start is measured from the intersection.
                                    XYZ intersectionPoint = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(point, tenonGlobalPoint), plane, true);
                                    result.Offset = tenonGlobalPoint.DistanceTo(intersectionPoint);
                                    result.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(intersectionPoint, beamM.BP.StartPlaneForDistance);

                                    result.Length = length;
                                    result.Rotation = tenon.GetParameter_InstanceOrType("CNC Rotation").GetParameterValueAsDoubleNotNullable();

                                    return result;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// checkes if cut parameters could be used for tenon cut creation
        /// </summary>
        /// <param name="beam">parsed beam</param>
        /// <param name="cut">cut info</param>
        /// <returns>returns true if possible to create tenon, otherwise false</returns>
        public static bool IsPossibleRoundedTenonCuts(IParsedBeam beam, CutInfo? cut)
        {
            try
            {
                if (cut != null && cut.CuttingElement != null)
                {
                    return IsRoundedTenon(cut.CuttingElement as FamilyInstance) && cut.Type == CutType.RoundedTenon;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// converts cnc shape parameter to shape enum object
        /// </summary>
        /// <param name="tenonElement">tenon element</param>
        /// <returns>returns shape of tenon</returns>
        public static TenonShape GetShapeFromCNCShapeParameter(FamilyInstance tenonElement)
        {
            // Round is the result for any unknown text, including "rounded", and also when an
            // exception occurs.
            TenonShape result = TenonShape.Round;

            try
            {
                // The text is lower-cased before matching, so "Square" maps to Square and "Corner
                // Radius" maps to CornerRadius.
                switch (tenonElement.GetParameter_InstanceOrType("CNC Shape").GetParameterValueAsStringNotNullable("Round").ToLower())
                {
                    case "corner radius":
                        result = TenonShape.CornerRadius;
                        break;
                    case "square":
                        result = TenonShape.Square;
                        break;
                    case "rounded":
                    default:
                        result = TenonShape.Round;
                        break;
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// finds rounded tenons in element list
        /// </summary>
        /// <param name="elements">elements in beam host</param>
        /// <returns>returns list of tenon elements in host</returns>
        public static List<FamilyInstance> FindRoundedTenons(List<Element> elements)
        {
            List<FamilyInstance> result = new List<FamilyInstance>();

            if (!elements.IsNullOrEmptyIList())
            {
                foreach (Element element in elements)
                {
                    if (IsRoundedTenon(element as FamilyInstance))
                    {
                        // A tenon is added only if no kept tenon shares its host id and its
                        // location point within 0.0001. For two instances on the same host at the
                        // same point, only the first one is kept.
                        if (!result.Any(c => (element as FamilyInstance).Host.Id == c.Host.Id && PointUtils.IsTwoPointsEqualByDoubleComparison(LocationUtils.GetLocationPointPoint(c), LocationUtils.GetLocationPointPoint(element), 0.0001)))
                        {
                            result.Add(element as FamilyInstance);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// checkes if family instance is tenon by CNC parameters
        /// </summary>
        /// <param name="e">family instance</param>
        /// <returns>returns true if family instance is tenon</returns>
        public static bool IsRoundedTenon(FamilyInstance? e)
        {
            try
            {
                if (e != null)
                {
                    // A tenon must have a host. Its type's CNC Type must equal "bvx" and its CNC
                    // Command must equal "tenon", both compared case-insensitively. A missing
                    // string makes ToLower throw, and the catch then returns false.
                    return e != null && 
                        e.Host != null && 
                           e.Symbol.GetParameterValueString("CNC Type").ToLower() == "bvx" &&
                           e.Symbol.GetParameterValueString("CNC Command").ToLower() == "tenon";
                }
            }
            catch { }

            return false;
        }
    }
}
