/*
 * Drives a modeless Revit window for inspecting structural-opening changes and keeps it in step
 * with the model. InspectStructuralOpeningsChanges passes this instance to
 * StructuralOpeningsFormManger for a recheck. ModifyElementsModless takes the element tuples,
 * documents and opening data, builds the MODIFY2_TEST form and wires its events; in modeless mode
 * it also subscribes to Revit's Idling, dialog and document-closing events. The Idling handler
 * shows the form once, removes every subscription after the form is hidden again, and runs actions
 * from the static task queue one per idle tick. RefreshChanges reruns the recheck while keeping
 * the browser's tree controller, and the cell-formatting handler locks and colors grid cells using
 * hidden bookkeeping columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using QuadaVan.GlobalConstants;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using QuadaVan.Revit.Extentions.Common.Openings.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Repository;
using Ac.Products.Licence;
using Ac.Mui;
using System.Windows.Forms.Integration;
using System.Windows;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using QuadaVan.Revit.Extentions.Utilities.RevitDialogs;
using System.Data;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3;
using Ac.Products;
using QuadaVan.Utilities;
using Color = System.Drawing.Color;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers;
using QuadaVan.Revit.Extentions.Forms;
using Localization = Ac.Mui.Localization;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// All state is per instance except the task queue, which is static and shared by every
    /// instance.
    /// </summary>
    public class ModlessInsertUpdate
    {
        #region The Modeless
        public UIApplication _uiApp;
        /// <summary>
        /// Set in ModifyElementsModless and reset to null by the Idling teardown, so several
        /// handlers either check it for null or catch exceptions around it.
        /// </summary>
        public MODIFY2_TEST modifyFormModless;
        /// <summary>
        /// Same UIApplication as _uiApp, but assigned only in the modeless path; the Idling
        /// teardown uses it to unsubscribe.
        /// </summary>
        private UIApplication revitApp;
        private StructuralOpeningsFormManger sofm;

        /// <summary>
        /// When false, ModifyElementsModless shows the form modally and subscribes to none of the
        /// Revit events.
        /// </summary>
        public bool UseModelessDialog = true;
        /// <summary>
        /// When false, a selection spanning several categories makes ModifyElementsModless return
        /// Cancelled before any form is built.
        /// </summary>
        private bool enableMultipleCategories = true;
        /// <summary>
        /// Gate for the Idling handler. True means the hidden form is still waiting for its first
        /// Show. False means it was already shown, or the dialog setup reported failure, so the
        /// next time the form is found hidden the handler tears everything down.
        /// </summary>
        private bool CanShowForm = true;
        /// <summary>
        /// Supplies the show/hide-host check box; it becomes the form's multi-configuration
        /// controller, and its state is copied into ShowDataTableOpenings.showHostRows after each
        /// recheck.
        /// </summary>
        private ShowOpeningHostControl browseControl = new ShowOpeningHostControl("OPNS01");


        public ModlessInsertUpdate(UIApplication uiApp)
        {
            this._uiApp = uiApp;
            sofm = new StructuralOpeningsFormManger(uiApp);
        }

        /// <summary>
        /// Cleared on the first Idling show, so _deleteCompleted is reset to false only before the
        /// first Show; the form's Load handler then sets it back to true.
        /// </summary>
        private bool firstTimeShowing = true;
        /// <summary>
        /// Filled through the out argument in InspectStructuralOpeningsChanges; the Idling handler
        /// reads this field, not the parameter of the same name in ModifyElementsModless.
        /// </summary>
        private HashSet<ElementInfoCS> selectedElements = new HashSet<ElementInfoCS>();
        /// <summary>
        /// Returns Succeeded on every path, including when a window is already open and nothing is
        /// done.
        /// </summary>
        public Result InspectStructuralOpeningsChanges(bool showOpeningHost = false)
        {
            // ModifyElementsModless gives its form the name ModlessInsertUpdate, so an open form
            // with that name blocks a second recheck and a second window.
            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (form.Name.Equals("ModlessInsertUpdate"))
                {
                    return Result.Succeeded;
                }
            }

            sofm.RecheckWithLikedFile(this, out selectedElements, showOpeningHost);
            // The form may not exist yet, or its display controller may be another type; the cast
            // or null access then throws and is ignored, leaving showHostRows unchanged.
            try
            {
                ((ShowDataTableOpenings)modifyFormModless.elementBrowser.bidBrowser._displayDTController).showHostRows = browseControl._checkBoxShowHideHost.Checked;
            }
            catch { }

            return Result.Succeeded;
        }

        /// <summary>
        /// Hooked to AfterDeletedAllOfSelected, so deleting the selected rows triggers a full
        /// recheck and tree rebuild.
        /// </summary>
        protected void bidBrowser_AfterDelete(object sender, EventArgs e)
        {
            this.RefreshChanges(true);
        }

        public void RefreshChanges(bool temp)
        {
            // The tree controller is captured before the recheck and reattached afterwards, so the
            // browser keeps the same controller object across the refresh; if reading it fails,
            // tvc stays null and whatever controller exists afterwards is kept.
            ITreeViewController tvc = null;
            try
            {
                tvc = this.modifyFormModless.elementBrowser.bidBrowser.treeViewController;
            }
            catch { }

            sofm.RecheckWithLikedFileRefresh(this);

            try
            {
                (modifyFormModless.elementBrowser.bidBrowser._displayDTController as ShowDataTableOpenings).showHostRows = this.browseControl._checkBoxShowHideHost.Checked;
            }
            catch { }
            if (tvc != null)
            {
                this.modifyFormModless.elementBrowser.bidBrowser.treeViewController = tvc;
            }

            // UpdateTree runs last, so the tree is rebuilt with the restored controller and the
            // current host-row setting.
            this.modifyFormModless.elementBrowser.bidBrowser.UpdateTree();
        }

        /// <summary>
        /// Rebuilds the browser columns after the user picks parameters. Six bookkeeping columns go
        /// first, then the user's choices. The bookkeeping names are also put in hiddenColumns, so
        /// they stay invisible while the cell formatter can still read them.
        /// </summary>
        private void AfterSelectParameters(object sender, EventArgs e)
        {
            List<string> selectedParametersList = new List<string>();
            if (!selectedParametersList.Contains("IS_VIRTUAL_ROW"))
            {
                selectedParametersList.Add("IS_VIRTUAL_ROW");
            }
            if (!selectedParametersList.Contains("UNIQUE_ID"))
            {
                selectedParametersList.Add("UNIQUE_ID");
            }

            if (!selectedParametersList.Contains("AGARowVisible"))
            {
                selectedParametersList.Add("AGARowVisible");
            }
            if (!selectedParametersList.Contains("AGAElementHid"))
            {
                selectedParametersList.Add("AGAElementHid");
            }
            if (!selectedParametersList.Contains("AGAElementHIDParameters"))
            {
                selectedParametersList.Add("AGAElementHIDParameters");
            }

            if (!selectedParametersList.Contains("OpeningInfo"))
            {
                selectedParametersList.Add("OpeningInfo");
            }

            // User-selected parameters are appended after the bookkeeping names; a null or empty
            // selection adds nothing.
            if ((modifyFormModless.elementBrowser.selectedParameters != null) && (modifyFormModless.elementBrowser.selectedParameters.Count > 0))
            {
                selectedParametersList.AddRange(modifyFormModless.elementBrowser.selectedParameters);
            }


            // hiddenColumns is created on demand; being a HashSet, it keeps one entry per name
            // even when this handler runs again.
            if (modifyFormModless.elementBrowser.hiddenColumns == null)
            {
                modifyFormModless.elementBrowser.hiddenColumns = new HashSet<string>();
            }

            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("AGAElementHid")) modifyFormModless.elementBrowser.hiddenColumns.Add("AGAElementHid");
            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("AGAElementHIDParameters")) modifyFormModless.elementBrowser.hiddenColumns.Add("AGAElementHIDParameters");
            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("UNIQUE_ID")) modifyFormModless.elementBrowser.hiddenColumns.Add("UNIQUE_ID");
            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("OpeningInfo")) modifyFormModless.elementBrowser.hiddenColumns.Add("OpeningInfo");
            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("AGARowVisible")) modifyFormModless.elementBrowser.hiddenColumns.Add("AGARowVisible");
            if (!modifyFormModless.elementBrowser.hiddenColumns.Contains("IS_VIRTUAL_ROW")) modifyFormModless.elementBrowser.hiddenColumns.Add("IS_VIRTUAL_ROW");

            // Init receives the data table and controller the browser already holds, so only the
            // column list changes.
            modifyFormModless.elementBrowser.bidBrowser.Init(
                                                                    this._uiApp,
                                                                    modifyFormModless.elementBrowser._dataTable,
                                                                    selectedParametersList,
                                                                    modifyFormModless.elementBrowser.bidBrowser._controler);





        }

        /// <summary>
        /// Returns Cancelled only for a multi-category selection while multiple categories are
        /// disabled. Otherwise it returns Succeeded, even when the form setup reports that it could
        /// not be shown.
        /// </summary>
        public Result ModifyElementsModless(List<Tuple<ElementInfoCS, DataRow>> dTuples, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, string categorySelectedParametersXmlFile, List<DocumentInfo> SelectedLinkedDocumentInformationData, List<OpeningInfo> allOpenings, DataTable ElementRelations, DataTable AditionalInfo, MultiConfigurationController2 controllerMC = null, bool showOpeningHost = false)
        {
            // The progress window is hidden before the early return, so it never stays open over
            // the form.
            Ac.Gui.Forms.Progress.Hide();
            if (!enableMultipleCategories && SelectionUtils.IsMultipleCategoriesSelected(_uiApp.ActiveUIDocument))
            {
                return Result.Cancelled;
            }

            modifyFormModless = new MODIFY2_TEST();
            modifyFormModless.Load += new EventHandler(MODIFY2_TEST_Load);
            // InspectStructuralOpeningsChanges looks for this name to refuse a second window.
            modifyFormModless.Name = "ModlessInsertUpdate";
            modifyFormModless.Size = new System.Drawing.Size(1090, 450);
            modifyFormModless.elementBrowser.bidBrowser.SelectAllRowsAfterTreeViewSelectionChanged = true;
            modifyFormModless.FormController = new Modify2CommonCommandsForInterference();

            // This controller replaces the one just assigned, so the form ends up with
            // MenuCommandsController, whose RefreshChanges delegate points back to RefreshChanges
            // here.
            Controllers.MenuCommandsController menuController = new Controllers.MenuCommandsController();
            menuController.RefreshChanges = new Action<bool>(RefreshChanges);
            modifyFormModless.FormController = menuController;

            if (controllerMC != null)
            {
                modifyFormModless.FormMultiConfigurationController = controllerMC;
            }
            // browseControl is assigned after any controllerMC, so it is the controller the form
            // keeps; its check box is then preset from showOpeningHost.
            modifyFormModless.FormMultiConfigurationController = browseControl;
            browseControl._checkBoxShowHideHost.Checked = showOpeningHost;

            if (!enableMultipleCategories)
            {
                modifyFormModless.DissablePickCategoriesButton(false);
            }

            modifyFormModless.Text = Localization.GetString("commandInspectChanges");
            modifyFormModless.elementBrowser.MultiSelect = enableMultipleCategories;
            modifyFormModless.MinimizeFormOnAdjustView = true;

            // The same RefreshChanges delegate is handed to the form; the returned flag decides
            // CanShowForm in the modeless path.
            bool shown = modifyFormModless.ShowDialogOPENINGS2MODLESS(_uiApp, dTuples, allDocuments, elements, selectedElements, categorySelectedParametersXmlFile, SelectedLinkedDocumentInformationData, allOpenings, ElementRelations, AditionalInfo, new Action<bool>(RefreshChanges));

            // Handlers are wired after the dialog setup. An exception here, for example from a
            // column-style index, is swallowed and leaves the later handlers in this block
            // unwired.
            try
            {
                modifyFormModless.elementBrowser.bidBrowser.AfterDeletedAllOfSelected += new EventHandler(bidBrowser_AfterDelete);
                modifyFormModless.elementBrowser.bidBrowser.initTransaction4Modless = true;
                modifyFormModless.buttonAdjustView.Visible = false;
                modifyFormModless.elementBrowser.AfterSelectParameters += new EventHandler(AfterSelectParameters);
                modifyFormModless.elementBrowser.CellFormatting += new DataGridViewCellFormattingEventHandler(DataGridView_CellFormattingITX);
                modifyFormModless.buttonCancel.Visible = false;
                // With the adjust-view and cancel buttons hidden, their layout columns auto-size
                // so the gap closes.
                modifyFormModless.tableLayoutPanel1.ColumnStyles[2] = new ColumnStyle(SizeType.AutoSize);
                modifyFormModless.tableLayoutPanel1.ColumnStyles[1] = new ColumnStyle(SizeType.AutoSize);
                browseControl._checkBoxShowHideHost.CheckStateChanged += new EventHandler(CheckBoxShowHideHost_CheckedChanged);
            }
            catch (Exception)
            {
            }

            // Modeless path: the form is not shown here. The Idling handler shows it on a later
            // idle tick, and the document events close it when a document closes.
            if (UseModelessDialog)
            {
                revitApp = _uiApp;
                revitApp.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(revitApp_Idling);
                // While the window exists, Revit dialog events go through RevitDialogSupressor's
                // handler; the Idling teardown removes it.
                revitApp.DialogBoxShowing += new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitDialogSupressor.Application_DialogBoxShowing_NoGoodViewFound);
                try
                {
                    revitApp.Application.DocumentClosing += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(Application_DocumentClosing);
                    revitApp.Application.DocumentClosed += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(Application_DocumentClosed);
                }
                catch { }

                // A failed setup sets CanShowForm to false, so the first idle tick finds the form
                // hidden and runs the teardown instead of showing it.
                if (shown)
                {
                    CanShowForm = true;
                }
                else
                {
                    CanShowForm = false;
                }
                return Result.Succeeded;
            }

            // Modal path: ShowDialog blocks until the form closes.
            modifyFormModless.ShowDialog(new FormWrapper());
            return Result.Succeeded;
        }

        #region Form events

        /// <summary>
        /// Shared by all instances; queued actions run one per Idling tick of any instance whose
        /// form field is not null.
        /// </summary>
        public static Queue<Action> Tasks
        {
            get
            {
                return ModlessInsertUpdate._tasks;
            }
            set
            {
                ModlessInsertUpdate._tasks = value;
            }
        }

        private static Queue<Action> _tasks = new Queue<Action>();

        /// <summary>
        /// Locks the queue so that enqueuing and the dequeue in the Idling handler never touch it
        /// at the same time.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (ModlessInsertUpdate._tasks)
            {
                ModlessInsertUpdate._tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Revit raises Idling repeatedly while it is idle and allows API calls inside the handler,
        /// so both the first Show and the queued tasks run here rather than from form code.
        /// </summary>
        private void revitApp_Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            if (modifyFormModless != null)
            {

                // A hidden form means it has not been shown yet (CanShowForm true) or was shown
                // and later closed or hidden (CanShowForm false).
                if (!modifyFormModless.Visible)
                {
                    if (CanShowForm)
                    {
                        // Cleared before Show so that any later hidden state is treated as closed.
                        CanShowForm = false;


                        // The tree-selection handler and the selection are attached only when the
                        // recheck produced selected elements.
                        if (selectedElements.Count > 0)
                        {
                            modifyFormModless.elementBrowser.bidBrowser.TreeAfterSelect += new EventHandler(modifyFormModless.elementBrowser.bidBrowser_TreeAfterSelect);
                            modifyFormModless.elementBrowser.selectedElements = selectedElements;
                        }

                        try
                        {
                            if (firstTimeShowing)
                            {
                                modifyFormModless.elementBrowser._bem._deleteCompleted = false;
                                firstTimeShowing = false;
                            }
                        }
                        catch
                        {

                        }

                        // Show, unlike ShowDialog, returns at once, so Revit keeps running with
                        // the window open.
                        modifyFormModless.Show(new FormWrapper());
                    }
                    else
                    {
                        // Teardown. The delegates removed here are new instances, but they still
                        // match the subscribed ones because delegate equality compares target and
                        // method.
                        this.modifyFormModless = null;
                        revitApp.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(revitApp_Idling);
                        revitApp.DialogBoxShowing -= new EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs>(RevitDialogSupressor.Application_DialogBoxShowing_NoGoodViewFound);

                        revitApp.Application.DocumentClosing -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(Application_DocumentClosing);
                        revitApp.Application.DocumentClosed -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(Application_DocumentClosed);

                        if (this._uiApp != null)
                        {
                            try
                            {
                                // The updater is unregistered with the active add-in id; failures
                                // are ignored so the teardown completes.
                                OpeningModlessTrigger.UnregisterUpdater(this._uiApp.ActiveAddInId);
                            }
                            catch { }

                        }
                    }
                }
                // Runs at most one queued action per tick, including the tick on which the
                // teardown happens. An exception from the action is swallowed, and since the
                // action was already dequeued it is not retried.
                try
                {
                    lock (ModlessInsertUpdate._tasks)
                    {
                        if (ModlessInsertUpdate._tasks.Count > 0)
                            ModlessInsertUpdate._tasks.Dequeue().Invoke();
                    }
                }
                catch { }
            }
        }


        /// <summary>
        /// Load fires on the first Show, after the Idling handler has set _deleteCompleted to
        /// false, so the flag is true once the form has loaded.
        /// </summary>
        private void MODIFY2_TEST_Load(object sender, EventArgs e)
        {
            try
            {
                modifyFormModless.elementBrowser._bem._deleteCompleted = true;
            }
            catch { }
        }
        #endregion

        #region Form Control events

        /// <summary>
        /// Closing the form leaves it hidden with CanShowForm false, so the next idle tick performs
        /// the teardown.
        /// </summary>
        private void Application_DocumentClosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs e)
        {
            try
            {
                if (modifyFormModless != null)
                {
                    modifyFormModless.Close();
                }
            }
            catch { }
        }

        private void Application_DocumentClosed(object sender, Autodesk.Revit.DB.Events.DocumentClosedEventArgs e)
        {
            try
            {
                if (modifyFormModless != null)
                {
                    modifyFormModless.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the check state into the openings display controller and refreshes only when the
        /// table has rows; with another controller type the grid is left as it is.
        /// </summary>
        private void CheckBoxShowHideHost_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox cb = sender as System.Windows.Forms.CheckBox;
            if (cb != null)
            {
                if (modifyFormModless.elementBrowser.bidBrowser._displayDTController != null && modifyFormModless.elementBrowser.bidBrowser._displayDTController is ShowDataTableOpenings)
                {
                    (modifyFormModless.elementBrowser.bidBrowser._displayDTController as ShowDataTableOpenings).showHostRows = cb.Checked;

                    if (modifyFormModless.elementBrowser._dataTable != null && modifyFormModless.elementBrowser._dataTable.Rows.Count > 0)
                    {
                        modifyFormModless.elementBrowser.bidBrowser.Refresh();
                    }
                }
            }
        }


        /// <summary>
        /// Runs the same recheck as RefreshChanges, but does not restore the tree controller or
        /// rebuild the tree.
        /// </summary>
        public void buttonAdjustView_Click(object sender, EventArgs e)
        {
            sofm.RecheckWithLikedFileRefresh(this);
        }
        #endregion

        #region DataGridView colors events
        /// <summary>
        /// Runs for each cell as it is formatted; both parts read the hidden bookkeeping columns of
        /// the same row.
        /// </summary>
        public void DataGridView_CellFormattingITX(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                DataGridView dgw = (DataGridView)sender;

                try
                {
                    // AGAElementHIDParameters holds the names of the editable columns for the row.
                    // A cell whose column is not in that set, or whose element is read-only, is
                    // grayed and locked unless its column is already read-only. Missing columns or
                    // values of another type throw, and this step is skipped.
                    HashSet<string> ehidSet = (HashSet<string>)dgw.Rows[e.RowIndex].Cells["AGAElementHIDParameters"].Value;
                    ElementInfoCS e2 = (ElementInfoCS)dgw.Rows[e.RowIndex].Cells["AGAElementHid"].Value;
                    if (!ehidSet.Contains(dgw.Columns[e.ColumnIndex].Name) || e2.ReadOnly)
                    {
                        if (!dgw.Columns[e.ColumnIndex].ReadOnly)
                        {
                            e.CellStyle.BackColor = Color.LightGray;
                            dgw.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = true;
                        }
                    }

                }
                catch { }




                // GroupFields comes from the owning form. If the grid is not on a MODIFY2_TEST, mt
                // stays null, so the group coloring below throws and is skipped, while the red row
                // marking still runs.
                System.Windows.Forms.Form form = dgw.FindForm();


                MODIFY2_TEST mt = null;
                if ((form) is MODIFY2_TEST)
                {
                    mt = (form) as MODIFY2_TEST;
                }

                Color errorColor = Color.Red;
                if (dgw.Columns.Contains("PelreLiaHasWHParam"))
                {
                    // Coloring happens only when the PelreLiaHasWHParam column exists and the
                    // row's value is not DBNull.
                    if (dgw.Rows[e.RowIndex].Cells["PelreLiaHasWHParam"].Value != System.DBNull.Value)
                    {

                        bool hasWrongHostProblem = ValueParser.TryParseToBool(dgw.Rows[e.RowIndex].Cells["PelreLiaHasWHParam"].Value);

                        try
                        {
                            bool vr = ValueParser.TryParseToBool(dgw.Rows[e.RowIndex].Cells["IS_VIRTUAL_ROW"].Value);
                            // Group-field cells get one color for rows whose AGARowVisible is
                            // false, another for visible virtual rows, and light green for visible
                            // non-virtual rows; other columns keep their style.
                            if (!ValueParser.TryParseToBool(dgw.Rows[e.RowIndex].Cells["AGARowVisible"].Value))
                            {
                                if (mt.elementBrowser.bidBrowser.GroupFields.Contains(dgw.Columns[e.ColumnIndex].Name))
                                {
                                    e.CellStyle.BackColor = Color.FromArgb(0xff, 0xff, 0xff, 0x80);

                                }
                            }
                            else
                            {
                                if (vr)
                                {
                                    if (mt.elementBrowser.bidBrowser.GroupFields.Contains(dgw.Columns[e.ColumnIndex].Name))
                                    {
                                        e.CellStyle.BackColor = Color.FromArgb(0xff, 0xf3, 0xaa, 0x0b);
                                    }
                                }
                                else
                                {
                                    if (mt.elementBrowser.bidBrowser.GroupFields.Contains(dgw.Columns[e.ColumnIndex].Name))
                                    {
                                        e.CellStyle.BackColor = Color.LightGreen;
                                    }
                                }
                            }
                        }
                        catch { }

                        // When the flag parses to false, the row's default background becomes red,
                        // independently of the group-field coloring above.
                        if (!hasWrongHostProblem)
                        {
                            dgw.Rows[e.RowIndex].DefaultCellStyle.BackColor = errorColor;
                        }
                    }
                }
            }
            catch { }


        }
        #endregion


        #endregion


    }
}
