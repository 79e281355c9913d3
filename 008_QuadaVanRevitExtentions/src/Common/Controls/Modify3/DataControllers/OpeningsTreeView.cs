/*
 * Rebuilds the openings tree of a BidBrowserModify2 from its ElementRelations, data and
 * AdditionalInfo tables, and records in the browser's _treeRows map which data rows sit behind
 * each node. UpdateTree walks every relation row. For each one it finds the host row, optionally
 * starts under a node from FindCreteChangeRow, and descends one level per grouping field through
 * NewMethod. It then adds an opening node (or a "New Opening" node for virtual rows) and hangs the
 * host's related rows beneath it. The bidBrowser field must be set before UpdateTree runs, and
 * SetImages can afterwards mark grouping-level nodes with image 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.GlobalConstants;

using QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities;
using QuadaVan.Utilities.AppDomainUtils;
using Ac.Mui;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers
{
    public class OpeningsTreeView : OpeningsTreeViewInvisbleGroupingFields, ITreeViewController
    {
        public OpeningsProjectInfoPersistence _openingsPersistance;

        /// <summary>
        /// The browser whose tree, tables and _treeRows UpdateTree and the node builders read and
        /// rewrite; they dereference it without a null check.
        /// </summary>
        public BidBrowserModify2 bidBrowser;

        /// <summary>
        /// groupFields may be null. It is copied so that the removals below never alter the
        /// caller's list.
        /// </summary>
        public void UpdateTree(List<string> groupFields)
        {
            var gf = new List<string>();
            if (groupFields != null)
            {
                gf.AddRange(groupFields);
            }
            // The change-type field and OpeningUID are never used as grouping levels in this tree.
            gf.Remove(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            gf.Remove("OpeningUID");

            // EndUpdate first undoes one pending BeginUpdate, if any. This BeginUpdate and the
            // EndUpdate after the loop then keep painting suspended while the tree is rebuilt.
            bidBrowser.treeView.EndUpdate();
            bidBrowser.treeView.BeginUpdate();

            // _treeRows is cleared together with the nodes because its keys are the node objects
            // being discarded.
            bidBrowser._treeRows.Clear();
            bidBrowser.treeView.Nodes.Clear();
            TreeNode root = null;

            if (bidBrowser._uidoc != null && bidBrowser._uidoc.Document != null
                && bidBrowser._uidoc.Document.ProjectInformation != null
                && !String.IsNullOrEmpty(bidBrowser._uidoc.Document.ProjectInformation.Name))
            {
                root = bidBrowser.treeView.Nodes.Add(bidBrowser._uidoc.Document.ProjectInformation.Name);
            }
            else
            {
                root = bidBrowser.treeView.Nodes.Add(Localization.GetString("globalCaptionDocument"));
            }

            // основной цикл раскладки по дереву

            foreach (DataRow dr in bidBrowser.ElementRelations.Rows)
            {
                // Each relation row names a host by its ElementID value. That value is used as the
                // unique id both to find the host's data row and to find its related opening rows.
                var opHost = dr["ElementID"].ToString();
                var row = bidBrowser.GetDataRowUniqueID(bidBrowser._dataTable, opHost);

                TreeNode nodeHost = root;
                // хоть и возмем те что к книпочкам относятся то не факт что это именно Children книпочек - это как бы если елемент чайлд он будет в массивах По Уникальному АйДи хост элмента соотв
                var relatedOpenings = bidBrowser.GetRelatedRows(opHost, bidBrowser._dataTable);

                bool isVirtualRow = false;
                try
                {
                    // A missing column or a non-bool value leaves the row treated as a real,
                    // non-virtual element.
                    isVirtualRow = (bool)row["IS_VIRTUAL_ROW"];
                }
                catch { }

                var _drAdditionalInfo = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, opHost);
                // When AdditionalInfo has an entry for the host, grouping starts under the node
                // returned by FindCreteChangeRow instead of under the root.
                if (_drAdditionalInfo != null)
                {
                    nodeHost = bidBrowser.FindCreteChangeRow(nodeHost, _drAdditionalInfo, InvisibleGroupingFields);
                }

                if (isVirtualRow)
                {
                    try
                    {
                        var _drOpeningInfo = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, opHost);
                        if (_drOpeningInfo != null)
                        {
                            var ret = _drOpeningInfo["OpeningInfo"];
                        }
                    }
                    catch { }

                    // For a virtual host that has related openings, NewMethod receives a detached
                    // copy from CopyDataRow. In either case NewMethod does not add a virtual row
                    // to _treeRows.
                    if (relatedOpenings != null && relatedOpenings.Count > 0)
                    {
                        var copyRow = CopyDataRow(row);
                        nodeHost = NewMethod(gf, nodeHost, copyRow, isVirtualRow);
                    }
                    else
                    {
                        nodeHost = NewMethod(gf, nodeHost, row, isVirtualRow);
                    }
                }
                else
                {
                    nodeHost = NewMethod(gf, nodeHost, row);
                }

                // если не новый и не удаленный
                if (!isVirtualRow)
                {
                    // A real row gets an "Opening" node plus a named child mapped to the row.
                    // nodeHost becomes the "Opening" node, so related rows attach beside that
                    // child. Without element info, nodeHost stays unchanged.
                    nodeHost = CreateOpeningNode(nodeHost, row);
                }
                else
                {
                    // A virtual row gets a "New Opening" node tagged with a fresh GUID, so it
                    // never matches an existing node. Its OpeningInfo comes from AdditionalInfo
                    // keyed by the row's own UNIQUE_ID rather than by the host id.
                    nodeHost = nodeHost.Nodes.Add("New Opening");
                    var newTreeTag = new TreeViewTag("new", Guid.NewGuid().ToString(), "New Opening");
                    var drAdditionalInfo = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, row["UNIQUE_ID"].ToString());
                    newTreeTag.OpeningInf = drAdditionalInfo != null ? drAdditionalInfo["OpeningInfo"] as OpeningInfo : null;
                    nodeHost.Tag = newTreeTag;
                }

                // если этот ряд-чайлд добавл€ем чайлд к этому хосту
                if (isVirtualRow)
                {
                    try
                    {
                        // The child is captioned "family: type" from the hidden element info when
                        // either part is non-blank, e.g. family "F" and type "T" give "F: T".
                        // Otherwise it falls back to "Opening from xml". This child, not the New
                        // Opening node, is what maps to the virtual row in _treeRows.
                        string familyName = "";
                        string famTypeName = "";
                        try
                        {
                            var elementHid = row["AGAElementHid"] as ElementInfoCS;

                            if (elementHid != null && elementHid.Element != null)
                            {
                                string param = "";
                                Space specifiedSpace = null;

                                ElementInfoUtils.GetFamilyAndTypeInfo(elementHid.Element, ref familyName, ref famTypeName, ref param, ref specifiedSpace);
                            }
                        }
                        catch { }

                        var text = "Opening from xml";
                        if (!String.IsNullOrWhiteSpace(familyName) || !String.IsNullOrWhiteSpace(famTypeName))
                        {
                            text = familyName + ": " + famTypeName;
                        }
                        var nodeRow = nodeHost.Nodes.Add(text);
                        if (!bidBrowser._treeRows.ContainsKey(nodeRow)) bidBrowser._treeRows.Add(nodeRow, new List<DataRow>());
                        bidBrowser._treeRows[nodeRow].Add(row);
                    }
                    catch { }
                }

                // им€ книпочки
                // а чайлды самой книпочки - тоже чайлды этого хоста

                if (relatedOpenings != null && relatedOpenings.Count > 0)
                {
                    // Each related row becomes its own child of nodeHost and is mapped to that row
                    // in _treeRows. The child is captioned by the param value from
                    // GetFamilyAndTypeInfo, or by its UNIQUE_ID when there is no element info.
                    // Duplicate rows produce duplicate nodes.
                    foreach (DataRow openingRow in relatedOpenings)
                    {
                        TreeNode node = null;
                        TreeViewTag tag = null;

                        var elemHid = openingRow["AGAElementHid"] as ElementInfoCS;
                        if (elemHid != null)
                        {
                            string familyName = "";
                            string famTypeName = "";
                            string param = "";
                            Space specifiedSpace = null;

                            ElementInfoUtils.GetFamilyAndTypeInfo(elemHid.Element, ref familyName, ref famTypeName, ref param, ref specifiedSpace);

                            node = nodeHost.Nodes.Add(param);
                            tag = new TreeViewTag("ahaaa", openingRow["UNIQUE_ID"].ToString(), null);
                        }
                        else
                        {
                            node = nodeHost.Nodes.Add(openingRow["UNIQUE_ID"].ToString());
                            tag = new TreeViewTag("ahaaa", openingRow["UNIQUE_ID"].ToString(), null);
                        }

                        node.Tag = tag;

                        if (!bidBrowser._treeRows.ContainsKey(node)) bidBrowser._treeRows.Add(node, new List<DataRow>());
                        bidBrowser._treeRows[node].Add(openingRow);
                    }
                }
            }

            try
            {
                // The root is always expanded, and so is its child when there is exactly one, so a
                // one-group tree opens two levels deep. Errors here are ignored.
                root.Expand();
                if (root.Nodes.Count == 1)
                {
                    root.Nodes[0].Expand();
                }

                bidBrowser.treeView.SelectedNode = root;
            }
            catch { }

            bidBrowser.treeView.EndUpdate();
            // With SortTreeView set, the data view's sort is reset so the grid shows rows in table
            // order.
            if (bidBrowser.SortTreeView) bidBrowser._dataTable.DefaultView.Sort = "";

            // Commits pending row changes in both helper tables, so their row states read as
            // Unchanged afterwards.
            bidBrowser.AdditionalInfo.AcceptChanges();
            bidBrowser.ElementRelations.AcceptChanges();

            bidBrowser.Refresh();

            bidBrowser.treeView.Refresh();
            bidBrowser.SelectFirstCellOfGrid();
            return;
        }

        /// <summary>
        /// NewRow gives a row with the table's schema that is not added to the table. ItemArray
        /// copies the values shallowly, so reference-typed cells such as element info objects are
        /// shared with the original.
        /// </summary>
        private DataRow CopyDataRow(DataRow drOrg)
        {
            var dr = drOrg.Table.NewRow();
            dr.ItemArray = drOrg.ItemArray;
            return dr;
        }

        /// <summary>
        /// Walks groupingFields in order, finding or creating one child per field beneath parent.
        /// For example, with fields [Level, System] and a row with Level "L1" and System "S1", it
        /// reuses or adds a node for "L1" under parent, then one for "S1" under that, and returns
        /// the "S1" node.
        /// </summary>
        private TreeNode NewMethod(List<string> groupingFields, TreeNode parent, DataRow dr, bool isVirtualRow = false)
        {
            if (dr != null)
            {
                foreach (var gf in groupingFields)
                {
                    // A field missing from the data table is skipped without adding a level.
                    if (bidBrowser._dataTable.Columns.Contains(gf))
                    {
                        var rowValue = dr[gf];

                        //проверяем нет ли такого value уже на ятом column
                        TreeNode node = null;
                        // Reuse is by value only: a child matches when its tag's FieldValue equals
                        // the row value, whatever its FieldName. An ElementChangeType match also
                        // refreshes the tag caption to the current name.
                        foreach (TreeNode nd in parent.Nodes)
                        {
                            var tag = nd.Tag as TreeViewTag;
                            if (tag != null && rowValue.Equals(tag.FieldValue))
                            {
                                var ct = "";
                                if (dr[gf] is ElementChangeType)
                                {
                                    ct = ElementChangeTypeUtils.GetName((ElementChangeType) dr[gf]);
                                    tag.Caption = ct;
                                    nd.Tag = tag;
                                }
                                node = nd;
                                break;
                            }

                        }

                        // A new level node takes its caption by priority. An empty value gets the
                        // localized empty caption, and an ElementChangeType value gets its name
                        // and color. A visible field shows the value text, and an invisible field
                        // is handled below.
                        if (node == null)
                        {
                            TreeViewTag tag = null;
                            var caption = "";
                            var color = System.Drawing.Color.Black;
                            try
                            {
                                if (dr[gf] is ElementChangeType)
                                {
                                    var changeType = (ElementChangeType) dr[gf];
                                    caption = ElementChangeTypeUtils.GetName(changeType);
                                    color = ElementChangeTypeUtils.GetColor(changeType);
                                }
                            }
                            catch { }

                            if (rowValue == null || String.IsNullOrEmpty(rowValue.ToString()))
                            {
                                node = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                                tag = new TreeViewTag(gf, rowValue, caption, color);
                            }
                            else if (caption != "")
                            {
                                node = parent.Nodes.Add(caption);
                                tag = new TreeViewTag(gf, rowValue, caption, color);
                            }
                            else
                            {
                                if (!InvisibleGroupingFields.Contains(gf))
                                {
                                    node = parent.Nodes.Add(rowValue.ToString());
                                    tag = new TreeViewTag(gf, rowValue, caption, color);
                                }
                                else
                                {
                                    string opFamilyName = string.Empty;
                                    string opTypeName = string.Empty;
                                    string opFamilySymbol = string.Empty;
                                    Space opSpace = null;
                                    ElementChangeType ect = ElementChangeType.None;

                                    // For an invisible field, a value that unboxes to
                                    // ElementChangeType creates a node only for Add, tagged with a
                                    // fresh GUID so each such row gets its own node. Any other
                                    // value is shown by the element's family symbol name, or by
                                    // "New Window Opening" when there is no element info.
                                    var isPassFilter = false;
                                    try
                                    {
                                        ect = (ElementChangeType) dr[gf];
                                        isPassFilter = true;
                                    }
                                    catch{}

                                    if (isPassFilter)
                                    {
                                        switch (ect)
                                        {
                                            case ElementChangeType.None:
                                                break;
                                            case ElementChangeType.Delete:
                                                break;
                                            case ElementChangeType.ChangePosition:
                                                break;
                                            case ElementChangeType.ChangeDimension:
                                                break;
                                            case ElementChangeType.Add:
                                                node = parent.Nodes.Add("New Opening");
                                                tag = new TreeViewTag(gf, Guid.NewGuid().ToString(), "New Opening", color);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        var elementHid = dr["AGAElementHid"] as ElementInfoCS;
                                        if (elementHid != null)
                                        {
                                            ElementInfoUtils.GetFamilyAndTypeInfo(elementHid.Element, ref opFamilyName, ref opTypeName, ref opFamilySymbol, ref opSpace);
                                            node = parent.Nodes.Add(opFamilySymbol);
                                        }
                                        else
                                        {
                                            node = parent.Nodes.Add("New Window Opening");
                                        }

                                        tag = new TreeViewTag(gf, rowValue, caption, color);
                                    }
                                }
                            }
                            node.Tag = tag;
                            node.ForeColor = color;
                        }
                        // The found or created node becomes the parent for the next grouping
                        // field, so the method ends at the deepest level reached.
                        parent = node;
                    }
                }
                // The deepest node always gets a _treeRows entry, even an empty one, but the row
                // itself is added only when it is not virtual. With a null row the original parent
                // is returned untouched.
                if (!bidBrowser._treeRows.ContainsKey(parent)) bidBrowser._treeRows.Add(parent, new List<DataRow>());
                if (!isVirtualRow)
                {
                    bidBrowser._treeRows[parent].Add(dr);
                }
            }
            return parent;
        }

        private TreeNode CreateInsatnceNode(TreeNode parent, DataRow dr)
        {
            try
            {
                var elementHid = dr["AGAElementHid"] as ElementInfoCS;
                if (elementHid != null && elementHid.Element != null)
                {
                    string _fam = "";
                    string _type = "";
                    string _name = "";
                    Space _s = null;

                    ElementInfoUtils.GetFamilyAndTypeInfo(elementHid.Element, ref _fam, ref _type, ref _name, ref _s);
                    parent = parent.Nodes.Add(_name);
                    parent.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);

                    if (!bidBrowser._treeRows.ContainsKey(parent)) bidBrowser._treeRows.Add(parent, new List<DataRow>());
                    bidBrowser._treeRows[parent].Add(dr);
                }
            }
            catch
            {
            }

            return parent;
        }

        private TreeNode CreateOpeningNode(TreeNode parent, DataRow dr)
        {
            try
            {
                var elementHid = dr["AGAElementHid"] as ElementInfoCS;
                if (elementHid != null && elementHid.Element != null)
                {
                    parent = parent.Nodes.Add("Opening");
                    parent.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);
                    try
                    {
                        elementHid = dr["AGAElementHid"] as ElementInfoCS;
                        if (elementHid != null && elementHid.Element != null)
                        {
                            string _fam = "";
                            string _type = "";
                            string _name = "";
                            Space _s = null;

                            ElementInfoUtils.GetFamilyAndTypeInfo(elementHid.Element, ref _fam, ref _type, ref _name, ref _s);
                            var nodeOp = parent.Nodes.Add(_name);
                            nodeOp.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);
                            if (!bidBrowser._treeRows.ContainsKey(nodeOp)) bidBrowser._treeRows.Add(nodeOp, new List<DataRow>());
                            bidBrowser._treeRows[nodeOp].Add(dr);
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return parent;
        }

        /// <summary>
        /// Post-order recursion: children are handled before the node itself. Nodes whose
        /// TreeViewTag FieldName is a grouping field get image index 1 for both states, and other
        /// nodes keep their current images.
        /// </summary>
        public void SetImages(TreeNode rootNode, List<string> groupFields)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                SetImages(node, groupFields);
            }

            if (rootNode.Tag != null)
            {
                if (rootNode.Tag is TreeViewTag)
                {
                    var tag = rootNode.Tag as TreeViewTag;
                    if (groupFields.Contains(tag.FieldName))
                    {
                        rootNode.ImageIndex = 1;
                        rootNode.SelectedImageIndex = 1;
                    }
                }
            }
        }
    }
}
