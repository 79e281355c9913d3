/*
 * Recognises dovetail mortise family instances hosted on beams and turns each one into a
 * DovtailMortise cut for the parsed beam. Calculate is the ICutParser entry point. It checks the
 * cutting element with IsDovtailMortiseElement, then lets CreateDovtailTenonFromElement place the
 * cut against the beam's bounding planes and copy its CNC parameters. FindDovtailMortises and
 * IsPossibleDovtailMortiseCuts help callers select elements and route cuts.
 * OpositeSideLocationPoint gives the point one cut depth away from the connector location. Each
 * method catches its own exceptions and reports failure as an empty list, null or false.
 */
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Document = Autodesk.Revit.DB.Document;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class DovtailMortiseByDetailCutParser : ICutParser
    {
        /// <summary>
        /// Returns at most one cut. An element that is not a recognised dovetail mortise, a failed
        /// placement check and any exception all give an empty list rather than null, so a chain
        /// can treat empty as "not handled".
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                if (cut == null || cut.CuttingElement == null || !IsDovtailMortiseElement(cut.CuttingElement as FamilyInstance)) return new List<ICut>();

                List<ICut> cuts = new List<ICut>();


                DovtailMortise dovMorCut = CreateDovtailTenonFromElement(beam, cut.CuttingElement as FamilyInstance);
                if (dovMorCut != null) cuts.Add(dovMorCut);

                return cuts;
            }
            catch { }
            return new List<ICut>();
        }

        /// <summary>
        /// Builds the cut only when the element's location and facing agree with the beam geometry.
        /// The beam plane nearest the location point gives the face the mortise sits on. The plane
        /// closest in direction to FacingOrientation must be one of the two side planes beside that
        /// face. Returns null when any check fails or an exception is thrown.
        /// </summary>
        public static DovtailMortise CreateDovtailTenonFromElement(IParsedBeam beamM, FamilyInstance tenon)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    XYZ locationPoint = tenon.GetLocationPointPoint();

                    if (locationPoint != null)
                    {
                        Plane location_point_plane = beamM.BP.FindNearestPlaneToPoint(locationPoint);

                        if (location_point_plane != null)
                        {

                            // The face the mortise is cut into, taken from the normal of the plane
                            // nearest the insertion point; this becomes Position.
                            CutPosition cutPositionByPointDirection = beamM.BP.FindPositionByNormal(location_point_plane.Normal);


                            CutPosition cutPositionByDir = CutPosition.None;
                            // A second reading of the side, taken from the element's facing
                            // direction, which shows toward which neighbouring face the mortise
                            // opens.
                            Plane target_plane = beamM.BP.FindPlaneBySmallestAngleToDirInRegardsOfRightPlane(tenon.FacingOrientation, out cutPositionByDir);

                            //Point not on lateral surface
                            if (cutPositionByDir != CutPosition.None && cutPositionByDir != cutPositionByPointDirection && target_plane != null)
                            {
                                Plane min = null;
                                Plane max = null;
                                // min and max are filled with the two planes beside the location
                                // face, and both must come back before a reference edge can be
                                // chosen.
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(location_point_plane, ref min, ref max);

                                if (min != null && max != null)
                                {
                                    // Example: if the facing picks the plane whose normal equals
                                    // min's, ReferenceEdge becomes Qmin; if it equals max's, Qmax;
                                    // a target plane matching neither produces no cut.
                                    if (target_plane.Normal.IsTwoPointsEqualByDoubleComparison(min.Normal) || target_plane.Normal.IsTwoPointsEqualByDoubleComparison(max.Normal))
                                    {
                                        // Each parameter is looked up on the instance or its type.
                                        // ReferenceSide is read with -1 passed as the integer
                                        // default, the numeric values use the not-nullable double
                                        // reader, and SplinterFree is kept as a string.
                                        return new DovtailMortise
                                        {
                                            DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(tenon.GetLocationPointPoint(), beamM.BP.StartPlaneForDistance),
                                            Position = cutPositionByPointDirection,
                                            ReferenceSide = tenon.GetParameter_InstanceOrType("CNC Reference side").GetParameterValueAsInteger(-1),
                                            Offset = tenon.GetParameter_InstanceOrType("CNC Offset").GetParameterValueAsDoubleNotNullable(),
                                            AddDepth = tenon.GetParameter_InstanceOrType("CNC Add. depth").GetParameterValueAsDoubleNotNullable(),
                                            Rotation = tenon.GetParameter_InstanceOrType("CNC Rotation").GetParameterValueAsDoubleNotNullable(),
                                            CutWidth = tenon.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable(),
                                            Cone = tenon.GetParameter_InstanceOrType("CNC Cone").GetParameterValueAsDoubleNotNullable(),
                                            CutDepth = tenon.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable(),
                                            MiddlePlane = tenon.GetParameter_InstanceOrType("CNC Center run").GetParameterValueAsDoubleNotNullable(),
                                            SplinterFree = tenon.GetParameter_InstanceOrType("CNC Splinter free").GetParameterValueString(),
                                            ReferenceEdge = target_plane.Normal.IsTwoPointsEqualByDoubleComparison(min.Normal) ? ReferenceEnumerationType.Qmin : ReferenceEnumerationType.Qmax
                                        };
                                    }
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
        /// True only when the element passes the dovetail mortise family test and the cut has
        /// already been classified as CutType.DovtailMortise. Its signature matches a ChainedParser
        /// predicate.
        /// </summary>
        public static bool IsPossibleDovtailMortiseCuts(IParsedBeam beam, CutInfo cut)
        {
            return cut != null && cut.CuttingElement != null && IsDovtailMortiseElement(cut.CuttingElement as FamilyInstance) && cut.Type == CutType.DovtailMortise;
        }


        /// <summary>
        /// Collects dovetail mortise instances and skips any that share a host id and an equal
        /// location point with one already taken, so two copies at the same spot on the same beam
        /// count once. A null or empty input gives an empty list.
        /// </summary>
        public static List<FamilyInstance> FindDovtailMortises(List<Element> elements)
        {
            List<FamilyInstance> result = new List<FamilyInstance>();
            if (!elements.IsNullOrEmptyIList())
            {
                foreach (Element e in elements)
                    if (IsDovtailMortiseElement(e as FamilyInstance) && !(result.Any(x => (e as FamilyInstance).Host.Id == x.Host.Id && x.GetLocationPointPoint().IsTwoPointsEqualByDoubleComparison(e.GetLocationPointPoint())))) result.Add(e as FamilyInstance);
            }
            return result;
        }

        /// <summary>
        /// Compares case-insensitively: the type's "CNC Type" must be "bvx" and its "CNC Command"
        /// must be "dovetail mortise". A null element, an unhosted instance, or a parameter read
        /// that throws all return false.
        /// </summary>
        public static bool IsDovtailMortiseElement(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    // Accepted command values are kept in a list, so the Any test below checks
                    // membership rather than a single string.
                    List<string> f = new List<string>() { "dovetail mortise" };
                    return (e != null && e.Host != null && e.Symbol.GetParameterValueString("CNC Type").ToLower() == "bvx" && f.Any(x => x == e.Symbol.GetParameterValueString("CNC Command").ToLower()));
                }

            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns the connector location moved by "CNC Depth" along the cross product of
        /// FacingOrientation and HandOrientation. Zero depth, a missing location or any exception
        /// gives null. Example: depth 0.2 with facing along X and hand along Y moves the point 0.2
        /// along Z.
        /// </summary>
        public static XYZ OpositeSideLocationPoint(FamilyInstance element)
        {
            try
            {
                XYZ locationPointByConnector = element.GetLocationPointByConnector();
                if (locationPointByConnector != null)
                {
                    double depth = element.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();
                    if (!depth.IsDoublesEqual(0.0d))
                    {
                        XYZ vector = element.FacingOrientation.GetCrossProduct(element.HandOrientation)?.Normalize();
                        if (vector != null)
                        {
                            return locationPointByConnector + vector * depth;
                        }
                    }
                }
            }
            catch { }
            return null;
        }
    }

}
