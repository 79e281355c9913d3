using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// The main window of the host program (Revit) as owner of the program's forms.
    /// </summary>
    public class FormWrapper : IWin32Window
    {
        public IntPtr Handle
        {
            get { return Process.GetCurrentProcess().MainWindowHandle; }
        }
    }
}
