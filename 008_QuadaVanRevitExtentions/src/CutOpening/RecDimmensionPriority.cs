using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Which rectangular dimension takes priority, both, height or width, numbered 1 to 3 with
    /// captions. No member has 0.
    /// </summary>
    public enum RecDimmensionPriority
    {
        [Localized("globalCaptionBoth", "Both")]
        Both = 1,
        [Localized("globalCaptionHeight", "Height")]
        Height = 2,
        [Localized("globalCaptionWidth", "Width")]
        Width = 3
    }
}
