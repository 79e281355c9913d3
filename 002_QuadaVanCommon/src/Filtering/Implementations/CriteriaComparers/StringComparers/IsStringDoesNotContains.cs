/*
 * Negated case-insensitive substring test: passes when the lower-cased value text does not contain
 * the lower-cased criteria text, with nulls turned into empty strings.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringDoesNotContains : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "1BF6766B-EC0B-487A-AF74-14C3DC3069FC";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchDoesNotContain",
            "does not contain");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // An empty or null criteria rejects every element. A null value becomes "", which
            // contains no non-empty criteria, so it passes.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return !toEvaluate.Contains(criteriaToCheck);
        }
    }
}
