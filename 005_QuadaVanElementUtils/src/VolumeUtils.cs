using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class VolumeUtils
    {
        /// <summary>
        /// True when the element's solids (also those of its instance geometry) have volume.
        /// </summary>
        public static bool IsNonZeroVolume(Element element)
        {
            GeometryElement geometry = element?.get_Geometry(new Options());
            return geometry != null && HasVolume(geometry);
        }

        private static bool HasVolume(GeometryElement geometry)
        {
            return geometry.Cast<GeometryObject>().Any(o => (o is Solid solid && solid.Volume > 0)
                || (o is GeometryInstance instance && HasVolume(instance.GetInstanceGeometry())));
        }
    }
}
