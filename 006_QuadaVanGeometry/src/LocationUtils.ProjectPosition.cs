using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LocationUtils for the project position of a point, and a copy and the direction of an element's location curve.
    public static partial class LocationUtils
    {
        /// <summary>
        /// The shared coordinates (east-west, north-south, elevation, angle) of the point by the document's active project location.
        /// </summary>
        public static ProjectPosition GetProjectPositionForPoint(this Document doc, XYZ point)
        {
            // A null document or no active project location gives null.
            return doc?.ActiveProjectLocation?.GetProjectPosition(point);
        }

        /// <summary>
        /// A copy of the element's location curve, to work on without touching the element.
        /// </summary>
        public static Curve GetLocationCurveCurveAsCopy(this Element element)
        {
            // The clone can be changed without changing the element's location.
            return GetLocationCurveCurve(element)?.Clone();
        }

        public static XYZ GetVectorOfElementLocationCurve(Element element)
        {
            // Same result as GetVectorOfElementLocationLine: the chord from start to end.
            return GetVectorOfElementLocationLine(element);
        }
    }
}
