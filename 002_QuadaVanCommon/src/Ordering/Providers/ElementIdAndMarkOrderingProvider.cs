/*
 * Supplies a fixed two-step element ordering. Each call builds a new list holding an ordering by
 * element id followed by an ordering by element mark.
 */
using QuadaVan.Common.Ordering.Implementations;
using QuadaVan.Common.Ordering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.Common.Ordering.Providers
{
    public class ElementIdAndMarkOrderingProvider : IProvider<List<IOrderBy<List<Element>>>>
    {
        public List<IOrderBy<List<Element>>> Provide()
        {
            // List position sets the order of the orderings. A fresh list per call means callers
            // may change it freely.
            return new List<IOrderBy<List<Element>>>
            {
                new OrderByElementsId(),
                new OrderByElementMark()
            };
        }

    }
}
