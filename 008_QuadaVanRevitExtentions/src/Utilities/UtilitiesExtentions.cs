using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Small extension methods of the part.
    /// </summary>
    public static class UtilitiesExtentions
    {
        public static bool FileExists(this string path)
        {
            // Null or blank text gives false without touching the disk.
            return !string.IsNullOrWhiteSpace(path) && File.Exists(path);
        }

        /// <summary>
        /// The date in the current culture's short date pattern.
        /// </summary>
        public static string GetDateInCurrentShortDateFormate(this DateTime date)
        {
            return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The resource manager of that base name, null when the list has none.
        /// </summary>
        public static ResourceManager GetResourceManager(this List<ResourceManager> resourceManagers, string baseName)
        {
            // A null list gives null. BaseName must match exactly, including case.
            return resourceManagers?.FirstOrDefault(x => x.BaseName == baseName);
        }

        /// <summary>
        /// The rows whose column holds the value.
        /// </summary>
        public static DataView GetDataView(this DataTable table, string columnName, object value)
        {
            var view = new DataView(table);
            if (value == null || value == DBNull.Value)
            {
                // A null and DBNull.Value both select rows where the column is empty.
                view.RowFilter = "[" + columnName + "] IS NULL";
            }
            else if (value is string || value is Guid || value is char)
            {
                // Single quotes are doubled for the filter syntax, so O'Neil becomes 'O''Neil'.
                view.RowFilter = "[" + columnName + "] = '" + value.ToString().Replace("'", "''") + "'";
            }
            else if (value is DateTime)
            {
                // A #…# literal with the invariant month/day order, so the current culture cannot
                // change which date is meant.
                view.RowFilter = "[" + columnName + "] = #" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            }
            else
            {
                // Invariant format keeps 1.5 as "1.5" rather than "1,5".
                view.RowFilter = "[" + columnName + "] = " + Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return view;
        }
    }
}
