/*
 * Comparer that lets every element through, ignoring both the value provider and the criteria. Its
 * identifier is also exposed as a static field, so it can be compared without an instance.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers
{
    public class EmptyCriteriaComparer : ICriteriaComparer<object>
    {
        /// <summary>
        /// This is a static field rather than a const, so it can be changed at run time. Each
        /// instance reads it when the instance is constructed.
        /// </summary>
        public static string EmptyCriteriaComparerGUID = "21236D56-F294-4252-BB72-24CF05E3094B";
        public string Guid { get; set; } = EmptyCriteriaComparerGUID;
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchNone", "none");
        public bool MeetsCriteria(Element e, IValueGeterAndSetter<Element, object> item, object criteria)
        {
            return true;
        }
    }
}
