/*
 * Builds the reversed openings tree in the browser's tree view from its ElementRelations table.
 * Relation rows are grouped by the host id in JoinsToElementID, and each host is placed under
 * nodes for the visible grouping fields of its row in _dataTable. Each related opening goes under
 * a change-type node that the browser finds or creates. Element nodes are stored in the browser's
 * _treeRows map, which ties a tree node to its data rows. After the tree is built, pending changes
 * of the additional-info and relation tables are accepted, the grid is refreshed and its first
 * cell is selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB.Mechanical;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using QuadaVan.Revit.Extentions.Common.Openings;
using Ac.Mui;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers
{
    /// <summary>
    /// The openings tree the other way round: the hosts first (grouped by the grouping fields of their rows), under
    /// each host the change types of its openings, under those the openings.
    /// </summary>
    public class OpeningsTreeViewReverse : OpeningsTreeViewInvisbleGroupingFields, ITreeViewController
    {
        public void UpdateTree(List<string> groupFields)
        {
            // A null list counts as empty, and the invisible fields are dropped because they only
            // group at the change level; for example ["Level", "OpeningUID"] becomes ["Level"].
            List<string> gf = (groupFields ?? new List<string>()).Where(f => !InvisibleGroupingFields.Contains(f)).ToList();

            // Repainting is suspended until EndUpdate below, and _treeRows is cleared with the
            // nodes because its keys are the nodes of the old tree.
            bidBrowser.treeView.BeginUpdate();
            bidBrowser._treeRows.Clear();
            bidBrowser.treeView.Nodes.Clear();
            string rootName = bidBrowser._uidoc?.Document?.ProjectInformation?.Name;
            TreeNode root = bidBrowser.treeView.Nodes.Add(string.IsNullOrEmpty(rootName) ? Localization.GetString("globalCaptionDocument") : rootName);

            // Deleted rows are skipped because reading a field of a deleted DataRow throws; each
            // group is one host id with all of its relation rows.
            foreach (IGrouping<string, DataRow> host in bidBrowser.ElementRelations.Rows.Cast<DataRow>()
                         .Where(r => r.RowState != DataRowState.Deleted)
                         .GroupBy(r => r["JoinsToElementID"].ToString()))
            {
                // When the host has no row in _dataTable, no grouping nodes are made and the host
                // sits directly under the root, captioned by its id.
                DataRow hostRow = bidBrowser.GetDataRowUniqueID(bidBrowser._dataTable, host.Key);
                TreeNode parent = root;
                if (hostRow != null)
                {
                    // Fields the table lacks are skipped, and an existing child is reused when its
                    // tag value is Equal, so two hosts with Level "L1" share one "L1" node.
                    foreach (string field in gf.Where(f => bidBrowser._dataTable.Columns.Contains(f)))
                    {
                        object value = hostRow[field];
                        TreeNode node = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => Equals((n.Tag as TreeViewTag)?.FieldValue, value));
                        if (node == null)
                        {
                            node = parent.Nodes.Add(Convert.ToString(value));
                            node.Tag = new TreeViewTag(field, value, Convert.ToString(value));
                        }
                        parent = node;
                    }
                }

                TreeNode hostNode = AddElementNode(parent, hostRow, host.Key);
                foreach (DataRow relation in host)
                {
                    string openingUid = relation["ElementID"].ToString();
                    // The opening's additional-info row can be null here; it is passed on to
                    // FindCreteChangeRow as it is.
                    DataRow additionalInfo = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, openingUid);
                    TreeNode changeNode = bidBrowser.FindCreteChangeRow(hostNode, additionalInfo, InvisibleGroupingFields);
                    // An opening without a row in _dataTable gets a node captioned by its id and
                    // no entry in _treeRows.
                    TreeNode openingNode = AddElementNode(changeNode, bidBrowser.GetDataRowUniqueID(bidBrowser._dataTable, openingUid), openingUid);
                    TreeViewTag tag = openingNode.Tag as TreeViewTag;
                    // The opening's info is attached only when the additional-info table has an
                    // OpeningInfo column.
                    if (tag != null && additionalInfo != null && additionalInfo.Table.Columns.Contains("OpeningInfo"))
                        tag.OpeningInf = additionalInfo["OpeningInfo"] as OpeningInfo;
                }
            }

            root.Expand();
            bidBrowser.treeView.EndUpdate();
            bidBrowser.treeView.SelectedNode = root;
            if (bidBrowser.SortTreeView)
                bidBrowser._dataTable.DefaultView.Sort = "";
            // AcceptChanges commits pending edits and removes deleted rows from both tables, so
            // the next build starts from clean rows.
            bidBrowser.AdditionalInfo?.AcceptChanges();
            bidBrowser.ElementRelations.AcceptChanges();
            bidBrowser.Refresh();
            bidBrowser.SelectFirstCellOfGrid();
        }

        /// <summary>
        /// Node of an element named by its family and type (its id when it has no row), holding its row.
        /// </summary>
        private TreeNode AddElementNode(TreeNode parent, DataRow row, string uniqueId)
        {
            // The caption falls back to the unique id unless ElementInfoUtils gives a non-blank
            // name.
            string caption = uniqueId;
            ElementInfoCS info = row?["AGAElementHid"] as ElementInfoCS;
            if (info?.Element != null)
            {
                string family = "", type = "", name = "";
                Space space = null;
                ElementInfoUtils.GetFamilyAndTypeInfo(info.Element, ref family, ref type, ref name, ref space);
                if (!string.IsNullOrWhiteSpace(name))
                    caption = name;
            }
            TreeNode node = parent.Nodes.Add(caption);
            // FieldValue holds the element's unique id, and the caption stays null.
            node.Tag = new TreeViewTag("ahaaa", uniqueId, null);
            if (row != null)
            {
                // Rows are added to a list keyed by this node, and the list is created on first
                // use.
                if (!bidBrowser._treeRows.ContainsKey(node))
                    bidBrowser._treeRows.Add(node, new List<DataRow>());
                bidBrowser._treeRows[node].Add(row);
            }
            return node;
        }
    }
}
