/*
 * A plain, settable description of one filterable element value. It bundles the value provider,
 * the comparers offered for that value, a checker for criteria input and two criteria converters.
 * It has no behaviour of its own, and all its members start null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueChecking.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Implementations.FiltersBy
{
    public class ElementFilterBy : IFilterBy<Element, object>
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }

        /// <summary>
        /// Comparers offered for this value, such as one of the CriteriaProvider lists.
        /// FilterVmModel exposes the current filter's list as AvailableCriterias.
        /// </summary>
        public List<ICriteriaComparer<object>> Criterias { get; set; }

        public IValueCheckForObject CriteriaValueChecker { get; set; }

        public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; }

        public IValueConverter<object, object> CriteriaValueConverterFromApi { get; set; }
    }
}
