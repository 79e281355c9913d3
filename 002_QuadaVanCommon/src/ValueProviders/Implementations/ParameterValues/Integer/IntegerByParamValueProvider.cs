/*
 * Reads a parameter as an integer, passing 0 as the second argument to ParameterUtils, and writes
 * values back through its general setter, with the parameter chosen per element by
 * ParameterProvider.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer
{
    public class IntegerByParamValueProvider : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public IntegerByParamValueProvider(IValueProvider<Element, Parameter> parameterProvider)
        {
            ParameterProvider = parameterProvider;
        }

        /// <summary>
        /// Leaves ParameterProvider null, so it must be assigned before Provide or SetValue is
        /// called.
        /// </summary>
        public IntegerByParamValueProvider()
        {
        }

        public Object Provide(Element item)
        {
            return ParameterUtils.GetParameterValueAsInteger(ParameterProvider.Provide(item), 0);
        }

        public bool SetValue(Element item, Object value)
        {
            return ParameterUtils.SetParameterValue(ParameterProvider.Provide(item), value);
        }
    }
}
