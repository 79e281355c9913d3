/*
 * Tests whether an element's provided value differs from a numeric criteria. Both values are
 * parsed from text to double and compared with the negation of DoubleUtilities.IsDoublesEqual.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Utilities;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers
{
    public class IsDoubleNotEqual : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "{4393E78B-5F20-4334-9CDA-5B57A1ECCB11}";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchDoesNotEqual", "is not equal");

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

            // Only two values that both parse and differ return true. A value that cannot be
            // parsed, such as "n/a", returns false even though it is not equal to the criteria.
            if (double.TryParse(byElement?.ToString(), out dByElement))
                if (double.TryParse(criteriaToEvaluate?.ToString(), out dToEvaluat))
                    if (!DoubleUtilities.IsDoublesEqual(dByElement, dToEvaluat))
                        return true;
            
            return false;
        }
    }
}
