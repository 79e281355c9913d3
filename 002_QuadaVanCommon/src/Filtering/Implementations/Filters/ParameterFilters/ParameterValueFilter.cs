/*
 * Passes an element when its parameter value meets a single criteria string under the configured
 * comparer.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters
{
    public class ParameterValueFilter : IFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        
        public string Criteria { get; set; }
        public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }
        public ICriteriaComparer<object> CriteriaComparer { get; set; }
        /// <summary>
        /// Defaults to EmptyValueConverter; setting it to null makes Belongs throw.
        /// </summary>
        public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; } = new EmptyValueConverter();

        public bool Belongs(Element item)
        {
            // The criteria is converted before comparison. With no comparer set, every element
            // passes, and exceptions from the comparer are not caught here.
            return CriteriaComparer?.MeetsCriteria(item, ValueProvider, CriteriaValueConverterToApi.Convert(Criteria)) ?? true;
        }

        public void Reset() { }
    }
}
