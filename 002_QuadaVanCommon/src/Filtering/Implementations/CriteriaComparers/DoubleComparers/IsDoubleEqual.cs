/*
 * Tests whether an element's provided value equals a numeric criteria. Both values are handled as
 * text, parsed to double, and compared with DoubleUtilities.IsDoublesEqual.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers
{
    public class IsDoubleEqual : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "AA2F96BA-DD70-4A00-84F3-0C4CD0E9EE82";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchEquals", "equals");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteriaToEvaluate)
        {
            var byElement = valueProvider.Provide(e);

            // A blank or null criteria means there is nothing to compare, so every element passes,
            // even one with no value.
            if (string.IsNullOrWhiteSpace(criteriaToEvaluate?.ToString()))
                return true;

            // The criteria is not blank here, so a blank or null element value never matches.
            if (string.IsNullOrWhiteSpace(byElement?.ToString()))
                return false;

            double dByElement = 0;
            double dToEvaluat = 0;

            // Both texts go through double.TryParse with the current culture. If either one fails
            // to parse, the method reaches the final false. For example, value "2.5" with criteria
            // "2.5" returns true, and criteria "abc" returns false.
            if (double.TryParse(byElement?.ToString(), out dByElement))
                if (double.TryParse(criteriaToEvaluate?.ToString(), out dToEvaluat))
                    if (DoubleUtilities.IsDoublesEqual(dByElement, dToEvaluat))
                        return true;

            return false;
        }
    }
}
