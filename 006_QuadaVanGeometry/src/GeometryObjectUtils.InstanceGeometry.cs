using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of GeometryObjectUtils for an element's geometry with the options given or fine ones, and the instance geometry of a geometry instance.
    public static partial class GeometryObjectUtils
    {
        /// <summary>
        /// The element's geometry with the options given, else with references computed at fine detail.
        /// </summary>
        public static GeometryElement GetGeometryElement(this Element element, Autodesk.Revit.Creation.Application app, Options options = null)
        {
            // Options that are given are used exactly as they are; only null falls back to fine
            // detail with references.
            return element.get_Geometry(options ?? new Options { ComputeReferences = true, DetailLevel = ViewDetailLevel.Fine });
        }

        public static GeometryElement GetInstanceGeometryElementFromGeometryInstance(this GeometryObject obj)
        {
            // A geometry object that is not an instance gives null. Instance geometry is in model
            // coordinates.
            return (obj as GeometryInstance)?.GetInstanceGeometry();
        }
    }
}
