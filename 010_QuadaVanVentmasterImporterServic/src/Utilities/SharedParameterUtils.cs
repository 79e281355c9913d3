using Autodesk.Revit.DB;
using System.IO;

namespace QuadaVan.VentmasterImporter.Utilities
{
    public static class SharedParameterUtils
    {
        // Creates an empty shared parameters file, unless the file is already there
        public static void CreateNewSharedParametersFile(string path)
        {
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }
        }

        public static DefinitionGroup GetOrCreateGroupDefinition(DefinitionFile file, string groupName)
        {
            return file.Groups.get_Item(groupName) ?? file.Groups.Create(groupName);
        }
    }
}
