namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// One column of a data-reader table file, from its header "Name##UnitType##DisplayUnits".
    /// </summary>
    public class ColumnInfo
    {
        public ColumnInfo(string columnName, string unitTypeName, string units)
        {
            ColumnName = columnName;
            UnitTypeName = unitTypeName;
            Units = units;
        }

        public string ColumnName { get; }

        /// <summary>
        /// Unit type (or parameter type) named by the header.
        /// </summary>
        public string UnitTypeName { get; }

        /// <summary>
        /// Display units the file's values are written in; empty when the header names none.
        /// </summary>
        public string Units { get; }
    }
}
