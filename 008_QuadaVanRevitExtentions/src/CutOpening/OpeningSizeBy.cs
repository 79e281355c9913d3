using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Whether opening size is taken from the nominal (1) or the outer (2) dimension, each with a
    /// caption.
    /// </summary>
    public enum OpeningSizeBy
    {
        [Localized("globalCaptionNominal", "Nominal")]
        Nominal = 1,
        [Localized("globalCaptionOuter", "Outer")]
        Outer = 2,
    }
}
