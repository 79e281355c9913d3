using System.Linq;
using System.Windows.Forms;

namespace QuadaVan.Utilities
{
    /// <summary>
    /// Look-ups among WinForms controls and menu items.
    /// </summary>
    public static partial class GuiControlUtils
    {
        /// <summary>
        /// The control of that name among the parent's children, at any depth; null when none.
        /// </summary>
        public static Control GetControlByName(Control parent, string name)
        {
            return parent?.Controls.Find(name, true).FirstOrDefault();
        }

        /// <summary>
        /// The menu item of that name among the items and their drop-downs; null when none.
        /// </summary>
        public static ToolStripMenuItem GetToolStripMenuItemByName(ToolStripItemCollection items, string name)
        {
            return items?.Find(name, true).OfType<ToolStripMenuItem>().FirstOrDefault();
        }

        /// <summary>
        /// The index of the first separator among the items; -1 when none.
        /// </summary>
        public static int GetFirstMenuSeparatorIndex(ToolStripItemCollection items)
        {
            return items == null ? -1 : items.Cast<ToolStripItem>().ToList().FindIndex(i => i is ToolStripSeparator);
        }

        /// <summary>
        /// The index of the last separator among the items; -1 when none.
        /// </summary>
        public static int GetLastMenuSeparatorIndex(ToolStripItemCollection items)
        {
            return items == null ? -1 : items.Cast<ToolStripItem>().ToList().FindLastIndex(i => i is ToolStripSeparator);
        }
    }
}
