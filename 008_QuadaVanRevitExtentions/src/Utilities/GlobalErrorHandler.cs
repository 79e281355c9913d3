using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Checks made before the program writes to a document.
    /// </summary>
    public static class GlobalErrorHandler
    {
        /// <summary>
        /// False when the project information is owned by another user of a workshared model (the program then
        /// cannot keep its data there), telling the user when asked.
        /// </summary>
        public static bool IsProjectInformationAccesibile(Document document, bool showMessage)
        {
            if (!document.IsWorkshared)
                return true;
            bool accessible = WorksharingUtils.GetCheckoutStatus(document, document.ProjectInformation.Id) != CheckoutStatus.OwnedByOtherUser;
            if (!accessible && showMessage)
                MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageProjectInformationNotAccessible"), MessageBoxIcon.Warning, true);
            return accessible;
        }
    }
}
