/*
 * Reads a parameter through ParameterUtils' non-nullable string reader, with an empty string as
 * the fallback argument, and writes values back through its general setter.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String
{
    public class StringByParamValueProvider : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public StringByParamValueProvider(IValueProvider<Element, Parameter> parameterProvider)
        {
            ParameterProvider = parameterProvider;
        }

        /// <summary>
        /// Leaves ParameterProvider null, which is how the factory creates it, so ParameterProvider
        /// must be set before Provide or SetValue is called.
        /// </summary>
        public StringByParamValueProvider()
        {
        }

        public Object Provide(Element item)
        {
            return ParameterUtils.GetParameterValueAsStringNotNullable(ParameterProvider.Provide(item), "");
        }

        public bool SetValue(Element item, Object value)
        {
            return ParameterUtils.SetParameterValue(ParameterProvider.Provide(item), value);
        }
    }
}
