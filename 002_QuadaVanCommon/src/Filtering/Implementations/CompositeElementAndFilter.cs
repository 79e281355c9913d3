/*
 * Groups element filters with logical AND. Belongs asks the child filters in list order and stops
 * at the first false. Reset is forwarded to each child.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using System.Linq;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositeElementAndFilter : ICompositionFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public List<IFilter<Element>> Filters { get; set; } = new List<IFilter<Element>>();

        public bool Belongs(Element item)
        {
            // All returns true for an empty list, so a new instance accepts every element.
            return Filters.All(f => f.Belongs(item));
        }

        public void Reset()
        {
            Filters?.ForEach(f => f.Reset());
        }
    }
}
