/*
 * Lays out the element browser (a summary strip above a grid-and-tree browser) and gives the
 * helpers that turn grid rows into their bound DataRows and into the ElementInfoCS objects kept in
 * the hidden AGAElementHid column. The data table is refreshed in one of two ways. A light refresh
 * re-reads one parameter into the existing rows. A heavy refresh clones the schema and rebuilds
 * every row, then always calls RegenerateTree, which rebuilds the tree, restores the selected node
 * by path and updates the row counter. Column choices are saved to an XML file whose name an
 * attached Modify2CommonCommandsCntroller can override, and menu handlers copy and paste cell
 * values and move selected spaces into zones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Forms;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The element browser's controls, the menu commands' handlers and the members the other
    /// pieces, the forms and the controllers use.
    /// </summary>
    public partial class ElementBrowserModify2
    {
        public bool IncludeCopy = true;
        public bool IncludePaste = true;
        public bool IncludeCopyValue = true;
        public bool IncludeCalculateValue = true;
        public Color notSchedulableFieldColor = Color.FromArgb(255, 230, 230, 230);
        public HashSet<ElementInfoCS> selectedElementsForDefineConnection;
        public string CategoryName = string.Empty;
        public HashSet<string> CategoryNames = new HashSet<string>();
        public bool ExecuteUpdater { get; set; } = true;
        /// <summary>
        /// Paste reads only the first of these cells, and it keeps the cells themselves rather than
        /// their values. The value pasted is therefore the one the cell holds at paste time, not at
        /// copy time.
        /// </summary>
        private List<DataGridViewCell> copiedCells;


        /// <summary>
        /// Controls must exist before handlers are attached to the grid. Formatting first applies
        /// schedule formatting when _schedulableFields is set, then passes the same event to
        /// CellFormatting subscribers. Every data-source change hides the bookkeeping columns again
        /// and recounts rows.
        /// </summary>
        public ElementBrowserModify2()
        {
            InitializeComponent();
            InitalizeMenuItems();
            bidBrowser.dataGridView.CellValueChanged += DataGridView_CellValueChanged;
            bidBrowser.dataGridView.CellFormatting += (s, e) =>
            {
                if (_schedulableFields != null)
                    DataGridView_CellFormattingSchedule(s, e);
                CellFormatting?.Invoke(s, e);
            };
            bidBrowser.DataSourceChanged += (s, e) => HideColumns();
        }

        /// <summary>
        /// The top strip is one row of six columns, and column 3 is the only percent-sized one. It
        /// absorbs the spare width and pushes the row counter in columns 4 and 5 to the right edge.
        /// Controls added without a cell go into the next free cells. The outer table sizes the
        /// strip to its content and gives the browser the remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            bidBrowser = new BidBrowserModify2 { Dock = DockStyle.Fill, Name = "bidBrowser" };
            tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Fill, Name = "tableLayoutPanel1", ColumnCount = 1, RowCount = 2 };
            tlpTop = new TableLayoutPanel { Dock = DockStyle.Fill, Name = "tableLayoutPanelTopControls", ColumnCount = 6, RowCount = 1, AutoSize = true };
            labelElementGrouping = new Label { Name = "labelElementGrouping", AutoSize = true, Anchor = AnchorStyles.Left };
            labelNumberOfRows = new Label { Name = "labelNumberOfRows", AutoSize = true, Anchor = AnchorStyles.Right, Text = Ac.Mui.Localization.GetString("labelNumberOfRows", "Rows:") };
            labelNumberOfRowsValue = new Label { Name = "labelNumberOfRowsValue", AutoSize = true, Anchor = AnchorStyles.Left, Text = "0" };
            pnDynamicSection = new Panel { Name = "pnDynamicSection", AutoSize = true };
            pnDynamicSection123 = new Panel { Name = "pnDynamicSection123", AutoSize = true };
            pnDynamicSection123.Controls.Add(new TableLayoutPanel { Name = "tableLayoutPanelDynamicSection", AutoSize = true, ColumnCount = 2, RowCount = 1 });

            for (int i = 0; i < 6; i++)
                tlpTop.ColumnStyles.Add(new ColumnStyle(i == 3 ? SizeType.Percent : SizeType.AutoSize, 100F));
            tlpTop.Controls.Add(labelElementGrouping);
            tlpTop.Controls.Add(pnDynamicSection, 1, 0);
            tlpTop.Controls.Add(pnDynamicSection123);
            tlpTop.Controls.Add(labelNumberOfRows, 4, 0);
            tlpTop.Controls.Add(labelNumberOfRowsValue, 5, 0);

            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tlpTop, 0, 0);
            tableLayoutPanel1.Controls.Add(bidBrowser, 0, 1);
            Controls.Add(tableLayoutPanel1);
            Name = "ElementBrowserModify2";
            Size = new Size(900, 400);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The item is created at load, so a value of IncludeSharedParametersCreationMenuItem
            // set after construction still counts. The null check skips creation once the item
            // exists.
            if (IncludeSharedParametersCreationMenuItem && menuItemCreateSharedParameters == null)
                InitializeCreateSharedParametersMenuItem();
        }

        public BidBrowserModify2 BidBrowser
        {
            get { return bidBrowser; }
        }

        public IEnumerable<ParameterInfo> SelectedParametersInfoList
        {
            // This never returns null. With no list yet it hands out a new empty list that is not
            // stored, so adding to that list changes nothing here.
            get { return _selectedParametersInfoList ?? new List<ParameterInfo>(); }
        }

        public List<Category> SelectedCategories
        {
            get
            {
                // An empty cache counts as unset, so a selection without categories is recomputed
                // on every read.
                if (_selectedCategories == null || _selectedCategories.Count == 0)
                    _selectedCategories = GetSelectedElementsCategories();
                return _selectedCategories;
            }
        }

        /// <summary>
        /// Zones of the active document.
        /// </summary>
        public IEnumerable<Zone> Zones
        {
            // Each read runs a new collector and copies the result, so it queries the active
            // document every time. It needs uiApp and an active UI document.
            get { return new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(Zone)).Cast<Zone>().ToList(); }
        }

        #region Rows and elements

        public IEnumerable<DataGridViewRow> GetSelectedRows()
        {
            // A row counts as selected when any of its cells is selected or the whole row is.
            // Distinct removes rows reached both ways, and the result is ordered by grid index.
            // For example, cells in rows 5 and 2 plus selected row 5 give rows 2 and 5.
            return bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow)
                .Concat(bidBrowser.dataGridView.SelectedRows.Cast<DataGridViewRow>()).Distinct().OrderBy(r => r.Index).ToList();
        }

        public IEnumerable<DataGridViewRow> GetAllRows()
        {
            return bidBrowser.dataGridView.Rows.Cast<DataGridViewRow>().ToList();
        }

        public DataRow GetBoundRow(DataGridViewRow row)
        {
            // Returns null for a null row or for a row whose bound item is not a DataRowView.
            return (row?.DataBoundItem as DataRowView)?.Row;
        }

        public HashSet<ElementInfoCS> GetSelectedElementInfoCSs()
        {
            // Rows whose AGAElementHid cell holds no ElementInfoCS are left out.
            return new HashSet<ElementInfoCS>(GetSelectedRows().Select(r => GetBoundRow(r)?["AGAElementHid"] as ElementInfoCS).Where(i => i != null));
        }

        /// <summary>
        /// Connections are defined between two elements or more, all editable.
        /// </summary>
        public bool ManageDefineConnectionActivation(HashSet<ElementInfoCS> elements)
        {
            // Null input, a single element or any read-only element gives false.
            bool active = elements != null && elements.Count > 1 && elements.All(x => !x.ReadOnly);
            // The menu item may not exist yet; the flag is still returned to the caller.
            if (miDefineConnections != null)
                miDefineConnections.Enabled = active;
            return active;
        }

        public List<Element> GetAllElementsAsElementsForCategory(int categoryId)
        {
            // The category is matched on its integer id value. Rows with no element, or whose
            // element has no category, are skipped.
            return GetAllRows().Select(r => (GetBoundRow(r)?["AGAElementHid"] as ElementInfoCS)?.Element)
                .Where(e => e != null && e.Category != null && e.Category.Id.IntegerValue == categoryId).ToList();
        }

        public List<Category> GetSelectedElementsCategories()
        {
            List<Category> categories = new List<Category>();
            // The selected elements are used whenever that list exists, even when it is empty. All
            // elements are used only when it is null.
            foreach (ElementInfoCS info in (IEnumerable<ElementInfoCS>)selectedElements ?? _allElements ?? new List<ElementInfoCS>())
            {
                Category category = info?.Element?.Category;
                // Duplicates are removed by category id with a linear scan, and categories keep
                // the order in which they are first met.
                if (category != null && categories.All(c => c.Id.IntegerValue != category.Id.IntegerValue))
                    categories.Add(category);
            }
            return categories;
        }

        /// <summary>
        /// Two-column table (parameter name, parameter) of the parameter picker.
        /// </summary>
        public DataTable PrepareDataTable(List<KeyValuePair<string, object>> parameters)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Parameter Name", typeof(string));
            table.Columns.Add("Parameter", typeof(object));
            foreach (KeyValuePair<string, object> pair in parameters)
                table.Rows.Add(pair.Key, pair.Value);
            return table;
        }

        #endregion

        #region Parameters

        private string SelectedParametersFileName
        {
            get
            {
                // The name is chosen in this order: a non-empty name on an attached
                // Modify2CommonCommandsCntroller, then _specifiedParametersFileName, then the
                // fixed default.
                Modify2CommonCommandsCntroller formController = controler as Modify2CommonCommandsCntroller;
                if (formController != null && !string.IsNullOrEmpty(formController.selectedParametersFileName))
                    return formController.selectedParametersFileName;
                return string.IsNullOrEmpty(_specifiedParametersFileName) ? "ElementBrowserModify2_SelectedParameters.xml" : _specifiedParametersFileName;
            }
        }

        public List<ParameterInfo> LoadSelectedParameters()
        {
            // The as-cast gives null when the file yields anything other than a
            // List<ParameterInfo>.
            return AppDomainUtils.ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), SelectedParametersFileName, true) as List<ParameterInfo>;
        }

        public void SaveSelectedParameters(List<ParameterInfo> parameters)
        {
            // Write failures are swallowed, so callers go on with the in-memory list even when
            // nothing was saved.
            try
            {
                AppDomainUtils.ApplicationData.SerializeXml(parameters, SelectedParametersFileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Default columns: those of the controller when it gives some, else the mark.
        /// </summary>
        public List<ParameterInfo> DefaultColumnsInitialization(List<ParameterInfo> parameters)
        {
            Modify2CommonCommandsCntroller formController = controler as Modify2CommonCommandsCntroller;
            if (formController != null)
            {
                // This runs first because it fills FormDefaultParameters, and the controller shown
                // also writes them to its own columns file. A copy is returned, so the caller can
                // change it without touching the controller's list.
                formController.DefaultColumnsInitialization();
                if (formController.FormDefaultParameters != null && formController.FormDefaultParameters.Count > 0)
                    return new List<ParameterInfo>(formController.FormDefaultParameters);
            }
            // Without controller defaults, a non-empty input list is returned as it is. Otherwise
            // the result is a new list holding only the mark parameter.
            return parameters != null && parameters.Count > 0 ? parameters : new List<ParameterInfo> { ParameterInfo.GetMarkParameterInfo() };
        }

        /// <summary>
        /// Columns added to every table beside the parameters.
        /// </summary>
        public void AddSpecialColumns()
        {
            if (AdditionalSpecialColumns == null)
                AdditionalSpecialColumns = new List<DataColumn>();
            if (selectedParameters == null)
                selectedParameters = new List<string>();
            // Only names are added, to selectedParameters, which RefreshDataHEAVY hands to the
            // browser as its visible columns. The first six match the bookkeeping columns NewTable
            // creates. Contains checks keep repeated calls from adding duplicates.
            foreach (string name in new[] { "AGAElementHid", "AGAElementHIDParameters", "UNIQUE_ID", "Id", "AGARowVisible", "IS_VIRTUAL_ROW",
                GlobalParametersOpenings.ChangeTypeOpeningFiledName, "PelreLiaHasWHParam" })
            {
                if (!selectedParameters.Contains(name))
                    selectedParameters.Add(name);
            }
        }

        public void AddToSelectedParameters(string parameterName)
        {
            if (selectedParameters == null)
                selectedParameters = new List<string>();
            if (!selectedParameters.Contains(parameterName))
                selectedParameters.Add(parameterName);
            // Names added through this path are also tracked separately, without duplicates.
            if (_addedSelectedParametersByCommans == null)
                _addedSelectedParametersByCommans = new List<string>();
            if (!_addedSelectedParametersByCommans.Contains(parameterName))
                _addedSelectedParametersByCommans.Add(parameterName);
        }

        public void AddToSelectedParameters(ParameterInfo parameterInfo)
        {
            AddToSelectedParameters(parameterInfo.Name);
        }

        public void AddToSelectedParametersInfoList(ParameterInfo parameterInfo)
        {
            if (_selectedParametersInfoList == null)
                _selectedParametersInfoList = new List<ParameterInfo>();
            // The name is the key: an info whose name is already listed is neither added nor
            // saved. AfterSelectParameters still fires in both cases.
            if (_selectedParametersInfoList.All(x => x.Name != parameterInfo.Name))
            {
                _selectedParametersInfoList.Add(parameterInfo);
                SaveSelectedParameters(_selectedParametersInfoList);
            }
            AfterSelectParameters?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Reads the values of one parameter again from the elements of the rows, then shows the grid again.
        /// </summary>
        public void RefreshDataLIGHT(string parameterName, List<Element> elements, bool refreshGrid, bool keepSelection, bool regenerateTree)
        {
            if (_dataTable == null)
                return;
            // The false flag means only instance parameters are read.
            ElementsToDataTable builder = new ElementsToDataTable(false);
            // Deleted rows are skipped because reading their values throws.
            foreach (DataRow row in _dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList())
            {
                Element element = (row["AGAElementHid"] as ElementInfoCS)?.Element;
                // A null elements list refreshes every row. Otherwise only rows whose element is
                // in the list are updated.
                if (element == null || (elements != null && !elements.Contains(element)))
                    continue;
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter == null)
                    continue;
                // Each element is rebuilt into a throwaway one-row table, so AddRow's type and
                // unit conversion is reused. Passing null for allParameters leaves that catalogue
                // untouched.
                DataTable one = ElementsToDataTable.NewTable();
                DataRow fresh = builder.AddRow(one, row["AGAElementHid"] as ElementInfoCS, null, null);
                // A column missing from the main table gets the fresh column's type. Values are
                // copied only when the types match, so a name reused with another storage type
                // keeps its old value.
                if (!_dataTable.Columns.Contains(parameterName) && one.Columns.Contains(parameterName))
                    _dataTable.Columns.Add(parameterName, one.Columns[parameterName].DataType);
                if (one.Columns.Contains(parameterName) && _dataTable.Columns[parameterName].DataType == one.Columns[parameterName].DataType)
                    row[parameterName] = fresh[parameterName];
            }
            // Regenerating the tree also recounts rows. Without it, only a grid refresh is asked
            // for.
            if (regenerateTree)
                RegenerateTree(false);
            else if (refreshGrid)
                bidBrowser.Refresh();
        }

        /// <summary>
        /// Builds the table again from the elements, then the tree and the grid.
        /// </summary>
        public void RefreshDataHEAVY(bool keepSelection, bool refreshGrid = true)
        {
            if (_dataTable == null)
                return;
            ElementsToDataTable builder = new ElementsToDataTable(false);
            // Clone copies the columns without rows, so every existing column, handed-in ones
            // included, stays.
            DataTable table = _dataTable.Clone();
            foreach (DataRow row in _dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
            {
                // Passing allParameters records any newly seen parameter in that dictionary.
                DataRow fresh = builder.AddRow(table, row["AGAElementHid"] as ElementInfoCS, null, allParameters);
                foreach (DataColumn column in _dataTable.Columns)
                {
                    // Cells the rebuild left empty take the old row's value. This keeps values
                    // that came from handed-in data rows and values of parameters the element no
                    // longer has.
                    if (fresh[column.ColumnName] is DBNull)
                        fresh[column.ColumnName] = row[column];
                }
            }
            _dataTable = table;
            // The control and bidBrowser must both point to the new table; the old table is no
            // longer referenced by either.
            bidBrowser._dataTable = table;
            bidBrowser.VisibleColumns = selectedParameters ?? bidBrowser.VisibleColumns;
            RegenerateTree(keepSelection);
        }

        public void RegenerateTree(bool keepSelection)
        {
            // The node is remembered by full path because UpdateTree replaces the nodes. A path
            // that no longer exists leaves the tree's own selection in place.
            string selected = bidBrowser.treeView.SelectedNode?.FullPath;
            bidBrowser.UpdateTree();
            if (keepSelection && selected != null)
            {
                TreeNode node = FindNode(bidBrowser.treeView.Nodes, selected);
                if (node != null)
                    bidBrowser.treeView.SelectedNode = node;
            }
            // The count is taken after the tree update, so it reflects the grid as it now stands.
            SetRowsCountCallBack(bidBrowser.dataGridView.RowCount);
        }

        /// <summary>
        /// Depth-first search where the first match wins, so two nodes with the same full path
        /// resolve to the earlier one.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, string fullPath)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.FullPath == fullPath)
                    return node;
                TreeNode found = FindNode(node.Nodes, fullPath);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Adds the row of an element to the browser's table.
        /// </summary>
        public void MAIN_DATATABLE_Add(Element element)
        {
            if (_dataTable == null || element == null)
                return;
            if (allParameters == null)
                allParameters = new Dictionary<string, ParameterInfo>();
            // The row is added with instance parameters only, and new names are recorded in
            // allParameters. The grid and the row counter are not refreshed here.
            new ElementsToDataTable(false).AddRow(_dataTable, new ElementInfoCS(element, false), null, allParameters);
        }

        public void SetRowsCountCallBack(int count)
        {
            labelNumberOfRowsValue.Text = count.ToString();
        }

        public void bidBrowser_TreeAfterSelect(object sender, EventArgs e)
        {
            // With nothing selected, the grid selection is left as it is rather than cleared.
            if (selectedElements == null || selectedElements.Count == 0)
                return;
            // Elements are matched by integer id. Every grid row is set, so rows not in
            // selectedElements lose any selection they had.
            HashSet<int> ids = new HashSet<int>(selectedElements.Select(x => x.Id));
            foreach (DataGridViewRow row in bidBrowser.dataGridView.Rows)
            {
                ElementInfoCS info = GetBoundRow(row)?["AGAElementHid"] as ElementInfoCS;
                row.Selected = info != null && ids.Contains(info.Id);
            }
        }

        private void HideColumns()
        {
            foreach (DataGridViewColumn column in bidBrowser.dataGridView.Columns)
            {
                // Besides the names in hiddenColumns, columns typed ElementInfoCS or
                // HashSet<string> are hidden, which are AGAElementHid and AGAElementHIDParameters
                // from NewTable.
                if ((hiddenColumns != null && hiddenColumns.Contains(column.Name))
                    || column.ValueType == typeof(ElementInfoCS) || column.ValueType == typeof(HashSet<string>))
                    column.Visible = false;
            }
            SetRowsCountCallBack(bidBrowser.dataGridView.RowCount);
        }

        #endregion

        #region Menu commands

        private void miCopy_Click(object sender, EventArgs e)
        {
            copiedCells = bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>().ToList();
            cells = copiedCells;
        }

        /// <summary>
        /// Pastes the copied cell's value into the selected cell (of the same column type).
        /// </summary>
        private void miPaste_Click(object sender, EventArgs e)
        {
            // Paste needs a copy and exactly one target cell. Only the first copied cell is used,
            // so a multi-cell copy pastes a single value.
            if (copiedCells == null || copiedCells.Count == 0 || bidBrowser.dataGridView.SelectedCells.Count != 1)
                return;
            DataGridViewCell target = bidBrowser.dataGridView.SelectedCells[0];
            // Read-only targets and value-type mismatches are ignored silently; for example, a
            // double cell cannot go into a string column.
            if (target.ReadOnly || target.ValueType != copiedCells[0].ValueType)
                return;
            // Setting Value raises CellValueChanged, so the change reaches
            // DataGridView_CellValueChanged like an edit.
            target.Value = copiedCells[0].Value;
        }

        private void menuItemShowGeneralParameterCreationForm_Click(object sender, EventArgs e)
        {
            using (GeneralParameterCreatorForm form = new GeneralParameterCreatorForm(uiApp, BidLibraryLocation, false, 0))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Puts the spaces of the selected rows into the zone.
        /// </summary>
        public bool ChangeSpaceZone(Zone zone)
        {
            try
            {
                // Selected elements that are not spaces are ignored. With none left, the zone is
                // untouched and the result is false.
                List<Space> spaces = GetSelectedElementInfoCSs().Select(x => x.Element as Space).Where(s => s != null).ToList();
                if (spaces.Count == 0)
                    return false;
                SpaceSet set = new SpaceSet();
                foreach (Space space in spaces)
                {
                    set.Insert(space);
                }
                return zone.AddSpaces(set);
            }
            catch
            {
                // Any exception becomes false, so callers cannot tell a failure from an empty
                // selection.
                return false;
            }
        }

        /// <summary>
        /// Creates a zone of that name on the level of the first selected space and puts the spaces into it.
        /// </summary>
        public bool ChangeSpaceZone(string zoneName)
        {
            try
            {
                // Level and phase come from the first selected space only.
                Space first = GetSelectedElementInfoCSs().Select(x => x.Element as Space).FirstOrDefault(s => s != null);
                if (first == null)
                    return false;
                // The zone is created and named before any space is added, and the result is that
                // of the Zone overload.
                Zone zone = uiApp.ActiveUIDocument.Document.Create.NewZone(first.Level, first.GetPhase());
                zone.Name = zoneName;
                return ChangeSpaceZone(zone);
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
