/*
 * Builds and drives the right-click menus of an openings element browser: its own tree-view menu,
 * plus items placed at the top of the grid's existing menu. InitalizeMenuCommands creates the
 * items and wires the events, so it has to run before either menu opens, because the Opening
 * handlers read the item fields. Each Opening handler enables or hides items based on three
 * things: whether the browser's data table has rows, whether the selection carries changed change
 * types, and the comparingNeededWithReal flag. Click handlers collect OpeningInfo objects from the
 * selected grid rows or from a tree node's subtree. They pass these to one of three Procces
 * methods, which can prompt for a family symbol, run OpeningsManagerWALL on the active document,
 * and then rebuild the tree.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.DataSerializations;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using Autodesk.Revit.DB;
using QuadaVan.Utilities;
using TreeViewTag = QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag;
using Point = System.Drawing.Point;
using System.Drawing;
using System.ComponentModel;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers;

#endregion // Namespaces

namespace QuadaVan.Revit.Extentions.Common.Openings.Controllers
{
    /// <summary>
    /// Adds the openings commands on top of the shared Modify2 controller. It relies on the
    /// inherited GridContextMenu, _elementBrowser and groupingFileName, which it reads here but
    /// does not set.
    /// </summary>
    public class MenuCommandsController : QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.Modify2CommonCommandsCntroller
    {
        private ToolStripMenuItem menuItemProccessTree4DataTable;
        private ToolStripMenuItem menuItemProccessTree4TreeView;
        private ToolStripMenuItem menuItemRefreshElementInterferenceInTree;
        private ToolStripMenuItem menuItemRefreshAllInterferenceInTree;
        private ToolStripMenuItem menuItemShowElementById;
        private ToolStripMenuItem menuItemIsolateSelectedElementsInActiveView;
        private ToolStripMenuItem menuItemUnhideHiddenElements;
        private ToolStripMenuItem menuItemReverseSort;
        private ToolStripMenuItem menuItemAgreeWithChanges4TreeView;
        private ToolStripMenuItem menuItemAgreeWithChanges4DataTable;
        private ToolStripMenuItem menuItemUndoChanges4TreeView;
        private ToolStripMenuItem menuItemUndoChanges4DataTable;
        private ToolStripMenuItem menuItemRefreshChanges4treeView;
        private ToolStripMenuItem menuItemRefreshChanges4Datatable;

        /// <summary>
        /// Replaced by a new strip in InitalizeMenuCommands. The instance created by this
        /// initializer is therefore never the one that gets shown.
        /// </summary>
        private ContextMenuStrip treeContextMenuStrip = new ContextMenuStrip();

        /// <summary>
        /// Raised with true by both refresh items, the tree one and the grid one. When nothing is
        /// attached, clicking refresh does nothing.
        /// </summary>
        public Action<bool> RefreshChanges;
        /// <summary>
        /// The tree node under the cursor at the last right mouse-up, or null if the click missed
        /// every node. ContextMenuStrip_Opening compares it with the current selection.
        /// </summary>
        TreeNode foundNode;

        /// <summary>
        /// When true, changed selections offer only processing and refresh, and agree/undo are
        /// disabled and hidden. When false, agree and undo are enabled and processing is disabled.
        /// </summary>
        public bool comparingNeededWithReal = true;

        public MenuCommandsController()
        {
        }

        /// <summary>
        /// Creates the menu items, attaches their click handlers, and subscribes to the two Opening
        /// events and the tree's mouse-up. Both try blocks discard any exception, so a failure
        /// part-way leaves the remaining items uncreated.
        /// </summary>
        public override void InitalizeMenuCommands()
        {
            try
            {
                //Global
                ToolStripMenuItem menuItemCalculateValue = GuiControlUtils.GetToolStripMenuItemByName(GridContextMenu.Items, "miCalculateValue");
                if (menuItemCalculateValue != null)
                {
                    menuItemCalculateValue.Visible = false;
                }

                ToolStripMenuItem menuItemCopyValue = GuiControlUtils.GetToolStripMenuItemByName(GridContextMenu.Items, "menuItemCopyValue");
                if (menuItemCopyValue != null)
                {
                    menuItemCopyValue.Visible = false;
                }


                // The tree menu gets its items in Add order. Process, separator, agree, undo and
                // refresh come first, then a separator, reverse sort, another separator, show
                // element by id, isolate and unhide.
                try
                {
                    //1 Treeview menu strip
                    treeContextMenuStrip = new ContextMenuStrip();

                    menuItemProccessTree4TreeView = new ToolStripMenuItem();
                    menuItemProccessTree4TreeView.Name = "menuItemProccessTree4treeView";
                    menuItemProccessTree4TreeView.Size = new Size(203, 22);
                    menuItemProccessTree4TreeView.Text = Ac.Mui.Localization.GetString("menuItemProccessTree");
                    menuItemProccessTree4TreeView.Click += new EventHandler(menuItemProccessTree4TreeView_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemProccessTree4TreeView);


                    treeContextMenuStrip.Items.Add((ToolStripItem)new ToolStripSeparator());

                    menuItemAgreeWithChanges4TreeView = new ToolStripMenuItem();
                    menuItemAgreeWithChanges4TreeView.Name = "menuItemAgreeWithChanges4TreeView";
                    menuItemAgreeWithChanges4TreeView.Size = new Size(203, 22);
                    menuItemAgreeWithChanges4TreeView.Text = Ac.Mui.Localization.GetString("menuItemAgreeWithChanges4TreeView");
                    menuItemAgreeWithChanges4TreeView.Click += new EventHandler(menuItemAgreeWithChanges4TreeView_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemAgreeWithChanges4TreeView);

                    menuItemUndoChanges4TreeView = new ToolStripMenuItem();
                    menuItemUndoChanges4TreeView.Name = "menuItemUndoChanges4TreeView";
                    menuItemUndoChanges4TreeView.Size = new Size(203, 22);
                    menuItemUndoChanges4TreeView.Text = Ac.Mui.Localization.GetString("menuItemUndoChanges4TreeView");
                    menuItemUndoChanges4TreeView.Click += new EventHandler(menuItemUndoChanges4TreeView_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemUndoChanges4TreeView);

                    menuItemRefreshChanges4treeView = new ToolStripMenuItem();
                    menuItemRefreshChanges4treeView.Name = "menuItemRefreshChanges";
                    menuItemRefreshChanges4treeView.Size = new Size(203, 22);
                    menuItemRefreshChanges4treeView.Text = Ac.Mui.Localization.GetString("menuItemRefreshChanges");
                    menuItemRefreshChanges4treeView.Click += new EventHandler(menuItemRefreshChanges_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemRefreshChanges4treeView);

                    treeContextMenuStrip.Items.Add((ToolStripItem)new ToolStripSeparator());


                    // Every grid item goes in at index 0, so the last one inserted ends up on top.
                    // Tracing the inserts (undo, agree, separator, refresh, separator, process)
                    // gives the final top of the menu: process, separator, refresh, separator,
                    // agree, undo, followed by the grid's original items.
                    menuItemUndoChanges4DataTable = new ToolStripMenuItem();
                    menuItemUndoChanges4DataTable.Name = "menuItemUndoChanges4DataTable";
                    menuItemUndoChanges4DataTable.Size = new Size(203, 22);
                    // The grid's undo and agree items use the same text keys as their tree
                    // counterparts, so both menus show the same captions.
                    menuItemUndoChanges4DataTable.Text = Ac.Mui.Localization.GetString("menuItemUndoChanges4TreeView");
                    menuItemUndoChanges4DataTable.Click += new EventHandler(menuItemUndoChanges4DataTable_Click);
                    GridContextMenu.Items.Insert(0, (ToolStripItem)menuItemUndoChanges4DataTable);

                    menuItemAgreeWithChanges4DataTable = new ToolStripMenuItem();
                    menuItemAgreeWithChanges4DataTable.Name = "menuItemAgreeWithChanges4DataTable";
                    menuItemAgreeWithChanges4DataTable.Size = new Size(203, 22);
                    menuItemAgreeWithChanges4DataTable.Text = Ac.Mui.Localization.GetString("menuItemAgreeWithChanges4TreeView");
                    menuItemAgreeWithChanges4DataTable.Click += new EventHandler(menuItemAgreeWithChanges4DataTable_Click);
                    GridContextMenu.Items.Insert(0, (ToolStripItem)menuItemAgreeWithChanges4DataTable);

                    GridContextMenu.Items.Insert(0, (ToolStripItem)new ToolStripSeparator());

                    menuItemRefreshChanges4Datatable = new ToolStripMenuItem();
                    menuItemRefreshChanges4Datatable.Name = "menuItemRefreshChanges4Datatable";
                    menuItemRefreshChanges4Datatable.Size = new Size(203, 22);
                    menuItemRefreshChanges4Datatable.Text = Ac.Mui.Localization.GetString("menuItemRefreshChanges");
                    menuItemRefreshChanges4Datatable.Click += new EventHandler(menuItemRefreshChanges_Click);
                    GridContextMenu.Items.Insert(0, (ToolStripItem)menuItemRefreshChanges4Datatable);

                    GridContextMenu.Items.Insert(0, (ToolStripItem)new ToolStripSeparator());

                    menuItemProccessTree4DataTable = new ToolStripMenuItem();
                    menuItemProccessTree4DataTable.Name = "menuItemProccessTree";
                    menuItemProccessTree4DataTable.Size = new Size(203, 22);
                    menuItemProccessTree4DataTable.Text = Ac.Mui.Localization.GetString("menuItemProccessTree");
                    menuItemProccessTree4DataTable.Click += new EventHandler(menuItemProccessTree4DataTable_Click);
                    GridContextMenu.Items.Insert(0, (ToolStripItem)menuItemProccessTree4DataTable);

                    menuItemReverseSort = new ToolStripMenuItem();
                    // Starts checked, but cmGridTreeView_Opening recomputes the check mark every
                    // time the tree menu opens.
                    menuItemReverseSort.Checked = true;
                    menuItemReverseSort.Name = "menuItemReverseSort";
                    menuItemReverseSort.Size = new Size(203, 22);
                    menuItemReverseSort.Text = Ac.Mui.Localization.GetString("menuItemReverseOrdering");
                    menuItemReverseSort.Click += new EventHandler(menuItemReverseSort_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemReverseSort);

                    treeContextMenuStrip.Items.Add((ToolStripItem)new ToolStripSeparator());

                    //Show Element By ID
                    menuItemShowElementById = new ToolStripMenuItem();
                    menuItemShowElementById.Name = "menuItemShowElementById";
                    menuItemShowElementById.Tag = "menuItemShowElementById";
                    menuItemShowElementById.Size = new Size(203, 22);
                    menuItemShowElementById.Text = Ac.Mui.Localization.GetString("menuItemShowElementById");
                    menuItemShowElementById.Click += new EventHandler(menuItemShowElementById_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemShowElementById);

                    //Isolate Selected Elements In Active View
                    menuItemIsolateSelectedElementsInActiveView = new ToolStripMenuItem();
                    menuItemIsolateSelectedElementsInActiveView.Name = "menuItemIsolateSelectedElementsInActiveView";
                    menuItemIsolateSelectedElementsInActiveView.Tag = "menuItemIsolateSelectedElementsInActiveView";
                    menuItemIsolateSelectedElementsInActiveView.Size = new Size(203, 22);
                    menuItemIsolateSelectedElementsInActiveView.Text = Ac.Mui.Localization.GetString("menuItemIsolateSelectedElementsInActiveView");
                    menuItemIsolateSelectedElementsInActiveView.Click += new EventHandler(menuItemIsolateSelectedElementsInActiveView_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemIsolateSelectedElementsInActiveView);

                    //UnhideHiddenElements
                    menuItemUnhideHiddenElements = new ToolStripMenuItem();
                    menuItemUnhideHiddenElements.Name = "menuItemUnhideHiddenElements";
                    menuItemUnhideHiddenElements.Tag = "menuItemUnhideHiddenElements";
                    menuItemUnhideHiddenElements.Size = new Size(203, 22);
                    menuItemUnhideHiddenElements.Text = Ac.Mui.Localization.GetString("menuItemUnhideHiddenElements");
                    menuItemUnhideHiddenElements.Click += new EventHandler(menuItemUnhideHiddenElements_Click);
                    treeContextMenuStrip.Items.Add((ToolStripItem)menuItemUnhideHiddenElements);

                    // The tree strip is not attached as the TreeView's ContextMenuStrip.
                    // treeViewMouseUp shows it manually, after first selecting the node that was
                    // clicked.
                    treeContextMenuStrip.Opening += cmGridTreeView_Opening;
                    GridContextMenu.Opening += cmGrid_Opening;
                    _elementBrowser.bidBrowser.TreeView.MouseUp += treeViewMouseUp;

                }
                catch
                {
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Prepares the tree menu just before it shows. Reverse sort is checked when the active
        /// tree controller is an OpeningsTreeViewReverse. Both menus are disabled when the data
        /// table is null or has no rows. The process item is enabled only when the selected node,
        /// one of its direct children, or one of its ancestors is a changed node.
        /// </summary>
        public virtual void cmGridTreeView_Opening(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    menuItemReverseSort.Checked = _elementBrowser.bidBrowser.treeViewController is OpeningsTreeViewReverse;
                }
                catch
                {
                }


                // An empty table disables both menus together, not just the tree menu, because
                // both operate on the same data.
                if (_elementBrowser._dataTable != null && _elementBrowser._dataTable.Rows.Count > 0)
                {
                    treeContextMenuStrip.Enabled = true;
                    GridContextMenu.Enabled = true;
                    if (HasNodeChangedElements(_elementBrowser.bidBrowser.TreeView.SelectedNode))
                    {
                        // With the flag set, only process and refresh stay usable, and agree/undo
                        // are also hidden. The false branch enables agree/undo but does not change
                        // their Visible property.
                        if (comparingNeededWithReal)
                        {
                            menuItemProccessTree4TreeView.Enabled = true;
                            menuItemAgreeWithChanges4TreeView.Enabled = false;
                            menuItemUndoChanges4TreeView.Enabled = false;

                            //Hide when RD not alive 
                            menuItemRefreshChanges4treeView.Visible = true;
                            menuItemAgreeWithChanges4TreeView.Visible = false;
                            menuItemUndoChanges4TreeView.Visible = false;
                        }
                        else
                        {
                            menuItemProccessTree4TreeView.Enabled = false;
                            menuItemAgreeWithChanges4TreeView.Enabled = true;
                            menuItemUndoChanges4TreeView.Enabled = true;
                        }
                    }
                    else
                    {
                        menuItemProccessTree4TreeView.Enabled = false;
                    }
                }
                else
                {
                    treeContextMenuStrip.Enabled = false;
                    GridContextMenu.Enabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The grid counterpart of cmGridTreeView_Opening. Instead of walking tree nodes, it checks
        /// the change-type column of every row that has a selected cell. The process item is
        /// enabled when at least one of those change types counts as changed.
        /// </summary>
        public virtual void cmGrid_Opening(object sender, EventArgs e)
        {
            if (_elementBrowser._dataTable != null && _elementBrowser._dataTable.Rows.Count > 0)
            {
                treeContextMenuStrip.Enabled = true;
                GridContextMenu.Enabled = true;

                List<ElementChangeType> changeTypeses =
                    GetSelectedChangeTypes();

                //No functions when RD not alive:
                if (IsChangeNeeded(changeTypeses))
                {
                    if (comparingNeededWithReal)
                    {
                        menuItemProccessTree4DataTable.Enabled = true;
                        menuItemAgreeWithChanges4DataTable.Enabled = false;
                        menuItemUndoChanges4DataTable.Enabled = false;

                        menuItemAgreeWithChanges4DataTable.Visible = false;
                        menuItemUndoChanges4DataTable.Visible = false;
                    }
                    else
                    {
                        menuItemProccessTree4DataTable.Enabled = false;
                        menuItemAgreeWithChanges4DataTable.Enabled = true;
                        menuItemUndoChanges4DataTable.Enabled = true;
                    }
                }
                else
                {
                    menuItemProccessTree4DataTable.Enabled = false;
                }
            }
            else
            {
                treeContextMenuStrip.Enabled = false;
                GridContextMenu.Enabled = false;
            }
        }

        #region RightMouseUp
        /// <summary>
        /// On a right button release, selects the node under the pointer and shows the tree menu at
        /// the same point, given in tree-view coordinates. Clicking empty space leaves foundNode
        /// null and shows no menu.
        /// </summary>
        private void treeViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                //Select the clicked node
                foundNode = _elementBrowser.bidBrowser.TreeView.GetNodeAt(e.X, e.Y);
                Point p = new Point(e.X, e.Y);

                if (foundNode != null)
                {
                    _elementBrowser.bidBrowser.TreeView.SelectedNode = foundNode;

                    if (_elementBrowser.bidBrowser.TreeView.SelectedNode != null)
                    {
                        treeContextMenuStrip.Show(_elementBrowser.bidBrowser.TreeView, p);
                    }
                }
            }
        }

        #endregion

        #region EnableRead

        /// <summary>
        /// Returns true when the node itself, any of its direct children, or any ancestor up to the
        /// root is a changed node. Grandchildren are not examined. For example, selecting a child
        /// of a changed group node returns true through the ancestor walk. A null node returns
        /// false, and any exception while scanning also returns false.
        /// </summary>
        public bool HasNodeChangedElements(TreeNode selectedNode)
        {
            bool result = false;
            try
            {
                if (selectedNode != null)
                {
                    if (IsChangedNode(selectedNode))
                    {
                        return true;
                    }

                    //Selected Node Children Node
                    foreach (var child in selectedNode.Nodes)
                    {
                        if (IsChangedNode((TreeNode)child))
                        {
                            return true;
                        }
                    }
                    //Parents Node
                    TreeNode n = selectedNode;
                    while (n.Parent != null)
                    {
                        n = n.Parent;
                        if (IsChangedNode(n))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// A node counts as changed only when its Tag is a TreeViewTag, the tag's FieldName equals
        /// the change-type field, and its Caption appears in
        /// ElementChangeTypeUtils.NodesWithChanges. Nodes grouped by any other field always return
        /// false.
        /// </summary>
        private static bool IsChangedNode(TreeNode node)
        {
            try
            {
                if (node != null)
                {
                    TreeViewTag nodeTag = node.Tag as TreeViewTag;
                    if (nodeTag != null && nodeTag.FieldName == GlobalParametersOpenings.ChangeTypeOpeningFiledName)
                    {
                        if (ElementChangeTypeUtils.NodesWithChanges.Contains(nodeTag.Caption))
                        {
                            return true; ;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Collects one change type per grid row that has at least one selected cell. Distinct on
        /// OwningRow means three selected cells in one row yield a single entry. Rows are skipped
        /// when the column is missing or the value is DBNull. A value that fails the
        /// ElementChangeType cast is also skipped, because the per-row catch absorbs the error.
        /// </summary>
        public List<ElementChangeType> GetSelectedChangeTypes()
        {
            List<ElementChangeType> result = new List<ElementChangeType>();
            try
            {
                foreach (DataGridViewRow row in _elementBrowser.bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>()
                            .Select(cell => cell.OwningRow)
                            .Distinct())
                {
                    try
                    {
                        if (_elementBrowser.bidBrowser.dataGridView.Columns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName) &&
                            !(row.Cells[GlobalParametersOpenings.ChangeTypeOpeningFiledName].Value is DBNull))
                        {
                            ElementChangeType cellName = (ElementChangeType)row.Cells[GlobalParametersOpenings.ChangeTypeOpeningFiledName].Value;
                            result.Add(cellName);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as one change type passes
        /// ElementChangeTypeUtils.IsChangedChangeType. An empty list returns false.
        /// </summary>
        private bool IsChangeNeeded(List<ElementChangeType> elementPairs)
        {
            bool result = false;
            try
            {
                foreach (var pair in elementPairs)
                {
                    if (ElementChangeTypeUtils.IsChangedChangeType(pair))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion

        #region TreeMenuItems
        /// <summary>
        /// Regenerates the browser tree with false as the argument. Any exception it throws is
        /// discarded.
        /// </summary>
        private void menuItemCalculateValue_Click(object sender, EventArgs e)
        {
            try
            {
                _elementBrowser.RegenerateTree(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The three view commands below each act only when _elementBrowser._bem is set. Otherwise
        /// the click does nothing.
        /// </summary>
        private void menuItemShowElementById_Click(object sender, EventArgs e)
        {
            if (_elementBrowser._bem != null)
            {
                _elementBrowser._bem.ShowElement();
            }
        }

        private void menuItemIsolateSelectedElementsInActiveView_Click(object sender, EventArgs e)
        {
            if (_elementBrowser._bem != null)
            {
                _elementBrowser._bem.IsoleteSelectedElementsInDataGrid();
            }
        }

        private void menuItemUnhideHiddenElements_Click(object sender, EventArgs e)
        {
            if (_elementBrowser._bem != null)
            {
                _elementBrowser._bem.UnhideHiddenElemens();
            }
        }

        /// <summary>
        /// Cancels opening when no node was hit by the last right-click, or when the hit node is no
        /// longer the selection. Both refresh-interference items must exist before any of them is
        /// touched. The element item is then enabled only for a selected node that has a parent,
        /// has at least one child node, and has an entry in _treeRows. For example, a root node, or
        /// a leaf without child nodes, leaves it disabled.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (foundNode == null)
            {
                e.Cancel = true;
                return;
            }

            if (foundNode != _elementBrowser.bidBrowser.TreeView.SelectedNode)
            {
                e.Cancel = true;
                return;
            }

            if (menuItemRefreshElementInterferenceInTree != null && menuItemRefreshAllInterferenceInTree != null)
            {
                menuItemRefreshElementInterferenceInTree.Enabled = true;
                menuItemRefreshAllInterferenceInTree.Enabled = true;

                if (_elementBrowser.bidBrowser.TreeView.SelectedNode == null)
                {
                    menuItemRefreshElementInterferenceInTree.Enabled = false;
                    return;
                }

                bool result = true;

                if (_elementBrowser.bidBrowser.TreeView.SelectedNode.Parent == null)
                {
                    result = false;
                }

                if (_elementBrowser.bidBrowser.TreeView.SelectedNode.Nodes == null)
                {
                    result = false;
                }
                else
                {
                    if (_elementBrowser.bidBrowser.TreeView.SelectedNode.Nodes != null && _elementBrowser.bidBrowser.TreeView.SelectedNode.Nodes.Count == 0)
                    {
                        result = false;
                    }

                }

                if (!_elementBrowser.bidBrowser._treeRows.ContainsKey(_elementBrowser.bidBrowser.TreeView.SelectedNode))
                {
                    result = false;
                }

                menuItemRefreshElementInterferenceInTree.Enabled = result;
                return;
            }
        }


        private void menuItemRefreshAllInterferenceInTree_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches between ascending and reversed tree ordering. The new controller is given the
        /// browser before it is installed, and UpdateTree then rebuilds the nodes with it. A
        /// current OpeningsTreeView becomes an OpeningsTreeViewReverse, and any other controller
        /// becomes an OpeningsTreeView.
        /// </summary>
        private void menuItemReverseSort_Click(object sender, EventArgs e)
        {
            if (_elementBrowser.bidBrowser.treeViewController is OpeningsTreeView)
            {
                OpeningsTreeViewReverse reverseSort = new OpeningsTreeViewReverse();
                reverseSort.bidBrowser = _elementBrowser.bidBrowser;
                _elementBrowser.bidBrowser.treeViewController = reverseSort;

                _elementBrowser.bidBrowser.UpdateTree();
            }
            else
            {
                OpeningsTreeView reverseSort = new OpeningsTreeView();
                reverseSort.bidBrowser = _elementBrowser.bidBrowser;
                _elementBrowser.bidBrowser.treeViewController = reverseSort;
                _elementBrowser.bidBrowser.UpdateTree();
            }
        }

        #endregion

        /// <summary>
        /// Processes the openings behind the selected grid rows. Each grid row is mapped to its
        /// bound DataRow, then matched by UNIQUE_ID to a row in _dataTable, and GetOpeningsFromRows
        /// then matches that again by UNIQUE_ID in AdditionalInfo. Rows that fail either lookup
        /// contribute nothing. The insert/update itself runs through
        /// TaskExecutor.ExecuteTaskModalOrModless.
        /// </summary>
        private void menuItemProccessTree4DataTable_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openings = new List<OpeningInfo>();
            List<DataRow> aditionalInfoDataRows = new List<DataRow>();

            #region Gridview

            List<DataRow> selectedRows = new List<DataRow>();

            foreach (DataGridViewRow selectedRow in QuadaVan.Utilities.DgvUtils.GetSelectedRows(_elementBrowser.bidBrowser.dataGridView))
            {
                // Casting DataBoundItem assumes the grid is bound to a DataView, so every row
                // yields a DataRowView.
                selectedRows.Add((selectedRow.DataBoundItem as System.Data.DataRowView).Row);
            }

            #endregion

            #region necessaryCodeToComputeOpenings

            foreach (DataRow dataRow in selectedRows)
            {
                try
                {
                    // A lookup that throws is discarded, so only that row is skipped and the rest
                    // of the selection is still processed.
                    DataRow addRow = _elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueIDREFACTORED(_elementBrowser.bidBrowser._dataTable, dataRow["UNIQUE_ID"].ToString());
                    if (addRow != null)
                    {
                        aditionalInfoDataRows.Add(addRow);
                    }
                }
                catch
                {
                }
            }

            GetOpeningsFromRows(openings, aditionalInfoDataRows);

            #endregion

            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                ProccesOpeningsInsertUpdate(openings);
            }, "");
        }

        /// <summary>
        /// Collects openings from the grid selection in the same way as the process command. It
        /// then undoes their changes, calling ProccesOpeningsUndoChanges directly on the UI thread
        /// rather than through TaskExecutor.
        /// </summary>
        private void menuItemUndoChanges4DataTable_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openings = new List<OpeningInfo>();
            List<DataRow> aditionalInfoDataRows = new List<DataRow>();

            #region Gridview

            List<DataRow> selectedRows = new List<DataRow>();

            foreach (DataGridViewRow selectedRow in QuadaVan.Utilities.DgvUtils.GetSelectedRows(_elementBrowser.bidBrowser.dataGridView))
            {
                selectedRows.Add((selectedRow.DataBoundItem as System.Data.DataRowView).Row);
            }

            #endregion

            #region necessaryCodeToComputeOpenings

            foreach (DataRow dataRow in selectedRows)
            {
                try
                {
                    DataRow addRow = _elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueIDREFACTORED(_elementBrowser.bidBrowser._dataTable, dataRow["UNIQUE_ID"].ToString());
                    if (addRow != null)
                    {
                        aditionalInfoDataRows.Add(addRow);
                    }
                }
                catch
                {
                }
            }

            GetOpeningsFromRows(openings, aditionalInfoDataRows);

            #endregion


            ProccesOpeningsUndoChanges(openings);
        }

        /// <summary>
        /// Shared by the tree and grid refresh items. The work is left to whoever is attached to
        /// RefreshChanges.
        /// </summary>
        private void menuItemRefreshChanges_Click(object sender, EventArgs e)
        {
            if (RefreshChanges != null)
            {
                RefreshChanges.Invoke(true);
            }
        }



        /// <summary>
        /// Undoes changes for every opening under the selected tree node. It merges two sources.
        /// The first is the rows mapped to the node and its descendants, converted through
        /// AdditionalInfo. The second is the OpeningInfo objects held directly on node tags. A tag
        /// opening is added only when its openingUID is not already in the list. For example, rows
        /// giving A and B plus tags giving B and C end as A, B, C.
        /// </summary>
        private void menuItemUndoChanges4TreeView_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openingsToProccess = new List<OpeningInfo>();

            TreeNode selectedNode = _elementBrowser.bidBrowser.treeView.SelectedNode;
            List<DataRow> selectedRows = new List<DataRow>();
            ViewGridRows(selectedRows, selectedNode);
            GetOpeningsFromRows(openingsToProccess, selectedRows);

            List<OpeningInfo> selectedRowOpenings = new List<OpeningInfo>();
            FindOpeningsFromNodes(ref selectedRowOpenings, selectedNode);

            foreach (var openingInfo in selectedRowOpenings)
            {
                if (!openingsToProccess.Any(x => x.openingUID == openingInfo.openingUID))
                {
                    openingsToProccess.Add(openingInfo);
                }
            }

            ProccesOpeningsUndoChanges(openingsToProccess);
        }

        /// <summary>
        /// Same row collection as the grid process command, but it hands the openings to
        /// ProccesOpeningsAgreeWithChanges.
        /// </summary>
        private void menuItemAgreeWithChanges4DataTable_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openings = new List<OpeningInfo>();
            List<DataRow> aditionalInfoDataRows = new List<DataRow>();

            #region Gridview

            List<DataRow> selectedRows = new List<DataRow>();

            foreach (DataGridViewRow selectedRow in QuadaVan.Utilities.DgvUtils.GetSelectedRows(_elementBrowser.bidBrowser.dataGridView))
            {
                selectedRows.Add((selectedRow.DataBoundItem as System.Data.DataRowView).Row);
            }

            #endregion

            #region necessaryCodeToComputeOpenings

            foreach (DataRow dataRow in selectedRows)
            {
                try
                {
                    DataRow addRow = _elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueIDREFACTORED(_elementBrowser.bidBrowser._dataTable, dataRow["UNIQUE_ID"].ToString());
                    if (addRow != null)
                    {
                        aditionalInfoDataRows.Add(addRow);
                    }
                }
                catch
                {
                }
            }

            GetOpeningsFromRows(openings, aditionalInfoDataRows);

            #endregion


            ProccesOpeningsAgreeWithChanges(openings);
        }




        /// <summary>
        /// Accepts the changes for the selected node's subtree, using the same row-plus-tag merge
        /// and openingUID deduplication as the tree undo command.
        /// </summary>
        private void menuItemAgreeWithChanges4TreeView_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openingsToProccess = new List<OpeningInfo>();

            TreeNode selectedNode = _elementBrowser.bidBrowser.treeView.SelectedNode;
            List<DataRow> selectedRows = new List<DataRow>();
            ViewGridRows(selectedRows, selectedNode);
            GetOpeningsFromRows(openingsToProccess, selectedRows);

            List<OpeningInfo> selectedRowOpenings = new List<OpeningInfo>();
            FindOpeningsFromNodes(ref selectedRowOpenings, selectedNode);

            foreach (var openingInfo in selectedRowOpenings)
            {
                if (!openingsToProccess.Any(x => x.openingUID == openingInfo.openingUID))
                {
                    openingsToProccess.Add(openingInfo);
                }
            }

            ProccesOpeningsAgreeWithChanges(openingsToProccess);
        }



        /// <summary>
        /// Builds the same merged opening list for the selected subtree, then runs the
        /// insert/update through TaskExecutor, like the grid process command.
        /// </summary>
        private void menuItemProccessTree4TreeView_Click(object sender, EventArgs e)
        {
            List<OpeningInfo> openingsToProccess = new List<OpeningInfo>();

            TreeNode selectedNode = _elementBrowser.bidBrowser.treeView.SelectedNode;
            List<DataRow> selectedRows = new List<DataRow>();
            ViewGridRows(selectedRows, selectedNode);
            GetOpeningsFromRows(openingsToProccess, selectedRows);
            List<OpeningInfo> selectedRowOpenings = new List<OpeningInfo>();
            FindOpeningsFromNodes(ref selectedRowOpenings, selectedNode);

            foreach (var openingInfo in selectedRowOpenings)
            {
                if (!openingsToProccess.Any(x => x.openingUID == openingInfo.openingUID))
                {
                    openingsToProccess.Add(openingInfo);
                }
            }

            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                ProccesOpeningsInsertUpdate(openingsToProccess);
            }, "");

        }

        /// <summary>
        /// Appends to the caller's list rather than returning a new one. Each row is matched by its
        /// UNIQUE_ID to an AdditionalInfo row, and that row's OpeningInfo column is read. Rows
        /// without a match, or whose column holds something other than an OpeningInfo, are skipped.
        /// Exceptions are not caught here.
        /// </summary>
        private void GetOpeningsFromRows(List<OpeningInfo> openings, List<DataRow> selectedRowsDistinct)
        {
            foreach (DataRow dataRow in selectedRowsDistinct)
            {
                DataRow addDataRows = _elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(_elementBrowser.bidBrowser.AdditionalInfo, dataRow["UNIQUE_ID"].ToString());
                if (addDataRows != null)
                {
                    OpeningInfo info = addDataRows["OpeningInfo"] as OpeningInfo;

                    if (info != null)
                    {
                        openings.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// If any opening has no element in the active document, the user is first asked to pick an
        /// opening family symbol from the Windows category. Cancelling, which gives a null symbol,
        /// skips the whole batch. Otherwise the openings are processed together with the selected
        /// linked-document data. A positive count returned by the manager is reported as that many
        /// openings left uncreated, and the tree is rebuilt afterwards. An exception anywhere ends
        /// the method without a rebuild.
        /// </summary>
        private void ProccesOpeningsInsertUpdate(List<OpeningInfo> openings)
        {
            try
            {
                bool isNewNeeded = IsNewOpeningsNeeded(openings);

                FamilySymbol defOpeningSymbol = null;
                if (isNewNeeded)
                {
                    CategoryBrowserController cbc = new CategoryBrowserController();
                    defOpeningSymbol = FamilySymbolSelectionUtils
                        .PromptUserToSelectFamilySymbolOpening(
                            _elementBrowser.uiApp, BuiltInCategory.OST_Windows,
                            Ac.Mui.Localization.GetString("globalCaptionSelectOpeningType"), cbc);
                }
                if (!isNewNeeded || defOpeningSymbol != null)
                {
                    OpeningsManagerWALL opManager = new OpeningsManagerWALL(_elementBrowser.uiApp.ActiveUIDocument.Document);

                    int count = opManager.ProccessOpeningsAndAddNew(_elementBrowser.uiApp.ActiveUIDocument.Document,
                        openings, _elementBrowser.bidBrowser.SelectedLinkedDocumentInformationData, defOpeningSymbol, _elementBrowser);

                    if (count > 0)
                    {
                        QuadaVan.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1(count + " Openings were not created, because they didn't have Builtin Width and Heigth parameters.", MessageBoxIcon.Information, true, false);
                    }

                    _elementBrowser.bidBrowser.UpdateTree();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same prompt-then-process pattern as ProccesOpeningsInsertUpdate, but calls
        /// the manager's agree variant. It reports no count.
        /// </summary>
        private void ProccesOpeningsAgreeWithChanges(List<OpeningInfo> openings)
        {
            try
            {
                bool isNewNeeded = IsNewOpeningsNeeded(openings);

                FamilySymbol defOpeningSymbol = null;
                if (isNewNeeded)
                {
                    CategoryBrowserController cbc = new CategoryBrowserController();
                    defOpeningSymbol = FamilySymbolSelectionUtils
                        .PromptUserToSelectFamilySymbolOpening(
                            _elementBrowser.uiApp, BuiltInCategory.OST_Windows,
                            Ac.Mui.Localization.GetString("globalCaptionSelectOpeningType"), cbc);
                }
                if (!isNewNeeded || defOpeningSymbol != null)
                {
                    OpeningsManagerWALL opManager = new OpeningsManagerWALL(_elementBrowser.uiApp.ActiveUIDocument.Document);
                    opManager.ProccessOpeningsAndAddNewAgree(_elementBrowser.uiApp.ActiveUIDocument.Document,
                        openings, _elementBrowser.bidBrowser.SelectedLinkedDocumentInformationData, defOpeningSymbol, _elementBrowser);
                    _elementBrowser.bidBrowser.UpdateTree();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same prompt-then-process pattern, calling the manager's undo variant. The
        /// symbol prompt still appears whenever an opening's element is missing from the active
        /// document.
        /// </summary>
        private void ProccesOpeningsUndoChanges(List<OpeningInfo> openings)
        {
            try
            {
                bool isNewNeeded = IsNewOpeningsNeeded(openings);

                FamilySymbol defOpeningSymbol = null;
                if (isNewNeeded)
                {
                    CategoryBrowserController cbc = new CategoryBrowserController();
                    defOpeningSymbol = FamilySymbolSelectionUtils
                        .PromptUserToSelectFamilySymbolOpening(
                            _elementBrowser.uiApp, BuiltInCategory.OST_Windows,
                            Ac.Mui.Localization.GetString("globalCaptionSelectOpeningType"), cbc);
                }
                if (!isNewNeeded || defOpeningSymbol != null)
                {
                    OpeningsManagerWALL opManager = new OpeningsManagerWALL(_elementBrowser.uiApp.ActiveUIDocument.Document);
                    opManager.ProccessOpeningsAndAddNewUndo(_elementBrowser.uiApp.ActiveUIDocument.Document,
                        openings, _elementBrowser.bidBrowser.SelectedLinkedDocumentInformationData, defOpeningSymbol, _elementBrowser);
                    _elementBrowser.bidBrowser.UpdateTree();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true at the first non-null opening whose openingUID resolves to no element in
        /// the active document. Null entries are ignored. An empty list, or an exception during the
        /// scan, returns false, so no symbol is requested.
        /// </summary>
        private bool IsNewOpeningsNeeded(List<OpeningInfo> openings)
        {
            try
            {
                foreach (OpeningInfo opening in openings)
                {
                    if (opening != null)
                    {
                        Element element = CollectorUtils.GetElement(_elementBrowser.uiApp.ActiveUIDocument.Document, opening.openingUID);
                        if (element == null)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Walks the subtree depth-first and adds each node's tag OpeningInfo after the OpeningInfo
        /// of all its descendants. Deeper openings therefore come before their ancestors in the
        /// list. Nodes whose tag is not a TreeViewTag, or whose tag has no OpeningInfo, add
        /// nothing.
        /// </summary>
        private void FindOpeningsFromNodes(ref List<OpeningInfo> list, TreeNode node)
        {
            foreach (TreeNode subNode in node.Nodes)
            {
                FindOpeningsFromNodes(ref list, subNode);
            }

            if (node.Tag != null && node.Tag is TreeViewTag)
            {
                TreeViewTag tag = node.Tag as TreeViewTag;
                if (tag != null && tag.OpeningInf != null)
                {
                    list.Add(tag.OpeningInf);
                }
            }
        }

        /// <summary>
        /// Gathers the DataRows that _treeRows maps to the node and to every descendant, children
        /// first, into the caller's list. Nodes without an entry add nothing. A row reached through
        /// several nodes is added once per node.
        /// </summary>
        private void ViewGridRows(List<DataRow> t, TreeNode node)
        {
            foreach (TreeNode subNode in node.Nodes)
            {
                ViewGridRows(t, subNode);
            }

            if (_elementBrowser.bidBrowser._treeRows.ContainsKey(node))
            {
                foreach (DataRow row in _elementBrowser.bidBrowser._treeRows[node])
                {
                    // Deleted and Detached rows are left out, so only rows still live in their
                    // table are read for UNIQUE_ID later on.
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        t.Add(row);
                    }
                }
            }
        }

        private void menuItemRefreshElementInterferenceInTree_Click(object sender, EventArgs e)
        {
        }

        private void menuItemRefreshAllInterference_Click(object sender, EventArgs e)
        {
        }




        #region UnusedMenuItemHandleClick
        private void menuItemRefreshElementInterference_Click(object sender, System.EventArgs e)
        {
        }
        #endregion



        /// <summary>
        /// Gets the filter and adds the default grouping fields when no grouping is saved
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filterSelected"></param>
        public override void GetFilter(out QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter filter, out QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.ElementFilterSelected filterSelected)
        {
            // Decides whether the default grouping applies by deserializing the saved selection
            // through a throwaway filter named by groupingFileName. The default applies when
            // nothing is read back or the saved selection has no fields.
            bool filterIsDefault = false;

            QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.ElementFilterSelected fs =
                new QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter()
                {
                    Fields = new List<QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.Field>(),
                    Groups = new List<QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.Group>(),
                    SerializationName = groupingFileName
                }.DeserializeSelected();
            if (fs == null)
            {
                filterIsDefault = true;
            }
            else if (fs.Fields.Count == 0)
            {
                filterIsDefault = true;
            }

            // The base fills both out parameters first. The default fields are added on top of its
            // selection.
            base.GetFilter(out filter, out filterSelected);

            // Category, Family and Type are appended in that order, each only when it is missing,
            // and the result is saved. For example, a base selection of Family becomes Family,
            // Category, Type.
            if (filterIsDefault)
            {
                if (!filterSelected.Fields.Contains("Category"))
                {
                    filterSelected.Fields.Add("Category");
                }
                if (!filterSelected.Fields.Contains("Family"))
                {
                    filterSelected.Fields.Add("Family");
                }
                if (!filterSelected.Fields.Contains("Type"))
                {
                    filterSelected.Fields.Add("Type");
                }
                filter.SerializeSelected(filterSelected);
            }
        }
    }
}
