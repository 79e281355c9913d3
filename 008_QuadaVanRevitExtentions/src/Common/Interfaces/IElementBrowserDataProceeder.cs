/*
 * Initializes an ElementBrowser from a form, the UIApplication, a list of documents, all elements
 * and a set of selected elements. The bool reports the outcome, and the ref browser may be
 * replaced by the implementation.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IElementBrowserDataProceeder
    {
        bool InitElementBrowserData(Form form, UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, ref Controls.ElementBrowser elementBrowser);
    }
}
