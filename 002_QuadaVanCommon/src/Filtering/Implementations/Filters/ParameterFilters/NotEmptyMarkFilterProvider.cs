/*
 * Builds a parameter filter on the element's Mark value. The Mark built-in parameter is read as a
 * string, the criteria is passed on unchanged, and the result is checked with IsStringNotEmpty.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Repository.Data.Factory.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters
{
    public class NotEmptyMarkFilterProvider : IFactory<IFilter<Element>>
    {
        public IFilter<Element> Construct()
        {
            // Each call returns a new filter instance, but all of them share the same Guid and
            // Name. The criteria is the empty string, and EmptyValueConverter passes it on to the
            // comparer.
            return new ParameterValueFilter
            {
                Guid = "B2CBD078-B5F7-4CE0-8BF1-7239A497F5E9",
                Name = "Not empty Mark",
                Criteria = "",
                ValueProvider = new StringByParamValueProvider(new ParameterByBuiltInProvider(BuiltInParameter.ALL_MODEL_MARK)),
                CriteriaValueConverterToApi = new EmptyValueConverter(), 
                CriteriaComparer = new IsStringNotEmpty()
            };
        }
    }
}
