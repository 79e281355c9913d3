using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

using QuadaVan.ElementUtils;

namespace QuadaVan.MepUtils
{
    /// <summary>
    /// The MEP system of a duct, pipe or fitting: its name, classification and type.
    /// </summary>
    public static class MepSystemUtils
    {
        public static string GetSystemName(Element element)
        {
            return ParameterUtils.GetParameterValueString(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM) ?? string.Empty;
        }

        public static string GetSystemClassification(Element element)
        {
            return ParameterUtils.GetParameterValueString(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM) ?? string.Empty;
        }

        /// <summary>
        /// The duct or piping system type element; null when the element has none.
        /// </summary>
        public static Element GetSystemType(Element element)
        {
            if (element?.Document == null)
                return null;
            Parameter parameter = element.GetParameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM) ?? element.GetParameter(BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM);
            if (parameter == null || parameter.StorageType != StorageType.ElementId)
                return null;
            return element.Document.GetElement(parameter.AsElementId());
        }

        public static string GetSystemTypeName(Element element)
        {
            return GetSystemType(element)?.Name;
        }

        /// <summary>
        /// Kind of the piping system of a pipe (cold water, sanitary...); UndefinedSystemType when it is in none.
        /// </summary>
        public static PipeSystemType GetPipeSystemType(Element element)
        {
            PipingSystem system = (element as MEPCurve)?.MEPSystem as PipingSystem;
            return system == null ? PipeSystemType.UndefinedSystemType : system.SystemType;
        }
    }
}
