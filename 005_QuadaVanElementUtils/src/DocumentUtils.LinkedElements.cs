using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementUtils
{
    // Members of DocumentUtils that tell whether an element comes from a link, asked of a UI document.
    public static partial class DocumentUtils
    {
        /// <summary>
        /// True when the element belongs to another document than the one the UI document shows (it comes from a link).
        /// </summary>
        public static bool IsElementLinked(this Element element, UIDocument uiDoc)
        {
            // A null UI document passes a null document on to the Document overload.
            return IsElementLinked(element, uiDoc?.Document);
        }
    }
}
