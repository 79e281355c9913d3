using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of ProjectionUtils that part 008 calls and 006 and 007 do not.
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// The point of the face nearest to the point; null when it cannot be projected onto the face.
        /// </summary>
        public static XYZ GetPointProjected(this Face face, XYZ point)
        {
            return face?.Project(point)?.XYZPoint;
        }
    }
}
