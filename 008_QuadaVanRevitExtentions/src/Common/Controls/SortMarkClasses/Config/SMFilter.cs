using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// One element-filter rule of a Sort &amp; Mark configuration: what is filtered by and with which criteria
    /// (kept by their guids), the criteria value, and how the rule joins the next one. The value provider and
    /// comparer are found again from the guids when the configuration is used.
    /// </summary>
    [Serializable]
    public class SMFilter
    {
        public string FilterByGuid { get; set; }

        /// <summary>
        /// The empty comparer's until a criteria is chosen.
        /// </summary>
        public string FilterCriteriaGuid { get; set; } = EmptyCriteriaComparer.EmptyCriteriaComparerGUID;

        /// <summary>
        /// Criteria value, in API units.
        /// </summary>
        public string CriteriaApi { get; set; }

        public FilterBooleanOperation NextFilterJoinOperation { get; set; } = FilterBooleanOperation.And;

        [XmlIgnore]
        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }

        [XmlIgnore]
        public ICriteriaComparer<object> CriteriaComparer { get; set; }

        [XmlIgnore]
        public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; }

        [XmlIgnore]
        public IValueConverter<object, object> CriteriaValueConverterFromApi { get; set; }
    }
}
