using QuadaVan.Common.UI;
using QuadaVan.CommonControls.UI.DialogService.View;

namespace QuadaVan.CommonControls.UI.DialogService
{
    /// <summary>
    /// Every method returns defaultResult when the dialog closes without a button click, e.g.
    /// through the title bar close box.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        /// <summary>
        /// Buttons are added in the order listed; defaultResult does not have to be one of them.
        /// </summary>
        public MessageDialogResult ShowOkCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Cancel)
        {
            MessageDialogView messageDialog = new MessageDialogView(title, text, defaultResult, MessageDialogResult.OK, MessageDialogResult.Cancel);

            //Set the main WIndow as the owner of the dialog
            RevitOwnerWindowHandler.SetOwner(messageDialog);

            return messageDialog.ShowDialog();
        }

        public MessageDialogResult ShowOkDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.OK)
        {
            MessageDialogView messageDialog = new MessageDialogView(title, text, defaultResult, MessageDialogResult.OK);

            //Set the main WIndow as the owner of the dialog
            RevitOwnerWindowHandler.SetOwner(messageDialog);

            return messageDialog.ShowDialog();
        }

        public MessageDialogResult ShowYesNoDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes)
        {
            MessageDialogView messageDialog = new MessageDialogView(title, text, defaultResult, MessageDialogResult.Yes, MessageDialogResult.No);

            //Set the main WIndow as the owner of the dialog
            RevitOwnerWindowHandler.SetOwner(messageDialog);

            return messageDialog.ShowDialog();
        }

        public MessageDialogResult ShowSkipIgnoreCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Cancel)
        {
            MessageDialogView messageDialog = new MessageDialogView(title, text, defaultResult,
                   MessageDialogResult.Skip, MessageDialogResult.Ignore, MessageDialogResult.Cancel);

            //Set the main WIndow as the owner of the dialog
            RevitOwnerWindowHandler.SetOwner(messageDialog);

            return messageDialog.ShowDialog();
        }

        /// <summary>
        /// Shows three buttons: Yes, ApplyToAll and No. Each one returns its own result, so callers
        /// have to handle ApplyToAll separately from Yes.
        /// </summary>
        public MessageDialogResult ShowYesAppyToAllNoDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes)
        {
            MessageDialogView messageDialog = new MessageDialogView(title, text, defaultResult,
                MessageDialogResult.Yes, MessageDialogResult.ApplyToAll, MessageDialogResult.No);

            //Set the main WIndow as the owner of the dialog
            RevitOwnerWindowHandler.SetOwner(messageDialog);

            return messageDialog.ShowDialog();
        }
    }
}
