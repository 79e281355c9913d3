/*
 * Has the same shape as IElementBrowserDataProceeder except that it works on an
 * ElementBrowserCompact. Because the browser is passed by ref, an implementation may hand back a
 * different compact browser instance to the caller.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IElementBrowserDataProceederCompact
    {
        bool InitElementBrowserData(Form form, UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, ref Controls.ElementBrowserCompact elementBrowser);
    }
}
