using System;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    /// <summary>
    /// Comparison of legacy element pairs (Main: the cutting element, Linked: the host), as ElementPair compares
    /// its own.
    /// </summary>
    public static class CutOutComparer
    {
        /// <summary>
        /// Same cutting category and cut category, same host, and, where both pairs know them, the same cutting
        /// element and host UniqueIds; or the same IFC element in the same host.
        /// </summary>
        public static bool IsEqual(PelreLiaElementPair xmlOpening, PelreLiaElementPair rvtOpening)
        {
            try
            {
                if (xmlOpening == null || rvtOpening == null)
                    return false;
                if (xmlOpening.Main.Category?.Name == rvtOpening.Main.Category?.Name &&
                    xmlOpening.Main.CutCategoryName == rvtOpening.Main.CutCategoryName &&
                    xmlOpening.Linked.Id == rvtOpening.Linked.Id)
                {
                    return SameIfBothKnown(xmlOpening.Main.GUID, rvtOpening.Main.GUID)
                        && SameIfBothKnown(xmlOpening.Linked.GUID, rvtOpening.Linked.GUID);
                }
                return xmlOpening.IsIFCElement
                    && !string.IsNullOrWhiteSpace(xmlOpening.IFC_GUID)
                    && xmlOpening.IFC_GUID == rvtOpening.IFC_GUID
                    && xmlOpening.Linked.Id == rvtOpening.Linked.Id;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Equal to the opening or to one of the openings joined into it, at any depth.
        /// </summary>
        public static bool IsEqualOrSubOpening(PelreLiaElementPair xmlOpening, PelreLiaElementPair rvtOpening)
        {
            if (IsEqual(xmlOpening, rvtOpening))
                return true;
            if (rvtOpening?.SubOpenings != null)
            {
                foreach (PelreLiaElementPair subOpening in rvtOpening.SubOpenings)
                {
                    if (IsEqualOrSubOpening(xmlOpening, subOpening))
                        return true;
                }
            }
            return false;
        }

        public static bool IsOpeningJoined(PelreLiaElementPair elementPair)
        {
            return elementPair?.SubOpenings != null && elementPair.SubOpenings.Count > 0;
        }

        /// <summary>
        /// The openings a joined opening is made of, down to those not joined themselves; the opening itself when it
        /// is not joined.
        /// </summary>
        public static List<PelreLiaElementPair> GetLowestLevelOpenings(PelreLiaElementPair elementPair)
        {
            var result = new List<PelreLiaElementPair>();
            AddLowestLevel(elementPair, result);
            return result;
        }

        private static void AddLowestLevel(PelreLiaElementPair elementPair, List<PelreLiaElementPair> result)
        {
            if (!IsOpeningJoined(elementPair))
            {
                result.Add(elementPair);
                return;
            }
            foreach (PelreLiaElementPair subOpening in elementPair.SubOpenings)
                AddLowestLevel(subOpening, result);
        }

        private static bool SameIfBothKnown(string guid1, string guid2)
        {
            return string.IsNullOrWhiteSpace(guid1) || string.IsNullOrWhiteSpace(guid2)
                || string.Equals(guid1, guid2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
