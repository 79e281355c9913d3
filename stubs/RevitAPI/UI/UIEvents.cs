// Stand-in for the event arguments of Autodesk.Revit.UI.Events (Revit cannot be had here).
using System;

namespace Autodesk.Revit.UI.Events
{
    public partial class IdlingEventArgs : EventArgs
    {
    }
}
