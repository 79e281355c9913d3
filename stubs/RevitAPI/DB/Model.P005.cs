// Stand-in for Autodesk.Revit.UI.UIDocument members that part 005's utilities call (Revit cannot be had here).
namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        /// <summary>The stand-in draws nothing: there is no view to refresh.</summary>
        public void RefreshActiveView()
        {
        }
    }
}
