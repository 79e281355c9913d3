// Stand-in for the cut relations of Autodesk.Revit.DB.SolidSolidCutUtils and InstanceVoidCutUtils (Revit cannot be
// had here): the model keeps, for each cut element, the elements that cut it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        internal readonly List<ElementId> cuttingSolidIds = new List<ElementId>();
        internal readonly List<ElementId> cuttingVoidIds = new List<ElementId>();

        internal ICollection<ElementId> ExistingIds(List<ElementId> ids) => ids.Where(id => Document?.GetElement(id) != null).ToList();
    }

    public static partial class SolidSolidCutUtils
    {
        public static void AddCutBetweenSolids(Document document, Element solidToBeCut, Element cuttingSolid)
        {
            if (!CanElementCutElement(cuttingSolid, solidToBeCut, out _))
            {
                throw new ArgumentException("The element cannot cut the other element.");
            }
            // Unlike Revit, this stub adds the cut without needing an open transaction.
            solidToBeCut.cuttingSolidIds.Add(cuttingSolid.Id);
        }

        public static ICollection<ElementId> GetCuttingSolids(Element element) => element.ExistingIds(element.cuttingSolidIds);
    }

    public static partial class InstanceVoidCutUtils
    {
        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!CanBeCutWithVoid(element) || !IsVoidInstanceCuttingElement(cuttingInstance))
            {
                throw new ArgumentException("The instance cannot cut the element with its voids.");
            }
            // Unlike Revit, this stub adds the cut without needing an open transaction.
            element.cuttingVoidIds.Add(cuttingInstance.Id);
        }

        public static ICollection<ElementId> GetCuttingVoidInstances(Element element) => element.ExistingIds(element.cuttingVoidIds);
    }
}
