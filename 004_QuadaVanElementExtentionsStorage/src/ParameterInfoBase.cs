using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// what names a parameter: a built-in parameter, or a parameter of that name
    /// </summary>
    public class ParameterInfoBase
    {
        public string Name { get; set; }
        public int ParameterId { get; set; }
        public BuiltInParameter BuiltinParam { get; set; } = BuiltInParameter.INVALID;
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;

        /// <summary>
        /// label of the parameter's group
        /// </summary>
        public string Group { get; set; }
        public StorageType StorageType { get; set; }

        /// <summary>
        /// the element's parameter that the info names: the built-in one, else the one of the name
        /// </summary>
        public static Parameter GetParameter(Element element, ParameterInfoBase info)
        {
            if (element == null || info == null)
            {
                return null;
            }
            Parameter parameter = null;
            if (info.BuiltinParam != BuiltInParameter.INVALID)
            {
                parameter = element.get_Parameter(info.BuiltinParam);
            }
            return parameter ?? (string.IsNullOrEmpty(info.Name) ? null : element.LookupParameter(info.Name));
        }

        /// <summary>
        /// the definition of the parameter's name in the shared parameter file, created (in the group of the
        /// parameter's group label, by its storage type) when the file has none; null without a file
        /// </summary>
        public Definition CreateSharedParameterDefinition(UIApplication uiApp, bool createIfMissing = true)
        {
            DefinitionFile file = uiApp.Application.OpenSharedParameterFile();
            if (file == null || string.IsNullOrWhiteSpace(Name))
            {
                return null;
            }
            Definition definition = file.Groups.SelectMany(g => g.Definitions).FirstOrDefault(d => d.Name == Name);
            if (definition != null || !createIfMissing)
            {
                return definition;
            }
            string groupName = string.IsNullOrWhiteSpace(Group) ? "QuadaVan" : Group;
            DefinitionGroup group = file.Groups.get_Item(groupName) ?? file.Groups.Create(groupName);
            return group.Definitions.Create(new ExternalDefinitionCreationOptions(Name, GetParameterType(StorageType)));
        }

        private static ParameterType GetParameterType(StorageType storageType)
        {
            switch (storageType)
            {
                case StorageType.Integer:
                    return ParameterType.Integer;
                case StorageType.Double:
                    return ParameterType.Number;
                default:
                    return ParameterType.Text;
            }
        }

        public static string GetParameterInfoName(ParameterInfo info)
        {
            return info?.Name ?? string.Empty;
        }
    }
}
