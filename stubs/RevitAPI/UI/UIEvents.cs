// Stand-in for the event arguments of Autodesk.Revit.UI.Events (Revit cannot be had here).
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public partial class IdlingEventArgs : EventArgs
    {
    }

    public partial class ViewActivatedEventArgs : EventArgs
    {
        /// <summary>
        /// Public in this stub; Revit builds these arguments itself and gives no constructor.
        /// </summary>
        public ViewActivatedEventArgs(View previousActiveView, View currentActiveView)
        {
            PreviousActiveView = previousActiveView;
            CurrentActiveView = currentActiveView;
        }

        public View PreviousActiveView { get; }

        public View CurrentActiveView { get; }
    }

    public partial class ViewActivatingEventArgs : EventArgs
    {
        public ViewActivatingEventArgs(View currentActiveView, View newActiveView)
        {
            CurrentActiveView = currentActiveView;
            NewActiveView = newActiveView;
        }

        public View CurrentActiveView { get; }

        public View NewActiveView { get; }
    }
}
