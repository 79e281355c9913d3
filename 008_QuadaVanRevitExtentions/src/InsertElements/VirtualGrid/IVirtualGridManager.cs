using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace QuadaVan.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// A virtual placement grid of a space: the points elements are placed on, the group they bind to and how new
    /// elements are placed. The caller of the binding controller hands one in.
    /// </summary>
    public interface IVirtualGridManager
    {
        Document Doc { get; }

        Space Space { get; }

        VirtualGridBinding Binding { get; }

        IVirtualGridInsertManager InsertManager { get; }

        /// <summary>
        /// Id of the grid, kept on the elements placed on it.
        /// </summary>
        string VGridID { get; }

        /// <summary>
        /// Number of elements the grid holds (at most one a point); 0 for one on every point.
        /// </summary>
        int RealSubComponentCount { get; }

        /// <summary>
        /// The grid's points by row and column.
        /// </summary>
        XYZ[,] GetCoords();
    }

    /// <summary>
    /// The group of elements a virtual grid binds to.
    /// </summary>
    public class VirtualGridBinding
    {
        public string BindsToGroup { get; set; }
    }

    /// <summary>
    /// Places one more element of a group, like the given one, at a point.
    /// </summary>
    public interface IVirtualGridInsertManager
    {
        FamilyInstance Insert(FamilyInstance template, XYZ point, Level level);
    }
}
