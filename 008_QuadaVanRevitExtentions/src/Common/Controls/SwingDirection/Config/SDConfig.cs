/*
 * Keeps swing-direction settings for one category and parameter pair: an inversion flag and the
 * left and right mark texts. Load reads them from an XML file in application data named after both
 * names, and falls back to new defaults. Save writes to a file name built the same way from the
 * instance's current fields.
 */
using QuadaVan.Utilities;
using System;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.SwingDirection.Config
{
    [Serializable]
    public class SDConfig
    {
        public bool InversedSwingDirection;
        public string CategoryName = "Unknown";
        public string ParameterName = "Undefined";
        public string MarkLeft = "Left";
        public string MarkRight = "Right";

        public SDConfig()
        {
            // These localized texts replace the field initializers, and the two-argument
            // constructor chains here to get them too.
            MarkLeft = Ac.Mui.Localization.GetString("SwingDirection_MarkLeft");
            MarkRight = Ac.Mui.Localization.GetString("SwingDirection_MarkRight");
        }

        public SDConfig(string categoryName, string parameterName) : this()
        {
            CategoryName = categoryName;
            ParameterName = parameterName;
        }

        public static SDConfig Load(string categoryName, string parameterName)
        {
            SDConfig options = null;
            try
            {
                // With category "Doors" and parameter "Swing", the file name ends in
                // "SDConfig-Doors-Swing.xml".
                options = AppDomainUtils.ApplicationData.DeserializeXml(typeof(SDConfig),
                    "PelreLia.Revit.BID.SwingDirection.Config.SDConfig-" + categoryName + "-" + parameterName + ".xml") as SDConfig;
                if (options != null)
                {
                    // Only ParameterName is reset; CategoryName keeps the value read from the
                    // file.
                    options.ParameterName = parameterName;
                }

            }
            catch (Exception)
            {
            }

            // Reached when the read throws or yields no SDConfig.
            if (options == null)
            {
                options = new SDConfig(categoryName, parameterName);
            }

            return options;
        }

        public void Save()
        {
            AppDomainUtils.ApplicationData.SerializeXml(this,
                "PelreLia.Revit.BID.SwingDirection.Config.SDConfig-" + CategoryName + "-" + ParameterName + ".xml");
        }
    }
}
