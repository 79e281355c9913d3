using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of ProjectionUtils for a point projected onto a face, and square onto a curve.
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// The point of the face nearest to the point; null when it cannot be projected onto the face.
        /// </summary>
        public static XYZ GetPointProjected(this Face face, XYZ point)
        {
            return face?.Project(point)?.XYZPoint;
        }

        /// <summary>
        /// The foot of the perpendicular from the point to the curve: for a line the endless line through it,
        /// for another curve (an arc of a curved wall) its nearest point.
        /// </summary>
        public static XYZ GetPointProjectedPerpendicular(this Curve curve, XYZ point)
        {
            if (curve is Line line)
            {
                // The argument is typed Line, so this binds to the Line overload rather than
                // calling this method again.
                return GetPointProjectedPerpendicular(line, point);
            }
            // A null curve, or a failed projection, gives null.
            return curve?.Project(point)?.XYZPoint;
        }
    }
}
