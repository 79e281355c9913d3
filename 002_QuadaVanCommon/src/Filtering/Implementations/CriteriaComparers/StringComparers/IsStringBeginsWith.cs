/*
 * Case-insensitive prefix test of the element's value text against the criteria text. A null on
 * either side is treated as an empty string.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringBeginsWith : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "3FB20F54-7618-4599-BF39-5E4B64699B71";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchBeginsWith",
            "begins with");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // Null or empty criteria become an empty prefix, which every value starts with. For
            // example, value "Wall-01" and criteria "WALL" become "wall-01" and "wall", which
            // match.
            string criteriaToCheck = (criteria?.ToString() ?? "").ToLower();
            var toEvaluate = (valueProvider.Provide(e)?.ToString() ?? "").ToLower();
            return toEvaluate.StartsWith(criteriaToCheck) || toEvaluate == criteriaToCheck;
        }
    }
}
