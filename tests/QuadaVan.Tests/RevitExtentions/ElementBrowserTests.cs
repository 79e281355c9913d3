/*
 * Drives the element browser of the openings form on a small model: one wall hosting two openings,
 * one marked as added and one as moved. The Browser helper builds that model and the tables the
 * form takes (a change type per element, opening details per opening, opening-to-wall relations),
 * then opens the form modeless. The tests edit grid cells, run menu commands, select tree nodes,
 * save and restore sort, filter and named configurations, and check where a browse control sits.
 * The coordinates test needs only a document and one element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Tests.Utilities;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    [Collection("Utilities")]
    public class ElementBrowserTests
    {
        /// <summary>
        /// A wall with two openings, one new and one moved; the form's browser filled with them as the structural
        /// openings job fills it.
        /// </summary>
        private static (MODIFY2_TEST, Document, FamilyInstance[]) Browser(MultiConfigurationController2 configurationController = null)
        {
            var doc = new Document();
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            // The wall runs 10 along X at y 0. The openings sit on it at x 2 and x 6, height 3.
            var wall = doc.Add(new Wall(doc.Add(new WallType("W")), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)), 10));
            var family = doc.Add(new Family { Name = "Opening", Category = new Category(BuiltInCategory.OST_GenericModel) });
            var symbol = doc.Add(new FamilySymbol(family, "Rect"));
            var openings = new[] { 2.0, 6.0 }.Select(x =>
            {
                var opening = doc.Add(new FamilyInstance(symbol) { Host = wall, Location = new LocationPoint(new XYZ(x, 0, 3)) });
                // Each opening gets an empty Mark, so the edit test has a writable column and can
                // compare the edited opening with the untouched one.
                opening.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "", "Mark");
                return opening;
            }).ToArray();

            // changes holds one row per browsed element, and each tuple pairs an element with its
            // row. This gives the wall None and the two openings Add and ChangePosition.
            var changes = new DataTable();
            changes.Columns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName, typeof(ElementChangeType));
            // Rows are added to additionalInfo by position below, so the column order matters:
            // element ID, joined element ID (null here), OpeningInfo, change type, unique ID and a
            // false virtual-row flag.
            var additionalInfo = new DataTable();
            foreach (var c in new[] { "ElementID", "JoinsToElementID" })
                additionalInfo.Columns.Add(c);
            additionalInfo.Columns.Add("OpeningInfo", typeof(OpeningInfo));
            additionalInfo.Columns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName, typeof(ElementChangeType));
            additionalInfo.Columns.Add("UNIQUE_ID", typeof(string));
            additionalInfo.Columns.Add("IS_VIRTUAL_ROW", typeof(bool));
            // relations links each opening's unique ID to its host wall. The reversed tree in the
            // R8 test groups openings under the wall through these links.
            var relations = new DataTable();
            relations.Columns.Add("ElementID");
            relations.Columns.Add("JoinsToElementID");

            var tuples = new List<Tuple<ElementInfoCS, DataRow>> { Tuple.Create(new ElementInfoCS(wall, false), changes.Rows.Add(ElementChangeType.None)) };
            var types = new[] { ElementChangeType.Add, ElementChangeType.ChangePosition };
            for (int i = 0; i < openings.Length; i++)
            {
                tuples.Add(Tuple.Create(new ElementInfoCS(openings[i], false), changes.Rows.Add(types[i])));
                additionalInfo.Rows.Add(openings[i].UniqueId, null, new OpeningInfo { openingUID = openings[i].UniqueId }, types[i], openings[i].UniqueId, false);
                relations.Rows.Add(openings[i].UniqueId, wall.UniqueId);
            }

            // Unless a test passes its own configuration control, a ShowOpeningHostControl for R8
            // is used.
            var form = new MODIFY2_TEST { FormController = new QuadaVan.Revit.Extentions.Common.Openings.Controllers.MenuCommandsController(), FormMultiConfigurationController = configurationController ?? new ShowOpeningHostControl("R8") };
            form.Show();
            // The test fails here unless the form reports success in filling the browser, before
            // any browser content is inspected.
            Assert.True(form.ShowDialogOPENINGS2MODLESS(uiApp, tuples, new List<Document> { doc }, tuples.Select(t => t.Item1).ToList(), new HashSet<ElementInfoCS>(),
                "R8_parameters.xml", null, new List<OpeningInfo>(), relations, additionalInfo, null));
            return (form, doc, openings);
        }

        /// <summary>
        /// Lists every node below node, depth first with each parent before its children. node
        /// itself is left out.
        /// </summary>
        private static IEnumerable<TreeNode> Descendants(TreeNode node) =>
            node.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n)));

        /// <summary>
        /// Finds the grid row whose bound data row holds element in the hidden AGAElementHid
        /// column. Single fails the test if no row or several rows match.
        /// </summary>
        private static DataGridViewRow RowOf(MODIFY2_TEST form, Element element) =>
            form.elementBrowser.bidBrowser.dataGridView.Rows.Cast<DataGridViewRow>()
                .Single(r => (form.elementBrowser.GetBoundRow(r)["AGAElementHid"] as ElementInfoCS)?.Element == element);

        [Fact]
        public void R7_TheBrowserShowsTheElementsAndAnEditedValueIsWrittenToTheElement()
        {
            {
                var (form, doc, openings) = Browser();
                using (form)
                {
                    var grid = form.elementBrowser.bidBrowser.dataGridView;
                    // Three rows: the wall and its two openings. The count label agrees, and the
                    // element column stays hidden.
                    Assert.Equal(3, grid.RowCount);
                    Assert.Equal("3", form.elementBrowser.labelNumberOfRowsValue.Text);
                    Assert.False(grid.Columns["AGAElementHid"].Visible);

                    // Editing the cell writes straight to the element's Mark parameter, while the
                    // other opening keeps its empty value.
                    RowOf(form, openings[1]).Cells["Mark"].Value = "moved";
                    Assert.Equal("moved", openings[1].LookupParameter("Mark").AsString());
                    Assert.Equal("", openings[0].LookupParameter("Mark").AsString());
                }
            }
        }

        [Fact]
        public void R7_TheCoordinatesCommandWritesAPointInTheDisplayUnitsThroughAParameterOfTheProjectInformation()
        {
            var doc = new Document();
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            var element = doc.Add(new Element { Location = new LocationPoint(new XYZ(1, 2, 0)) });

            var command = new CalculateCoordinates(uiApp, true);
            // Revit keeps lengths in feet and the command reports millimetres. The point (1, 2) ft
            // becomes 304.8 and 609.6 mm, rounded to 305;610.
            Assert.Equal("305;610", command.CalculateCoordinatess(element, CalculateCoordinates.CurveCalculationtype.ProjectStartPoint));

            // Moving the project position 10 ft east-west shifts shared coordinates. At x 0 the
            // result is 0 + 10 ft = 3048 mm, while y stays 2 ft = 610.
            doc.ActiveProjectLocation.Position = new ProjectPosition(10, 0, 0, 0);
            var onTheYAxis = doc.Add(new Element { Location = new LocationPoint(new XYZ(0, 2, 0)) });
            Assert.Equal("3048;610", command.CalculateCoordinatess(onTheYAxis, CalculateCoordinates.CurveCalculationtype.SharedStartPoint));
        }

        [Fact]
        public void R7_TheMenuOffersToProcessAMovedOpeningAndCopyValueFindsTheElementOfTheRow()
        {
            var (form, doc, openings) = Browser();
            using (form)
            {
                var grid = form.elementBrowser.bidBrowser.dataGridView;
                // Only the Mark cell of the moved opening is selected, so the menu handler and
                // CopyValue each see one element.
                grid.ClearSelection();
                RowOf(form, openings[1]).Cells["Mark"].Selected = true;
                ((QuadaVan.Revit.Extentions.Common.Openings.Controllers.MenuCommandsController)form.FormController).cmGrid_Opening(grid, EventArgs.Empty);
                Assert.True(form.elementBrowser.bidBrowser.GridContextMenu.Items["menuItemProccessTree"].Enabled);

                Category category = null;
                string parameterName = null;
                var elements = new List<Element>();
                // CopyValue fills the category, parameter name and element list from the selected
                // cell: here the moved opening and Mark.
                Assert.True(CopyValue.CopyValueGetDataFromDataGrid(ref category, ref parameterName, ref elements, ref grid, doc));
                Assert.Equal(new Element[] { openings[1] }, elements);
                Assert.Equal("Mark", parameterName);
            }
        }

        [Fact]
        public void R8_TheOpeningsTreeIsGroupedByChangeAndASavedSortAndFilterIsReadBack()
        {
            {
                var (form, doc, openings) = Browser();
                using (form)
                {
                    var bidBrowser = form.elementBrowser.bidBrowser;
                    // The root's children group the rows by change type. The wall's None gets no
                    // group of its own.
                    TreeNode root = bidBrowser.treeView.Nodes[0];
                    var changeNodes = root.Nodes.Cast<TreeNode>().ToList();
                    Assert.Equal(new[] { "Add", "ChangePosition" }, changeNodes.Select(n => ((TreeViewTag)n.Tag).FieldValue.ToString()));

                    // Selecting the ChangePosition group narrows the grid to two rows.
                    bidBrowser.treeView.SelectedNode = changeNodes[1];
                    Assert.Equal(2, bidBrowser.dataGridView.RowCount);

                    // The selected node's filter and an added sort are saved under the category
                    // name and file name, then restored by SetSortAndFilter.
                    var sortFilter = new SortFilterControllerOpenings("R8");
                    sortFilter.SetRowFilter(bidBrowser, changeNodes[1]);
                    bidBrowser.Sort.Add("UNIQUE_ID DESC");
                    sortFilter.Serialize("Generic Models", "saved.xml", bidBrowser);

                    // Clearing filter and sort and selecting the root brings back all three rows,
                    // so the restore below can be seen.
                    bidBrowser.RowFilter.Clear();
                    bidBrowser.Sort.Clear();
                    bidBrowser.treeView.SelectedNode = root;
                    Assert.Equal(3, bidBrowser.dataGridView.RowCount);

                    // Restoring reselects the same node, puts the sort back and leaves one row
                    // visible.
                    sortFilter.SetSortAndFilter(ref bidBrowser, "Generic Models", "saved.xml");
                    Assert.Same(changeNodes[1], bidBrowser.treeView.SelectedNode);
                    Assert.Equal(new[] { "UNIQUE_ID DESC" }, bidBrowser.Sort);
                    Assert.Equal(1, bidBrowser.dataGridView.RowCount);

                    // A configuration saved from the current state is listed after Default.
                    // Selecting Default and then this configuration again reapplies its node and
                    // sort.
                    var configurations = (ShowOpeningHostControl)form.FormMultiConfigurationController;
                    configurations.ChangeConfigurationName("Moved only");
                    configurations.SaveSortFilter();
                    configurations.SetSavedConfiguration();
                    Assert.Equal(new[] { "Default", "Moved only" }, configurations._comboBoxSavedConfiguration.Items.Cast<string>());
                    bidBrowser.RowFilter.Clear();
                    bidBrowser.Sort.Clear();
                    bidBrowser.treeView.SelectedNode = root;
                    configurations._comboBoxSavedConfiguration.SelectedItem = "Default";
                    configurations._comboBoxSavedConfiguration.SelectedItem = "Moved only";
                    Assert.Same(changeNodes[1], bidBrowser.treeView.SelectedNode);
                    Assert.Equal(new[] { "UNIQUE_ID DESC" }, bidBrowser.Sort);

                    // The reversed tree puts host walls above change types. The wall node, found
                    // by its unique ID, has Add and ChangePosition children.
                    var reverse = new OpeningsTreeViewReverse { bidBrowser = bidBrowser };
                    bidBrowser.treeViewController = reverse;
                    bidBrowser.UpdateTree();
                    TreeNode wallNode = Descendants(bidBrowser.treeView.Nodes[0]).Single(n => Equals((n.Tag as TreeViewTag)?.FieldValue, openings[0].Host.UniqueId));
                    Assert.Equal(new[] { "Add", "ChangePosition" }, wallNode.Nodes.Cast<TreeNode>().Select(n => ((TreeViewTag)n.Tag).FieldValue.ToString()));
                }
            }
        }

        [Fact]
        public void R8_TheFileBoxAndBrowseButtonReachTheForm()
        {
            // This browse control takes the place of the default configuration control in the
            // form.
            var browse = new BrowseForFileControl("R8");
            var (form, doc, openings) = Browser(browse);
            using (form)
            {
                // Layout places the controls in their table cells before positions are read.
                form.PerformLayout();
                var top = (TableLayoutPanel)browse._tbBrowse.Parent.Parent;
                // The text box's container sits in the first cell of the top table, and both the
                // box and the button belong to the form.
                Assert.Equal(new TableLayoutPanelCellPosition(0, 0), top.GetPositionFromControl(browse._tbBrowse.Parent));
                Assert.Same(form, browse._tbBrowse.FindForm());
                Assert.Same(form, browse._buttonBrowse.FindForm());
            }
        }
    }
}
