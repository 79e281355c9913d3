using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Round openings have a single priority choice, Diameter (1). The unset value 0 has no member.
    /// </summary>
    public enum RoundDimmensionPriority
    {
        [Localized("globalCaptionDiameter", "Diameter")]
        Diameter = 1
    }
}
