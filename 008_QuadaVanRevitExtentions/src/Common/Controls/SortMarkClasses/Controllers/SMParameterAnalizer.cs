/*
 * Gathers the parameters Sort & Mark can offer for a set of elements. The predefined ones of the
 * configuration are read first, by reflection. Then one description is added for each Revit
 * parameter found on each element and on its type. All of them go into one SMParameters list,
 * which keeps the first description of each ID, so the order of adding decides which caption is
 * kept.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers
{
    /// <summary>
    /// Finds the parameters Sort &amp; Mark can use for a set of elements.
    /// </summary>
    public static class SMParameterAnalizer
    {
        /// <summary>
        /// The configuration's predefined parameters, then the instance and type parameters of the elements.
        /// </summary>
        public static SMParameters CollectParameters(SMConfig config, List<Element> elements)
        {
            // Each public field of SMPredefinedParameters typed SMParameter is read from
            // config.PredefinedParameters. The list drops a null field. Because the predefined
            // parameters come first, they win over an element parameter with the same ID.
            var result = new SMParameters(typeof(SMPredefinedParameters).GetFields()
                .Where(x => x.FieldType == typeof(SMParameter))
                .Select(x => (SMParameter)x.GetValue(config.PredefinedParameters)));

            foreach (Element element in elements)
            {
                AddParameters(result, element, SMParameter.ParameterSource.Instance, SMParameter.ParameterSource.InstanceShared, "Instance: ");
                // An element without a type adds only its instance parameters.
                Element type = element.GetObjectTypeAsElement();
                if (type != null)
                {
                    AddParameters(result, type, SMParameter.ParameterSource.Type, SMParameter.ParameterSource.TypeShared, "Type: ");
                }
            }
            return result;
        }

        private static void AddParameters(SMParameters result, Element element, SMParameter.ParameterSource source,
            SMParameter.ParameterSource sharedSource, string captionPrefix)
        {
            foreach (Parameter p in element.Parameters)
            {
                if (p.Definition == null)
                    continue;
                // Only an InternalDefinition can name a built-in parameter. Any other definition,
                // or INVALID, makes an ordinary parameter kept by its name. Example: a shared text
                // instance parameter named Zone gets the ID InstanceShared:Parameter:Zone and the
                // caption "Instance: Zone".
                BuiltInParameter bip = (p.Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
                bool builtIn = bip != BuiltInParameter.INVALID;
                SMParameter.ParameterStorageType storageType = GetStorageType(p.StorageType);
                // The ID includes the source, so a parameter of the same name on the instance and
                // on the type gives two entries. ElementId values are shown as text: their display
                // type is String while their storage type stays ElementId.
                result.AddIfNotContains(new SMParameter(
                    unit: p.Definition.UnitType,
                    type: builtIn ? SMParameter.ParameterType.BuildInParameter : SMParameter.ParameterType.Parameter,
                    source: p.IsShared ? sharedSource : source, storageType,
                    storageType == SMParameter.ParameterStorageType.ElementId ? SMParameter.ParameterStorageType.String : storageType,
                    name: builtIn ? bip.ToString() : p.Definition.Name,
                    displayName: captionPrefix + p.Definition.Name,
                    readOnly: p.IsReadOnly));
            }
        }

        private static SMParameter.ParameterStorageType GetStorageType(StorageType storageType)
        {
            switch (storageType)
            {
                case StorageType.Double:
                    return SMParameter.ParameterStorageType.Double;
                case StorageType.Integer:
                    return SMParameter.ParameterStorageType.Integer;
                case StorageType.ElementId:
                    return SMParameter.ParameterStorageType.ElementId;
                // Any other Revit storage type, String included, maps to String.
                default:
                    return SMParameter.ParameterStorageType.String;
            }
        }
    }
}
