/*
 * Tests whether an element's provided value is greater than or equal to a numeric criteria. Both
 * values are parsed from text to double and compared through the IsMoreOrEqual extension from
 * QuadaVan.Utilities.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers
{
    public class IsDoubleGreaterOrEqauls : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "41886247-8392-4AE3-A467-1230A9F8ABBF";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchIsGreaterThanOrEqualsTo", "is greater than or equals to");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteriaToEvaluate)
        {
            var byElement = valueProvider.Provide(e);

            // A blank or null criteria lets every element pass, even one with no value.
            if (string.IsNullOrWhiteSpace(criteriaToEvaluate?.ToString()))
                return true;

            // The criteria is not blank here, so a blank or null element value fails.
            if (string.IsNullOrWhiteSpace(byElement?.ToString()))
                return false;

            double dByElement = 0;
            double dToEvaluat = 0;

            // If either text fails to parse, the method falls through to false. For example, value
            // "3" with criteria "3" goes through IsMoreOrEqual, and value "x" returns false
            // without any comparison.
            if (double.TryParse(byElement?.ToString(), out dByElement))
                if (double.TryParse(criteriaToEvaluate?.ToString(), out dToEvaluat))
                    return dByElement.IsMoreOrEqual(dToEvaluat);

            return false;
        }
    }
}
