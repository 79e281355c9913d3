using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// projections of points onto curves
    /// </summary>
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// the point of the curve nearest to the point
        /// return null if we can't
        /// </summary>
        public static XYZ GetPointProjected(this Curve curve, XYZ point)
        {
            try
            {
                // Exceptions from Project, including a null curve, end in null.
                return curve.Project(point)?.XYZPoint;
            }
            catch { }
            return null;
        }
    }
}
