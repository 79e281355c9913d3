using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LocationUtils for the point of an element's location point.
    public static partial class LocationUtils
    {
        /// <summary>
        /// The point of the element's location point, null when it has none
        /// </summary>
        public static XYZ GetLocationPointPoint(this Element element)
        {
            // Elements placed by a curve, or a null element, give null.
            return (element?.Location as LocationPoint)?.Point;
        }
    }
}
