/*
 * Passes an element when its provided value, as text, differs from the criteria text, ignoring
 * case through ToLower.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers
{
    public class IsStringNotEqual : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "314AA3C6-BFBB-443F-9010-BD8F77BDC2FE";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchDoesNotEqual", "is not equal");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // A null criteria becomes "". Unlike the numeric comparers, a blank criteria does not
            // let everything pass: an element with a null or empty value also becomes "" and
            // fails.
            var c = (criteria == null ? "" : criteria.ToString() ?? "").ToLower();

            return (valueProvider.Provide(e)?.ToString() ?? "").ToLower() != c;
        }
    }
}
