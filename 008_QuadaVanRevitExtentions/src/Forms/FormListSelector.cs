/*
 * Builds, in code, a dialog that lists name/value pairs by name, with OK and Cancel below. The
 * first pair is selected at start, and a double-click accepts the current one. SelectedId then
 * gives the value paired with the chosen name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// A list of names to choose one from; SelectedId is the value paired with the chosen name.
    /// </summary>
    public class FormListSelector : Form
    {
        private readonly ListBox _listBox;

        public FormListSelector(List<KeyValuePair<string, object>> items)
        {
            Width = 350;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;

            // DisplayMember "Key" shows each pair's name. The whole pair stays the item, so its
            // value can be read back.
            _listBox = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Key" };
            foreach (KeyValuePair<string, object> item in items)
                _listBox.Items.Add(item);
            if (_listBox.Items.Count > 0)
                _listBox.SelectedIndex = 0;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            // The filling list is added before the bottom panel, so the panel takes its strip
            // first and the list fills what is left.
            Controls.Add(_listBox);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            _listBox.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
        }

        public object SelectedId
        {
            // Null when nothing is selected, as with an empty list, or when the chosen pair's
            // value is null.
            get { return _listBox.SelectedItem is KeyValuePair<string, object> item ? item.Value : null; }
        }
    }
}
