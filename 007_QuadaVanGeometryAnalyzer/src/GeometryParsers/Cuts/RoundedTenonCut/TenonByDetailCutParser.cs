/*
 * Builds Tenon cuts from Revit family instances whose type marks them as a "bvx" "tenon", plus any
 * drill cuts carried by the same element. Calculate checks the element with IsRoundedTenon and
 * calls CreateTenonFromElement with the orientation mirrored from the cut position. It then hands
 * each drill detail found by DrillCutByDetailParser.ExtractDrillDetailsCuts to the injected drill
 * parser. CreateTenonFromElement sets the tenon point half the "CNC Length" back against the
 * facing orientation and picks a beam side plane. From there it derives the cross measure, angle,
 * bevel, offset and distance from start. Static helpers read the shape, find the opposite-side
 * point, and filter and dedupe tenon elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut
{
    public class TenonByDetailCutParser : ICutParser
    {
        /// <summary>
        /// May be null, in which case Calculate returns only the tenon and skips drill cuts.
        /// </summary>
        private ICutParser _drillByDetailParser;
        public TenonByDetailCutParser(ICutParser drillByDetailParser)
        {
            _drillByDetailParser = drillByDetailParser;
        }
        /// <summary>
        /// Drill cuts are added even when CreateTenonFromElement returns null. Any exception
        /// discards everything collected so far, including the tenon, and returns an empty list.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> result = new List<ICut>();
                if (cut.CuttingElement != null && IsRoundedTenon(cut.CuttingElement as FamilyInstance))
                {
                    // A Left cut gives Right orientation; every other position gives Left.
                    Tenon tennon = CreateTenonFromElement(beam, cut.CuttingElement as FamilyInstance, cut.Position == Enums.CutPosition.Left ? VectorDirection.Right : VectorDirection.Left);
                    if (tennon != null)
                    {
                        result.Add(tennon);
                    }
                    if (_drillByDetailParser != null)
                    {
                        List<CutInfo> ds = DrillCutByDetailParser.ExtractDrillDetailsCuts(cut.CuttingElement as FamilyInstance);
                        if (!CollectionUtils.IsNullOrEmptyIList(ds))
                        {
                            foreach (CutInfo d in ds)
                            {
                                result.AddRange(_drillByDetailParser.Calculate(beam, d));
                            }
                        }
                    }
                }
                return result;
            }
            catch
            {

            }
            return new List<ICut>();
        }
        public static Tenon CreateTenonFromElement(IParsedBeam beamM, FamilyInstance tenon, VectorDirection orientation)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    XYZ revitLocationPoint = CutParsingHelperUtils.GetLocationPointByConnector(tenon);
                    // A length equal to zero, which includes a missing parameter read as zero,
                    // makes the method return null.
                    double length = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Length"));
                    if (revitLocationPoint != null && !DoubleUtilities.IsDoublesEqual(0, length))
                    {
                        // The connector point moves back against the facing direction by half the
                        // length. For example, a connector at (0,0,0) with facing (1,0,0) and
                        // length 10 gives point (-5,0,0).
                        XYZ point = revitLocationPoint + tenon.FacingOrientation.Negate() * length / 2d;
                        // The side plane is chosen by the smallest angle to the negated facing.
                        // The second argument is the beam's Left normal for Right orientation and
                        // its Right normal otherwise.
                        Plane closestPlane = beamM.BP.FindSidePlaneBySmallestAngleToDir(tenon.FacingOrientation.Negate(), orientation == VectorDirection.Right ? beamM.BP.Left.Normal : beamM.BP.Right.Normal);
                        if (closestPlane != null)
                        {
                            Enums.CutPosition position = beamM.BP.FindPositionByNormal(closestPlane.Normal);
                            if (position != Enums.CutPosition.None)
                            {
                                Plane rightPlane = null;
                                Plane leftPlane = null;
                                // Both neighbouring side planes must be found; otherwise no tenon
                                // is built.
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(closestPlane, ref leftPlane, ref rightPlane);
                                if (rightPlane != null && leftPlane != null)
                                {
                                    Tenon t = new Tenon { Orientation = orientation };
                                    t.Point = point;
                                    t.PointOposite = OpositeSideLocationPoint(tenon);
                                    t.Width = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Width"));

                                    t.Shape = GetShapeFromCNCShapeParameter(tenon);
                                    t.Radius = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Corner radius"));
                                    t.Depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Depth"));
                                    // The cross measure is the perpendicular distance from the
                                    // tenon point to the right-hand neighbouring plane, taken as
                                    // the distance to the point's projection onto that plane.
                                    t.CrossMeas = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(rightPlane, point));
                                    Plane topPlane = beamM.BP.FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(closestPlane);

                                    t.Angle = 0.5d * Math.PI;
                                    // The two branches swap argument order: Right measures from
                                    // the facing to the beam's Right normal, while Left measures
                                    // from the beam's Left normal to the facing. The bevel
                                    // likewise uses the negated top normal for Right and the plain
                                    // top normal for Left.
                                    if (orientation == VectorDirection.Right)
                                    {
                                        t.Angle = AngleUtils.GetAngleOnPlane(tenon.FacingOrientation, beamM.BP.Right.Normal, rightPlane.Normal);
                                        t.Bevel = AngleUtils.GetAngleOnPlane(tenon.HandOrientation, topPlane.Normal.Negate(), tenon.FacingOrientation);
                                    }
                                    else
                                    {
                                        t.Angle = AngleUtils.GetAngleOnPlane(beamM.BP.Left.Normal, tenon.FacingOrientation, rightPlane.Normal);
                                        t.Bevel = AngleUtils.GetAngleOnPlane(topPlane.Normal, tenon.HandOrientation, tenon.FacingOrientation);
                                    }
                                    // A bevel above π/2 is shifted down by 2π. For example, 3π/2
                                    // becomes -π/2, while values at or below π/2 are left
                                    // unchanged.
                                    if (t.Bevel > Math.PI / 2d)
                                    {
                                        t.Bevel -= 2 * Math.PI;
                                    }
                                    t.Position = position;
                                    // A missing reference side reads as -1.
                                    t.ReferenceSide = ParameterUtils.GetParameterValueAsInteger(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Reference side"), -1);
                                    // The segment from the connector point to the tenon point is
                                    // intersected with the chosen side plane. The offset is
                                    // measured from the tenon point to that intersection, and the
                                    // distance from start is measured at the intersection rather
                                    // than at the tenon point.
                                    XYZ intersectionLocationPointAndPlane = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(revitLocationPoint, point), closestPlane, true);
                                    t.Offset = point.DistanceTo(intersectionLocationPointAndPlane);
                                    t.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(intersectionLocationPointAndPlane, beamM.BP.StartPlaneForDistance);
                                    t.Length = length;
                                    t.Rotation = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenon, "CNC Rotation"));
                                    return t;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            // Null results from null inputs, zero length, no connector point, no side plane, a
            // None position, missing neighbouring planes, or any caught exception.
            return null;
        }

        /// <summary>
        /// Requires both a tenon element and a cut whose type is RoundedTenon; an exception gives
        /// false.
        /// </summary>
        public static bool IsPossibleRoundedTenonCuts(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                return cut != null && cut.CuttingElement != null && IsRoundedTenon(cut.CuttingElement as FamilyInstance) && cut.Type == Enums.CutType.RoundedTenon;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// A missing parameter reads as "Round". Matching is done on the lower-cased value, so
        /// "Square" and "square" both map to Square. Any unrecognised text, or an exception, gives
        /// Round.
        /// </summary>
        public static TenonShape GetShapeFromCNCShapeParameter(FamilyInstance tenonElement)
        {
            TenonShape result = TenonShape.Round;
            try
            {
                string value = ParameterUtils.GetParameterValueAsStringNotNullable(ParameterUtils.GetParameter_InstanceOrType(tenonElement, "CNC Shape"), "Round").ToLower();
                switch (value)
                {
                    case "corner radius":
                        result = TenonShape.CornerRadius;
                        break;
                    case "square":
                        result = TenonShape.Square;
                        break;
                    default:
                        result = TenonShape.Round;
                        break;
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Keeps the first tenon for each host and location pair; later tenons on the same host
        /// whose points match within 0.0001 are skipped. Null or empty input gives an empty list.
        /// Exceptions are not caught here.
        /// </summary>
        public static List<FamilyInstance> FindRoundedTenons(List<Element> elements)
        {
            List<FamilyInstance> res = new List<FamilyInstance>();
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                foreach (Element tenon in elements)
                {
                    if (IsRoundedTenon(tenon as FamilyInstance))
                    {
                        if (!res.Any(c =>
                        {
                            return (tenon as FamilyInstance).Host.Id == c.Host.Id && PointUtils.IsTwoPointsEqualByDoubleComparison(LocationUtils.GetLocationPointPoint(c), LocationUtils.GetLocationPointPoint(tenon), 0.0001);
                        }))
                        {
                            res.Add(tenon as FamilyInstance);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// True only for a hosted instance whose type has "CNC Type" "bvx" and "CNC Command"
        /// "tenon", compared after lower-casing. Any exception gives false.
        /// </summary>
        public static bool IsRoundedTenon(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    return e != null && e.Host != null && ParameterUtils.GetParameterValueString(e.Symbol, "CNC Type").ToLower() == "bvx" &&
                    ParameterUtils.GetParameterValueString(e.Symbol, "CNC Command").ToLower() == "tenon";
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Moves the connector point by "CNC Depth" along the normalised cross product of the hand
        /// and facing orientations. For example, hand (1,0,0) and facing (0,1,0) give (0,0,1), so a
        /// depth of 2 raises the point by 2 in Z. A zero depth, a null cross product or an
        /// exception gives null.
        /// </summary>
        public static XYZ OpositeSideLocationPoint(FamilyInstance element)
        {
            try
            {
                XYZ current = CutParsingHelperUtils.GetLocationPointByConnector(element);
                if (current != null)
                {
                    double depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(element, "CNC Depth"));
                    if (!DoubleUtilities.IsDoublesEqual(depth, 0))
                    {
                        XYZ crossDirCoefficient = VectorUtils.GetCrossProduct(element.HandOrientation, element.FacingOrientation)?.Normalize();

                        if (crossDirCoefficient != null)
                        {
                            return current + crossDirCoefficient * depth;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

    }
}
