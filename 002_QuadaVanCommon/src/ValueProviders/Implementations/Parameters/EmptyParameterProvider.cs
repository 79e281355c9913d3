/*
 * Parameter provider that returns null for every element, for wiring a value provider when there
 * is no parameter to read.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class EmptyParameterProvider : IValueProvider<Element, Parameter>
    {
        public EmptyParameterProvider()
        {
        }

        public Parameter Provide(Element item)
        {
            return null;
        }
    }
}
