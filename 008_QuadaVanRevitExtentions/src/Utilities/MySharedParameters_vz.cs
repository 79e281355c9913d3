using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// The older form of the shared-parameter creator, kept for its callers: it creates through SharedParameters.
    /// </summary>
    public static class MySharedParameters_vz
    {
        /// <summary>
        /// A parameter to create: name, type, categories, and whether it is a type parameter.
        /// </summary>
        public class Definition
        {
            public Definition(string name, ParameterType parameterType, CategorySet categories, bool typeParameter)
            {
                Name = name;
                ParameterType = parameterType;
                Categories = categories;
                TypeParameter = typeParameter;
            }

            public string Name { get; }

            public ParameterType ParameterType { get; }

            public CategorySet Categories { get; }

            public bool TypeParameter { get; }
        }

        /// <summary>
        /// Creates the definitions in the group of the shared-parameter file (in the application data folder) and
        /// binds them to their categories in the active document. The names created are added to createdParameters
        /// when it is given.
        /// </summary>
        public static void CreateSharedParameters(UIApplication uiApp, string sharedParameterFile, string groupName,
            Dictionary<string, Definition> definitions, List<string> createdParameters, bool updateExistingBindings)
        {
            var converted = definitions.ToDictionary(x => x.Key,
                x => new SharedParameters.Definition(x.Value.Name, x.Value.ParameterType, x.Value.Categories, BuiltInParameterGroup.PG_DATA, true, x.Value.TypeParameter));
            SharedParameters.CreateSharedParametersNew(uiApp.ActiveUIDocument.Document, sharedParameterFile, groupName, converted, updateExistingBindings, true);
            createdParameters?.AddRange(SharedParameters.CreatedParametersNameList);
        }
    }
}
