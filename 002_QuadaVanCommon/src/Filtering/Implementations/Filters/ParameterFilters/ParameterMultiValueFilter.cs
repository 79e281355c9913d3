/*
 * Passes an element when its parameter value meets at least one of several criteria strings. Each
 * criteria string is converted and handed to the same comparer and value provider.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters
{
    /// <summary>
    /// Compares if parameter value belongs to criteria collection
    /// </summary>
    public class ParameterMultiValueFilter : IFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public List<string> Criteria { get; set; }
        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }
        public ICriteriaComparer<object> CriteriaComparer { get; set; }
        /// <summary>
        /// Defaults to EmptyValueConverter; setting it to null makes Belongs throw.
        /// </summary>
        public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; } = new EmptyValueConverter();

        public bool Belongs(Element item)
        {
            // An empty Criteria list gives false, and a null list throws. If CriteriaComparer is
            // null, any non-empty list passes. For example, criteria ["A","B"] passes an element
            // whose value meets "B", and checking stops at the first match.
            return Criteria.Any(c => CriteriaComparer?.MeetsCriteria(item, ValueProvider, CriteriaValueConverterToApi.Convert(c)) ?? true);
        }

        public void Reset() { }
    }
}
