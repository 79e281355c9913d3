using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Common.Excecutors.AppDomainBasedStatic
{
    /// <summary>
    /// Implmentation of IExternalEventHandler that will execute tasks enqueue via the ExternalEventExecutor
    /// </summary>
    public class RevitExternalEventHandler : IExternalEventHandler
    {
        /// <summary>
        /// Revit calls this in API context after ExExternalEvent.Raise; every call drains the whole
        /// static queue.
        /// </summary>
        public void Execute(UIApplication uiApp)
        {
            try
            {
                ExternalEventExecutor.ExecutePendingCommand();
            }
            catch
            {
            }
        }

        public string GetName()
        {
            return "APIExternalEventHandler";
        }

    }
}
