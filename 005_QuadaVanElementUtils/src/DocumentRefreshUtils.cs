/*
 * Regenerates a document and, in the UI variants, refreshes the active view afterwards. A null
 * application, UI document or document makes each overload do nothing. Regeneration runs only for
 * a modifiable, writable document, and any exception from it is swallowed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Regenerates a document, guarded against a document that cannot be modified.
    /// </summary>
    public static class DocumentRefreshUtils
    {
        public static void RegenerateDocument(this Document doc)
        {
            try
            {
                if (doc != null && !doc.IsReadOnly && doc.IsModifiable)
                {
                    doc.Regenerate();
                }
            }
            catch
            {
            }
        }

        public static void RegenerateDocument(this UIApplication uiApp)
        {
            RegenerateDocument(uiApp?.ActiveUIDocument?.Document);
        }

        public static void RegenerateWithRefreshActiveView(UIDocument uiDoc)
        {
            if (uiDoc != null)
            {
                // Regeneration goes first so that the refreshed view shows the updated model.
                RegenerateDocument(uiDoc.Document);
                uiDoc.RefreshActiveView();
            }
        }

        public static void RegenerateWithRefreshActiveView(UIApplication uiApp)
        {
            RegenerateWithRefreshActiveView(uiApp?.ActiveUIDocument);
        }
    }
}
