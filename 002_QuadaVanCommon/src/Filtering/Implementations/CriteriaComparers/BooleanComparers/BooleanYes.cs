/*
 * Criteria comparer that passes an element when its provided value, as text, is exactly "1". The
 * criteria argument is ignored, so the same instance works for any criteria.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using System;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.BooleanComparers
{
    public class BooleanYes : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = BooleanYesGuid;

        /// <summary>
        /// Static, so other code can use this comparer's id without an instance; Guid starts with
        /// this value.
        /// </summary>
        public static string BooleanYesGuid = "9EFEAD10-E713-4A24-A382-243B25566344";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionYes", "Yes");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // A null value turns into null here, which never equals "1", so the element fails.
            return valueProvider.Provide(e)?.ToString() == "1";
        }
    }
}
