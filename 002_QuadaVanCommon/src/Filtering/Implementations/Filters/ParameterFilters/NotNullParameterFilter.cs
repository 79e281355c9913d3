/*
 * Passes elements for which the parameter provider returns a parameter, not null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters
{
    /// <summary>
    /// Filter which keeps only elements where there is this parameter
    /// </summary>
    public class NotNullParameterFilter : IFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        
        public IValueProvider<Element, Parameter> ValueProvider { get; set; }

        public NotNullParameterFilter(IValueProvider<Element, Parameter> valueProvider)
        {
            ValueProvider = valueProvider;
        }

        public bool Belongs(Element item)
        {
            try
            {
                // A null ValueProvider, or any exception from it, makes the element fail rather
                // than throw.
                return ValueProvider.Provide(item) != null;
            }
            catch { }

            return false;
        }

        public void Reset() { }
    }
}
