/*
 * Reads a built-in parameter from the element's type, resolved by ElementInfoUtils.GetElementType,
 * so type-level values can be reached from an instance.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByTypeBuiltInProvider : IValueProvider<Element, Parameter>
    {
        private BuiltInParameter _parameter;

        public ParameterByTypeBuiltInProvider(BuiltInParameter parameter)
        {
            _parameter = parameter;
        }

        public Parameter Provide(Element item)
        {
            return ParameterUtils.GetParameter(ElementInfoUtils.GetElementType(item), _parameter);
        }
    }
}
