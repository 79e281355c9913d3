/*
 * Shows a modal naming dialog for a family symbol, started with an empty prefix and the symbol's
 * category id, and returns the naming result the dialog holds after it closes.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Forms;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public class OpeningsTypeNamingController : ITypeNamingController
    {
        public NewTypeNaming ShowForm(FamilySymbol fs)
        {
            NamingConfigurationForm t_namingConfigurationForm = new NamingConfigurationForm();
            String prefix = "";
            t_namingConfigurationForm.Initialize(prefix, fs, fs.Category.Id.IntegerValue);
            t_namingConfigurationForm.ShowDialog();
            return t_namingConfigurationForm.ntnReturn;
        }
    }
}
