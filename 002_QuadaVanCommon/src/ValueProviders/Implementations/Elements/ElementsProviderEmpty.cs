/*
 * Null-object element provider: whatever document it gets, it returns a new empty list, never null
 * and never shared between calls.
 */
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.Common.ValueProviders.Implementations.Elements
{
    public class ElementsProviderEmpty : IValueProvider<Document, List<Element>>
    {
        public List<Element> Provide(Document doc)
        {
            return new List<Element>();
        }
    }
}
