using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.DataReader;
using QuadaVan.Revit.Extentions.Common.Controls.DataReader.DataReaderForRooms;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Shows a data-reader table file and creates its parameter columns (painted yellow) as shared parameters of the
    /// file's category. With AutoRun it creates them as soon as it is shown, and closes.
    /// </summary>
    public class GeneralParameterCreatorForm : Form
    {
        private readonly UIApplication _uiApp;
        private readonly bool _useGeneralSharedParameterFile;
        private readonly int _fieldsNumberNotInGroup;
        private readonly Button _buttonCreate;
        private readonly Button _buttonClose;

        public DataReaderControl dataReader;

        /// <summary>
        /// Elements of the category the parameters are made for.
        /// </summary>
        public List<Element> _elementsList;

        public GeneralParameterCreatorForm(UIApplication uiApp, string fileName, bool useGeneralSharedParameterFile, int fieldsNumberNotInGroup)
        {
            _uiApp = uiApp;
            _useGeneralSharedParameterFile = useGeneralSharedParameterFile;
            _fieldsNumberNotInGroup = fieldsNumberNotInGroup;
            Text = Ac.Mui.Localization.GetString("globalCaptionCreateNewSharedParameter");
            Width = 700;
            Height = 450;
            StartPosition = FormStartPosition.CenterScreen;

            dataReader = new DataReaderControl(uiApp) { Dock = DockStyle.Fill };
            dataReader.dataGridView.DataBindingComplete += (s, e) => MarkParameterColumns();
            _buttonCreate = new Button { Text = "Create", Dock = DockStyle.Right, Width = 100 };
            _buttonClose = new Button { Text = "Close", Dock = DockStyle.Right, Width = 100, DialogResult = DialogResult.Cancel };
            _buttonCreate.Click += (s, e) =>
            {
                CreateParameters();
                DialogResult = DialogResult.OK;
            };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(_buttonCreate);
            buttons.Controls.Add(_buttonClose);
            Controls.Add(dataReader);
            Controls.Add(buttons);
            CancelButton = _buttonClose;

            if (!string.IsNullOrEmpty(fileName))
                dataReader.OpenFileFromString(fileName);
        }

        public bool DisableButtons { get; set; }

        /// <summary>
        /// Only the parameter (yellow) columns are created; otherwise every column but the first.
        /// </summary>
        public bool InsertOnlyYellowFieldsToConfigure { get; set; }

        /// <summary>
        /// Shows the file's description of each column as its tooltip.
        /// </summary>
        public bool CreateParametersToolTips { get; set; }

        public bool AutoRun { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _buttonCreate.Enabled = _buttonClose.Enabled = !DisableButtons;
            if (AutoRun)
            {
                CreateParameters();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Names of the columns made parameters: the file's parameter columns (the last ones, as many as its name
        /// says, else all after the first fieldsNumberNotInGroup), or every column but the first.
        /// </summary>
        public List<string> GetParameterColumns()
        {
            DataReaderData reader = dataReader.DataReader;
            if (reader == null)
                return new List<string>();
            List<string> fields = reader.ControlerFields.ToList();
            if (!InsertOnlyYellowFieldsToConfigure)
                return fields.Skip(1).ToList();
            int count = reader.FileNameInfo != null && reader.FileNameInfo.ParameterCount > 0
                ? reader.FileNameInfo.ParameterCount
                : fields.Count - Math.Max(1, _fieldsNumberNotInGroup);
            return fields.Skip(Math.Max(0, fields.Count - count)).ToList();
        }

        /// <summary>
        /// Creates the parameter columns as shared parameters bound to the file's category (or to the category of
        /// the given elements when the file names none), inside a transaction of its own when none is running.
        /// </summary>
        public void CreateParameters()
        {
            DataReaderData reader = dataReader.DataReader;
            Document document = _uiApp.ActiveUIDocument.Document;
            if (reader == null)
                return;

            BuiltInCategory category = reader.FileNameInfo?.Category ?? 0;
            if (category == 0 && _elementsList != null && _elementsList.Count > 0 && _elementsList[0].Category != null)
                category = (BuiltInCategory)_elementsList[0].Category.Id.IntegerValue;
            BuiltInParameterGroup group = reader.FileNameInfo?.ParameterGroup ?? BuiltInParameterGroup.INVALID;

            var categories = new CategorySet();
            categories.Insert(document.Settings.Categories.get_Item(category));
            var definitions = new Dictionary<string, SharedParameters.Definition>();
            foreach (string column in GetParameterColumns())
            {
                ParameterType type = reader.GetParameterInfo(column)?.parameterType is ParameterType t ? t : ParameterType.Text;
                definitions[column] = new SharedParameters.Definition(column, type, categories, group);
            }

            Transaction transaction = document.IsModifiable ? null : TransactionUtilities.Start(document, Text);
            try
            {
                DataReaderSharedParametersManager.CreateSharedParametersFromColumns(document, category,
                    _useGeneralSharedParameterFile ? RoomSpaceGlobalParameters.tools4RevitSharedFile : RoomSpaceGlobalParameters.ProjectSharedParametersFile,
                    RoomSpaceGlobalParameters.ProjectSharedParametersGroupName, definitions, !AutoRun);
                TransactionUtilities.Commit(transaction);
            }
            finally
            {
                TransactionUtilities.RollBack(transaction);
            }
        }

        private void MarkParameterColumns()
        {
            List<string> parameterColumns = GetParameterColumns();
            Dictionary<string, string> toolTips = CreateParametersToolTips ? dataReader.DataReader?.GetParametersToolTipsDictionary() : null;
            foreach (DataGridViewColumn column in dataReader.dataGridView.Columns)
            {
                if (parameterColumns.Contains(column.Name))
                    column.DefaultCellStyle.BackColor = Color.Yellow;
                if (toolTips != null && toolTips.TryGetValue(column.Name, out string toolTip))
                    column.ToolTipText = toolTip;
            }
        }
    }
}
