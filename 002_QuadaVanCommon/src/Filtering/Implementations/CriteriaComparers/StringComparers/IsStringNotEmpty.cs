/*
 * Passes when the element's value, turned into text, has at least one non-whitespace character.
 * The criteria argument is ignored.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringNotEmpty : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "FC44DE42-A038-42F8-9CF3-49880894ECE0";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchNotEmpty",
            "not empty");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // A null value gives null text, which IsNullOrWhiteSpace treats as empty, so the
            // element fails. A value of "  " fails as well.
            return !string.IsNullOrWhiteSpace(valueProvider.Provide(e)?.ToString());
        }
    }
}
