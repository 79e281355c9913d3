using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// The main window of the host program (Revit) as owner of the program's forms; where the process has no main
    /// window (under Mono it has none), a hidden window of the program's own.
    /// </summary>
    public class FormWrapper : IWin32Window
    {
        private static Form _hiddenOwner;

        public IntPtr Handle
        {
            get
            {
                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
                if (handle != IntPtr.Zero)
                    return handle;
                if (_hiddenOwner == null)
                    _hiddenOwner = new Form { ShowInTaskbar = false };
                return _hiddenOwner.Handle;
            }
        }
    }
}
