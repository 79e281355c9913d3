using System.Windows;

using QuadaVan.ElementExtentions;
using GENERIC = QuadaVan.Utilities.Utilities;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils.Intersection.IntersectedPoints;
using QuadaVan.Geometry.SharpCurve;
using QuadaVan.Geometry.SharpCurveFunctions;
using QuadaVan.ElementUtils.Intersection.IntersectedPlanes;
using QuadaVan.Revit.Private;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using QuadaVan.ElementUtils.StorageClasses;
using ElementUtilsTypes;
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
