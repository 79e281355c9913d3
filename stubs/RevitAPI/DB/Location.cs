// Stand-in for Autodesk.Revit.DB.Location (Revit cannot be had here): base of LocationPoint and LocationCurve.
namespace Autodesk.Revit.DB
{
    public partial class Location
    {
    }
}
