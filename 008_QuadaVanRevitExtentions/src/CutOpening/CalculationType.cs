using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Which point of an element is used for calculation, bottom (1), center (2) or top (3), each
    /// with a caption.
    /// </summary>
    public enum CalculationType
    {
        [Localized("globalCaptionCalculationTypeBottom", "Bottom")]
        Bottom = 1,
        [Localized("globalCaptionCalculationTypeCenter", "Center")]
        Center = 2,
        [Localized("globalCaptionCalculationTypeTop", "Top")]
        Top = 3,
    }
}
