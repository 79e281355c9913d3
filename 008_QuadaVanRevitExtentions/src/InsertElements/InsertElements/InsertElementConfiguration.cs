/*
 * Justification uses Undefined as its 0 default. SEExtensionOption instead puts StartEnd at 0 and
 * Undefined at 99.
 */
using MyDraw = System.Drawing;

namespace QuadaVan.Revit.Extentions.InsertElements.InsertElements
{
    public enum Justification
    {
        Undefined = 0,
        Start = 1,
        Center = 2,
        End = 3,
        StartEnd = 4,
    }

    /// <summary>
    /// Because StartEnd is 0, an unset SEExtensionOption reads as StartEnd, not Undefined.
    /// </summary>
    public enum SEExtensionOption
    {
        StartEnd = 0,
        Start = 1,
        End = 2,
        None = 3,
        Undefined = 99
    }
}
