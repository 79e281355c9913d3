using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses
{
    public static partial class InstaceTextParametersGetter
    {
        /// <summary>
        /// The visible parameters (name, parameter) of the first placed element of the category, and of its type
        /// when asked, that can feed a value of that storage type: numbers for a number, any for a text.
        /// </summary>
        public static List<KeyValuePair<string, object>> GetAllVisibleInstanceParametersCalculateValue(Document document, Category category, StorageType resultType, bool includeTypeParameters)
        {
            return GetCalculationParameters(document, category, resultType, includeTypeParameters)
                .Select(x => new KeyValuePair<string, object>(x.Definition.Name, x)).ToList();
        }

        /// <summary>
        /// The same parameters as parameter information, by name.
        /// </summary>
        public static Dictionary<string, ParameterInfo> GetAllVisibleParametersInfoForCalculateValue(Document document, Category category, StorageType resultType, bool includeTypeParameters)
        {
            return GetCalculationParameters(document, category, resultType, includeTypeParameters)
                .ToDictionary(x => x.Definition.Name, x => new ParameterInfo(x, true));
        }

        private static IEnumerable<Parameter> GetCalculationParameters(Document document, Category category, StorageType resultType, bool includeTypeParameters)
        {
            Element element = new FilteredElementCollector(document).OfCategory((BuiltInCategory)category.Id.IntegerValue).WhereElementIsNotElementType().FirstElement();
            if (element == null)
                return Enumerable.Empty<Parameter>();
            IEnumerable<Parameter> parameters = element.Parameters.Cast<Parameter>();
            if (includeTypeParameters && document.GetElement(element.GetTypeId()) is Element type)
                parameters = parameters.Concat(type.Parameters.Cast<Parameter>());
            return parameters
                .Where(x => x.Definition != null && IsVisible(x)
                    && (resultType == StorageType.String || x.StorageType == StorageType.Double || x.StorageType == StorageType.Integer))
                .GroupBy(x => x.Definition.Name).Select(x => x.First())
                .OrderBy(x => x.Definition.Name);
        }
    }
}
