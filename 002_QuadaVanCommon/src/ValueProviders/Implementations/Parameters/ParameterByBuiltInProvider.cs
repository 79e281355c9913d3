/*
 * Looks up one built-in parameter, fixed at construction, directly on the given element; the type
 * and family variants look on related elements instead.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByBuiltInProvider : IValueProvider<Element, Parameter>
    {
        private BuiltInParameter _parameter;

        public ParameterByBuiltInProvider(BuiltInParameter parameter)
        {
            _parameter = parameter;
        }

        public Parameter Provide(Element item)
        {
            return ParameterUtils.GetParameter(item, _parameter);
        }
    }
}
