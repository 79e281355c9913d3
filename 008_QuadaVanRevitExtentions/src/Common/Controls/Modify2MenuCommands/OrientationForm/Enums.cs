/*
 * CompassType chooses between an 8-point and a 16-point compass. RoundingDigits gives each member
 * a caption key and an English text, and each member's number equals the decimal places it names.
 */
using Autodesk.Revit.DB;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    public enum CompassType
    {
        c8Point = 0,
        c16Point = 1,
    }

    public enum RoundingDigits
    {
        [Localized("globalCaption0DecPlaces","0 decimal placess")]
        Zero = 0,
        [Localized("globalCaption1DecPlaces","1 decimal placee")]
        One = 1,
        [Localized("globalCaption2DecPlaces","2 decimal placess")]
        Two = 2,
    }
}
