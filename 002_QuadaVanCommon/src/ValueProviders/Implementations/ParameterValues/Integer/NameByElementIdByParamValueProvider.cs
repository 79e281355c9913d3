/*
 * Resolves an ElementId parameter to its element in the item's document and returns that element's
 * Name. Writes still go through ParameterUtils' general setter. Only the constructor taking a
 * parameter provider exists here.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer
{
    public class NameByElementIdByParamValueProvider : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public NameByElementIdByParamValueProvider(IValueProvider<Element, Parameter> parameterProvider)
        {
            ParameterProvider = parameterProvider;
        }

        public Object Provide(Element item)
        {
            // The null-conditional yields null instead of throwing when no element is resolved,
            // but a null item still throws on Document.
            return ParameterUtils.GetParameterValueAsElement(item.Document, ParameterProvider.Provide(item))?.Name;
        }

        public bool SetValue(Element item, Object value)
        {
            return ParameterUtils.SetParameterValue(ParameterProvider.Provide(item), value);
        }
    }
}
