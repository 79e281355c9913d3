/*
 * Reads and writes a numeric value on an element through the parameter that ParameterProvider
 * picks for it. Reads go through ParameterUtils' non-nullable double reader, and writes go through
 * its general setter.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using ParameterUtils = QuadaVan.ElementUtils.ParameterUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double
{
    public class DoubleByParamValueProvider : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public DoubleByParamValueProvider(IValueProvider<Element, Parameter> parameterProvider)
        {
            ParameterProvider = parameterProvider;
        }

        /// <summary>
        /// This constructor leaves ParameterProvider null, so it must be assigned before Provide or
        /// SetValue runs, as with the factory's products.
        /// </summary>
        public DoubleByParamValueProvider()
        {
        }

        public Object Provide(Element item)
        {
            return ParameterUtils.GetParameterValueAsDoubleNotNullable(ParameterProvider.Provide(item));
        }

        public bool SetValue(Element item, Object value)
        {
            return ParameterUtils.SetParameterValue(ParameterProvider.Provide(item), value);
        }
    }
}
