// Stand-in for Autodesk.Revit.ApplicationServices.ControlledApplication (Revit cannot be had here): it keeps the
// application's content-library paths (display name -> folder); GetLibraryPaths hands out a copy, as Revit does,
// so a change is kept only once SetLibraryPaths stores it.
using System.Collections.Generic;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class ControlledApplication
    {
        private Dictionary<string, string> libraryPaths = new Dictionary<string, string>();

        public IDictionary<string, string> GetLibraryPaths()
        {
            return new Dictionary<string, string>(libraryPaths);
        }

        public void SetLibraryPaths(IDictionary<string, string> paths)
        {
            libraryPaths = new Dictionary<string, string>(paths);
        }
    }
}
