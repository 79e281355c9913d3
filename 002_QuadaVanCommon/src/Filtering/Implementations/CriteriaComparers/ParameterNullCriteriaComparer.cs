/*
 * Non-existence check: passes when the ParameterProvider of the value provider returns null for
 * the element. The criteria argument is not read.
 */
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers
{
    public class ParameterNullCriteriaComparer : ICriteriaComparer<object>
    {
        public static string ValueNullCriteriaComparerGUID = "88CBEB9B-B79E-44AB-A432-69FC28DB4A44";
        public string Guid { get; set; } = ValueNullCriteriaComparerGUID;
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionDoesNotExist", "not exist");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {

            // For the same provider result, this is the exact negation of
            // ParameterNotNullCriteriaComparer, which shares the same lookup path.
            return (valueProvider.ParameterProvider).Provide(e) == null;
        }
    }
}
