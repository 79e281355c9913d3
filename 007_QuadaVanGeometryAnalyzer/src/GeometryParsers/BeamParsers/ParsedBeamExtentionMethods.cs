/*
 * Extension methods on a parsed beam, grouped into three kinds. Some read parameters of the Revit
 * element: sizes, CNC part name and number, framing member values and host mark. Others get and
 * set values in the beam's AdditionalCachedProperties dictionary under fixed string keys. The last
 * kind searches the element's document for elements around the beam. The getters treat a missing
 * dictionary or key as absent, returning null or a new empty list. The setters index the
 * dictionary directly, so they require it to exist.
 */
using QuadaVan.ElementExtentions.StorageClasses.CNC;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;



namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers
{
    public static class ParsedBeamExtentionMethods
    {
        public static double b(this IParsedBeam beam)
        {
            return beam.Beam.GetB();
        }
        public static double h(this IParsedBeam beam)
        {
            return beam.Beam.GetBeamD();
        }
        public static XYZ LoctionLineDirection(this IParsedBeam beam)
        {
            return beam.LC_by_Solids.GetVectorOfCurve();
        }
        public static XYZ Start_P_by_Solids(this IParsedBeam beam)
        {
            return CurveUtils.GetEndPoint(beam.LC_by_Solids, 0);
        }
        public static XYZ End_P_by_Solids(this IParsedBeam beam)
        {
            return CurveUtils.GetEndPoint(beam.LC_by_Solids, 1);
        }
        public static string BeamCNCPartNameOrId(this IParsedBeam beam)
        {
            return beam.Beam.GetCNCPartNameOrId();
        }
        public static string BeamCNCPartNumberOrId(this IParsedBeam beam)
        {
            return beam.Beam.GetCNCPartNumberOrId();
        }
        public static string BeamCNCPartNumber(this IParsedBeam beam)
        {
            return beam.Beam.GetParameterValueString("CNC Part Number");
        }
        /// <summary>
        /// Prefers a numeric "CNC Part Number" and otherwise falls back to the element id. For
        /// example, "12" gives 12, while "A12", blank or any exception gives the id.
        /// </summary>
        public static int BeamCNCPartNumberOrIdInteger(this IParsedBeam beam)
        {
            try
            {
                int int_Value = beam.Beam.Id.IntegerValue;
                string CNCPartNumber = beam.Beam.GetParameterValueString("CNC Part Number");
                if (!string.IsNullOrWhiteSpace(CNCPartNumber))
                {
                    if (!int.TryParse(CNCPartNumber, out int result))
                        int_Value = beam.Beam.Id.IntegerValue;
                    else
                        int_Value = result;
                }
                return int_Value;
            }
            catch
            {
                return beam.Beam.Id.IntegerValue;
            }
        }
        /// <summary>
        /// Unlike the method above, a blank or missing part number gives -1, and so does an
        /// exception. A non-numeric value still gives the element id: "7" gives 7, "A7" gives the
        /// id, and "" gives -1.
        /// </summary>
        public static int BeamCNCPartNumberAsInt(this IParsedBeam beam)
        {
            try
            {
                int int_Value = -1;
                string CNCPartNumber = beam.Beam.GetParameterValueString("CNC Part Number");
                if (!string.IsNullOrWhiteSpace(CNCPartNumber))
                {
                    if (!int.TryParse(CNCPartNumber, out int result))
                        int_Value = beam.Beam.Id.IntegerValue;
                    else
                        int_Value = result;
                }
                return int_Value;
            }
            catch
            {
                return -1;
            }
        }
        public static string FramingMemberType(this IParsedBeam beam)
        {
            return beam.Beam.GetParameterValueString("Framing Member Type");
        }
        public static string FramingMember(this IParsedBeam beam)
        {
            return beam.Beam.GetParameterValueString("Framing Member");
        }
        /// <summary>
        /// Uses the built-in partition parameter first. It falls back to "FM HostMemberSortMark"
        /// only when that value is null or whitespace.
        /// </summary>
        public static string HostMark(this IParsedBeam beam)
        {
            string hostMark = beam.Beam.GetParameterValueString(BuiltInParameter.ELEM_PARTITION_PARAM);
            if (string.IsNullOrWhiteSpace(hostMark))
            {
                hostMark = beam.Beam.GetParameterValueString("FM HostMemberSortMark");
            }
            return hostMark;

        }
        /// <summary>
        /// When the key exists, the stored value is returned through "as". A stored null, or a
        /// value of another type, therefore comes back as null. The empty list on the other path is
        /// new and is not stored, so adding to it is not kept.
        /// </summary>
        public static List<MarkingInfo> BeamMarkings(this IParsedBeam beam)
        {
            if (beam.AdditionalCachedProperties?.ContainsKey("Markings") ?? false)
                return beam.AdditionalCachedProperties["Markings"] as List<MarkingInfo>;

            return new List<MarkingInfo>();
        }
        /// <summary>
        /// A null argument is replaced with an empty list, so later reads of this key get a list.
        /// This setter throws if AdditionalCachedProperties is null.
        /// </summary>
        public static void BeamMarkings(this IParsedBeam beam, List<MarkingInfo> markings)
        {
            if (markings == null)
                markings = new List<MarkingInfo>();
            beam.AdditionalCachedProperties["Markings"] = markings;
        }
        /// <summary>
        /// Returns null when the key is missing or holds null. Callers must check for null before
        /// use.
        /// </summary>
        public static FrameVectorBase FrameVectors(this IParsedBeam beam)
        {
            if ((beam.AdditionalCachedProperties?.ContainsKey("FrameVectors") ?? false)
                && beam.AdditionalCachedProperties["FrameVectors"] != null)
                return beam.AdditionalCachedProperties["FrameVectors"] as FrameVectorBase;

            return null;
        }
        public static void FrameVectors(this IParsedBeam beam, FrameVectorBase frameVectors)
        {
            beam.AdditionalCachedProperties["FrameVectors"] = frameVectors;
        }
        /// <summary>
        /// Same pattern as the frame vectors getter, under the "CornerPoints" key.
        /// </summary>
        public static BoundaryPoints CornerPoints(this IParsedBeam beam)
        {
            if ((beam.AdditionalCachedProperties?.ContainsKey("CornerPoints") ?? false)
                && beam.AdditionalCachedProperties["CornerPoints"] != null)
                return beam.AdditionalCachedProperties["CornerPoints"] as BoundaryPoints;

            return null;
        }
        public static void CornerPoints(this IParsedBeam beam, BoundaryPoints boundaryPoints)
        {
            beam.AdditionalCachedProperties["CornerPoints"] = boundaryPoints;
        }
        /// <summary>
        /// The empty list returned for a missing entry is not cached. To keep connectors, call the
        /// matching setter.
        /// </summary>
        public static List<Element> StructuralConnectorsOnStart(this IParsedBeam beam)
        {
            if ((beam.AdditionalCachedProperties?.ContainsKey("StructuralConnectorsOnStart") ?? false)
                && beam.AdditionalCachedProperties["StructuralConnectorsOnStart"] != null)
                return beam.AdditionalCachedProperties["StructuralConnectorsOnStart"] as List<Element>;

            return new List<Element>();
        }
        public static List<Element> StructuralConnectorsOnEnd(this IParsedBeam beam)
        {
            if ((beam.AdditionalCachedProperties?.ContainsKey("StructuralConnectorsOnEnd") ?? false)
                && beam.AdditionalCachedProperties["StructuralConnectorsOnEnd"] != null)
                return beam.AdditionalCachedProperties["StructuralConnectorsOnEnd"] as List<Element>;

            return new List<Element>();
        }
        public static void StructuralConnectorsOnStart(this IParsedBeam beam, List<Element> structuralConnectors)
        {
            beam.AdditionalCachedProperties["StructuralConnectorsOnStart"] = structuralConnectors;
        }
        public static void StructuralConnectorsOnEnd(this IParsedBeam beam, List<Element> structuralConnectors)
        {
            beam.AdditionalCachedProperties["StructuralConnectorsOnEnd"] = structuralConnectors;
        }
        public static List<Element> StructuralConnectorsOnBeam(this IParsedBeam beam)
        {
            if ((beam.AdditionalCachedProperties?.ContainsKey("StructuralConnectorsOnBeam") ?? false)
                && beam.AdditionalCachedProperties["StructuralConnectorsOnBeam"] != null)
                return beam.AdditionalCachedProperties["StructuralConnectorsOnBeam"] as List<Element>;

            return new List<Element>();
        }
        public static void StructuralConnectorsOnBeam(this IParsedBeam beam, List<Element> structuralConnectorsOnEnds)
        {
            beam.AdditionalCachedProperties["StructuralConnectorsOnBeam"] = structuralConnectorsOnEnds;
        }
        /// <summary>
        /// Builds a search box from two corners. One starts at the start of TableFenceL and is
        /// pushed along the left plane normal; the other starts at the end of BoardTopOpositeFenceL
        /// and is pushed along the right plane normal. Both are pushed by the larger of H_by_Solids
        /// and W_by_Solids; with H 0.5 and W 0.3 the margin is 0.5.
        /// </summary>
        public static List<Element> FindElementsByBeamBoundingBox(this IParsedBeam beam)
        {
            try
            {
                double maxHorizontal = new List<double> { beam.H_by_Solids, beam.W_by_Solids }.Max();
                XYZ pMin = beam.BP.TableFenceL.GetEndPoint(0) + beam.BP.Left.Normal * maxHorizontal;
                XYZ pMax = beam.BP.BoardTopOpositeFenceL.GetEndPoint(1) + beam.BP.Right.Normal * maxHorizontal;

                // Both corners pass through FixBBoxMinMax before the Outline is built.
                BoundingBoxUtils.FixBBoxMinMax(ref pMin, ref pMax);
                BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(new Outline(pMin, pMax));
                // The beam itself is excluded, so only other elements whose bounding boxes touch
                // the box are returned.
                return new FilteredElementCollector(beam.Beam.Document)
                        .WherePasses(boundingBoxIntersectsFilter)
                        .Excluding(new List<ElementId> { beam.Beam.Id }).ToElements().ToList();
            }
            catch { }
            // Any exception, such as a missing bounding plane or fence line, gives an empty list.
            return new List<Element>();
        }
        /// <summary>
        /// Narrows the bounding-box hits to elements whose location point falls inside the beam's
        /// bounding planes. An exception anywhere, including for a single element, discards the
        /// whole result and yields an empty list.
        /// </summary>
        public static List<Element> FindElementsByLocationPointInsideBoundary(this IParsedBeam beam)
        {
            try
            {
                List<Element> structuralConnectors = FindElementsByBeamBoundingBox(beam);
                if (!CollectionUtils.IsNullOrEmptyIList(structuralConnectors))
                {
                    return structuralConnectors.FindAll(e => beam.BP.IsPointInside(e.GetLocationPointPoint(), true));
                }
            }
            catch { }
            return new List<Element>();
        }
    }
}
