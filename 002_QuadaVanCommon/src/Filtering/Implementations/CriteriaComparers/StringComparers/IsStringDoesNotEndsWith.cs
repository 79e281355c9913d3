/*
 * Negated case-insensitive suffix test: passes when the lower-cased value text does not end with
 * the lower-cased criteria text, with nulls turned into empty strings.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringDoesNotEndsWith : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "AA3CF92E-ABF6-4B9C-B59D-9FF003B408F2";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchDoesNotEndWith",
            "does not end with");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // For example, "Door.rfa" with criteria ".RFA" fails because the lower-cased value
            // ends with ".rfa". An empty criteria rejects every element.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return !toEvaluate.EndsWith(criteriaToCheck);
        }
    }
}
