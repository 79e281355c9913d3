using System.Windows.Forms;

using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Message boxes of the program.
    /// </summary>
    public static class MessageBoxUtilities
    {
        /// <summary>
        /// Shows the message with an OK button, captioned with the component's name or not, owned by the host
        /// program's main window or not.
        /// </summary>
        public static void ShowMessage1(string message, MessageBoxIcon icon, bool withComponentCaption, bool ownedByMainWindow = true)
        {
            string caption = withComponentCaption ? ConfigAppDomain.GetComponentDisplayName() : string.Empty;
            if (ownedByMainWindow)
                MessageBox.Show(new FormWrapper(), message, caption, MessageBoxButtons.OK, icon);
            else
                MessageBox.Show(message, caption, MessageBoxButtons.OK, icon);
        }
    }
}
