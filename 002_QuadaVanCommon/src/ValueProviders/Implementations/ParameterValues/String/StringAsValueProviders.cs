/*
 * Reads a parameter through ParameterUtils' value-string reader, with an empty string when there
 * is none, instead of the stored-string reader used by StringByParamValueProvider; writes go
 * through the general setter.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String
{
    public class StringAsValueProviders : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        /// <summary>
        /// Only this constructor exists, so a parameter provider is supplied at creation, unlike
        /// the factory-built providers.
        /// </summary>
        public StringAsValueProviders(IValueProvider<Element, Parameter> parameterProvider)
        {
            ParameterProvider = parameterProvider;
        }

        public Object Provide(Element item)
        {
            return ParameterUtils.GetParameterValueAsValueStringNotNullable(ParameterProvider.Provide(item), "");
        }

        public bool SetValue(Element item, Object value)
        {
            return ParameterUtils.SetParameterValue(ParameterProvider.Provide(item), value);
        }
    }
}
