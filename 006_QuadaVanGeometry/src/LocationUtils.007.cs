using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LocationUtils that part 007 calls.
    public static partial class LocationUtils
    {
        /// <summary>
        /// The point of the element's location point, null when it has none
        /// </summary>
        public static XYZ GetLocationPointPoint(this Element element)
        {
            return (element?.Location as LocationPoint)?.Point;
        }
    }
}
