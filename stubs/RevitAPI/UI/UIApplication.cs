// Stand-in for Autodesk.Revit.UI.UIApplication (Revit cannot be had here): the running session, its active
// document and its Idling, ViewActivated and ViewActivating events. The host calls Idle() when it has nothing to do:
// the external events raised since then are executed first, then the Idling handlers are called.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public UIApplication(Application application)
        {
            Application = application;
        }

        public Application Application { get; }

        public UIDocument ActiveUIDocument { get; set; }

        public event EventHandler<IdlingEventArgs> Idling;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        public event EventHandler<ViewActivatingEventArgs> ViewActivating;

        /// <summary>Stand-in only: the host is idle; runs the pending external events, then raises Idling.</summary>
        public void Idle()
        {
            ExternalEvent.ExecutePending(this);
            Idling?.Invoke(this, new IdlingEventArgs());
        }
    }

    public partial class UIDocument
    {
        public UIDocument(DB.Document document, UIApplication application = null)
        {
            Document = document;
            Application = application;
        }

        public DB.Document Document { get; }

        public UIApplication Application { get; }
    }
}
