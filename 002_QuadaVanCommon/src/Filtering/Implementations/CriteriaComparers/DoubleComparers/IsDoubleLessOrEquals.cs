/*
 * Tests whether an element's provided value is less than or equal to a numeric criteria. Both
 * values are parsed from text to double and compared through the IsLessOrEqual extension from
 * QuadaVan.Utilities.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers
{
    public class IsDoubleLessOrEquals : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "7ABBC0EE-1E27-404E-A9D9-203ADE7380C7";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchIsLessThanOrEqualsTo", "is less than or equals to");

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
            // "3" with criteria "3" goes through IsLessOrEqual, and criteria "abc" returns false.
            if (double.TryParse(byElement?.ToString(), out dByElement))
                if (double.TryParse(criteriaToEvaluate?.ToString(), out dToEvaluat))
                    return dByElement.IsLessOrEqual(dToEvaluat);
                
            return false;
        }
    }
}
