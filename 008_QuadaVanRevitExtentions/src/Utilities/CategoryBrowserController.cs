using Autodesk.Revit.DB;

using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Options of the family-type picker (none beyond the defaults yet), and the default names of new opening types.
    /// </summary>
    public class CategoryBrowserController
    {
        /// <summary>
        /// Default name of an opening type for a window: the given size, or where it is zero the window type's
        /// width and height.
        /// </summary>
        public static string FormatDefaultName(FamilySymbol openingSymbol, Element window, Family family, Document document, int width, int height)
        {
            Element windowType = window?.GetObjectTypeAsElement();
            double w = width > 0 ? width : GetSize(windowType, BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH);
            double h = height > 0 ? height : GetSize(windowType, BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT);
            return FormatDefaultName(openingSymbol, family, document, w, h);
        }

        /// <summary>
        /// Default name of an opening type of that size: "width x height" in the project's length units.
        /// </summary>
        public static string FormatDefaultName(FamilySymbol openingSymbol, Family family, Document document, double width, double height)
        {
            return MyUnit.ConvertFromApiToVisibleStringValue(width, document, UnitType.UT_Length)
                + " x " + MyUnit.ConvertFromApiToVisibleStringValue(height, document, UnitType.UT_Length);
        }

        private static double GetSize(Element type, BuiltInParameter parameter, BuiltInParameter alternative)
        {
            if (type == null)
                return 0;
            Parameter p = type.GetParameter(parameter) ?? type.GetParameter(alternative);
            return p != null && p.StorageType == StorageType.Double ? p.AsDouble() : 0;
        }
    }
}
