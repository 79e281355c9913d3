/*
 * Loads, edits and saves the wall decomposition setting, which decides the layer that receives
 * openings. GetConfiguration reads the saved XML or falls back to defaults. ShowConfigurationForm
 * fills a combo box from a two-row table, preselects the stored value, and writes the choice back
 * to the same XML file only when the dialog is confirmed.
 */
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using Ac.Mui;
using QuadaVan.Revit.Extentions.Forms;
using Localization = Ac.Mui.Localization;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.ExplodeWall
{
    public class DecomposeWallsConfiguration
    {
        /// <summary>
        /// This default holds whenever no saved file can be read.
        /// </summary>
        public DecomposeWallConfigurationType ConfigurationType = DecomposeWallConfigurationType.PutOpeningsToExternalLayer;

        private const string XmlFileName = "DecomposeWallsConfiguration.xml";

        public static DecomposeWallsConfiguration GetConfiguration()
        {
            // A missing or unreadable file leaves conf null, so a new instance with the default
            // setting is returned instead.
            var conf = AppDomainUtils.ApplicationData.DeserializeXml(typeof (DecomposeWallsConfiguration), XmlFileName, true) as DecomposeWallsConfiguration;
            if (conf == null)
                conf = new DecomposeWallsConfiguration();
            return conf;
        }

        /// <summary>
        /// An empty or whitespace caption is replaced by the localized command name. The width is
        /// applied to the form in pixels.
        /// </summary>
        public static void ShowConfigurationForm(Autodesk.Revit.UI.UIApplication uiApp, string formCaption = "", int width = 300)
        {
            if (string.IsNullOrWhiteSpace(formCaption))
                formCaption = Localization.GetString("commandDecomposeWallsConfiguration");

            var form = new FormGetValueComboBoxEPP(formCaption, typeof (double));
            // Each row supplies the enum value and its localized caption, so SelectedValue yields
            // the enum itself.
            form.comboBoxValues.DataSource = GetConfigurationsDataTable().DefaultView;
            form.comboBoxValues.DisplayMember = "Name";
            form.comboBoxValues.ValueMember = "Value";
            form.Width = width;
            form.FormBorderStyle = FormBorderStyle.FixedSingle;
            form.labelValue.Text = Localization.GetString("globalCaptionInsertOpeningsToWalls") +":";
            form.labelValueSelectComboBox.Text = Localization.GetString("globalCaptionInsertOpeningsToWalls") +":";

            var conf = GetConfiguration();
            var units = uiApp.ActiveUIDocument.Document.GetUnits();
            var formatOptions = units.GetFormatOptions(UnitType.UT_Length);

            // Preselects the stored choice; this works because the Value column holds the same
            // enum type.
            form.comboBoxValues.SelectedValue = conf.ConfigurationType;
            form.tbValue.Text = "0";
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Unboxes the selected row's value; the saved choice is changed only after OK.
                var confType = (DecomposeWallConfigurationType) form.comboBoxValues.SelectedValue;

                conf.ConfigurationType = confType;
                AppDomainUtils.ApplicationData.SerializeXml(conf, XmlFileName);
            }
        }

        /// <summary>
        /// Builds one row for each of the two choices the dialog offers, with the value first and
        /// the caption second.
        /// </summary>
        private static DataTable GetConfigurationsDataTable()
        {
            var dt = new DataTable();
            dt.Columns.Add("Value", typeof(DecomposeWallConfigurationType));
            dt.Columns.Add("Name", typeof(string));
            dt.Rows.Add(new object[] { DecomposeWallConfigurationType.PutOpeningsToStructuralLayer, DecomposeWallConfigurationTypeUtilities.GetEnumName(DecomposeWallConfigurationType.PutOpeningsToStructuralLayer)});
            dt.Rows.Add(new object[] { DecomposeWallConfigurationType.PutOpeningsToExternalLayer, DecomposeWallConfigurationTypeUtilities.GetEnumName(DecomposeWallConfigurationType.PutOpeningsToExternalLayer)});
            return dt;
        }
    }
}
