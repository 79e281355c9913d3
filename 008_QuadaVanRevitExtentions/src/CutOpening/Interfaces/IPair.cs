using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Mechanical;


using MyDraw = System.Drawing;


using QuadaVan.ElementUtils.StorageClasses;

namespace QuadaVan.Revit.Extentions.CutOpening.Interfaces
{
    /// <summary>
    /// A pair has a string GUID, an int Id, and two XYZPoint values: the point where the item was
    /// inserted and the calculated insertion point.
    /// </summary>
    public interface IPair
    {
        string GUID { get; set; }
        int Id { get; set; }
        XYZPoint InsertedPoint { get; set; }
        XYZPoint CalculatedInsertPoint { get; set; }
    }
}
