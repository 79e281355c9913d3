/*
 * Gives the default grouping columns of the browser as ParameterInfo lists, one set for every
 * element and one for mechanical elements. Each call builds new lists, so a caller's changes do
 * not reach later calls.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.BIDGUI.BidDataTableBuilder
{
    /// <summary>
    /// Default grouping columns of the browser: those of every element, and those of MEP elements.
    /// </summary>
    public static class BidDataBidGroupingConstants
    {
        public static List<ParameterInfo> GetBidGroupingCommonParameterInfos()
        {
            return Create("Mark", "Type Mark", "Document", "Id", "Category", "Phase", "Family", "Type", "Level");
        }

        public static List<ParameterInfo> GetBidGroupingMechanicalParameterInfos()
        {
            return Create("System Name", "System Type", "Space Name", "Space Number", "Zone Name");
        }

        /// <summary>
        /// Every column is made with string storage, whatever the parameter holds, in the order the
        /// names are given.
        /// </summary>
        private static List<ParameterInfo> Create(params string[] names)
        {
            var result = new List<ParameterInfo>();
            foreach (string name in names)
                result.Add(new ParameterInfo(name, StorageType.String));
            return result;
        }
    }
}
