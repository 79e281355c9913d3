/*
 * Tests whether an element's provided value is strictly greater than a numeric criteria. Both
 * values are parsed from text to double, and the plain > operator is applied with no tolerance.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers
{
    public class IsDoubleGreater : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "126A230F-9AB4-40D9-9DDE-4CE2D49833A3";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchIsGreaterThan", "is greater than");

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
            // "5" with criteria "3" returns true, and value "3" with criteria "3" returns false.
            if (double.TryParse(byElement?.ToString(), out dByElement))
                if (double.TryParse(criteriaToEvaluate?.ToString(), out dToEvaluat))
                    return dByElement > dToEvaluat;
            
            return false;
        }
    }
}
