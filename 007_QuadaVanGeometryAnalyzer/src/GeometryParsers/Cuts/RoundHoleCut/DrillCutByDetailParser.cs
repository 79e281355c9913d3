/*
 * Turns a drilling family instance that lies inside a parsed beam into one DrillCut record, with
 * position, depth, diameter, countersink data and distances read from the beam planes and the
 * element's CNC parameters. ExtractDrillDetailsCuts collects the drill sub-components of a host
 * detail and wraps each in a CutInfo of type DrillByDetail, which Calculate then converts; the
 * tenon parser below chains the two calls in that order. IsDrillElement is the shared test both
 * paths use. Every method catches exceptions and falls back to an empty list, null or false
 * instead of throwing.
 */
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;


namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut
{
    public class DrillCutByDetailParser : ICutParser
    {
        /// <summary>
        /// Returns a list with at most one DrillCut. An empty list results when the cut is not a
        /// DrillByDetail drill, the location point lies outside the beam profile, any plane lookup
        /// fails, or an exception is thrown.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beamM, CutInfo cut)
        {
            try
            {
                FamilyInstance family = cut?.CuttingElement as FamilyInstance;

                // The element must be a FamilyInstance that passes IsDrillElement, so the CNC
                // parameters read below are known to exist on the instance or its type.
                if (cut != null && cut.Type == CutType.DrillByDetail && family != null && IsDrillElement(family))
                {
                    List<ICut> cuts = new List<ICut>();

                    XYZ point = LocationUtils.GetLocationPointPoint(family);
                    if (point != null && beamM.BP.IsPointInside(point, true))
                    {
                        // The drill axis is taken as FacingOrientation × HandOrientation. A zero
                        // result, which happens when the two orientations are parallel, is
                        // rejected using a 0.0001 tolerance.
                        XYZ dir = VectorUtils.GetCrossProduct(family.FacingOrientation, family.HandOrientation);
                        if (dir != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(dir, XYZ.Zero, 0.0001))
                        {
                            XYZ dirCascFromCenter = dir.Negate();
                            // The negated axis selects the beam side plane with the smallest angle
                            // to it, which becomes the face the drill enters. The beam's
                            // right-side normal is passed as the second argument.
                            Plane plane = beamM.BP.FindSidePlaneBySmallestAngleToDir(dirCascFromCenter, beamM.BP.Right.Normal);
                            if (plane != null)
                            {
                                CutPosition position = beamM.BP.FindPositionByNormal(plane.Normal);
                                if (position != CutPosition.None)
                                {
                                    Plane leftPlane = null;
                                    Plane rightPlane = null;
                                    // Left and right side planes are derived relative to the
                                    // chosen face. Both are required, and the right one serves as
                                    // the reference plane for the cross measure and the angle.
                                    beamM.BP.FindLeftRightSidePlanesForCutPossition(plane, ref leftPlane, ref rightPlane);
                                    if (leftPlane != null && rightPlane != null)
                                    {
                                        DrillCut drillCut = new DrillCut();
                                        drillCut.Type = CutType.DrillByDetail;
                                        drillCut.Position = position;
                                        drillCut.CutPositionPlane = plane;
                                        drillCut.crossMeasPlane1 = rightPlane;
                                        drillCut.InsertionPoint = point;
                                        drillCut.Depth = family.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();

                                        // The countersink depth is parsed from the parameter's
                                        // visible string in the document's length units and
                                        // converted to internal API units. Only a non-zero depth
                                        // causes the depth type string and countersink diameter to
                                        // be stored; otherwise they stay unset.
                                        drillCut.CountersinkDepth = MyUnit.ConvertToApiFromVisibleStringValue(family.GetParameter_InstanceOrType("CNC Sink hole Depth").GetParameterValueString(false), beamM.Beam.Document, UnitType.UT_Length);
                                        if (!drillCut.CountersinkDepth.IsDoublesEqual(0))
                                        {
                                            drillCut.CountersinkDepthType = family.GetParameter_InstanceOrType("CNC Sink hole Depth").GetParameterValueString(false);
                                            drillCut.CountersinkDiam = family.GetParameter_InstanceOrType("CNC countersink diameter").GetParameterValueAsDoubleNotNullable();
                                        }

                                        drillCut.SplinterFree = family.GetParameter_InstanceOrType("CNC Splinter-Free").GetParameterValueString(false);
                                        drillCut.Diameter = family.GetParameter_InstanceOrType("CNC drill diameter").GetParameterValueAsDoubleNotNullable();

                                        drillCut.DistanceFromStart = family.GetParameter_InstanceOrType("CNC Length Meas X").GetParameterValueAsDoubleNotNullable();
                                        // The distance from start is measured from the insertion
                                        // point to the beam's StartPlaneForDistance.
                                        drillCut.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(point, beamM.BP.StartPlaneForDistance);
                                        // This is the perpendicular distance from the point to the
                                        // right plane. For example, a point 0.2 ft from that plane
                                        // gives CrossMeas1 = 0.2.
                                        drillCut.CrossMeas1 = point.DistanceTo(ProjectionUtils.PointProjectionOnPlane(rightPlane, point));
                                        drillCut.CrossMeas2 = 0;

                                        // For drills entering the Left or Right face, both cross
                                        // measures are re-measured to the FenceOpSide and TopSide
                                        // planes. If either of those planes is missing, the values
                                        // set above are kept.
                                        if (position == CutPosition.Left || position == CutPosition.Right)
                                        {
                                            Plane tempPlane = beamM.BP.GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                                            Plane topPlane = beamM.BP.GetBoundingPlaneByPosition(CutPosition.TopSide);
                                            if (tempPlane != null && topPlane != null)
                                            {
                                                XYZ pointOnTemp = ProjectionUtils.PointProjectionOnPlane(tempPlane, point);
                                                XYZ pointOnTop = ProjectionUtils.PointProjectionOnPlane(topPlane, point);
                                                drillCut.CrossMeas1 = point.DistanceTo(pointOnTemp);
                                                drillCut.CrossMeas2 = point.DistanceTo(pointOnTop);
                                            }
                                        }

                                        // On the other faces, Angle and Bevel are measured from
                                        // the face normal to the axis projected onto a plane. If
                                        // the axis is perpendicular to that plane, the projection
                                        // is zero and the value is left unset.
                                        if (position != CutPosition.Left && position != CutPosition.Right)
                                        {
                                            XYZ tempDir = VectorUtils.GetVectorOnPlane(dirCascFromCenter, rightPlane)?.Normalize();
                                            if (tempDir != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(tempDir, XYZ.Zero, 0.0001))
                                            {
                                                drillCut.Angle = AngleUtils.GetAngleOnPlane(plane.Normal, tempDir, rightPlane.Normal);
                                            }

                                            tempDir = VectorUtils.GetVectorOnPlane(dirCascFromCenter, beamM.BP.Right)?.Normalize();
                                            if (tempDir != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(tempDir, XYZ.Zero, 0.0001))
                                            {
                                                drillCut.Bevel = AngleUtils.GetAngleOnPlane(plane.Normal, tempDir, beamM.BP.Right.Normal);
                                            }
                                        }

                                        cuts.Add(drillCut);
                                    }
                                }
                            }
                        }
                    }

                    return cuts;
                }
            }
            catch { }

            return new List<ICut>();
        }

        /// <summary>
        /// Returns null, not an empty list, when the host has no sub-components or none of them is
        /// a drill. Sub-components that are not FamilyInstances fail the `as` cast and are skipped.
        /// </summary>
        public static List<CutInfo> ExtractDrillDetailsCuts(FamilyInstance hostDetail)
        {
            try
            {
                List<Element> subElements = hostDetail.GetSubComponents();
                if (!subElements.IsNullOrEmptyIList())
                {
                    List<Element> founded = subElements.FindAll(x => IsDrillElement(x as FamilyInstance));
                    if (!founded.IsNullOrEmptyIList())
                    {
                        List<CutInfo> results = new List<CutInfo>();
                        foreach (Element element in founded)
                        {
                            results.Add(new CutInfo()
                            {
                                CuttingElement = element,
                                Type = CutType.DrillByDetail
                            });
                        }

                        return results;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// The type's CNC Type must equal "bvx" and its CNC Command must equal "drilling", both
        /// compared case-insensitively. All six CNC parameters must also exist on the instance or
        /// its type. A null element, or an exception such as calling ToLower on a missing string,
        /// yields false.
        /// </summary>
        public static bool IsDrillElement(FamilyInstance? e)
        {
            try
            {
                if (e != null)
                {
                    return e.Symbol.GetParameterValueString("CNC Type").ToLower() == "bvx" &&
                           e.Symbol.GetParameterValueString("CNC Command").ToLower() == "drilling" &&
                           e.GetParameter_InstanceOrType("CNC Depth") != null &&
                           e.GetParameter_InstanceOrType("CNC Sink hole Depth") != null &&
                           e.GetParameter_InstanceOrType("CNC Splinter-Free") != null &&
                           e.GetParameter_InstanceOrType("CNC Reference side") != null &&
                           e.GetParameter_InstanceOrType("CNC drill diameter") != null &&
                           e.GetParameter_InstanceOrType("CNC countersink diameter") != null;
                }
            }
            catch { }

            return false;
        }
    }
}
