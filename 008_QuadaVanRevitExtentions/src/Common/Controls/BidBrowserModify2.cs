/*
 * Hosts a tree view and a grid side by side in a split container. The tree groups the rows of
 * _dataTable by GroupFields. Selecting a node fills the grid with a new table copied from that
 * node's rows, filtered by RowFilter and RowFilterGrid and ordered by Sort. Tree building and grid
 * display can be handed to treeViewController and _displayDTController. Nothing is shown until
 * Init supplies a table, because the tree and grid methods return early while _dataTable is null.
 * Helpers look rows up by UNIQUE_ID in the main table, AdditionalInfo and ElementRelations, add
 * rows to them and mark rows deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Tree and grid of the element browser: the tree groups the rows of the browser's table, the grid shows the rows
    /// of the selected node, filtered by RowFilter / RowFilterGrid and sorted by Sort.
    /// </summary>
    public class BidBrowserModify2 : UserControl
    {
        public TreeView treeView;
        public DataGridView dataGridView;
        public ContextMenuStrip GridContextMenu;
        public Button GenericButton1;
        private SplitContainer splitContainer;

        public DataTable _dataTable;
        public DataTable AdditionalInfo { get; set; }
        public DataTable ElementRelations { get; set; }
        /// <summary>
        /// Maps the last node of each grouping path (the root when no grouping field applies) to
        /// the rows placed under it. Only the built-in tree build in UpdateTree clears and fills
        /// it.
        /// </summary>
        public Dictionary<TreeNode, List<DataRow>> _treeRows = new Dictionary<TreeNode, List<DataRow>>();
        public List<string> GroupFields = new List<string>();
        public List<string> VisibleColumns = new List<string>();
        /// <summary>
        /// A row must pass both RowFilter and RowFilterGrid to be shown. Each pair is compared as
        /// text against the row's value in the column named by Key.
        /// </summary>
        public List<KeyValue> RowFilter { get; set; } = new List<KeyValue>();
        public List<KeyValue> RowFilterGrid { get; set; } = new List<KeyValue>();
        /// <summary>
        /// Entries such as "Level ASC". An entry is dropped when its first word is not a column of
        /// the shown table.
        /// </summary>
        public List<string> Sort { get; set; } = new List<string>();
        public bool SortTreeView = true;
        public bool SelectAllRowsAfterTreeViewSelectionChanged { get; set; }
        public bool initTransaction4Modless { get; set; }
        public List<OpeningInfo> allOpenings { get; set; }
        public List<DocumentInfo> SelectedLinkedDocumentInformationData;
        public UIDocument _uidoc;
        public UIApplication _uiApp;
        public ElementInfoControler _controler;
        public ITreeViewController treeViewController { get; set; }
        public IDislapayDataTable _displayDTController;
        public ParameterDataManager ParameterData = new ParameterDataManager();
        /// <summary>
        /// Column widths by column name, collected before each refill. Only the openings display
        /// controller receives them.
        /// </summary>
        private readonly Dictionary<string, int> _columnsWidths = new Dictionary<string, int>();

        public event EventHandler TreeAfterSelect;
        public event EventHandler AfterDeletedAllOfSelected;
        public event EventHandler DataSourceChanged;

        public TreeView TreeView
        {
            get { return treeView; }
        }

        public DataGridView DataGridView
        {
            get { return dataGridView; }
        }

        /// <summary>
        /// Builds all child controls in code: the tree on the left panel, the grid on the right
        /// panel and a hidden button docked at the bottom.
        /// </summary>
        public BidBrowserModify2()
        {
            treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "treeView" };
            dataGridView = new DataGridView
            {
                Dock = DockStyle.Fill,
                Name = "dataGridView",
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect
            };
            GridContextMenu = new ContextMenuStrip { Name = "GridContextMenu" };
            ToolStripMenuItem menuItemChangeValue = new ToolStripMenuItem { Name = "menuItemChangeValue", Text = "Change Value" };
            // "Change Value" starts editing only when there is a current cell and it is not
            // read-only.
            menuItemChangeValue.Click += (s, e) =>
            {
                if (dataGridView.CurrentCell != null && !dataGridView.CurrentCell.ReadOnly)
                    dataGridView.BeginEdit(true);
            };
            GridContextMenu.Items.Add(menuItemChangeValue);
            dataGridView.ContextMenuStrip = GridContextMenu;
            GenericButton1 = new Button { Name = "GenericButton1", Dock = DockStyle.Bottom, Visible = false };

            splitContainer = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 200 };
            splitContainer.Panel1.Controls.Add(treeView);
            splitContainer.Panel2.Controls.Add(dataGridView);
            Controls.Add(splitContainer);
            Controls.Add(GenericButton1);
            Name = "BidBrowserModify2";

            // The grid is refilled before TreeAfterSelect is raised, so handlers already see the
            // rows of the new node.
            treeView.AfterSelect += (s, e) =>
            {
                ShowRowsOfSelectedNode();
                TreeAfterSelect?.Invoke(this, EventArgs.Empty);
            };
            // Fires AfterDeletedAllOfSelected only when a user deletion leaves the grid with no
            // rows.
            dataGridView.UserDeletedRow += (s, e) =>
            {
                if (dataGridView.Rows.Count == 0)
                    AfterDeletedAllOfSelected?.Invoke(this, EventArgs.Empty);
            };
        }

        #region Init

        public void Init(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, ElementInfoControler controler)
        {
            _uiApp = uiApp;
            _uidoc = uiApp?.ActiveUIDocument;
            // A null table keeps the previous one, so Init can be called again just to change the
            // columns or controller. The tree is rebuilt at once.
            _dataTable = dataTable ?? _dataTable;
            VisibleColumns = visibleColumns ?? new List<string>();
            _controler = controler;
            UpdateTree();
        }

        public void InitOpenings(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, ElementInfoControler controler, Document document, List<DocumentInfo> selectedLinkedDocumentInformationData)
        {
            SelectedLinkedDocumentInformationData = selectedLinkedDocumentInformationData;
            // Controllers are created only when none was set, so controllers assigned earlier are
            // kept. They must be in place before Init, because Init calls UpdateTree, which hands
            // the work to the tree controller.
            if (treeViewController == null)
                treeViewController = new OpeningsTreeView { bidBrowser = this };
            if (_displayDTController == null)
                _displayDTController = new ShowDataTableOpenings { bidBrowser = this };
            Init(uiApp, dataTable, visibleColumns, controler);
        }

        public void InitCutOpening(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, ElementInfoControler controler, Document document)
        {
            Init(uiApp, dataTable, visibleColumns, controler);
        }

        public void InitCutOpeningDampers(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, ElementInfoControler controler)
        {
            Init(uiApp, dataTable, visibleColumns, controler);
        }

        #endregion

        #region Tree and grid

        /// <summary>
        /// Rebuilds the tree by the grouping fields (through the tree controller when there is one) and shows the
        /// rows of the selected node.
        /// </summary>
        public void UpdateTree()
        {
            if (_dataTable == null)
                return;
            // With a tree controller, only GroupFields is passed on and this method does nothing
            // more; it neither builds the tree here nor refills the grid.
            if (treeViewController != null)
            {
                treeViewController.UpdateTree(GroupFields);
                return;
            }

            treeView.BeginUpdate();
            _treeRows.Clear();
            treeView.Nodes.Clear();
            // The root caption is the active document's title, or "Document" when there is no
            // active document.
            TreeNode root = treeView.Nodes.Add(_uidoc?.Document?.Title ?? "Document");
            // Deleted rows are skipped, since reading the values of a deleted DataRow throws.
            foreach (DataRow row in _dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
            {
                TreeNode parent = root;
                // Grouping fields missing from the table are skipped. With GroupFields ["Level",
                // "Missing"], a row is grouped by Level only.
                foreach (string field in GroupFields.Where(f => _dataTable.Columns.Contains(f)))
                {
                    object value = row[field];
                    // Nodes are matched by the tag's value using object equality, not by caption.
                    // For example, with GroupFields ["Level", "Type"], a row with Level "L1" and
                    // Type "Wall" goes to root > L1 > Wall, and the next such row reuses those
                    // nodes.
                    TreeNode node = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => Equals((n.Tag as TreeViewTag)?.FieldValue, value));
                    if (node == null)
                    {
                        node = parent.Nodes.Add(Convert.ToString(value));
                        node.Tag = new TreeViewTag(field, value, Convert.ToString(value));
                    }
                    parent = node;
                }
                // Rows are recorded only on the last node of their path; parent nodes get their
                // rows through GetNodeRows.
                if (!_treeRows.ContainsKey(parent))
                    _treeRows.Add(parent, new List<DataRow>());
                _treeRows[parent].Add(row);
            }
            root.Expand();
            treeView.EndUpdate();
            treeView.SelectedNode = root;
            ShowRowsOfSelectedNode();
        }

        /// <summary>
        /// The grid is refilled from the table before the control repaints.
        /// </summary>
        public override void Refresh()
        {
            ShowRowsOfSelectedNode();
            base.Refresh();
        }

        /// <summary>
        /// Rows of a node and of its sub-nodes.
        /// </summary>
        public List<DataRow> GetNodeRows(TreeNode node)
        {
            // Works recursively: it collects the sub-nodes' rows first and then the node's own
            // rows. Rows deleted after the tree was built are left out. Distinct removes duplicate
            // references to the same row.
            List<DataRow> rows = new List<DataRow>();
            if (node == null)
                return rows;
            foreach (TreeNode subNode in node.Nodes)
                rows.AddRange(GetNodeRows(subNode));
            List<DataRow> nodeRows;
            if (_treeRows.TryGetValue(node, out nodeRows))
                rows.AddRange(nodeRows.Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached));
            return rows.Distinct().ToList();
        }

        private static bool PassesFilter(DataRow row, List<KeyValue> filter)
        {
            // A null filter passes every row. Pairs that are null, have an empty key, or name a
            // missing column are ignored.
            if (filter == null)
                return true;
            foreach (KeyValue kv in filter)
            {
                if (kv == null || string.IsNullOrEmpty(kv.Key) || !row.Table.Columns.Contains(kv.Key))
                    continue;
                object value = row[kv.Key];
                Type type = row.Table.Columns[kv.Key].DataType;
                // Enum columns are converted back to their enum type, so the comparison uses the
                // member name; the filter Value must therefore be the name. DBNull converts to an
                // empty string and matches a null or empty Value.
                if (type.IsEnum && !(value is DBNull))
                    value = Enum.ToObject(type, value);
                if (Convert.ToString(value) != (kv.Value ?? string.Empty))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the grid with the rows of the selected node (all rows when the tree holds none), filtered and sorted.
        /// </summary>
        public void ShowRowsOfSelectedNode()
        {
            if (_dataTable == null)
                return;
            // Widths are taken from the current grid before its DataSource is replaced.
            CollectUiData();
            TreeNode node = treeView.SelectedNode;
            // All live rows of the table are used when no node is selected or the tree recorded no
            // rows.
            IEnumerable<DataRow> rows = node != null && _treeRows.Count > 0
                ? GetNodeRows(node)
                : _dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
            rows = rows.Where(r => PassesFilter(r, RowFilter) && PassesFilter(r, RowFilterGrid));

            // An empty VisibleColumns list means every column is shown.
            List<string> visible = VisibleColumns != null && VisibleColumns.Count > 0 ? VisibleColumns : null;
            DataTable t = _displayDTController != null
                ? _displayDTController.GetTmpTable(_dataTable, GroupFields, visible)
                : GetTmpTable(visible);
            foreach (DataRow row in rows)
            {
                DataRow newRow = t.NewRow();
                // Only columns that also exist in _dataTable are copied. Any other column of the
                // shown table stays DBNull.
                foreach (DataColumn c in t.Columns)
                {
                    if (_dataTable.Columns.Contains(c.ColumnName))
                        newRow[c.ColumnName] = row[c.ColumnName];
                }
                t.Rows.Add(newRow);
            }
            // The copy is made writable so grid edits do not throw. Edits change the copy, not the
            // rows of _dataTable.
            foreach (DataColumn c in t.Columns)
                c.ReadOnly = false;

            // For example, Sort ["Level ASC", " ", "Width DESC"] with no Width column gives "Level
            // ASC".
            string sort = string.Join(",", (Sort ?? new List<string>()).Where(s => !string.IsNullOrWhiteSpace(s)
                && t.Columns.Contains(s.Trim().Split(' ')[0])));
            t.DefaultView.Sort = sort;

            // The openings display controller binds the table itself and receives
            // DataSourceChanged to raise. Otherwise the table is bound here and the event is
            // raised directly.
            ShowDataTableOpenings showDataTable = _displayDTController as ShowDataTableOpenings;
            if (showDataTable != null)
            {
                showDataTable.ShowTmpTable(t, true, dataGridView, GroupFields, _dataTable, ParameterData, DataSourceChanged, _columnsWidths);
            }
            else
            {
                dataGridView.DataSource = t;
                DataSourceChanged?.Invoke(dataGridView, EventArgs.Empty);
            }
            // Runs after binding, so every newly shown row is selected.
            if (SelectAllRowsAfterTreeViewSelectionChanged)
                dataGridView.SelectAll();
        }

        /// <summary>
        /// Builds the columns only, with no rows. Grouping fields are always included, even when
        /// they are not visible.
        /// </summary>
        private DataTable GetTmpTable(List<string> visibleColumns)
        {
            DataTable t = new DataTable();
            foreach (DataColumn c in _dataTable.Columns)
            {
                if (visibleColumns == null || visibleColumns.Contains(c.ColumnName) || GroupFields.Contains(c.ColumnName))
                    t.Columns.Add(c.ColumnName, c.DataType);
            }
            return t;
        }

        public void SelectFirstCellOfGrid()
        {
            try
            {
                // Moves to the first visible cell in row order. Any exception from setting
                // CurrentCell is ignored.
                DataGridViewCell cell = dataGridView.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).FirstOrDefault(c => c.Visible);
                if (cell != null)
                    dataGridView.CurrentCell = cell;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the column widths of the grid, kept when the grid is filled again.
        /// </summary>
        public void CollectUiData()
        {
            // Widths are keyed by column Name, so they carry over to a new table that has columns
            // of the same names.
            foreach (DataGridViewColumn column in dataGridView.Columns)
                _columnsWidths[column.Name] = column.Width;
        }

        /// <summary>
        /// Selects the tree node that the row filter names, and shows its rows sorted by Sort.
        /// </summary>
        public void SetUiData()
        {
            // Walks down from the first root. At each level it enters the first child whose field
            // and value appear in RowFilter, and stops when no child matches. For example,
            // RowFilter [Level=L1, Type=Wall] reaches root > L1 > Wall.
            TreeNode node = treeView.Nodes.Count > 0 ? treeView.Nodes[0] : null;
            if (node != null && RowFilter != null && RowFilter.Count > 0)
            {
                bool found = true;
                while (found)
                {
                    found = false;
                    foreach (TreeNode child in node.Nodes)
                    {
                        TreeViewTag tag = child.Tag as TreeViewTag;
                        if (tag != null && RowFilter.Any(kv => kv.Key == tag.FieldName && kv.Value == Convert.ToString(tag.FieldValue)))
                        {
                            node = child;
                            found = true;
                            break;
                        }
                    }
                }
            }
            // Changing the selected node refills the grid through AfterSelect. When the node is
            // unchanged, the grid is refilled directly so changes to the filter and Sort still
            // apply.
            if (node != null && treeView.SelectedNode != node)
                treeView.SelectedNode = node;
            else
                ShowRowsOfSelectedNode();
        }

        #endregion

        #region Tables

        public DataRow GetDataRowUniqueID(DataTable table, string uniqueId)
        {
            // Needs a UNIQUE_ID column, otherwise returns null. Returns the first non-deleted row
            // whose ID text matches.
            if (table == null || !table.Columns.Contains("UNIQUE_ID"))
                return null;
            return table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToString(r["UNIQUE_ID"]) == uniqueId);
        }

        public DataRow GetAditionalInfoDataRowUniqueID(DataTable table, string uniqueId)
        {
            return GetDataRowUniqueID(table, uniqueId);
        }

        /// <summary>
        /// Row of the additional information of an element, whichever table is passed (the browser's table rows carry
        /// the same UNIQUE_ID as their additional information).
        /// </summary>
        public DataRow GetAditionalInfoDataRowUniqueIDREFACTORED(DataTable table, string uniqueId)
        {
            // AdditionalInfo is searched first; the passed table is searched only when
            // AdditionalInfo has no match.
            return GetDataRowUniqueID(AdditionalInfo, uniqueId) ?? GetDataRowUniqueID(table, uniqueId);
        }

        /// <summary>
        /// Rows of the table related to an element through ElementRelations (the elements it joins to).
        /// </summary>
        public List<DataRow> GetRelatedRows(string uniqueId, DataTable table)
        {
            List<DataRow> rows = new List<DataRow>();
            if (ElementRelations == null)
                return rows;
            foreach (DataRow relation in ElementRelations.Rows)
            {
                // Only live relation rows whose ElementID equals uniqueId are used. Each related
                // row is added once, even when several relations point to it.
                if (relation.RowState == DataRowState.Deleted || Convert.ToString(relation["ElementID"]) != uniqueId)
                    continue;
                DataRow row = GetDataRowUniqueID(table, Convert.ToString(relation["JoinsToElementID"]));
                if (row != null && !rows.Contains(row))
                    rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Node of the change type of an element under the parent, created when missing.
        /// </summary>
        public TreeNode FindCreteChangeRow(TreeNode parent, DataRow additionalInfoRow, List<string> invisibleGroupingFields)
        {
            string field = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
            // The parent itself is returned when the row, its change-type column or its value is
            // missing.
            if (additionalInfoRow == null || !additionalInfoRow.Table.Columns.Contains(field) || additionalInfoRow[field] is DBNull)
                return parent;
            // Unboxing requires the column to hold ElementChangeType values.
            ElementChangeType changeType = (ElementChangeType)additionalInfoRow[field];
            foreach (TreeNode node in parent.Nodes)
            {
                TreeViewTag tag = node.Tag as TreeViewTag;
                // An existing node is found by its tag's field and value, not by its caption.
                if (tag != null && tag.FieldName == field && Equals(tag.FieldValue, changeType))
                    return node;
            }
            string caption = ElementChangeTypeUtils.GetName(changeType);
            TreeNode newNode = parent.Nodes.Add(caption);
            newNode.Tag = new TreeViewTag(field, changeType, caption, ElementChangeTypeUtils.GetColor(changeType));
            newNode.ForeColor = ElementChangeTypeUtils.GetColor(changeType);
            return newNode;
        }

        private static void DeleteRows(DataTable table, string column, string uniqueId)
        {
            if (table == null || !table.Columns.Contains(column))
                return;
            // The matches are collected with ToList before any row is deleted. Delete removes
            // newly added rows outright and marks the others Deleted, which is why readers skip
            // Deleted and Detached rows.
            foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r[column]) == uniqueId).ToList())
                row.Delete();
        }

        public void MAIN_DATATABLE_DeleteByID(string uniqueId)
        {
            DeleteRows(_dataTable, "UNIQUE_ID", uniqueId);
        }

        public void ADDITIONAL_INFO_Add(string uniqueId, OpeningInfo openingInfo)
        {
            if (AdditionalInfo == null)
                return;
            // AdditionalInfo must contain the columns set below. Each new row starts with change
            // type None and with IS_VIRTUAL_ROW false.
            DataRow row = AdditionalInfo.NewRow();
            row["ElementID"] = uniqueId;
            row["OpeningInfo"] = openingInfo;
            row[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
            row["UNIQUE_ID"] = uniqueId;
            row["IS_VIRTUAL_ROW"] = false;
            AdditionalInfo.Rows.Add(row);
        }

        public void ADDITIONAL_INFO_DeleteByID(string uniqueId)
        {
            DeleteRows(AdditionalInfo, "UNIQUE_ID", uniqueId);
        }

        public void RELATED_ELEMENT_Add(string elementUniqueId, string joinsToUniqueId)
        {
            // The values are placed by position, so the first two columns of ElementRelations must
            // be the element and the element it joins to. Nothing is added when ElementRelations
            // is null.
            ElementRelations?.Rows.Add(elementUniqueId, joinsToUniqueId);
        }

        public void RELATED_ELEMENT_DeleteByID(string uniqueId)
        {
            DeleteRows(ElementRelations, "ElementID", uniqueId);
        }

        #endregion
    }
}
