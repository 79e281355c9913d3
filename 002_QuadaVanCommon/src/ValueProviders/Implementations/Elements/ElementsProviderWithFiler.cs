/*
 * Wraps another document-to-elements provider and drops the elements its filter rejects. Both
 * collaborators must be supplied at construction, and the inner provider's list is filtered in
 * place and returned as the result.
 */
using System;
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.Elements
{
    public class ElementsProviderWithFiler : IValueProvider<Document, List<Element>>
    {
        public IValueProvider<Document, List<Element>> ElementsProvider { get; set; }

        public IFilter<Element> MultiElementsFilter { get; set; }

        public ElementsProviderWithFiler(IValueProvider<Document, List<Element>> elementsProvider, IFilter<Element> multiElementsFilter)
        {
            if (elementsProvider == null || multiElementsFilter == null)
            {
                // Rejecting a missing dependency here lets Provide call both without checking
                // them.
                throw new ArgumentNullException();
            }
            
            ElementsProvider = elementsProvider;
            MultiElementsFilter = multiElementsFilter;
        }

        
        public List<Element> Provide(Document doc)
        {
            var list = ElementsProvider.Provide(doc);

            // A null list from the inner provider is passed back as null, and an empty one is
            // returned unchanged.
            if (!CollectionUtils.IsNullOrEmptyIList(list))
            {
                // RemoveAll mutates the very list the inner provider returned, so if that provider
                // hands out a list it keeps, the list shrinks there too.
                list.RemoveAll(x => !MultiElementsFilter.Belongs(x));
            }

            return list;
        }
    }
}
