using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// How an opening is sized. ByOffset is 0, so an unset value means the cut offset is applied.
    /// DefinedSize (1) uses a predefined size instead.
    /// </summary>
    public enum OpeningSizeType
    {
        [Localized("globalCaptionApplyCutOffset", "Apply cut offset")]
        ByOffset = 0,
        [Localized("globalCaptionPredefinedSize", "Predefined Size")]
        DefinedSize = 1
    }
}
