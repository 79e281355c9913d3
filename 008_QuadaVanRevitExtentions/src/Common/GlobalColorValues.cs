using System.Drawing;

namespace QuadaVan.Revit.Extentions.Common
{
    /// <summary>
    /// Colours of rows and cells in the browser grid and its legend.
    /// </summary>
    public static class GlobalColorValues
    {
        /// <summary>
        /// Row of an element that changed (position).
        /// </summary>
        public static Color Changed = Color.FromArgb(255, 235, 156);

        /// <summary>
        /// Row of an element deleted or to delete.
        /// </summary>
        public static Color Red = Color.FromArgb(255, 170, 170);

        /// <summary>
        /// Row of an element whose size changed.
        /// </summary>
        public static Color SoftBlue = Color.FromArgb(180, 210, 255);

        /// <summary>
        /// Row of an element not yet in the model (to add).
        /// </summary>
        public static Color VirtualRowColor = Color.FromArgb(190, 240, 190);

        /// <summary>
        /// Cell of a parameter schedules cannot filter on.
        /// </summary>
        public static Color NotFilterableSchedulaleFieldColor = Color.LightGray;

        /// <summary>
        /// Row of an element whose change was applied.
        /// </summary>
        public static Color ResultColor = Color.FromArgb(220, 220, 255);
    }
}
