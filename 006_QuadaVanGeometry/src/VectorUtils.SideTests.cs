using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// vector tests of sides and directions
    /// </summary>
    public static partial class VectorUtils
    {
        /// <summary>
        /// true when the vector points to the side that the side vector shows (their dot product is above the tolerance)
        /// </summary>
        public static bool IsVectorPointingToSide(this XYZ vector, XYZ side, double tolerance = 0)
        {
            // With the default tolerance 0, a perpendicular vector does not count. The dot product
            // is not normalized, so a non-zero tolerance scales with both lengths.
            return vector.DotProduct(side) > tolerance;
        }

        /// <summary>
        /// true when the two vectors have the same direction, in either sense
        /// </summary>
        public static bool IsVectorsEqualAnySide(this XYZ vector1, XYZ vector2)
        {
            XYZ v1 = vector1.Normalize();
            XYZ v2 = vector2.Normalize();
            // The negated check lets opposite vectors count as the same direction. IsAlmostEqualTo
            // applies Revit's default tolerance.
            return v1.IsAlmostEqualTo(v2) || v1.IsAlmostEqualTo(v2.Negate());
        }
    }
}
