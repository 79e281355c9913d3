/*
 * Multi-composition filter that accepts every element. Filters starts as null and is never read by
 * this class.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class MultiCompositeElementFilterEmpty : IMultiCompositionFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public List<ICompositionFilter<Element>> Filters { get; set; }

        public bool Belongs(Element item)
        {
            return true;
        }

        /// <summary>
        /// Unlike the other composites, Reset does not forward the call to any children.
        /// </summary>
        public void Reset()
        {
        }
    }
}
