using Autodesk.Revit.DB;
using Microsoft.VisualBasic;

namespace QuadaVan.Geometry
{
    // Members of VectorUtils for vectors compared (parallel, square, the same either way), laid onto a plane, and tested for the left side.
    public static partial class VectorUtils
    {
        /// <summary>
        /// True when the vectors run parallel, in either sense
        /// </summary>
        public static bool AreParallel(this XYZ a, XYZ b)
        {
            // The cross product of unit vectors has the length of the sine of their angle. 1e-6
            // accepts about 1e-6 radians off parallel, in either sense.
            return a != null && b != null && a.Normalize().CrossProduct(b.Normalize()).GetLength() <= 1e-6;
        }

        /// <summary>
        /// The vector projected onto the plane, the zero vector when it stands square to it (callers compare it with XYZ.Zero)
        /// </summary>
        public static XYZ GetVectorOnPlane(this XYZ vector, Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            // The normal is normalized so the whole normal part is removed even for a non-unit
            // normal. Vector (1,0,1) with normal (0,0,2) gives (1,0,0).
            return vector - n * vector.DotProduct(n);
        }

        /// <summary>
        /// True when the vectors point the same way or opposite ways, compared coordinate by coordinate
        /// </summary>
        public static bool IsVectorsEqualAnySideByPointCompare(this XYZ a, XYZ b)
        {
            XYZ na = a.Normalize(), nb = b.Normalize();
            // Both vectors are normalized first, so only direction counts, not length.
            return na.IsTwoPointsEqualByDoubleComparison(nb) || na.IsTwoPointsEqualByDoubleComparison(nb.Negate());
        }

        public static bool IsVectorsPerpendicular(this XYZ a, XYZ b)
        {
            // The dot product of unit vectors is the cosine. 1e-6 accepts angles within about 1e-6
            // radians of 90 degrees.
            return System.Math.Abs(a.Normalize().DotProduct(b.Normalize())) <= 1e-6;
        }

        /// <summary>
        /// True when the vector points to the left of the other vector, seen against the normal (from its tip)
        /// </summary>
        public static bool isOnTheLeftByCrossProduct(this XYZ vector, XYZ of, XYZ normal)
        {
            // For of (1,0,0), vector (0,1,0) and normal (0,0,1), of x vector is (0,0,1) and the
            // dot is 1, so the vector is on the left.
            return of.CrossProduct(vector).DotProduct(normal) > 0;
        }

        /// <summary>
        /// True when the vector points into the half space left of the other vector: the side of the plane through it whose
        /// normal is normal x other
        /// </summary>
        public static bool isOnTheLeftByPlane(this XYZ vector, XYZ of, XYZ normal)
        {
            // By the scalar triple product, vector . (normal x of) equals (of x vector) . normal,
            // so this gives the same answer as isOnTheLeftByCrossProduct.
            return vector.DotProduct(normal.CrossProduct(of)) > 0;
        }

        /// <summary>
        /// Whether the point lies to the left (True) or the right (False) of the line through the point on it along the
        /// direction, seen against the normal; UseDefault when it lies on the line
        /// </summary>
        public static TriState isOnTheLeft(Document doc, XYZ pointOnLine, XYZ direction, XYZ normal, XYZ point)
        {
            // For pointOnLine at the origin, direction (1,0,0), normal Z and point (2,3,0), the
            // value is 3, so True. The value grows with the distance to the line and with the
            // direction's length, because direction is not normalized.
            double side = direction.CrossProduct(point - pointOnLine).DotProduct(normal);
            // Only points almost exactly on the line give UseDefault.
            if (System.Math.Abs(side) < 1e-9)
                return TriState.UseDefault;

            return side > 0 ? TriState.True : TriState.False;
        }

        public static XYZ GetVectorFromPoint(Curve curve, XYZ point, bool normalize)
        {
            return CurveUtils.GetVectorFromPoint(curve, point, normalize);
        }
    }
}
