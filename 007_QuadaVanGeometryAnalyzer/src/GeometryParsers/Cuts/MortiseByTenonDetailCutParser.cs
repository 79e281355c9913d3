/*
 * Turns a tenon family instance that cuts a beam into a mortise cut on that beam, plus any drill
 * cuts the tenon carries. Calculate accepts only rounded-tenon-mortise cut infos whose cutting
 * element passes the rounded-tenon check, and it builds the mortise with
 * CreateMortiseCutFromElement. It then passes each drill detail extracted from the same element to
 * the injected drill parser and appends the results. The mortise gets its position from the beam
 * side plane nearest the tenon's location point, and its sizes from the tenon's "CNC" parameters.
 * Every failure path ends in an empty list or null rather than an exception.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundHoleCut;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.RoundedTenonCut;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    public class MortiseByTenonDetailCutParser : ICutParser
    {
        /// <summary>
        /// Parser for the drill details found on the tenon element; when it is null the drill step
        /// is skipped and only the mortise is returned.
        /// </summary>
        private ICutParser _drillByDetailParser;

        public MortiseByTenonDetailCutParser(ICutParser drillByDetailParser)
        {
            this._drillByDetailParser = drillByDetailParser;
        }

        /// <summary>
        /// Returns the mortise followed by the drill cuts in extraction order, or an empty list
        /// when the cut is of another type, its element fails the rounded-tenon check, or anything
        /// throws.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                if (cut != null && cut.Type == CutType.RoundedTenonMortise)
                {
                    // The same cut type can reach other parsers, so this element check decides
                    // whether this parser handles it at all.
                    if (cut.CuttingElement != null && TenonByDetailCutParser.IsRoundedTenon(cut.CuttingElement as FamilyInstance))
                    {
                        List<ICut> cuts = new List<ICut>();

                        // A null mortise does not stop the drill step, so the result can hold
                        // drill cuts without a mortise.
                        MortiseCut mortise = CreateMortiseCutFromElement(beam, cut.CuttingElement as FamilyInstance);

                        if (mortise != null)
                        {
                            cuts.Add(mortise);
                        }

                        if (this._drillByDetailParser != null)
                        {
                            // Drill details come from the cutting element, not the beam, and each
                            // is parsed against the beam that receives the mortise.
                            List<CutInfo> drillByDetails = DrillCutByDetailParser.ExtractDrillDetailsCuts(cut.CuttingElement as FamilyInstance);

                            if (!CollectionUtils.IsNullOrEmptyIList(drillByDetails))
                            {
                                foreach (CutInfo drillByDetail in drillByDetails)
                                {
                                    cuts.AddRange(
                                        this._drillByDetailParser.Calculate(beam, drillByDetail));
                                }
                            }
                        }

                        return cuts;
                    }
                }

                return new List<ICut>();
            }
            catch
            {
            }

            // Reached only when an exception was swallowed above, so a partly filled list is
            // discarded.
            return new List<ICut>();
        }

        /// <summary>
        /// Builds the mortise from the tenon's location point and parameters, and returns null if
        /// either argument is null, the location is missing, the length is zero, no side plane or
        /// position is found, either side plane is missing, or anything throws.
        /// </summary>
        public static MortiseCut CreateMortiseCutFromElement(IParsedBeam beamM, FamilyInstance tenon)
        {
            try
            {
                if (beamM != null && tenon != null)
                {
                    // The tenon's own location point is used here as the mortise insertion point.
                    XYZ locationPoint = tenon.GetLocationPointPoint();

                    double cutLength = tenon
                        .GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();

                    // A "CNC Length" equal to zero within the DoubleUtilities tolerance is treated
                    // as no cut and yields null.
                    if (locationPoint != null && !DoubleUtilities.IsDoublesEqual(0, cutLength))
                    {
                        // The side of the beam nearest the tenon point is taken as the face the
                        // mortise enters from.
                        Plane planeNearest = beamM.BP.FindNearestSidePlaneToPoint(locationPoint);

                        if (planeNearest != null)
                        {
                            CutPosition cutPosition = beamM.BP.FindPositionByNormal(planeNearest.Normal);

                            if (cutPosition != CutPosition.None)
                            {
                                Plane rigthSidePlane = null;
                                Plane leftSidePlane = null;

                                // The left and right planes are filled through the ref arguments;
                                // both are needed below, for the reference distance and the angle.
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(planeNearest, ref rigthSidePlane, ref leftSidePlane);

                                if (rigthSidePlane != null && leftSidePlane != null)
                                {
                                    MortiseCut mortise = new MortiseCut(null)
                                    {
                                        Position = cutPosition,
                                        Shape = TenonByDetailCutParser.GetShapeFromCNCShapeParameter(tenon),
                                    };

                                    // Only a Round shape gives RoundMortise; every other shape
                                    // value, including an unrecognised one, gives
                                    // RectangularMortise.
                                    mortise.Type = mortise.Shape == TenonShape.Round ? CutType.RoundMortise : CutType.RectangularMortise;

                                    mortise.InsertionPoint = locationPoint;
                                    mortise.CutLenght = cutLength;
                                    mortise.CutWidth = tenon
                                        .GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable();

                                    mortise.CornerRadius = tenon
                                        .GetParameter_InstanceOrType("CNC Corner radius").GetParameterValueAsDoubleNotNullable();

                                    mortise.CutDepth = tenon
                                        .GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();

                                    mortise.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(locationPoint, beamM.BP.StartPlaneForDistance);
                                    
                                    // Perpendicular distance from the insertion point to the left
                                    // side plane, got by projecting the point onto that plane; a
                                    // point 0.3 from that plane gives 0.3.
                                    mortise.DistanceFromReferenceSide = locationPoint
                                        .DistanceTo(ProjectionUtils.PointProjectionOnPlane(leftSidePlane, locationPoint));

                                    // The angle is taken from the tenon's facing orientation
                                    // against the right side plane's normal, with the nearest side
                                    // plane's normal passed as the third argument.
                                    mortise.Angle = Geometry.AngleUtils.GetAngleOnPlane(tenon.FacingOrientation, rigthSidePlane.Normal, planeNearest.Normal);

                                    return mortise;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Shared exit for every rejected or failed case.
            return null;
        }
    }
}
