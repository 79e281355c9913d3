using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// The shape of an opening, with captions. Round is 1 and Rectangle is 2, the reverse of Shape,
    /// where Rectangular is 1 and Round is 2. A numeric cast between the two enums swaps them.
    /// </summary>
    public enum OpeningShape
    {
        [Localized("globalCaptionRound", "Round")]
        Round = 1,
        [Localized("globalCaptionRectangle", "Rectangle")]
        Rectangle = 2,
    }
}
