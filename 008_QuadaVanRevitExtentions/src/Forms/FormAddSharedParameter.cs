/*
 * Builds, in code, a two-column dialog that collects what is needed to create a shared parameter.
 * The unit group combo drives the type combo through FillTypes, which binds the name-to-type pairs
 * of the chosen group. Nothing is produced until the user presses OK. OnFormClosing then checks
 * the name and the type, lets a known shared parameter's type win over the chosen one, and fills
 * ParameterForCreation and Settings. After Cancel those properties are not set by this form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Asks for a shared parameter to create: its name, its type (chosen by unit group), its group, instance or type,
    /// and the shared-parameter file and group to put it in unless the program's own file is used. A name already
    /// known as shared parameter takes that parameter's type.
    /// </summary>
    public class FormAddSharedParameter : Form
    {
        /// <summary>
        /// Known shared parameters by name. The lookup uses the comparer of the dictionary passed
        /// in, or the default case-sensitive one when null was passed.
        /// </summary>
        private readonly Dictionary<string, SharedParameterInfo> _existing;
        /// <summary>
        /// For each unit group, display names mapped to parameter types. The names become the text
        /// of the type combo and the types become its values.
        /// </summary>
        private readonly Dictionary<UnitGroup, Dictionary<string, ParameterType>> _types;
        private readonly TextBox _textBoxName;
        private readonly ComboBox _comboBoxUnitGroup;
        private readonly ComboBox _comboBoxType;
        private readonly ComboBox _comboBoxGroup;
        private readonly RadioButton _radioInstance;
        private readonly CheckBox _checkBoxUseGeneral;
        private readonly TextBox _textBoxFile;
        private readonly TextBox _textBoxFileGroup;

        public FormAddSharedParameter(Document document, Dictionary<string, SharedParameterInfo> existingSharedParameters,
            Dictionary<UnitGroup, Dictionary<string, ParameterType>> parameterTypes)
        {
            // Null arguments become empty dictionaries so the lookups below need no null checks.
            // With no unit groups the type combo stays empty, and OK then cannot close the form.
            _existing = existingSharedParameters ?? new Dictionary<string, SharedParameterInfo>();
            _types = parameterTypes ?? new Dictionary<UnitGroup, Dictionary<string, ParameterType>>();
            Text = Ac.Mui.Localization.GetString("globalCaptionCreateNewSharedParameter");
            Width = 420;
            Height = 330;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 9, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            _textBoxName = new TextBox { Dock = DockStyle.Fill };
            _comboBoxUnitGroup = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            _comboBoxType = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            _comboBoxGroup = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            _radioInstance = new RadioButton { Text = "Instance", Checked = true, Dock = DockStyle.Fill };
            var radioType = new RadioButton { Text = "Type", Dock = DockStyle.Fill };
            _checkBoxUseGeneral = new CheckBox { Text = "Program's shared parameter file", Checked = true, Dock = DockStyle.Fill };
            _textBoxFile = new TextBox { Dock = DockStyle.Fill, Enabled = false };
            _textBoxFileGroup = new TextBox { Dock = DockStyle.Fill, Enabled = false };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Fill };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Fill };

            AddRow(table, 0, "Name", _textBoxName);
            AddRow(table, 1, "Unit group", _comboBoxUnitGroup);
            AddRow(table, 2, "Type", _comboBoxType);
            AddRow(table, 3, "Group", _comboBoxGroup);
            table.Controls.Add(_radioInstance, 0, 4);
            table.Controls.Add(radioType, 1, 4);
            table.Controls.Add(_checkBoxUseGeneral, 0, 5);
            table.SetColumnSpan(_checkBoxUseGeneral, 2);
            AddRow(table, 6, "File", _textBoxFile);
            AddRow(table, 7, "File group", _textBoxFileGroup);
            table.Controls.Add(ok, 0, 8);
            table.Controls.Add(cancel, 1, 8);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;

            // The unit groups are bound before the change handler is attached, so binding them
            // does not call FillTypes. The explicit call at the end of the constructor does that
            // once.
            _comboBoxUnitGroup.DataSource = _types.Keys.ToList();
            _comboBoxUnitGroup.SelectedIndexChanged += (s, e) => FillTypes();
            // Every parameter group except INVALID is offered.
            _comboBoxGroup.DataSource = Enum.GetValues(typeof(BuiltInParameterGroup)).Cast<BuiltInParameterGroup>().Where(x => x != BuiltInParameterGroup.INVALID).ToList();
            // Both file fields are enabled only while the program's own file is not used. They
            // start disabled to match the check box starting checked.
            _checkBoxUseGeneral.CheckedChanged += (s, e) => _textBoxFile.Enabled = _textBoxFileGroup.Enabled = !_checkBoxUseGeneral.Checked;
            // Fills the type list for whatever unit group is selected at this point. If none is
            // selected, the list stays empty until the selection changes.
            FillTypes();
        }

        /// <summary>
        /// The parameter to create, after OK.
        /// </summary>
        public SharedParameterForCreation ParameterForCreation { get; private set; }

        /// <summary>
        /// Where the parameter is created, after OK.
        /// </summary>
        public SharedParameterFileSettings Settings { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Cancel, or closing the window without OK, skips validation and leaves both result
            // properties unset.
            if (DialogResult != DialogResult.OK)
                return;
            string name = _textBoxName.Text.Trim();
            // Setting e.Cancel keeps the dialog open. A selected type is required even when the
            // name matches a known shared parameter; that parameter's type then replaces the
            // selection.
            if (name.Length == 0 || !(_comboBoxType.SelectedValue is ParameterType type))
            {
                e.Cancel = true;
                return;
            }
            // If the name is already known with one type and the user picked another, the known
            // type is the one created.
            if (_existing.TryGetValue(name, out SharedParameterInfo existing))
                type = existing.ParameterType;
            // When no group is selected, PG_DATA is used.
            ParameterForCreation = new SharedParameterForCreation
            {
                Name = name,
                ParameterType = type,
                ParameterGroup = _comboBoxGroup.SelectedItem is BuiltInParameterGroup group ? group : BuiltInParameterGroup.PG_DATA,
                Instance = _radioInstance.Checked
            };
            // File and group texts are copied as typed, whatever the state of the check box.
            Settings = new SharedParameterFileSettings { UseGeneral = _checkBoxUseGeneral.Checked, File = _textBoxFile.Text, Group = _textBoxFileGroup.Text };
        }

        private void FillTypes()
        {
            // The type list is refilled only when the selected unit group has an entry in _types;
            // otherwise the previous list stays.
            if (_comboBoxUnitGroup.SelectedItem is UnitGroup unitGroup && _types.TryGetValue(unitGroup, out Dictionary<string, ParameterType> types))
            {
                // DisplayMember and ValueMember are set before DataSource. This makes each
                // KeyValuePair show its Key and give its Value as SelectedValue, which
                // OnFormClosing reads as a ParameterType.
                _comboBoxType.DisplayMember = "Key";
                _comboBoxType.ValueMember = "Value";
                _comboBoxType.DataSource = types.ToList();
            }
        }

        /// <summary>
        /// Puts a caption label in column 0 and the control in column 1 of the given table row.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, int row, string caption, Control control)
        {
            table.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill }, 0, row);
            table.Controls.Add(control, 1, row);
        }

        /// <summary>
        /// A shared parameter to create: a parameter information with its type and whether it is an instance one.
        /// </summary>
        public class SharedParameterForCreation : ParameterInfo
        {
            public ParameterType ParameterType { get; set; }

            /// <summary>
            /// True when the Instance radio is checked; checking the Type radio makes it false.
            /// </summary>
            public bool Instance { get; set; }
        }

        /// <summary>
        /// The shared-parameter file and group chosen, or the program's own file (UseGeneral).
        /// </summary>
        public class SharedParameterFileSettings
        {
            public bool UseGeneral { get; set; }

            public string File { get; set; }

            public string Group { get; set; }
        }
    }
}
