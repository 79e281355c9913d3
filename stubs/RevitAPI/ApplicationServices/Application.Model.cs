// Stand-in for Autodesk.Revit.ApplicationServices.Application (Revit cannot be had here): its creation factory.
namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private Creation.Application create;

        public Creation.Application Create => create ?? (create = new Creation.Application());
    }
}
