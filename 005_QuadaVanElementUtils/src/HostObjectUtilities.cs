/*
 * Reads the face geometry, thickness and directions of walls, floors and roofs for use elsewhere.
 * Face lookups start from the top and bottom face references chosen by LayerType and resolve them
 * to planar faces. The opening-analysis face is one of those faces, or a wall's exterior side
 * face. Thickness, the normal, the bottom-to-top vector and the start-to-end direction each branch
 * on the wall, floor and roof cases. Floors and roofs are passed to FloorUtils and RoofUtilities,
 * and null comes back for any other host type.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Faces, thickness and vectors of walls, floors and roofs.
    /// </summary>
    public static class HostObjectUtilities
    {
        /// <summary>
        /// When set, a host whose slab shape is edited takes its vectors from the bottom face.
        /// </summary>
        public static bool Is_BottomFaceAllowedInVectorCalculations { get; set; }

        /// <summary>
        /// The references of the host's top or bottom faces (both for Undifiend; the top for the roof covering layers).
        /// </summary>
        public static List<Reference> GetFaceReferences(this HostObject host, LayerType layer)
        {
            List<Reference> references = new List<Reference>();
            // A null host gives an empty list rather than an exception, so callers can chain
            // Select and FirstOrDefault safely.
            if (host == null)
            {
                return references;
            }
            // Every layer except Bottom and Substrate takes the top faces, so Top, Flashing,
            // ShinglesFlat and Structure get only top faces.
            if (layer != LayerType.Bottom && layer != LayerType.Substrate)
            {
                references.AddRange(HostObjectUtils.GetTopFaces(host));
            }
            // Undifiend passes both tests, so it gets the top faces first and then the bottom
            // faces.
            if (layer == LayerType.Bottom || layer == LayerType.Substrate || layer == LayerType.Undifiend)
            {
                references.AddRange(HostObjectUtils.GetBottomFaces(host));
            }
            return references;
        }

        public static List<PlanarFace> GetPlanarFaces(this HostObject host, LayerType layer)
        {
            // References that do not resolve to a planar face, or resolve to one with zero area,
            // are dropped. For example, a curved roof can give an empty list here.
            return GetFaceReferences(host, layer).Select(r => host.GetGeometryObjectFromReference(r) as PlanarFace).Where(f => f != null && f.Area > 0).ToList();
        }

        public static List<PlanarFace> GetWallSidePlanarFaces(this HostObject host, ShellLayerType side)
        {
            // Unlike GetPlanarFaces, zero-area faces are kept here; only references that are not
            // planar are dropped.
            return HostObjectUtils.GetSideFaces(host, side).Select(r => host.GetGeometryObjectFromReference(r) as PlanarFace).Where(f => f != null).ToList();
        }

        public static double GetThickness(this HostObject host)
        {
            if (host is Wall wall)
            {
                return wall.Width;
            }
            if (host is Floor floor)
            {
                return floor.GetFloorThickness();
            }
            // Hosts other than walls and floors, such as roofs, sum the widths of the
            // compound-structure layers of their type. Layers of 0.05, 0.5 and 0.1 give 0.65, and
            // the result is 0 when there is no compound structure.
            HostObjAttributes type = host?.Document.GetElement(host.GetTypeId()) as HostObjAttributes;
            return CompoundStructureLayerUtils.GetCompoundStructure(type)?.GetLayers().Sum(l => l.Width) ?? 0;
        }

        public static IEnumerable<Element> GetInserts(this HostObject host)
        {
            // Asks for rectangular openings, shadows, embedded walls and shared embedded inserts,
            // and drops ids that no longer resolve to an element.
            return host.FindInserts(true, true, true, true).Select(id => host.Document.GetElement(id)).Where(e => e != null);
        }

        public static XYZ GetHostObjectNormal(this HostObject host)
        {
            if (host is Wall wall)
            {
                // A wall's Orientation is the direction its exterior side faces.
                return wall.Orientation;
            }
            if (host is Floor floor)
            {
                return FloorUtils.GetFloorNormal(floor);
            }
            return host is RoofBase roof ? RoofUtilities.GetRoofNormal(roof) : null;
        }

        public static XYZ GetHostObjectBottomToTopVector(HostObject host)
        {
            if (host is Wall)
            {
                // Walls are treated as vertical, so their bottom-to-top vector is always world Z.
                return XYZ.BasisZ;
            }
            if (host is Floor floor)
            {
                return FloorUtils.GetFloorSpanDirection(floor);
            }
            return host is RoofBase roof ? RoofUtilities.GetBottomToTopVector(roof) : null;
        }

        public static XYZ GetHostObjectStartToEndDirectionFraming(HostObject host)
        {
            if (host is Wall wall)
            {
                Curve curve = (wall.Location as LocationCurve)?.Curve;
                // The vector is the normalised chord from start to end point. A wall from (0,0,0)
                // to (10,0,0) gives (1,0,0), and an arc wall gives its chord direction.
                return curve == null ? null : (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            }
            if (host is Floor floor)
            {
                return FloorUtils.GetFloorStartToEndDirection(floor);
            }
            return host is RoofBase roof ? RoofUtilities.GetStartToEndDirection(roof) : null;
        }

        /// <summary>
        /// The face openings are analysed on: a wall's exterior face, the top face of a floor or roof.
        /// </summary>
        public static GeometryObject GetFaceForOpeningAnalysis(HostObject host)
        {
            if (host is Wall)
            {
                // Returns null when the wall has no planar exterior face; floors and roofs
                // likewise return null with no planar top face.
                return GetWallSidePlanarFaces(host, ShellLayerType.Exterior).FirstOrDefault();
            }
            return GetPlanarFaces(host, LayerType.Top).FirstOrDefault();
        }

        /// <summary>
        /// The elements whose bounding boxes meet the host's; the host itself left out when asked.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByBoundingBoxXYZ(this HostObject host, bool excludeHost)
        {
            BoundingBoxXYZ box = host.get_BoundingBox(null);
            // This is a coarse bounding-box overlap test, so the result can include elements that
            // do not actually touch the host.
            FilteredElementCollector collector = new FilteredElementCollector(host.Document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(box.Min, box.Max)));
            if (excludeHost)
            {
                collector = collector.Excluding(new List<ElementId> { host.Id });
            }
            return collector;
        }
    }
}
