/*
 * Case-insensitive substring test: the element's value text and the criteria text are both
 * lower-cased, and a null on either side becomes an empty string before the check.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringContains : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "F933E54F-3F84-4624-8301-B05F993EABB4";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchContains",
            "contains");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // Empty criteria match every element, because any string contains the empty string.
            // For example, "Level 2" contains "EL 2" once both sides are lower-cased.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return toEvaluate.Contains(criteriaToCheck) || toEvaluate == criteriaToCheck;
        }
    }
}
