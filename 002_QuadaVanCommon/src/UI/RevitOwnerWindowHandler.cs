/*
 * Wraps Revit's main window handle, taken from ComponentManager, as an IWin32Window. SetOwner uses
 * it to make a WPF window owned by Revit's main window.
 */
using System;

namespace QuadaVan.Common.UI
{
    public class RevitOwnerWindowHandler : System.Windows.Forms.IWin32Window
    {
        private IntPtr _hwnd;

        public RevitOwnerWindowHandler()
        {
            _hwnd = Autodesk.Windows.ComponentManager.ApplicationWindow;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        public static void SetOwner(System.Windows.Window w)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(w);
            // A new handler is created here, so the Revit handle is read again on every call.
            helper.Owner = new RevitOwnerWindowHandler().Handle;
        }
    }

}
