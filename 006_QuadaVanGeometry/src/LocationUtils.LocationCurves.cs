using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LocationUtils for elements' location curves, their middle and direction, and the facing and hand orientation of instances.
    public static partial class LocationUtils
    {
        /// <summary>
        /// The middle of the element's location curve, or its location point.
        /// </summary>
        public static XYZ GelLocationMiddlePoint(Element element)
        {
            // A location curve wins over a location point. An element with neither, or a null
            // element, gives null.
            Curve curve = GetLocationCurveCurve(element);
            if (curve != null)
            {
                // Normalized parameter 0.5 gives the parameter middle, which for an arc is the
                // middle of the arc.
                return curve.Evaluate(0.5, true);
            }
            return (element?.Location as LocationPoint)?.Point;
        }

        public static LocationCurve GetLocationCurve(this Element element)
        {
            return element?.Location as LocationCurve;
        }

        public static Curve GetLocationCurveCurve(this Element element)
        {
            return GetLocationCurve(element)?.Curve;
        }

        /// <summary>
        /// The unit direction of the element's location curve, start to end.
        /// </summary>
        public static XYZ GetVectorOfElementLocationLine(this Element element)
        {
            Curve curve = GetLocationCurveCurve(element);
            // Taken from the end points, so for an arc this is the chord direction. No location
            // curve gives null.
            return curve == null ? null : (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        public static XYZ GetFacingOrientation(this Element element)
        {
            // Family instances give FacingOrientation and walls give Orientation; any other
            // element gives null.
            return (element as FamilyInstance)?.FacingOrientation ?? (element as Wall)?.Orientation;
        }

        public static XYZ GetHandOrientation(this Element element)
        {
            return (element as FamilyInstance)?.HandOrientation;
        }
    }
}
