/*
 * Treats two element pairs as equal when their cutting elements share both Id and GUID, whatever
 * their hosts. The hash joins the same two fields, so equal pairs always hash alike in sets and
 * dictionaries.
 */
using System.Collections.Generic;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;

namespace QuadaVan.Revit.Extentions.CutOpening.HelperClasses
{
    public class CuttingElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            // If either pair is null the result is not equal, even when both are null.
            if (x != null && y != null && x.CuttingElement.Id == y.CuttingElement.Id && x.CuttingElement.GUID == y.CuttingElement.GUID)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {

            return (pair.CuttingElement.GUID + pair.CuttingElement.Id.ToString()).GetHashCode();
        }
    }
}
