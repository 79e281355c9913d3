using Autodesk.Revit.DB;
using QuadaVan.Utilities;

namespace QuadaVan.Geometry
{
    // Members of VectorUtils for the up-slope vector of a face, and whether a vector is vertical.
    public static partial class VectorUtils
    {
        /// <summary>
        /// The up-slope direction of a face at the point: the project's Z laid onto the plane of the normal
        /// (the project's Y for a level face, the facing of an instance that is not turned).
        /// </summary>
        public static XYZ GetSlopeVector(XYZ point, XYZ faceNormal)
        {
            XYZ normal = faceNormal.Normalize();
            // This removes the normal part of Z. For normal (0,-1,1)/sqrt2: n.Z = 0.707, slope =
            // (0,0,1) - (0,-0.5,0.5) = (0,0.5,0.5), and it normalizes to (0,0.707,0.707).
            XYZ slope = XYZ.BasisZ - normal * normal.DotProduct(XYZ.BasisZ);
            // A level face leaves a zero vector, which cannot be normalized, hence the fallback to
            // Y.
            return slope.GetLength().IsDoublesEqual(0) ? XYZ.BasisY : slope.Normalize();
        }

        public static bool IsVertical(this XYZ vector)
        {
            // Null and zero-length vectors count as not vertical.
            if (vector == null || vector.GetLength().IsDoublesEqual(0))
            {
                return false;
            }
            XYZ direction = vector.Normalize();
            // Up and down both count as vertical.
            return direction.X.IsDoublesEqual(0) && direction.Y.IsDoublesEqual(0);
        }
    }
}
