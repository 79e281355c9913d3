/*
 * Runs a filtered element provider and casts each returned element to T, so callers get a typed
 * list; a null or empty result becomes a new empty list.
 */
using System.Collections.Generic;
using System.Linq;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.Elements
{
    public class ElementProviderWithCast<T> : IValueProvider<Document, List<T>>
    {
        public ElementsProviderWithFiler Provider { get; set; }

        public ElementProviderWithCast(ElementsProviderWithFiler elementProvider)
        {
            Provider = elementProvider;
        }

        public List<T> Provide(Document doc)
        {
            var list = Provider.Provide(doc);
            if (!CollectionUtils.IsNullOrEmptyIList(list))
            {
                // Cast is deferred, so the first element that is not a T throws
                // InvalidCastException while ToList enumerates.
                return list.Cast<T>().ToList();
            }

            return new List<T>();
        }
    }
}
