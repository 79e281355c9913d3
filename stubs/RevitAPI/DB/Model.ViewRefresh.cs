// Stand-in for Autodesk.Revit.UI.UIDocument members (Revit cannot be had here): refreshing the active view.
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
