using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using MyDraw = System.Drawing;

using QuadaVan.Utilities.Utils;

namespace QuadaVan.Revit.Extentions.Forms
{
    public interface ITypeNamingController
    {
        NewTypeNaming ShowForm(FamilySymbol fs);
    }
}
