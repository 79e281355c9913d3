using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Data source of a rule parameter shown as a combo box: a table (found again by its name after
    /// deserialisation), the columns to show, to store, to sort by and holding the object, and the values chosen.
    /// </summary>
    public class DataSourceData
    {
        public string DataTableName;

        public string DisplayName;

        public string ValueName;

        public string SortName;

        public string ObjectValueName;

        /// <summary>
        /// Values (of ValueName) of the chosen rows.
        /// </summary>
        public List<string> ValueStrings = new List<string>();

        [XmlIgnore]
        public DataTable DataTable { get; private set; }

        /// <summary>
        /// Takes the table and marks the chosen rows in its boolean column of that name (added when missing).
        /// </summary>
        public void SetData(DataTable dataTable, string selectedColumnName)
        {
            DataTable = dataTable;
            if (dataTable == null || string.IsNullOrEmpty(selectedColumnName))
                return;
            if (!dataTable.Columns.Contains(selectedColumnName))
                dataTable.Columns.Add(selectedColumnName, typeof(bool));
            foreach (DataRow row in dataTable.Rows)
                row[selectedColumnName] = ValueStrings.Contains(System.Convert.ToString(row[ValueName]));
        }

        /// <summary>
        /// The chosen values joined by ";" (the stored value of the parameter).
        /// </summary>
        public string GetValueByDisplayName()
        {
            return string.Join(";", ValueStrings);
        }

        /// <summary>
        /// The shown names of the chosen rows joined by ", "; the chosen values when the table is not there.
        /// </summary>
        public object ValueStrings_ToString()
        {
            if (DataTable == null || string.IsNullOrEmpty(DisplayName))
                return string.Join(", ", ValueStrings);
            return string.Join(", ", DataTable.Rows.Cast<DataRow>()
                .Where(x => ValueStrings.Contains(System.Convert.ToString(x[ValueName])))
                .Select(x => System.Convert.ToString(x[DisplayName])));
        }
    }
}
