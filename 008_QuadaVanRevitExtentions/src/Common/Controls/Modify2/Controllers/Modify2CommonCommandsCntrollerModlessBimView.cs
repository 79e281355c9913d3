/*
 * Modeless BIM-view variant whose InitController override is empty. It neither calls the base
 * setup nor adds menu items.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities;
using System.Windows.Forms;
using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class Modify2CommonCommandsCntrollerModlessBimView : Modify2CommonCommandsCntroller
    {
        public override void InitController(ref ElementBrowserModify2 elementBrowser)
        {
        }
    }
}
