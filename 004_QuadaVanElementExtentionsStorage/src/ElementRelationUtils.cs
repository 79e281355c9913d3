using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// elements that cut an element or are hosted by it
    /// </summary>
    public static class ElementRelationUtils
    {
        /// <summary>
        /// elements whose solids cut the element
        /// </summary>
        public static List<Element> GetSolidCuttingElements(this Element e)
        {
            return GetElements(e, SolidSolidCutUtils.GetCuttingSolids(e));
        }

        /// <summary>
        /// family instances that cut the element with their voids
        /// </summary>
        public static List<Element> GetInstanceVoidCuttingElements(this Element e)
        {
            return GetElements(e, InstanceVoidCutUtils.GetCuttingVoidInstances(e));
        }

        /// <summary>
        /// family instances that the element hosts
        /// </summary>
        public static List<Element> GetHostedElements(this Element e)
        {
            return new FilteredElementCollector(e.Document).OfClass(typeof(FamilyInstance))
                .Where(x => (x as FamilyInstance).Host?.Id == e.Id).ToList();
        }

        /// <summary>
        /// the element with its host (the extension form of ElementInfoCS.GetHostData)
        /// </summary>
        public static ElementInfoCS GetHostData(this Element e)
        {
            return ElementInfoCS.GetHostData(e);
        }

        private static List<Element> GetElements(Element e, ICollection<ElementId> ids)
        {
            return ids.Select(id => e.Document.GetElement(id)).Where(x => x != null).ToList();
        }
    }
}
