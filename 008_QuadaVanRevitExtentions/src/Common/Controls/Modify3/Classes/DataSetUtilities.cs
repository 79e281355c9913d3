using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using QuadaVan.ElementExtentions.StorageClasses;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Row filters built from the openings tree, and column look-ups of tables.
    /// </summary>
    public static class DataSetUtilities
    {
        /// <summary>
        /// One (field, value) pair for each tag of the selected node and its parents; tags without a field are left
        /// out.
        /// </summary>
        public static List<KeyValue> GetKeyValueList4RowFilter(List<TreeViewTag> tags)
        {
            return tags.Where(x => x != null && !string.IsNullOrEmpty(x.FieldName))
                .Select(x => new KeyValue(x.FieldName, x.FieldValue == null || x.FieldValue == DBNull.Value ? string.Empty : x.FieldValue.ToString()))
                .ToList();
        }

        /// <summary>
        /// True when the table has a column of that name, the case ignored when asked.
        /// </summary>
        public static bool Contains(this DataColumnCollection columns, string name, bool ignoreCase)
        {
            if (!ignoreCase)
                return columns.Contains(name);
            return columns.Cast<DataColumn>().Any(x => string.Equals(x.ColumnName, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
