/*
 * Builds, in code, a dialog with a caption label, one text box, and OK and Cancel. Closing with OK
 * is refused while the text cannot be converted to the value type by its TypeDescriptor converter.
 * ReturnValue gives the raw text, so the caller converts it again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Asks for one value in a text box; OK closes only when the text reads as the value type.
    /// </summary>
    public class FormGetValue : Form
    {
        /// <summary>
        /// Null or string means no check is made on the text.
        /// </summary>
        private readonly Type _valueType;
        private readonly TextBox _textBox;

        public FormGetValue(string caption, Type valueType)
        {
            _valueType = valueType;
            Text = caption;
            Width = 350;
            Height = 130;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            _textBox = new TextBox { Dock = DockStyle.Fill };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Fill };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Fill };
            table.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill }, 0, 0);
            // The label just added at cell 0,0 is fetched back from the table so it can span both
            // columns.
            table.SetColumnSpan(table.GetControlFromPosition(0, 0), 2);
            table.Controls.Add(_textBox, 0, 1);
            table.SetColumnSpan(_textBox, 2);
            table.Controls.Add(ok, 0, 2);
            table.Controls.Add(cancel, 1, 2);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The text entered (read as the value type by the caller).
        /// </summary>
        public string ReturnValue
        {
            get { return _textBox.Text; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Cancel, a null value type or string skips the check, so any text is accepted.
            if (DialogResult != DialogResult.OK || _valueType == null || _valueType == typeof(string))
                return;
            try
            {
                // The converted value is discarded; only whether the conversion throws matters.
                // For an int type "42" passes, while "4.2" throws and e.Cancel keeps the dialog
                // open.
                TypeDescriptor.GetConverter(_valueType).ConvertFromString(_textBox.Text);
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
        }
    }
}
