/*
 * Turns a dovetail mortise family instance that cuts a beam into a DovtailMortiseTenon cut,
 * measured against the parsed beam's planes. Calculate checks the cutting element with
 * DovtailMortiseByDetailCutParser.IsDovtailMortiseElement and passes it, with a side taken from
 * the cut's position, to CreateDovtailTenonFromElement. That method reads the location point,
 * picks the beam plane and position, and fills the rest from the element's "CNC" parameters. Every
 * method swallows exceptions and returns an empty list, null or false instead.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.ElementUtils;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.DovtailCut
{
    public class DovtailMortiseTenonCutParser : ICutParser
    {
        /// <summary>
        /// Produces at most one cut; the list is empty when the element is not a mortise element,
        /// when building fails, or when any exception is thrown (a null cut included).
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> cuts = new List<ICut>();

                // The `as` cast yields null for an element that is not a FamilyInstance, and the
                // mortise check is given that null.
                if (cut.CuttingElement != null && DovtailMortiseByDetailCutParser.IsDovtailMortiseElement((cut.CuttingElement as FamilyInstance)))
                {
                    // Only CutPosition.Left maps to Left; Right, None and every other position map
                    // to Right.
                    DovtailMortiseTenon dovtailTenon = CreateDovtailTenonFromElement(beam,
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
            // Reached only after an exception, so callers never receive null from Calculate.
            return new List<ICut>();
        }

        /// <summary>
        /// Returns null unless the beam, the element, its location point, a beam plane with a
        /// position, and both left and right side planes are all found. The orientation argument is
        /// stored as given and does not steer any of the geometry here.
        /// </summary>
        public static DovtailMortiseTenon CreateDovtailTenonFromElement(IParsedBeam beamM, FamilyInstance tenon, VectorDirection orientation)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    // Uses the element's location point; the tenon parser in the next file uses
                    // the connector point instead.
                    XYZ locationPoint = tenon.GetLocationPointPoint();
                    if (locationPoint != null)
                    {
                        CutPosition position;
                        // Searches the beam's planes for the one closest in angle to the reversed
                        // facing direction, judged against the right plane, and returns the
                        // matching position through the out argument.
                        Plane planeByDir = beamM.BP.FindPlaneBySmallestAngleToDirInRegardsOfRightPlane(tenon.FacingOrientation.Negate(), out position);

                        // A plane found with position None is treated as no match.
                        if (position != CutPosition.None && planeByDir != null)
                        {
                            Plane left = null;
                            Plane right = null;
                            // Both side planes are needed: right for CrossMeas, and left only to
                            // confirm the lookup succeeded.
                            beamM.BP.FindLeftRightSidePlanesForCutPossition(planeByDir, ref left, ref right);

                            if (left != null && right != null)
                            {
                                // Angle is fixed at a right angle (π/2). Length and Bevel are
                                // never assigned, so they keep their defaults. DistanceFromStart
                                // is taken from the location point to the beam's start plane for
                                // distances.
                                return new DovtailMortiseTenon()
                                {
                                    Orientation = orientation,
                                    Point = locationPoint,
                                    PointOposite = DovtailMortiseByDetailCutParser.OpositeSideLocationPoint(tenon),
                                    DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(tenon.GetLocationPointPoint(), beamM.BP.StartPlaneForDistance),
                                    Angle = Math.PI / 2,
                                    Position = position,
                                    ReferenceSide = tenon.GetParameter_InstanceOrType("CNC Reference side").GetParameterValueAsInteger(-1),
                                    Offset = tenon.GetParameter_InstanceOrType("CNC Offset").GetParameterValueAsDoubleNotNullable(),
                                    Rotation = tenon.GetParameter_InstanceOrType("CNC Rotation").GetParameterValueAsDoubleNotNullable(),
                                    Width = tenon.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable(),
                                    Cone = tenon.GetParameter_InstanceOrType("CNC Cone").GetParameterValueAsDoubleNotNullable(),
                                    Depth = tenon.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable(),
                                    CrossMeas = locationPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(right, locationPoint)),
                                    MiddlePlane = tenon.GetParameter_InstanceOrType("CNC Center run").GetParameterValueAsDoubleNotNullable()
                                };
                            }
                        }
                    }
                }
            }
            catch { }
            // Any missing input, a failed lookup, or an exception ends here.
            return null;
        }

        /// <summary>
        /// True only when the cut exists, its element passes the mortise check, and its Type is
        /// already DovtailMortiseTenon; the beam argument is not read.
        /// </summary>
        public static bool IsPossibleDovtailMortiseTenonCuts(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                return cut != null
                    && cut.CuttingElement != null
                    && DovtailMortiseByDetailCutParser.IsDovtailMortiseElement((cut.CuttingElement as FamilyInstance))
                    && cut.Type == CutType.DovtailMortiseTenon;
            }
            catch { }
            return false;
        }
    }
}
