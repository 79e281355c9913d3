using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Persistance
{
    /// <summary>
    /// Data column with its property
    /// </summary>
    public class MappingColumnData
    {
        /// <summary>
        /// column to store in
        /// </summary>
        public DataColumn AdditionalColumn { get; set; }
        /// <summary>
        /// elements to store
        /// </summary>
        public List<MappingElementInfo> ElementsForColumn { get; set; }
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="additionalColumn"></param>
        /// <param name="elementsForColumn"></param>
        public MappingColumnData(DataColumn additionalColumn, List<MappingElementInfo> elementsForColumn)
        {
            // The given references are kept as they are. Null for either argument is accepted and
            // not replaced.
            AdditionalColumn = additionalColumn;
            ElementsForColumn = elementsForColumn;
        }

    }
}
