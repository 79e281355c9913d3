/*
 * Groups element filters with logical OR. Belongs returns true as soon as any child accepts the
 * element, and Reset is forwarded to each child.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.Implementations
{
    public class CompositeElementOrFilter : ICompositionFilter<Element>
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public List<IFilter<Element>> Filters { get; set; } = new List<IFilter<Element>>();

        public bool Belongs(Element item)
        {
            // Any returns false for an empty list, so a new instance rejects every element.
            return Filters.Any(f => f.Belongs(item));
        }

        public void Reset()
        {
            Filters?.ForEach(f => f.Reset());
        }
    }
}
