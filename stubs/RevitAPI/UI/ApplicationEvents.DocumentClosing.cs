// Stand-in for the document events of Autodesk.Revit.ApplicationServices.Application and their arguments in
// Autodesk.Revit.DB.Events (Revit cannot be had here).
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class DocumentClosingEventArgs : EventArgs
    {
    }

    public partial class DocumentClosedEventArgs : EventArgs
    {
    }
}
