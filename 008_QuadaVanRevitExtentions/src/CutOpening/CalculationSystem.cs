/*
 * Reference systems for calculations, each with a caption key and an English text, numbered 1 to
 * 4. No member has 0, so an unset value matches none of them.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    public enum CalculationSystem
    {
        [Localized("globalCaptionCalculationSystemShared", "Shared")]
        Shared = 1,
        [Localized("globalCaptionCalculationSystemProject", "Project")]
        Project = 2,
        [Localized("globalCaptionCalculationSystemLevel", "Level")]
        Level = 3,
        [Localized("globalCaptionCalculationSystemLevelAbove", "Level Above")]
        LevelAbove = 4,
    }
}
