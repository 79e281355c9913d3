/*
 * Case-insensitive equality of the element's value text and the criteria text, after each null has
 * been turned into an empty string.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringEqual : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "5857880D-44B1-4F4B-8421-EDEF4B720BE2";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchEquals",
            "equals");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // A null value and a null criteria both become "" and so count as equal. For example,
            // "ABC" equals "abc".
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return toEvaluate == criteriaToCheck;
        }
    }
}
