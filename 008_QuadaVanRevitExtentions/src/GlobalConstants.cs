using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions
{
    /// <summary>
    /// Names of the browser's context-menu items shared by its views.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Stands for a separator in a list of menu-item names.
        /// </summary>
        public static string menuItem_Separator = "menuItem_Separator";

        public static string menuItemAgreeWithChanges4TreeView = "menuItemAgreeWithChanges4TreeView";

        public static string menuItemUndoChanges4TreeView = "menuItemUndoChanges4TreeView";

        /// <summary>
        /// Default order of the element commands of the browser's context menu (the items ElementBrowserModify2
        /// creates).
        /// </summary>
        public static List<string> GetMainElementCommandsOrderWithElementViewControl()
        {
            return new List<string>
            {
                "miCopy", "miPaste", menuItem_Separator,
                "menuItemCopyValue", "miCalculateValue", menuItem_Separator
            };
        }
    }
}
