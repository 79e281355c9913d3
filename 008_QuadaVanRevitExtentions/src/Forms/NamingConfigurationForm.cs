/*
 * Collects a type name and a separator, shows a live preview of the resulting name, and turns the
 * answer into a NewTypeNaming when the form closes. Initialize seeds the name before the dialog is
 * shown, and both text boxes refresh the preview label as they change. The FormClosed handler
 * fills ntnReturn from DialogResult, so callers should read it only after the dialog has closed.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Asks how new opening types are named: a name and a separator, followed by a running symbol (shown as an
    /// example). ntnReturn holds the answer after OK, null after Cancel.
    /// </summary>
    public class NamingConfigurationForm : Form
    {
        private readonly TextBox _textBoxName;
        private readonly TextBox _textBoxSeparator;
        private readonly Label _labelExample;

        public NewTypeNaming ntnReturn;

        public NamingConfigurationForm()
        {
            Text = Ac.Mui.Localization.GetString("globalCaptionTypeNaming");
            Width = 360;
            Height = 170;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            _textBoxName = new TextBox { Dock = DockStyle.Fill };
            // Starts with "-" as the separator, so the preview shows a separator before the user
            // types one.
            _textBoxSeparator = new TextBox { Dock = DockStyle.Fill, Text = "-" };
            _labelExample = new Label { Dock = DockStyle.Fill };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Fill };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Fill };
            table.Controls.Add(new Label { Text = "Name", Dock = DockStyle.Fill }, 0, 0);
            table.Controls.Add(_textBoxName, 1, 0);
            table.Controls.Add(new Label { Text = "Separator", Dock = DockStyle.Fill }, 0, 1);
            table.Controls.Add(_textBoxSeparator, 1, 1);
            table.Controls.Add(_labelExample, 1, 2);
            table.Controls.Add(ok, 0, 3);
            table.Controls.Add(cancel, 1, 3);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;

            _textBoxName.TextChanged += (s, e) => UpdateExample();
            _textBoxSeparator.TextChanged += (s, e) => UpdateExample();
            // ntnReturn is set on close, not on the button click. OK, including Enter through
            // AcceptButton, yields the texts as typed, which may be empty. Any other result, such
            // as Escape or the close box, yields null.
            FormClosed += (s, e) => ntnReturn = DialogResult == DialogResult.OK ? new NewTypeNaming(_textBoxName.Text, _textBoxSeparator.Text) : null;
        }

        /// <summary>
        /// Starts from the prefix, else from the family name of the type.
        /// </summary>
        public void Initialize(string prefix, FamilySymbol familySymbol, int categoryId)
        {
            // A non-empty prefix wins. Otherwise the family name is used, and with no symbol the
            // name is empty. For example, a null prefix and family "Door" give "Door".
            _textBoxName.Text = !string.IsNullOrEmpty(prefix) ? prefix : familySymbol?.FamilyName ?? string.Empty;
            // Called directly because setting unchanged text does not raise TextChanged.
            UpdateExample();
        }

        private void UpdateExample()
        {
            // With name "Door" and separator "-" this shows "Door-A". "A" only stands in for the
            // running symbol.
            _labelExample.Text = _textBoxName.Text + _textBoxSeparator.Text + "A";
        }
    }
}
