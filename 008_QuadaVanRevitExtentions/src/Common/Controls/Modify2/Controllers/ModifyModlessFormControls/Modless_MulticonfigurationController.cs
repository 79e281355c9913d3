using System;
using System.Windows.Forms;

using QuadaVan.Revit.Extentions.Common.Interfaces;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls
{
    /// <summary>
    /// Saved configurations of a modeless browser: a combo box of the saved configurations in the browser's top panel;
    /// choosing one gives the browser its sort and filter. Subclasses add their own controls beside it.
    /// </summary>
    public class Modless_MulticonfigurationController : MultiConfigurationController2, IExitCodes
    {
        public ComboBox _comboBoxSavedConfiguration = new ComboBox { Name = "comboBoxSavedConfiguration", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly Label _labelSavedConfiguration = new Label { Name = "labelSavedConfiguration", AutoSize = true, Anchor = AnchorStyles.Left };

        /// <summary>
        /// Name of the browser's panel of the dynamic section, hidden by the modeless controls.
        /// </summary>
        public string panelTableLayoutControlName = "tableLayoutPanelDynamicSection";

        public bool IsLoaded { get; set; }

        public Modless_MulticonfigurationController(string configurationFolder) : base(configurationFolder)
        {
            _labelSavedConfiguration.Text = Ac.Mui.Localization.GetString("labelConfiguration", "Configuration:");
            _comboBoxSavedConfiguration.SelectedIndexChanged += (s, e) =>
            {
                if (!IsLoaded || _comboBoxSavedConfiguration.SelectedValue == null)
                    return;
                _configurationName = _comboBoxSavedConfiguration.SelectedValue.ToString();
                SetSortFilter();
            };
        }

        /// <summary>
        /// Puts the configuration combo box into the browser's top panel.
        /// </summary>
        public override void RefreshControls()
        {
            TableLayoutPanel top = QuadaVan.Utilities.GuiControlUtils.GetControlByName(_elementBrowser, "tableLayoutPanelTopControls") as TableLayoutPanel;
            if (top == null || top.Controls.Contains(_comboBoxSavedConfiguration))
                return;
            FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, Name = "flowLayoutPanelSavedConfiguration" };
            panel.Controls.Add(_labelSavedConfiguration);
            panel.Controls.Add(_comboBoxSavedConfiguration);
            top.Controls.Add(panel);
        }

        /// <summary>
        /// Fills the combo box with the saved configurations and selects the current one.
        /// </summary>
        public void SetSavedConfiguration()
        {
            bool loaded = IsLoaded;
            IsLoaded = false;
            _comboBoxSavedConfiguration.DataSource = GetSavedConfigurationNames();
            _comboBoxSavedConfiguration.SelectedItem = GetConfigurationName();
            IsLoaded = loaded;
        }

        public void SetConfigurationControls()
        {
            _comboBoxSavedConfiguration.Enabled = _comboBoxSavedConfiguration.Items.Count > 1;
        }

        /// <summary>
        /// Called when the browser's data were refreshed: its sort and filter are given again.
        /// </summary>
        public virtual void CloseDataRefresh()
        {
            SetSortFilter();
        }
    }
}
