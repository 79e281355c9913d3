/*
 * Compares an element's category id with a built-in category; a null element or category gives
 * false.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class CategoryUtils
    {
        public static bool IsElementOfCategory(Element element, BuiltInCategory category)
        {
            return element?.Category != null && element.Category.Id.IntegerValue == (int)category;
        }
    }
}
