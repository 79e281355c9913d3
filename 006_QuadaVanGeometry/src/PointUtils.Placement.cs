using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of PointUtils for a point with another Z, a point on a face, and a point in the coordinates of the project location.
    public static partial class PointUtils
    {
        public static XYZ GetXYZWithZ(this XYZ point, double z)
        {
            return new XYZ(point.X, point.Y, z);
        }

        /// <summary>
        /// True when the point projects onto the face within 0.001 ft.
        /// </summary>
        public static bool IsPointOnFace(this Face face, XYZ point)
        {
            // Project gives null when the point's foot falls outside the face.
            IntersectionResult result = face?.Project(point);
            // Distance is in Revit's internal feet.
            return result != null && result.Distance < 0.001;
        }

        /// <summary>
        /// The point in the coordinates of the active project location (with <paramref name="toProjectLocation"/> false, back from them).
        /// </summary>
        public static XYZ TransformPointByProjectLocation(this XYZ point, Document doc, bool toProjectLocation = true)
        {
            Autodesk.Revit.DB.Transform transform = doc.ActiveProjectLocation.GetTotalTransform();
            // Going to the project location uses the inverse of the total transform; coming back
            // uses the transform itself.
            return toProjectLocation ? transform.Inverse.OfPoint(point) : transform.OfPoint(point);
        }
    }
}
