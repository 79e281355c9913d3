/*
 * Default filter-by choice in which every member is filled in beforehand with an Empty
 * implementation. Unlike ElementFilterBy, none of its members starts as null, while all of them
 * stay settable.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueChecking.Implementations;
using QuadaVan.Common.ValueChecking.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues;
using QuadaVan.Common.ValueProviders.Interfaces;
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Implementations.FiltersBy
{
    public class EmptyFilterBy : IFilterBy<Element, object>
    {
        public string Guid { get; set; } = "3B4F5008-E173-4FDD-9692-78D87FF0E2C5";
        public string Name { get; set; } = Ac.Mui.Localization.GetString("globalCaptionSearchNone", "None");

        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; } = new EmptyValueProvider();

        /// <summary>
        /// The single EmptyCriteriaComparer in this list means that a view model showing this
        /// filter offers exactly one criteria, and that criteria accepts every element. The same
        /// comparer is also the fallback for FilterVmModel.CurrentCriteria.
        /// </summary>
        public List<ICriteriaComparer<object>> Criterias { get; set; } = new List<ICriteriaComparer<object>>()
        {
            new EmptyCriteriaComparer()
        };

        public IValueCheckForObject CriteriaValueChecker { get; set; } = new EmptyValueChecker();

        public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; } = new EmptyValueConverter();

        public IValueConverter<object, object> CriteriaValueConverterFromApi { get; set; } = new EmptyValueConverter();
    }
}
