using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class LocationUtils
    {
        /// <summary>
        /// The line of an element's location curve, null when the element has none
        /// </summary>
        public static Line GetLocationCurveLine(this Element element)
        {
            return (element?.Location as LocationCurve)?.Curve as Line;
        }
    }
}
