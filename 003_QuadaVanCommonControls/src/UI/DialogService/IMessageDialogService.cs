/*
 * Declares dialogs that show a title and text and return the chosen button as a
 * MessageDialogResult. Each method has a default result that is preset per dialog: Yes for Yes/No,
 * Cancel for OK/Cancel, OK for OK, Cancel for Skip/Ignore/Cancel, and Yes for Yes/Apply to All/No.
 * Each enum member carries a Localized attribute with a key and default caption text.
 */
using System.Windows;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.CommonControls.UI.DialogService
{
    public interface IMessageDialogService
    {
        MessageDialogResult ShowYesNoDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes);

        MessageDialogResult ShowOkCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Cancel);

        MessageDialogResult ShowOkDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.OK);

        MessageDialogResult ShowSkipIgnoreCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Cancel);

        MessageDialogResult ShowYesAppyToAllNoDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes);
    }

    public enum MessageDialogResult
    {
        /// <summary>
        /// Members have no explicit values, so their order gives Yes=0 up to ApplyToAll=6.
        /// </summary>
        [Localized("globalCaptionYes", defaultText: "Yes")]
        Yes,

        [Localized("globalCaptionNo", defaultText: "No")]
        No,

        [Localized("buttonOK", defaultText: "OK")]
        OK,

        [Localized("buttonCancel", defaultText: "Cancel")]
        Cancel,

        [Localized("buttonIgnore", defaultText: "Ignore")]
        Ignore,

        [Localized("buttonSkip", defaultText: "Skip")]
        Skip,

        [Localized("buttonApplyToAll", defaultText: "Apply to All")]
        ApplyToAll
    }
}
