/*
 * Contract for a Revit external command that keeps the UI application and has a Start method
 * returning a Revit Result.
 */
using Autodesk.Revit.UI;
using Ac.AppApi.Controllers.Interfaces;

namespace QuadaVan.Common.Command
{
    public interface ICommandStart : IExternalCommand, ISmartRevitAppWithResult
    {
        UIApplication UiApp { get; set; }
        Result Start();
    }
}
