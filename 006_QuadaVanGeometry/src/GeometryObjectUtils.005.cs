using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of GeometryObjectUtils that part 005 calls and 006 does not.
    public static partial class GeometryObjectUtils
    {
        /// <summary>
        /// The element's geometry with the options given, else with references computed at fine detail.
        /// </summary>
        public static GeometryElement GetGeometryElement(this Element element, Autodesk.Revit.Creation.Application app, Options options = null)
        {
            return element.get_Geometry(options ?? new Options { ComputeReferences = true, DetailLevel = ViewDetailLevel.Fine });
        }

        public static GeometryElement GetInstanceGeometryElementFromGeometryInstance(this GeometryObject obj)
        {
            return (obj as GeometryInstance)?.GetInstanceGeometry();
        }
    }
}
