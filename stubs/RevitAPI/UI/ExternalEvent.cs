// Stand-in for Autodesk.Revit.UI.ExternalEvent and IExternalEventHandler (Revit cannot be had here):
// Raise() only marks the event as pending; its handler is executed in the API context, when the host is idle
// (UIApplication.Idle()).
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }

    public partial class ExternalEvent
    {
        private static readonly List<ExternalEvent> pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler)
        {
            this.handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        public bool IsPending
        {
            get
            {
                lock (pending)
                {
                    return pending.Contains(this);
                }
            }
        }

        public void Raise()
        {
            lock (pending)
            {
                if (!pending.Contains(this))
                {
                    pending.Add(this);
                }
            }
        }

        internal static void ExecutePending(UIApplication app)
        {
            List<ExternalEvent> events;
            lock (pending)
            {
                events = new List<ExternalEvent>(pending);
                pending.Clear();
            }
            foreach (var externalEvent in events)
            {
                externalEvent.handler.Execute(app);
            }
        }
    }
}
