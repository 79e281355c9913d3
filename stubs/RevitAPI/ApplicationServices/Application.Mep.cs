// Stand-in for Autodesk.Revit.ApplicationServices.Application (Revit cannot be had here): the name of the user signed
// in to the session, and the host closing a document, which raises
// the DocumentClosing and DocumentClosed events that modeless windows follow.
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string Username { get; set; } = Environment.UserName;

        /// <summary>Stand-in only: the user closes the active document.</summary>
        public void CloseActiveDocument()
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs());
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs());
        }
    }
}
