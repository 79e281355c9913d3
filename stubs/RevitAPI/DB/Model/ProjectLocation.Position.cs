// Stand-in for Autodesk.Revit.DB.ProjectLocation (Revit cannot be had here): the project position of a
// point, as QuadaVan.Geometry.LocationUtils reads it.
namespace Autodesk.Revit.DB
{
    public partial class ProjectLocation
    {
        /// <summary>The shared coordinates of a point of the project, with the location's angle.</summary>
        public ProjectPosition GetProjectPosition(XYZ point)
        {
            XYZ shared = GetTotalTransform().OfPoint(point);
            return new ProjectPosition(shared.X, shared.Y, shared.Z, Position.Angle);
        }
    }
}
