/*
 * Looks up a parameter by the name fixed at construction directly on the element, through
 * ParameterUtils and without the shared-flag filter of the AndSharedOrNot variant.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByParameterNameProvider : IValueProvider<Element, Parameter>
    {
        private string _parameterName;

        public ParameterByParameterNameProvider(string parameterName)
        {
            _parameterName = parameterName;
        }

        public Parameter Provide(Element item)
        {
            return ParameterUtils.GetParameter(item, _parameterName);
        }
    }
}
