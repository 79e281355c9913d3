/*
 * Existence check: passes when the value provider's ParameterProvider returns a non-null result
 * for the element. The criteria argument is never read.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers
{
    public class ParameterNotNullCriteriaComparer : ICriteriaComparer<object>
    {
        public static string ValueNotNullCriteriaComparerGUID = "A28BEE25-3A77-4C7C-B6B1-819668EA6A34";
        public string Guid { get; set; } = ValueNotNullCriteriaComparerGUID;
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionExist", "exist");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // This queries ParameterProvider rather than Provide, so the outcome depends on the
            // parameter lookup and not on the value read from it.
            bool r = valueProvider.ParameterProvider.Provide(e) != null;
            return r;
        }
    }
}
