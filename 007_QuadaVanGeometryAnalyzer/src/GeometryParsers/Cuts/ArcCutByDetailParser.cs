/*
 * Builds an arc cut from the numbers stored on a cutting element rather than from face geometry.
 * It reads the "CNC Depth", "CNC Width" and "CNC Length" parameters and places the cut at the
 * element's location point on the nearest side of the beam. IsArcCutByDetail and
 * IsPossibleArcCutByDetail decide from the element's type parameters whether a cut qualifies.
 * Every method returns an empty list or false on any failure.
 */
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.Enums;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Has no fields; all inputs come from the beam and from the cutting element's parameters.
    /// </summary>
    public class ArcCutByDetailParser : ICutParser
    {
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cutInfo)
        {
            try
            {
                if (cutInfo?.CuttingElement != null)
                {
                    // Each value is read from the instance or the type. All three must be
                    // positive, and the width is used only as this gate.
                    double cutDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(cutInfo?.CuttingElement, "CNC Depth"));
                    double cutWidth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(cutInfo?.CuttingElement, "CNC Width"));
                    double cutLenght = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(cutInfo?.CuttingElement, "CNC Length"));
                    if (cutDepth > 0 && cutWidth > 0 && cutLenght > 0)
                    {
                        XYZ elementLocationPoint = cutInfo.CuttingElement.GetLocationPointPoint();
                        if (elementLocationPoint != null)
                        {
                            // The beam face is chosen by nearness to the element's location point,
                            // and the position is derived from that plane's normal instead of
                            // being taken from cutInfo.Position.
                            Plane positionPlane = beam.BP.FindNearestSidePlaneToPoint(elementLocationPoint);
                            if (positionPlane != null)
                            {
                                CutPosition position = beam.BP.FindPositionByNormal(positionPlane.Normal);
                                // DepthPoint lies cutDepth away from the location point, opposite
                                // to the plane normal: normal (0,0,1) and depth 0.1 at (x,y,z)
                                // give (x,y,z-0.1).
                                ICut operation = new ArcCut(cutInfo)
                                {
                                    Position = position,
                                    CutLenght = cutLenght,
                                    CutPositionPlane = positionPlane ,
                                    CutDepth = cutDepth,
                                    InsertionPoint = elementLocationPoint,
                                    DepthPoint = elementLocationPoint + (positionPlane.Normal.Negate() * cutDepth),
                                    DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(elementLocationPoint, beam.BP.StartPlaneForDistance),
                                };
                                return new List<ICut>() { operation };
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return new List<ICut>();
        }

        /// <summary>
        /// True only when the cutting element is a FamilyInstance that passes IsArcCutByDetail and
        /// the cut is already typed ArcCut; a non-FamilyInstance element reaches the check as null
        /// and gives false.
        /// </summary>
        public static bool IsPossibleArcCutByDetail(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                if (cut != null)
                {
                    return cut.CuttingElement != null && IsArcCutByDetail(cut.CuttingElement as FamilyInstance) && cut.Type == Enums.CutType.ArcCut;
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool IsArcCutByDetail(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    // Requires a host, plus type parameters "CNC Type" equal to "bvx" and "CNC
                    // Command" equal to "arch cut", compared after ToLower. If either lookup
                    // throws, the catch makes the result false.
                    return e != null && e.Host != null && ParameterUtils.GetParameterValueString(e.Symbol, "CNC Type").ToLower() == "bvx" && ParameterUtils.GetParameterValueString(e.Symbol, "CNC Command").ToLower() == "arch cut";
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
