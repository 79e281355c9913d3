// Stand-in for Autodesk.Revit.UI.IExternalCommand (Revit cannot be had here): a command the host runs.
// Nothing in the code implements or calls it; only ICommandStart extends it, so it carries no member here.
namespace Autodesk.Revit.UI
{
    public interface IExternalCommand
    {
    }
}
