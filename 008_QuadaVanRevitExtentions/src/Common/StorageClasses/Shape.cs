/*
 * A cross-section shape. Undefined is 0, the default, and None is a separate value, -1.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public enum Shape
    {
        Rectangular = 1,
        Round = 2,
        Oval = 3,
        Undefined = 0,
        None = -1
    }
}
