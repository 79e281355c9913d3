// Stand-in for Autodesk.Revit.Creation.Application (Revit cannot be had here): app.Create, the factory of objects
// that belong to no document.
namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
    }
}
