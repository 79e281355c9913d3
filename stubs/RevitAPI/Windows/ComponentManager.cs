// Stand-in for Autodesk.Windows.ComponentManager of AdWindows.dll (Revit cannot be had here): the handle of the
// host's main window, here the main window of the running process (none when it has no window).
using System;
using System.Diagnostics;

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        public static IntPtr ApplicationWindow => Process.GetCurrentProcess().MainWindowHandle;
    }
}
