/*
 * Lazily yields the elements of the container's document that pass a Revit ElementFilter in the
 * collector and then an IFilter check. Nothing runs until the caller iterates, and each MoveNext
 * pulls the next collected element through both filters.
 */
using System.Collections;
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementExtentions;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementValues
{
    public class ElementsProviderByElementFilerProvider : IProvider<IEnumerable<Element>>
    {
        private ElementFilter _collectorFilter;
        private DocumentContainer _docH;
        private IFilter<Element> _filter;

        public ElementsProviderByElementFilerProvider(DocumentContainer docH, ElementFilter collectorFilter, IFilter<Element> filter)
        {
            _docH = docH;
            _collectorFilter = collectorFilter;
            _filter = filter;
        }

        public IEnumerable<Element> Provide()
        {
            var col = new FilteredElementCollector(_docH.Doc);
            var elementsEnumeration = col.WherePasses(_collectorFilter).GetEnumerator();
            while (elementsEnumeration.MoveNext())
            {
                // A null filter makes the comparison false for every element, so without a filter
                // nothing is yielded, and an element is kept only when Belongs returns exactly
                // true.
                if (_filter?.Belongs(elementsEnumeration.Current) != true)
                {
                    continue;
                }

                yield return elementsEnumeration.Current;
            }
        }
    }
}
