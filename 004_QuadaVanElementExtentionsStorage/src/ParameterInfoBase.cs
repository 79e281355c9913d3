using Autodesk.Revit.DB;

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

        public static string GetParameterInfoName(ParameterInfo info)
        {
            return info?.Name ?? string.Empty;
        }
    }
}
