using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace QuadaVan.Revit.Extentions.Utilities.RevitDialogs
{
    /// <summary>
    /// Answers Revit dialogs that would interrupt the program's work.
    /// </summary>
    public static class RevitDialogSupressor
    {
        /// <summary>
        /// Id of Revit's message that no good view was found to show an element.
        /// </summary>
        public const string NoGoodViewFoundDialogId = "TaskDialog_No_Good_View_Found";

        /// <summary>
        /// Closes the "no good view found" message as if the user had pressed OK; other dialogs are left alone.
        /// </summary>
        public static void Application_DialogBoxShowing_NoGoodViewFound(object sender, DialogBoxShowingEventArgs e)
        {
            if (e.DialogId == NoGoodViewFoundDialogId)
                e.OverrideResult((int)TaskDialogResult.Ok);
        }
    }
}
