/*
 * Picks one of three wall calculation methods, numbered 1 to 3. An unset value defaults to 0,
 * which matches none of them.
 */
using System.Windows;

using QuadaVan.ElementExtentions;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.RoomData.HellperClasses
{
    public enum WallCalculationMetod
    {
        Room = 1,
        LessWall = 2,
        CeilingHeight = 3,
    }
}
