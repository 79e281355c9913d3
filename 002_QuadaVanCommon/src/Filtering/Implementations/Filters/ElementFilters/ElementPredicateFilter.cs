/*
 * Passes elements for which a caller-supplied predicate returns true.
 */
using Autodesk.Revit.DB;
using System;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters
{
    public class ElementPredicateFilter : IFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public Predicate<Element> PredicateFunc { get; set; }

        public ElementPredicateFilter(Predicate<Element> predicateFunc)
        {
            // Null is rejected here, but the public setter can still replace the predicate later.
            if (predicateFunc == null)
                throw new ArgumentNullException("Predicate function cannot be null");

            PredicateFunc = predicateFunc;
        }

        public bool Belongs(Element item)
        {
            // If PredicateFunc was later set to null, every element passes. Exceptions from the
            // predicate are not caught.
            return PredicateFunc?.Invoke(item) ?? true;
        }

        public void Reset() { }
    }
}
