using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of VectorUtils for cross products, the axes of a framing element's cross section, and vectors compared by angle.
    public static partial class VectorUtils
    {
        public static XYZ GetCrossProduct(this XYZ a, XYZ b)
        {
            // A null receiver gives null instead of throwing.
            return a?.CrossProduct(b);
        }

        /// <summary>
        /// The axes of a framing element's cross section before its bend angle: X horizontal and square to the axis,
        /// Y square to the axis and X (up for a horizontal element). A vertical element takes the project's X and Y.
        /// </summary>
        public static void GetVectorsOfElementCrossSection(Element element, ref XYZ vectorX, ref XYZ vectorY)
        {
            Curve curve = (element?.Location as LocationCurve)?.Curve;
            if (curve == null)
            {
                // Without a location curve, the ref arguments keep the values the caller passed.
                return;
            }
            // The chord from start to end is used, so for an arc the axis is the chord direction,
            // not a tangent.
            XYZ axis = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            XYZ side = XYZ.BasisZ.CrossProduct(axis);
            // Z x axis vanishes only for a vertical axis. The 0.0001 tolerance lets an axis of
            // (0.00005,0,1) count as vertical.
            if (side.GetLength() < 0.0001)
            {
                vectorX = XYZ.BasisX;
                vectorY = XYZ.BasisY;
                return;
            }
            vectorX = side.Normalize();
            // For axis (1,0,0): X = Z x axis = (0,1,0), and Y = axis x X = (0,0,1), which points
            // up.
            vectorY = axis.CrossProduct(vectorX).Normalize();
        }

        /// <summary>
        /// True when the vectors point the same way within the angle tolerance (radians).
        /// </summary>
        public static bool IsVectorsEqual(this XYZ a, XYZ b, double angleTolerance = 0.0001)
        {
            // AngleTo runs from 0 to pi, so opposite vectors (pi) never count as equal here.
            return a != null && b != null && a.AngleTo(b) <= angleTolerance;
        }
    }
}
