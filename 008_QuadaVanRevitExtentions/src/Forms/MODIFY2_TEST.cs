/*
 * Hosts an element browser for openings in a window with three buttons beneath it, and joins two
 * optional controllers to that browser. The caller sets the controller properties first, then
 * calls ShowDialogOPENINGS2MODLESS, which stores the refresh callback and passes the parameters
 * file and the rows to the browser. The menu controller is joined before InitOpenings2 loads the
 * data and the configuration controller after it, followed by its sort and filter. InitControllers
 * joins both at once, with no data load between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Window of the element browser: the browser above, the pick-categories, adjust-view and cancel buttons below.
    /// Its menu controller joins the browser when the form is given its data, its configuration controller once the
    /// browser holds them (the controls it adds use the browser's element manager).
    /// </summary>
    public class MODIFY2_TEST : Form
    {
        /// <summary>
        /// This is a field, not a property, because the controllers take it by ref, and a ref
        /// parameter lets them assign another instance to it.
        /// </summary>
        public ElementBrowserModify2 elementBrowser;
        public TableLayoutPanel tableLayoutPanel1;
        public Button buttonPickCategories;
        public Button buttonAdjustView;
        public Button buttonCancel;

        public Modify2CommonCommandsCntroller FormController { get; set; }
        public MultiConfigurationController2 FormMultiConfigurationController { get; set; }
        public bool MinimizeFormOnAdjustView { get; set; }
        public bool _createAdditionalMenuForDataReader { get; protected set; }
        public Action<bool> RefreshCallback;

        public MODIFY2_TEST()
        {
            elementBrowser = new ElementBrowserModify2 { Dock = DockStyle.Fill, Name = "elementBrowser" };
            buttonPickCategories = new Button { Name = "buttonPickCategories", AutoSize = true, Enabled = false, Text = Ac.Mui.Localization.GetString("buttonPickCategories", "Pick Categories") };
            buttonAdjustView = new Button { Name = "buttonAdjustView", AutoSize = true, Text = Ac.Mui.Localization.GetString("buttonAdjustView", "Adjust View") };
            buttonCancel = new Button { Name = "buttonCancel", AutoSize = true, DialogResult = DialogResult.Cancel, Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel") };
            // Row 0 holds the browser across all three columns and takes all spare height. Row 1
            // is auto-sized for the buttons, and column 0 at 100 percent absorbs the spare width,
            // so the second and third buttons sit at the right edge.
            tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Fill, Name = "tableLayoutPanel1", ColumnCount = 3, RowCount = 2 };
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.Controls.Add(elementBrowser, 0, 0);
            tableLayoutPanel1.SetColumnSpan(elementBrowser, 3);
            tableLayoutPanel1.Controls.Add(buttonPickCategories, 0, 1);
            tableLayoutPanel1.Controls.Add(buttonAdjustView, 1, 1);
            tableLayoutPanel1.Controls.Add(buttonCancel, 2, 1);
            Controls.Add(tableLayoutPanel1);
            CancelButton = buttonCancel;
            Size = new System.Drawing.Size(1000, 500);
            StartPosition = FormStartPosition.CenterScreen;
            // When the form is shown modelessly, setting DialogResult does not close it, so this
            // handler closes it explicitly; CancelButton also routes Escape to this button.
            buttonCancel.Click += (s, e) => Close();

            buttonAdjustView.Click += (s, e) =>
            {
                // Until the browser's _bem is set, the click does nothing, although the form is
                // still minimized if requested.
                elementBrowser._bem?.ShowElement();
                if (MinimizeFormOnAdjustView)
                    WindowState = FormWindowState.Minimized;
            };
        }

        /// <summary>
        /// The pick-categories button stays disabled; visible or not.
        /// </summary>
        public void DissablePickCategoriesButton(bool visible)
        {
            // Enabled is forced to false whatever the visible argument is.
            buttonPickCategories.Enabled = false;
            buttonPickCategories.Visible = visible;
        }

        /// <summary>
        /// Joins the controllers to the browser.
        /// </summary>
        protected void InitControllers()
        {
            // Each controller is skipped when null, and the menu controller is always joined
            // before the configuration controller.
            if (FormController != null)
                FormController.InitController(ref elementBrowser);
            if (FormMultiConfigurationController != null)
                FormMultiConfigurationController.InitController(ref elementBrowser);
        }

        /// <summary>
        /// Gives the browser the rows of the openings, their documents and additional information; true when the
        /// browser took them, so that the modeless form may be shown.
        /// </summary>
        public bool ShowDialogOPENINGS2MODLESS(UIApplication uiApp, List<Tuple<ElementInfoCS, DataRow>> dTuples, List<Document> allDocuments, List<ElementInfoCS> elements,
            HashSet<ElementInfoCS> selectedElements, string categorySelectedParametersXmlFile, List<DocumentInfo> selectedLinkedDocumentInformationData,
            List<OpeningInfo> allOpenings, DataTable elementRelations, DataTable aditionalInfo, Action<bool> refreshCallback)
        {
            RefreshCallback = refreshCallback;
            // A null or empty name keeps whatever file name the browser already holds.
            if (!string.IsNullOrEmpty(categorySelectedParametersXmlFile))
                elementBrowser._specifiedParametersFileName = categorySelectedParametersXmlFile;
            FormController?.InitController(ref elementBrowser);
            string selectedCategory = null;
            // Null element lists become empty collections. selectedCategory starts as null and
            // goes in by ref, but its value afterwards is not used here.
            bool result = elementBrowser.InitOpenings2(uiApp, allDocuments, elements ?? new List<ElementInfoCS>(), selectedElements ?? new HashSet<ElementInfoCS>(), null,
                dTuples, ref selectedCategory, selectedLinkedDocumentInformationData, allOpenings, elementRelations, aditionalInfo, true);
            // This runs after InitOpenings2 so the configuration controller works on the loaded
            // data; it runs even when the browser returned false.
            FormMultiConfigurationController?.InitController(ref elementBrowser);
            FormMultiConfigurationController?.SetSortFilter();
            return result;
        }
    }
}
