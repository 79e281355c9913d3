/*
 * Criteria comparer that passes an element when its provided value, as text, is exactly "0". The
 * criteria argument is ignored, so the same instance works for any criteria.
 */
using Autodesk.Revit.DB;
using System;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers.BooleanComparers
{
    public class BooleanNo : ICriteriaComparer<object>
    {
        public string Guid { get; set; } = BooleanNoGuid;

        /// <summary>
        /// Static, so other code can use this comparer's id without an instance; Guid starts with
        /// this value.
        /// </summary>
        public static string BooleanNoGuid = "BF1D181F-C4A1-48B3-9791-F2FF94A25EF5";

        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionNo", "No");

        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> valueProvider, object criteria)
        {
            // A null value turns into null here, which never equals "0", so the element fails.
            return valueProvider.Provide(e)?.ToString() == "0";
        }
    }
}
