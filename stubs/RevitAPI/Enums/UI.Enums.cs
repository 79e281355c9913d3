// Stand-in for the Revit API's enums of Autodesk.Revit.UI: the values the code names (Revit cannot be had here).
// Values are appended one per line; this file merges by union.
namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
        Cancelled,
    }

    public enum TaskDialogResult
    {
        Ok = 1,
    }
}
