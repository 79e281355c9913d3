/*
 * Shows a naming form for a FamilySymbol and returns the resulting NewTypeNaming.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using MyDraw = System.Drawing;


namespace QuadaVan.Revit.Extentions.Forms
{
    public interface ITypeNamingController
    {
        NewTypeNaming ShowForm(FamilySymbol fs);
    }
}
