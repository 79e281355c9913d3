namespace Ac.Gui.Forms
{
    /// <summary>
    /// Global progress dialog of the application.
    /// </summary>
    public static partial class Progress
    {
        /// <summary>
        /// False once HideCancelButton has been called: the dialog then shows no cancel button.
        /// </summary>
        public static bool CancelButtonVisible { get; private set; } = true;

        public static void HideCancelButton()
        {
            CancelButtonVisible = false;
        }
    }
}
