using System;
using System.Collections.Generic;

using QuadaVan.ElementExtentions.StorageClasses;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Saved sort and filter of the browser: the tree's row filter, the grid's row filter and the sort columns.
    /// </summary>
    [Serializable]
    public class SortFilterSerialization2
    {
        public List<KeyValue> RowFilter { get; set; } = new List<KeyValue>();

        public List<KeyValue> RowFilterGrid { get; set; } = new List<KeyValue>();

        public List<string> Sort { get; set; } = new List<string>();
    }
}
