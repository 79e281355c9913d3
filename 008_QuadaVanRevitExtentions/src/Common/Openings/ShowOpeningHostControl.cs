/*
 * Gives the element browser a single show-host check box in its top control table, acting as a
 * modeless multi-configuration controller. InitController stores the browser, registers this
 * object and calls RefreshControls, which places the check box, hides the dynamic section table
 * and restores the saved configuration. CloseDataRefresh calls refreshCallback with an empty
 * string. It then reapplies the registered controller's sort filter, or, when that controller has
 * none, this class's own openings sort filter with the configuration chosen in the combo box.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using QuadaVan.Utilities;
using System;
using System.Windows.Forms;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public class ShowOpeningHostControl:Modless_MulticonfigurationController
    {
        public CheckBox _checkBoxShowHideHost = new CheckBox();
        /// <summary>
        /// Fallback sort filter used by CloseDataRefresh, created with each instance from a fixed
        /// settings path.
        /// </summary>
        SortFilterControllerOpenings sortFilter = new SortFilterControllerOpenings("BEMC01\\_SFS");
        public Func<string, bool> refreshCallback;

        public ShowOpeningHostControl(string ConfigurationFolder) : base(ConfigurationFolder)
        {
            try
            {
                if (SortFilterController != null)
                {
                    SortFilterController.FromSelection = false;
                }
            }
            catch { }
        }

        public void InitController(ref QuadaVan.Revit.Extentions.Common.Controls.ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            try
            {
                SortFilterController.FromSelection = false;
            }
            catch { }

            _elementBrowser.FormMultiConfigurationController = this;
            RefreshControls();

        }


        public override void RefreshControls()
        {
            base.RefreshControls();

            try
            {
                var tableLayoutPanelTopControls = QuadaVan.Utilities.GuiControlUtils.GetControlByName(_elementBrowser, "tableLayoutPanelTopControls") as TableLayoutPanel;
                var panelTabelLayoutDynamicSection = QuadaVan.Utilities.GuiControlUtils.GetControlByName(_elementBrowser, panelTableLayoutControlName) as TableLayoutPanel;

                if (panelTabelLayoutDynamicSection != null)
                {
                    panelTabelLayoutDynamicSection.Visible = false;
                }


                if (tableLayoutPanelTopControls != null)
                {
                    // The check box fills its cell at column 5, row 0 of the top table.
                    this._checkBoxShowHideHost.Dock = System.Windows.Forms.DockStyle.Fill;

                    this._checkBoxShowHideHost.AutoSize = true;
                    this._checkBoxShowHideHost.Location = new System.Drawing.Point(618, 9);
                    this._checkBoxShowHideHost.Name = "checkBoxShowHideHost";
                    this._checkBoxShowHideHost.Size = new System.Drawing.Size(128, 17);
                    this._checkBoxShowHideHost.TabIndex = 4;
                    // The caption is a fixed English string here, and only the left margin is set
                    // to 35; the other sides keep their current values.
                    this._checkBoxShowHideHost.Text = "Show Opening's Host";
                    this._checkBoxShowHideHost.UseVisualStyleBackColor = true;
                    this._checkBoxShowHideHost.Margin = new Padding(35, this._checkBoxShowHideHost.Margin.Top, this._checkBoxShowHideHost.Margin.Right, this._checkBoxShowHideHost.Margin.Bottom);
                    tableLayoutPanelTopControls.Controls.Add(this._checkBoxShowHideHost, 5, 0);
                              
                    tableLayoutPanelTopControls.ResumeLayout(false);
                    tableLayoutPanelTopControls.PerformLayout();

                    // The saved configuration is restored only after the top table has been found
                    // and the check box placed, and IsLoaded is set last.
                    SetSavedConfiguration();
                    SetConfigurationControls();
                    this.IsLoaded = true;

                }

            }
            catch
            {

            }
        }


        /// <summary>
        /// Every step after the FromSelection reset is inside a catch-all, so failures end the
        /// refresh quietly.
        /// </summary>
        public override void CloseDataRefresh()
        {
            if(SortFilterController!=null) { SortFilterController.FromSelection = false; }
            try
            {
                if (refreshCallback != null)
                    refreshCallback.Invoke("");

                if(_elementBrowser.FormMultiConfigurationController != null)
                {
                    if ( _elementBrowser.FormMultiConfigurationController.SortFilterController !=null)
                    {
                        _elementBrowser.FormMultiConfigurationController.SetSortFilter();
                    }
                    else if (sortFilter!=null)
                    {
                        // When the fallback filter is in selection mode, nothing more happens.
                        if (sortFilter.FromSelection) return;

                        // The fallback needs a single category. The configuration file name is the
                        // combo box's selected value plus .xml, so "Default" becomes
                        // "Default.xml", and the grid's row count is then passed back to the
                        // browser.
                        if (!string.IsNullOrEmpty(singleCategory))
                        {

                            try
                            {
                                sortFilter.SetSortAndFilter(ref _elementBrowser.bidBrowser, singleCategory, _comboBoxSavedConfiguration.SelectedValue.ToString() + ".xml");
                                _elementBrowser.SetRowsCountCallBack(_elementBrowser.bidBrowser.dataGridView.RowCount);
                            }
                            catch
                            {
                     
                            }
                        }

                    }
                }
            }
            catch
            {

            }
        }



    }
}
