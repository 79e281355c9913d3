/*
 * Looks up a parameter by name on the element's type, resolved by ElementInfoUtils.GetElementType,
 * instead of on the element itself.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByTypeParameterNameProvider : IValueProvider<Element, Parameter>
    {
        private string _parameterName;

        public ParameterByTypeParameterNameProvider(string parameterName)
        {
            _parameterName = parameterName;
        }

        public Parameter Provide(Element item)
        {
            return ParameterUtils.GetParameter(ElementInfoUtils.GetElementType(item), _parameterName);
        }
    }
}
