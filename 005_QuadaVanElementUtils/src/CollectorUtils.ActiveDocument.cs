using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementUtils
{
    // Members of CollectorUtils that look an element up by its id in the active document.
    public static partial class CollectorUtils
    {
        /// <summary>
        /// The element of that id in the active document.
        /// </summary>
        public static Element GetElement(UIApplication uiApp, int id)
        {
            // The int is only wrapped in an ElementId; the lookup is done by the ElementId
            // overload.
            return GetElement(uiApp, new ElementId(id));
        }
    }
}
