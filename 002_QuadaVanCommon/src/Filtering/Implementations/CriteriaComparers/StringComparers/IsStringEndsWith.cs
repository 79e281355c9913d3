/*
 * Case-insensitive suffix test of the element's value text against the criteria text. A null on
 * either side is treated as an empty string before comparing.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringEndsWith : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "E9F2E6E2-C757-48BE-87A7-53CC72D9B534";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionItemSearchEndsWith",
            "ends with");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // An empty or null criteria matches every value. For example, "Beam_L" with criteria
            // "_l" matches because both sides are lower-cased before EndsWith.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return toEvaluate.EndsWith(criteriaToCheck) || toEvaluate == criteriaToCheck;
        }
    }
}
