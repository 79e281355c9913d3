/*
 * Builds, in code, a dialog that works in one of two modes, chosen when it loads. If the caller
 * has given comboBoxValues a data source or items, only the combo row shows; otherwise only the
 * text row shows. The labels, text box and combo are public fields, so the caller can fill and
 * caption them between construction and showing. Closing with OK is refused until the visible
 * input holds an acceptable value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Asks for one value: chosen in a combo box when the caller gives it a data source, else typed in a text box
    /// that must parse as the value type.
    /// </summary>
    public class FormGetValueComboBoxEPP : Form
    {
        /// <summary>
        /// Both caption labels start with no text; the caller sets it.
        /// </summary>
        public Label labelValue;
        public TextBox tbValue;
        public Label labelValueSelectComboBox;
        public ComboBox comboBoxValues;
        private Button buttonOK;
        private Button buttonCancel;
        /// <summary>
        /// Null or string means typed text is never rejected.
        /// </summary>
        private readonly Type _valueType;

        public FormGetValueComboBoxEPP(string caption, Type valueType)
        {
            _valueType = valueType;
            Text = caption;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            Height = 170;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            labelValue = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            tbValue = new TextBox { Dock = DockStyle.Fill };
            labelValueSelectComboBox = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            comboBoxValues = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Fill };
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Fill };
            table.Controls.Add(labelValue, 0, 0);
            table.Controls.Add(tbValue, 1, 0);
            table.Controls.Add(labelValueSelectComboBox, 0, 1);
            table.Controls.Add(comboBoxValues, 1, 1);
            table.Controls.Add(buttonOK, 0, 2);
            table.Controls.Add(buttonCancel, 1, 2);
            Controls.Add(table);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            // The mode is chosen on Load, not here, because at this point the combo is always
            // still empty.
            Load += FormGetValueComboBoxEPP_Load;
        }

        private void FormGetValueComboBoxEPP_Load(object sender, EventArgs e)
        {
            // Either a bound DataSource or items added directly switch the form to combo mode.
            bool useComboBox = comboBoxValues.DataSource != null || comboBoxValues.Items.Count > 0;
            labelValue.Visible = tbValue.Visible = !useComboBox;
            labelValueSelectComboBox.Visible = comboBoxValues.Visible = useComboBox;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            // The control left visible by Load decides which rule applies. In combo mode, OK is
            // refused only when neither a value nor an item is selected.
            if (comboBoxValues.Visible)
                e.Cancel = comboBoxValues.SelectedValue == null && comboBoxValues.SelectedItem == null;
            else
                e.Cancel = !IsValid(tbValue.Text);
        }

        /// <summary>
        /// A null or string type accepts any text. For other types the converter must not throw, so
        /// for a double type "2.5" passes and "abc" fails.
        /// </summary>
        private bool IsValid(string text)
        {
            if (_valueType == null || _valueType == typeof(string))
                return true;
            try
            {
                TypeDescriptor.GetConverter(_valueType).ConvertFromString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
