// Stand-in for Autodesk.Revit.ApplicationServices.Application (Revit cannot be had here): the session's
// shared-parameter file, a user setting that names a text file read by OpenSharedParameterFile.
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string SharedParametersFilename { get; set; } = string.Empty;

        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : DefinitionFile.Read(SharedParametersFilename);
    }
}
