/*
 * Holds two equality comparers for element pairs keyed only on the host side. The first matches
 * hosts by Id and GUID. The second matches them by family and type name. Each builds its hash from
 * the same fields it compares.
 */
using System.Collections.Generic;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;

namespace QuadaVan.Revit.Extentions.CutOpening.HelperClasses
{
    public class HostElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null && x.HostElement.Id == y.HostElement.Id && x.HostElement.GUID == y.HostElement.GUID)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            return (pair.HostElement.GUID + pair.HostElement.Id.ToString()).GetHashCode();
        }
    }

    /// <summary>
    /// Groups pairs whose hosts share a family name and a type name even when they are different
    /// elements.
    /// </summary>
    public class HostElementPairByNameComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            // A null pair on either side is never equal.
            if (x != null && y != null && x.HostFamilyName == y.HostFamilyName && x.HostTypeName == y.HostTypeName)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            // The names are joined with no separator, so "ab"+"c" and "a"+"bc" hash alike; Equals
            // still tells them apart.
            return (pair.HostFamilyName + pair.HostTypeName).ToString().GetHashCode();
        }
    }
}
