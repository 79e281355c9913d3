/*
 * Matches when the value provider yields an Element whose UniqueId equals the UniqueId of the
 * criteria Element. Any other value type, a null on either side, or an exception inside the try
 * block gives false.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers
{
    public class IsEqualByElementIdByParamValueProvider : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = "C9653452-A1CF-489C-9AC9-E4FF51782552";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchEquals", "equals");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteriaToEvaluate)
        {
            // Provide is called before the try block, so an exception thrown by the provider is
            // not caught here.
            var val = valueProvider.Provide(e);
            try
            {
                if (val != null && val is Element && criteriaToEvaluate != null && criteriaToEvaluate is Element)
                {
                    // Comparing UniqueId strings rather than references lets two separate Element
                    // objects that represent the same model element match.
                    return (val as Element).UniqueId == (criteriaToEvaluate as Element).UniqueId;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
