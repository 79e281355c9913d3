/*
 * Turns a Revit family instance whose type is marked as a "bvx" "profile contour" detail into a
 * ProfileCotour cut for a parsed beam. Calculate checks the cutting element with
 * IsProfileContourByDetail and then calls CreateProfileContourByDetail. That method takes the
 * element's location point, finds the beam side plane nearest to it, and stores the position
 * opposite that side. It then fills the cut from "CNC ..." parameters. Both methods swallow
 * exceptions and return an empty list or null instead. FindProfileContourByDetails filters a list
 * of elements down to such details and drops repeats that share a host and a location point.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.ProfileCutParser
{
    public class ProfileContourByDetailCutParserHundeger : ICutParser
    {
        /// <summary>
        /// Returns at most one cut. The list is empty when the element is missing, is not a profile
        /// contour, or fails any check in CreateProfileContourByDetail.
        /// </summary>
        public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
        {
            try
            {
                List<ICut> result = new List<ICut>();
                if (cut.CuttingElement != null && IsProfileContourByDetail(cut.CuttingElement as FamilyInstance))
                {
                    // The orientation is the mirror of the cut position: a Left cut gives Right
                    // orientation, and every other position, including Right and None, gives Left.
                    ProfileCotour profileCotour = CreateProfileContourByDetail(beam, cut.CuttingElement as FamilyInstance, cut.Position == Enums.CutPosition.Left ? VectorDirection.Right : VectorDirection.Left);
                    if (profileCotour != null)
                    {
                        result.Add(profileCotour);
                    }
                }
                return result;
            }
            catch
            {

            }
            // Reached only when the try block throws, so any failure gives an empty list rather
            // than a partial one.
            return new List<ICut>();
        }
        public static ProfileCotour CreateProfileContourByDetail(IParsedBeam beamM, FamilyInstance profileContourElement, VectorDirection orientation)
        {
            try
            {
                if (beamM != null && profileContourElement != null)
                {
                    XYZ revitLocationPoint = LocationUtils.GetLocationPointPoint(profileContourElement);
                    if (revitLocationPoint != null)
                    {
                        // The cut attaches to whichever beam side plane lies nearest the element's
                        // location point.
                        Plane closestPlane = beamM.BP.FindNearestSidePlaneToPoint(revitLocationPoint);
                        if (closestPlane != null)
                        {
                            // The stored position is the opposite of the side found from the
                            // nearest plane's normal, not that side itself.
                            Enums.CutPosition position = CutInfo.GetOpositePosition(beamM.BP.FindPositionByNormal(closestPlane.Normal));
                            if (position != Enums.CutPosition.None)
                            {
                                ProfileCotour profileCutting = new ProfileCotour { Orientation = orientation };
                                profileCutting.Point = revitLocationPoint;
                                profileCutting.DistanceFromStart = CutParsingHelperUtils.DistanceFromStart(revitLocationPoint, beamM.BP.StartPlaneForDistance);
                                profileCutting.Position = position;
                                // A missing arch count reads as -1, which fails the check below,
                                // so the contour is rejected. The arch count, reference edge and
                                // start arch must all be present before any dimension is read.
                                profileCutting.NumberArches = ParameterUtils.GetParameterValueAsInteger(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Number arches"), -1);

                                if (profileCutting.NumberArches > 0)
                                {
                                    profileCutting.ReferenceEdge = ParameterUtils.GetParameterValueAsStringNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Reference edge"), "");
                                    if (!string.IsNullOrWhiteSpace(profileCutting.ReferenceEdge))
                                    {
                                        profileCutting.StartArch = ParameterUtils.GetParameterValueAsStringNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Start arch"), "");
                                        if (!string.IsNullOrWhiteSpace(profileCutting.StartArch))
                                        {
                                            profileCutting.BeginHeel = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Begin heel"));
                                            profileCutting.EndHeel = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC End heel"));
                                            profileCutting.StartingDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Starting depth"));
                                            profileCutting.EndDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC End depth"));
                                            profileCutting.ContourLegth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Contour length"));

                                            // A contour length equal to zero triggers a second
                                            // read from the "CNC Countour length" parameter name.
                                            // That value is used as it comes back, even if it is
                                            // also zero.
                                            if (DoubleUtilities.IsDoublesEqual(profileCutting.ContourLegth, 0))
                                            {
                                                profileCutting.ContourLegth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Countour length"));
                                            }

                                            profileCutting.MiddleStep = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Middle step"));
                                            profileCutting.Pitch = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC pitch"));
                                            profileCutting.OffsetDepth = ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterUtils.GetParameter_InstanceOrType(profileContourElement, "CNC Offset depth"));
                                            return profileCutting;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch { }
            // Null results from null inputs, no location point, no nearest plane, a None position,
            // a failed parameter check, or any caught exception.
            return null;
        }

        /// <summary>
        /// Keeps the first element for each host and location pair; later elements on the same host
        /// whose points match within 0.0001 are skipped. Null or empty input gives an empty list.
        /// This method has no try/catch, so exceptions raised during the comparison reach the
        /// caller.
        /// </summary>
        public static List<FamilyInstance> FindProfileContourByDetails(List<Element> elements)
        {
            List<FamilyInstance> res = new List<FamilyInstance>();
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                foreach (Element el in elements)
                {
                    if (IsProfileContourByDetail(el as FamilyInstance))
                    {
                        if (!res.Any(c =>
                        {
                            return (el as FamilyInstance).Host.Id == c.Host.Id && PointUtils.IsTwoPointsEqualByDoubleComparison(LocationUtils.GetLocationPointPoint(c), LocationUtils.GetLocationPointPoint(el), 0.0001);
                        }))
                        {
                            res.Add(el as FamilyInstance);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// True only for a hosted instance whose type has "CNC Type" equal to "bvx" and "CNC
        /// Command" equal to a name in the list. Both comparisons lower-case the parameter value
        /// first, so they ignore case. Any exception, such as one raised while reading the
        /// parameters, is caught and gives false.
        /// </summary>
        public static bool IsProfileContourByDetail(FamilyInstance e)
        {
            try
            {
                if (e != null)
                {
                    // Accepted command names in lower case; the list holds a single entry.
                    var list = new List<string>()
                    {
                            "profile contour",
                   };

                    return e != null && e.Host != null && ParameterUtils.GetParameterValueString(e.Symbol, "CNC Type").ToLower() == "bvx" &&
                         list.Any(c => c == ParameterUtils.GetParameterValueString(e.Symbol, "CNC Command").ToLower());
                }
            }
            catch { }
            return false;
        }
    }
}
