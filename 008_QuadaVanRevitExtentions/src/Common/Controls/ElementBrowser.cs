using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The older element browser; only the unused browser interfaces name it.
    /// </summary>
    public class ElementBrowser : UserControl
    {
    }

    /// <summary>
    /// The older compact element browser; only the unused browser interfaces name it.
    /// </summary>
    public class ElementBrowserCompact : UserControl
    {
    }
}
