/*
 * Decides whether openings go to the structural layer (0, the default) or the external layer.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace QuadaVan.Revit.Extentions.ExplodeWall
{
    public enum DecomposeWallConfigurationType
    {
        PutOpeningsToStructuralLayer = 0,
        PutOpeningsToExternalLayer = 1
    }
}
