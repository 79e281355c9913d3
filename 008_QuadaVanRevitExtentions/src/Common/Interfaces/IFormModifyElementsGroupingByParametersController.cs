/*
 * Initializes a grouping-by-parameters controller with an ElementBrowser. The browser is passed by
 * ref, so the implementation may replace the caller's browser reference.
 */
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IFormModifyElementsGroupingByParametersController
    {
        void InitController(ref ElementBrowser elementBrowser);
    }
}
