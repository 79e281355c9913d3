/*
 * Adds a file-browse row (label, text box and Browse button) and a show-host check box to an
 * element browser's top control table, acting as a modeless multi-configuration controller.
 * InitController stores the browser, registers this object as the browser's configuration
 * controller and calls RefreshControls. RefreshControls rebuilds the row and then restores the
 * saved configuration. Picking a file goes through PromptToOpenFile, which uses either a supplied
 * prompt or an XML open-file dialog, and the path is handed to the buttonBrowseClick callback
 * through TaskExecutor. CloseDataRefresh calls refreshCallback with an empty string and reapplies
 * the sort filter of the browser's registered controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using QuadaVan.Common;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using QuadaVan.Utilities;
using QuadaVan.Common.Excecutors;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public   class BrowseForFileControl: Modless_MulticonfigurationController
    {
        /// <summary>
        /// Rebuilt with a fresh label, text box and button on every RefreshControls call, and
        /// placed in the top table only when ShowBrowseForFile is true.
        /// </summary>
        TableLayoutPanel _tlpBrowseForFile;
        Label _lblBrowse;
        public Button _buttonBrowse;
        public TextBox _tbBrowse;
        /// <summary>
        /// A single instance is kept for the object's life, so each refresh moves the same check
        /// box into the top table instead of creating a new one.
        /// </summary>
        public CheckBox _checkBoxShowHideHost = new CheckBox();
        /// <summary>
        /// Called with the chosen file path and false, and only after a non-blank path has been
        /// picked.
        /// </summary>
        public Func<string, bool, bool> buttonBrowseClick;
        /// <summary>
        /// Invoked by CloseDataRefresh with an empty string before the sort filter is reapplied.
        /// </summary>
        public Func<string, bool> refreshCallback;

        /// <summary>
        /// When set, this replaces the built-in XML open-file dialog, and its result is handled the
        /// same way: a blank string means no file.
        /// </summary>
        public Func<string> promptForFile;

        private string _faceBasedOpening;
        private string _labelFile;
        private string _browse;
        private string _host;

        /// <summary>
        /// Read by RefreshControls, so it must be set before InitController. When false, the browse
        /// row is built but not placed, and only the host check box is put at column 5 of row 0.
        /// </summary>
        public  bool ShowBrowseForFile=true;

        /// <summary>
        /// The browse argument becomes the button text and faceBasedOpening is stored. The check
        /// box caption and the label text come from localization lookups, and any exception during
        /// setup is swallowed.
        /// </summary>
        public BrowseForFileControl(string ConfigurationFolder, string faceBasedOpening = "Face Based Opening", string labelFile = "File:", string browse = "Browse...", string host = "Show Opening's Host") : base(ConfigurationFolder)
        {
            try
            {
                host = Ac.Mui.Localization.GetString("labelShowOpeningHost", "Show Opening's Host");
                _faceBasedOpening = faceBasedOpening;
                // The label text is the localized lookup result followed by a colon, so a result X
                // is shown as "X:".
                _labelFile = Ac.Mui.Localization.GetString("menuItemFile") + ":";
                _browse = browse;
                _host = host;
                // The flag is set only when the base class has created a sort filter controller.
                if (SortFilterController !=null)
                {
                    SortFilterController.FromSelection = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Must run before RefreshControls or CloseDataRefresh can reach the browser, since both
        /// read _elementBrowser.
        /// </summary>
        public void InitController(ref QuadaVan.Revit.Extentions.Common.Controls.ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            try
            {
                SortFilterController.FromSelection = false;
            }
            catch { }

            // After this registration, the check on the browser's FormMultiConfigurationController
            // in CloseDataRefresh normally finds this controller.
            _elementBrowser.FormMultiConfigurationController = this;
            RefreshControls();

        }

        /// <summary>
        /// Failures in the callback or in SetSortFilter are swallowed, but the FromSelection reset
        /// above the try block is not covered by the catch.
        /// </summary>
        public override void CloseDataRefresh()
        {
            if(SortFilterController !=null)
            {
                SortFilterController.FromSelection = false;
            }
            try
            {

                
                if (refreshCallback != null)
                    refreshCallback.Invoke("");


                // Both checks are needed because the registered controller may have no sort filter
                // controller, and in that case no sort filter is reapplied.
                if (_elementBrowser.FormMultiConfigurationController != null &&
                    _elementBrowser.FormMultiConfigurationController.SortFilterController != null)
                {

                    _elementBrowser.FormMultiConfigurationController.SetSortFilter();

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each call builds new browse controls, re-adds them, restores the saved configuration and
        /// sets IsLoaded. Everything after base.RefreshControls is inside a catch-all, so an
        /// exception stops the layout work part-way and leaves IsLoaded as it was.
        /// </summary>
        public override void RefreshControls()
        {
            base.RefreshControls();
         
            try
            {
                // Controls are found by name inside the browser. If the top table is not found,
                // nothing further happens, and that includes restoring the configuration.
                var tableLayoutPanelTopControls = QuadaVan.Utilities.GuiControlUtils.GetControlByName(_elementBrowser, "tableLayoutPanelTopControls") as TableLayoutPanel;
                var panelTabelLayoutDynamicSection = QuadaVan.Utilities.GuiControlUtils.GetControlByName(_elementBrowser, panelTableLayoutControlName) as TableLayoutPanel;

                if (panelTabelLayoutDynamicSection != null)
                {
                    // The dynamic section table is hidden whether or not the browse row is shown.
                    panelTabelLayoutDynamicSection.Visible = false;
                }

             
                if(tableLayoutPanelTopControls!=null)
                {
                    tableLayoutPanelTopControls.Margin = new Padding(0, 0, 0, 0);
                    tableLayoutPanelTopControls.Padding = new Padding(0, 0, 0, 0);
                    // Two rows are used: row 0 holds the browse row, and row 1 holds the check
                    // boxes and row-count labels.
                    tableLayoutPanelTopControls.RowCount = 2;
                    _tlpBrowseForFile = new TableLayoutPanel();
                    _tlpBrowseForFile = new TableLayoutPanel();
                    _lblBrowse = new Label();
                    _tbBrowse = new TextBox();
                    _buttonBrowse = new Button();
                    // Layout is suspended while the three columns and their children are set up,
                    // and it is resumed further below.
                    _tlpBrowseForFile.SuspendLayout();

                  
                    
                    InitalizeBrowseControls();
                   
                    _tlpBrowseForFile.AutoSize = true;

                    _tlpBrowseForFile.Margin = new Padding(0, 0, 0, 0);

                    _tlpBrowseForFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _tlpBrowseForFile.ColumnCount = 3;
                    _tlpBrowseForFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tlpBrowseForFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tlpBrowseForFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());

                    _tlpBrowseForFile.Controls.Add(this._lblBrowse, 0, 0);
                    _tlpBrowseForFile.Controls.Add(this._tbBrowse, 1, 0);
                    _tlpBrowseForFile.Controls.Add(this._buttonBrowse, 2, 0);
                    _tlpBrowseForFile.Location = new System.Drawing.Point(12, 12);
                    _tlpBrowseForFile.Name = "_tlpBrowseForFile";
                    _tlpBrowseForFile.RowCount = 1;
                    _tlpBrowseForFile.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                    _tlpBrowseForFile.Size = new System.Drawing.Size(749, 29);
                  
                    _tlpBrowseForFile.TabIndex = 0;



                    if(ShowBrowseForFile)
                    {
                        // One extra column is added here, and the row-count labels are later
                        // placed in the last two columns.
                        tableLayoutPanelTopControls.ColumnCount += 1;

                        tableLayoutPanelTopControls.Controls.Remove(this._elementBrowser.pnDynamicSection);
                        this._elementBrowser._bem.PanelForDynamicSectionBox.Controls.Remove(this._elementBrowser._bem.CheckBoxDynamicSectionBox);
                        tableLayoutPanelTopControls.Controls.Remove(this._elementBrowser._bem.CheckBoxDynamicSectionBox);
                        // The dynamic section check box is removed from its own panel and from the
                        // table before it is placed at row 1, column 0.
                        tableLayoutPanelTopControls.Controls.Add(this._elementBrowser._bem.CheckBoxDynamicSectionBox, 0, 1);

                        tableLayoutPanelTopControls.Controls.Remove(this._elementBrowser.labelNumberOfRows);
                        tableLayoutPanelTopControls.Controls.Remove(this._elementBrowser.labelNumberOfRowsValue);

                        // For example, with 5 columns before the increment, ColumnCount becomes 6,
                        // so the label goes to column 4 and its value to column 5 of row 1.
                        tableLayoutPanelTopControls.Controls.Add(this._elementBrowser.labelNumberOfRows, tableLayoutPanelTopControls.ColumnCount - 2, 1);
                        tableLayoutPanelTopControls.Controls.Add(this._elementBrowser.labelNumberOfRowsValue, tableLayoutPanelTopControls.ColumnCount - 1, 1);
                        // Column 1 holds the host check box and is set to take all remaining
                        // width, which pushes the row-count labels to the right.
                        tableLayoutPanelTopControls.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 100F);

                        tableLayoutPanelTopControls.Controls.Add(this._checkBoxShowHideHost, 1, 1);

                        // The browse row sits at row 0, column 0 and spans every column, including
                        // the one just added.
                        tableLayoutPanelTopControls.Controls.Add(this._tlpBrowseForFile, 0, 0); 
                    
                        tableLayoutPanelTopControls.SetColumnSpan(_tlpBrowseForFile, tableLayoutPanelTopControls.ColumnCount);
                    
                    }
                    else
                    {
                        // Only the left margin is changed, to 35; the other sides keep their
                        // current values.
                        this._checkBoxShowHideHost.Margin = new Padding(35, this._checkBoxShowHideHost.Margin.Top, this._checkBoxShowHideHost.Margin.Right, this._checkBoxShowHideHost.Margin.Bottom);

                     
                        tableLayoutPanelTopControls.Controls.Add(this._checkBoxShowHideHost, 5, 0);
                    }
                    _tlpBrowseForFile.ResumeLayout(false);
                    _tlpBrowseForFile.PerformLayout();


                    tableLayoutPanelTopControls.ResumeLayout(false);
                    tableLayoutPanelTopControls.PerformLayout();

                    // The saved configuration is applied only after the layout is complete, and
                    // IsLoaded is set last.
                    SetSavedConfiguration();
                    SetConfigurationControls();
                    this.IsLoaded = true;

                }

            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Sets the text, size and tab order for the label, text box, button and host check box. It
        /// must run after RefreshControls has created those fields, and it attaches the Click
        /// handler to each newly created button.
        /// </summary>
        void InitalizeBrowseControls()
        {


            this._lblBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblBrowse.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._lblBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lblBrowse.AutoSize = true;
            this._lblBrowse.Location = new System.Drawing.Point(3, 8);
            this._lblBrowse.Name = "_lblBrowse";
            this._lblBrowse.Size = new System.Drawing.Size(26, 13);
            this._lblBrowse.TabIndex = 0;
            this._lblBrowse.Text = this._labelFile;

            this._tbBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._tbBrowse.Location = new System.Drawing.Point(35, 6);
            this._tbBrowse.Name = "_tbBrowse";
            this._tbBrowse.Size = new System.Drawing.Size(258, 20);
            this._tbBrowse.TabIndex = 1;

            this._buttonBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._buttonBrowse.Location = new System.Drawing.Point(299, 3);
            this._buttonBrowse.Name = "_buttonBrowse";
            this._buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this._buttonBrowse.TabIndex = 2;
            this._buttonBrowse.Text = this._browse;
            this._buttonBrowse.UseVisualStyleBackColor = true;
            this._buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);

            this._checkBoxShowHideHost.Anchor = System.Windows.Forms.AnchorStyles.Left;
       
            this._checkBoxShowHideHost.AutoSize = true;
            this._checkBoxShowHideHost.Location = new System.Drawing.Point(618, 9);
            this._checkBoxShowHideHost.Name = "checkBoxShowHideHost";
            this._checkBoxShowHideHost.Size = new System.Drawing.Size(128, 17);
            this._checkBoxShowHideHost.TabIndex = 4;
            this._checkBoxShowHideHost.Text = this._host;
            this._checkBoxShowHideHost.UseVisualStyleBackColor = true;

        }

        /// <summary>
        /// Returns the path from promptForFile when that delegate is set. Otherwise it shows a
        /// dialog limited to .xml files and returns an empty string unless the user presses OK.
        /// </summary>
        public string PromptToOpenFile()
        {
            if (promptForFile == null)
            {
                string fileName = "";
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "XML files (*.xml)|*.xml";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    fileName = ofd.FileName;
                }
                return fileName;
            }
            else
                return promptForFile();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            var fileName = PromptToOpenFile();
            // If the selection was cancelled or blank, or no callback is set, the click does
            // nothing.
            if (!string.IsNullOrWhiteSpace(fileName) && buttonBrowseClick !=null)
            {

                // The callback runs through TaskExecutor, with false as its second argument and an
                // empty string as the executor's second argument.
                TaskExecutor.ExecuteTaskModalOrModless(
                            (() => buttonBrowseClick(fileName,false)), "");


             
            }
        }
    }
}
