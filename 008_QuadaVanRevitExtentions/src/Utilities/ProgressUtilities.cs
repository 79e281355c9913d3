using Ac.Gui.Forms;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Shows and hides the application's progress window.
    /// </summary>
    public static class ProgressUtilities
    {
        public static void Show(string caption)
        {
            Progress.Show(caption, true);
            Progress.ProgressMargue();
        }

        public static void Hide()
        {
            Progress.Hide();
        }
    }
}
