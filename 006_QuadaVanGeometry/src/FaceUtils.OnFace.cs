using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of FaceUtils for curves and faces lying on a face, the way into a face from its edge, a face's material and a cylindrical face's radius.
    public static partial class FaceUtils
    {
        /// <summary>
        /// True when the curve lies on the face: its end points and its middle point
        /// </summary>
        public static bool IsOnFace(this Face face, Curve curve)
        {
            // Only the two ends and the middle are tested.
            return face != null && curve != null
                && new[] { curve.GetEndPoint(0), curve.Evaluate(0.5, true), curve.GetEndPoint(1) }.All(p => face.IsPointOnFace(p));
        }

        /// <summary>
        /// True when the other face lies on the face: every point of its edges, compared coordinate by coordinate
        /// </summary>
        public static bool IsOnFaceByPointDoubleCompare(this Face face, Face other)
        {
            return face != null && other != null
                && other.GetPointsOfFaceEadges().All(p => PointUtils.IsPointOnFaceByPointDoubleCompare(face, p));
        }

        /// <summary>
        /// The material of the face, null when it has none
        /// </summary>
        public static Material GetFaceMaterial(this Document doc, Face face)
        {
            // An invalid material id, or an element that is not a Material, gives null.
            return face == null ? null : doc.GetElement(face.MaterialElementId) as Material;
        }

        /// <summary>
        /// The unit vector along the line that goes from the point (on the face's edge) into the face; null when neither way does
        /// </summary>
        public static XYZ GetVectorToFaceInsideFromPointAndLine(XYZ point, Line line, Face face, double step)
        {
            XYZ direction = line.Direction.Normalize();
            // The forward sense of the line is tried first. With step 0.1, a test point counts as
            // inside when it projects back within 0.01 of the face.
            foreach (XYZ d in new[] { direction, direction.Negate() })
            {
                IntersectionResult result = face.Project(point + d * step);
                if (result != null && result.Distance <= step / 10)
                    return d;
            }

            return null;
        }

        public static double GetCylindricalFaceRadius(CylindricalFace face)
        {
            // The radius vector's length is the radius.
            return face.get_Radius(0).GetLength();
        }
    }
}
