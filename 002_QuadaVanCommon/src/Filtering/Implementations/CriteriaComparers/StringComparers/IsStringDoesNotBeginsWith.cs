/*
 * Negated case-insensitive prefix test: passes when the lower-cased value text does not start with
 * the lower-cased criteria text. Nulls become empty strings first.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringDoesNotBeginsWith : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "4BE465E8-E2AA-438E-A5CC-BAEA8C291C66";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchDoesNotBeginWith",
            "does not begin with");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // An empty or null criteria is a prefix of every string, so this comparer then rejects
            // all elements. A null value becomes "" and passes any non-empty criteria.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return !toEvaluate.StartsWith(criteriaToCheck);
        }
    }
}
