using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class VectorUtils
    {
        /// <summary>
        /// Normalized vector from one point to another
        /// </summary>
        public static XYZ GetVector(this XYZ from, XYZ to)
        {
            return (to - from).Normalize();
        }

        /// <summary>
        /// Normalized vector of a curve from its start to its end point (the direction of an unbound line)
        /// </summary>
        public static XYZ GetVectorOfCurve(this Curve curve)
        {
            if (curve is Line line && !line.IsBound)
                return line.Direction;

            return GetVector(curve.GetEndPoint(0), curve.GetEndPoint(1));
        }
    }
}
