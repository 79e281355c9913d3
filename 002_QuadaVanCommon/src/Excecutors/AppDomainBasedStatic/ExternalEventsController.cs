using Autodesk.Revit.UI;

namespace QuadaVan.Common.Excecutors.AppDomainBasedStatic
{
    /// <summary>
    /// If you need to execute a command from a non-API but your command only executes quickly after the active API context you can use an 
    /// ExternalEvent to execute the task.
    /// </summary>
    public static class ExternalEventsController
    {
        public static ExternalEvent ExEvent
        {
            get => exEvent;
            set => exEvent = value;
        }

        internal static void RaiseEvent()
        {
            try
            {
                // A failed Raise is swallowed, so EnqueueTask still returns normally and the task
                // stays queued until a later raise lets the handler run.
                ExEvent.Raise();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The event is created when this class is first used, and ExternalEvent.Create needs a
        /// Revit API context, so that first use has to happen inside one.
        /// </summary>
        private static ExternalEvent exEvent = ExternalEvent.Create(new RevitExternalEventHandler());
    }
}
