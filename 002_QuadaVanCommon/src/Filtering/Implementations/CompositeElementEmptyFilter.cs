/*
 * Composition filter that accepts every element whatever its children would say. The children are
 * touched only by Reset, which skips a null list.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositeElementEmptyFilter : ICompositionFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        /// <summary>
        /// This list has no initializer, so it starts as null until it is assigned.
        /// </summary>
        public List<IFilter<Element>> Filters { get; set; }

        public bool Belongs(Element item)
        {
            return true;
        }

        public void Reset()
        {
            Filters?.ForEach(f => f.Reset());
        }
    }
}
