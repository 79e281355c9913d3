/*
 * Null-object getter and setter: reading yields null and writing reports success without touching
 * the element; the factory returns it for a null parameter or an unhandled storage type.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues
{
    public class EmptyValueProvider : IValueGeterAndSetter<Element, Object>
    {
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; }

        public Object Provide(Element item)
        {
            return null;
        }

        public bool SetValue(Element item, Object value)
        {
            return true;
        }
    }
}
