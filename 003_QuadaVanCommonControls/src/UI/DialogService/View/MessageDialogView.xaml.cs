/*
 * Modal WPF window that shows a message with a row of buttons built from MessageDialogResult
 * values and returns the one clicked. Each button keeps its result in Tag and uses the enum's
 * description as its label. The click handler copies the Tag into _result and closes the window,
 * and the hiding ShowDialog returns that field once the modal call ends.
 */
using QuadaVan.CommonControls.HelperClasses;
using System.Windows;
using System.Windows.Controls;

namespace QuadaVan.CommonControls.UI.DialogService.View
{
    public partial class MessageDialogView : Window
    {
        private MessageDialogResult _result;

        public MessageDialogView(string title, string text, MessageDialogResult defaultResult, params MessageDialogResult[] buttons)
        {
            InitializeComponent();
            this.Title = title;
            textBlock.Text = text;
            InitializeButtons(buttons);
            // Returned unchanged if the window is closed without clicking a button.
            _result = defaultResult;
        }

        private void InitializeButtons(MessageDialogResult[] buttons)
        {
            // A null or empty button list falls back to a single OK button, so the dialog still
            // has a button to close it.
            if (buttons == null || buttons.Length == 0)
                buttons = new MessageDialogResult[] { MessageDialogResult.OK };

            foreach (var button in buttons)
            {
                var btn = new Button()
                {
                    Content = button.GetDescription(),
                    Tag = button
                };
                ButtonsPanel.Children.Add(btn);
                btn.Click += ButtonClick;
            }
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            // The handler is attached only to these buttons, so Source is the clicked Button and
            // its Tag is a MessageDialogResult.
            var btn = e.Source as Button;
            if (btn != null)
            {
                _result = (MessageDialogResult)btn.Tag;
                this.Close();
            }
        }

        /// <summary>
        /// Shows the dialog and returns the corresponding result
        /// </summary>
        /// <returns></returns>
        public new MessageDialogResult ShowDialog()
        {
            base.ShowDialog();
            return _result;
        }
    }
}
