// Stand-in for the Revit API's enums of Autodesk.Revit.UI.Selection: the values the code names (Revit cannot be had here).
// Values are appended one per line; this file merges by union.
namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element,
        LinkedElement,
        PointOnElement,
    }
}
