/*
 * Turns Revit elements into rows of a DataTable. NewTable creates the fixed bookkeeping and info
 * columns. AddRow appends one element's row, adding a typed column the first time each parameter
 * name appears, converting values for display and then overlaying a handed-in row.
 * BuildTableOpenings2 runs a list of element/row pairs through AddRow, collecting the parameters
 * seen in any row and those shared by all rows. Each row keeps its ElementInfoCS and its set of
 * editable parameter names in columns that the browser hides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Builds the element browser's table: one row per element, one column per parameter (values in display units),
    /// the element's information and the columns of the row handed with it.
    /// </summary>
    public class ElementsToDataTable
    {
        /// <summary>
        /// These columns are filled from ElementInfoCS. Parameters with these names are skipped, so
        /// they never overwrite the info values.
        /// </summary>
        public static readonly string[] InfoColumns = { "Category", "Family", "Type", "Level", "Mark" };

        /// <summary>
        /// When true, the type's parameters follow the instance ones. A same-named type parameter
        /// with the same column type then overwrites the instance value.
        /// </summary>
        private readonly bool _typeParameters;

        public ElementsToDataTable(bool typeParameters)
        {
            _typeParameters = typeParameters;
        }

        /// <summary>
        /// groupingParameters must not be null when addInfoColumns is true, and it gains one string
        /// entry per info column.
        /// </summary>
        public DataTable BuildTableOpenings2(List<Tuple<ElementInfoCS, DataRow>> dTuples, HashSet<string> hiddenColumns, HashSet<string> readOnlyColumns,
            ref Dictionary<string, ParameterInfo> allParameters, ref Dictionary<string, ParameterInfo> commonParameters, List<Document> allDocuments,
            bool onlyCommonParameters, bool addInfoColumns, ref Dictionary<string, ParameterInfo> groupingParameters)
        {
            DataTable table = NewTable();
            if (addInfoColumns)
            {
                foreach (string name in InfoColumns)
                {
                    if (!groupingParameters.ContainsKey(name))
                        groupingParameters.Add(name, new ParameterInfo(name, StorageType.String));
                }
            }
            // common starts as the first row's parameters and is narrowed by each later row. For
            // example, rows with {A,B,C} and {B,C,D} leave {B,C}. With no rows it stays null and
            // becomes an empty dictionary.
            Dictionary<string, ParameterInfo> common = null;
            foreach (Tuple<ElementInfoCS, DataRow> tuple in dTuples ?? new List<Tuple<ElementInfoCS, DataRow>>())
            {
                Dictionary<string, ParameterInfo> rowParameters = new Dictionary<string, ParameterInfo>();
                AddRow(table, tuple.Item1, tuple.Item2, rowParameters);
                foreach (KeyValuePair<string, ParameterInfo> pair in rowParameters)
                {
                    if (allParameters != null && !allParameters.ContainsKey(pair.Key))
                        allParameters.Add(pair.Key, pair.Value);
                }
                common = common == null ? rowParameters : common.Where(p => rowParameters.ContainsKey(p.Key)).ToDictionary(p => p.Key, p => p.Value);
                // The last row is the one just built, so read-only columns are taken out of its
                // editable set only.
                foreach (string column in readOnlyColumns ?? new HashSet<string>())
                {
                    if (table.Columns.Contains(column))
                        ((HashSet<string>)table.Rows[table.Rows.Count - 1]["AGAElementHIDParameters"]).Remove(column);
                }
            }
            commonParameters = common ?? new Dictionary<string, ParameterInfo>();
            // Columns of parameters not shared by every row are dropped. Columns from data rows
            // that are not named in allParameters stay, and nothing is dropped when allParameters
            // is null.
            if (onlyCommonParameters && allParameters != null)
            {
                foreach (string name in allParameters.Keys)
                {
                    if (!commonParameters.ContainsKey(name) && table.Columns.Contains(name))
                        table.Columns.Remove(name);
                }
            }
            return table;
        }

        /// <summary>
        /// An empty browser table with the columns every row has.
        /// </summary>
        public static DataTable NewTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("AGAElementHid", typeof(ElementInfoCS));
            table.Columns.Add("AGAElementHIDParameters", typeof(HashSet<string>));
            table.Columns.Add("UNIQUE_ID", typeof(string));
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("AGARowVisible", typeof(bool));
            table.Columns.Add("IS_VIRTUAL_ROW", typeof(bool));
            foreach (string name in InfoColumns)
                table.Columns.Add(name, typeof(string));
            return table;
        }

        /// <summary>
        /// Adds the row of an element (its parameters and information) and of the values of the row handed with it.
        /// </summary>
        public DataRow AddRow(DataTable table, ElementInfoCS info, DataRow data, Dictionary<string, ParameterInfo> allParameters)
        {
            DataRow row = table.NewRow();
            // Holds the names of writable parameters and becomes the row's AGAElementHIDParameters
            // set.
            HashSet<string> editable = new HashSet<string>();
            row["AGAElementHid"] = info;
            row["AGAElementHIDParameters"] = editable;
            Element element = info?.Element;
            if (element != null)
            {
                row["UNIQUE_ID"] = element.UniqueId;
                row["Id"] = element.Id.IntegerValue;
                row["Category"] = info.Category;
                row["Family"] = info.Family;
                row["Type"] = info.Type;
                row["Level"] = info.Level;
                row["Mark"] = info.Mark;
                List<Parameter> parameters = element.GetOrderedParameters().ToList();
                // A missing document or type just leaves the type parameters out.
                Element type = element.Document?.GetElement(element.GetTypeId());
                if (_typeParameters && type != null)
                    parameters.AddRange(type.GetOrderedParameters());
                foreach (Parameter parameter in parameters)
                {
                    string name = parameter.Definition?.Name;
                    if (string.IsNullOrEmpty(name) || InfoColumns.Contains(name))
                        continue;
                    // The first parameter seen under a name fixes its column type. A later one
                    // under the same name with another type, in this or any later row, is skipped.
                    // For example, an integer then a string named alike keeps only the integer.
                    Type columnType = GetColumnType(parameter);
                    if (!table.Columns.Contains(name))
                        table.Columns.Add(name, columnType);
                    else if (table.Columns[name].DataType != columnType)
                        continue;
                    // Parameters without a value are stored as DBNull.
                    row[name] = GetValue(parameter) ?? DBNull.Value;
                    if (!parameter.IsReadOnly)
                        editable.Add(name);
                    if (allParameters != null && !allParameters.ContainsKey(name))
                        allParameters.Add(name, new ParameterInfo(parameter, false));
                }
            }
            // Handed-in values are copied after the parameters, so they overwrite same-named
            // values of equal type. DBNull cells and type mismatches are skipped, and unknown
            // columns are added with the source column's type.
            if (data != null)
            {
                foreach (DataColumn column in data.Table.Columns)
                {
                    if (!table.Columns.Contains(column.ColumnName))
                        table.Columns.Add(column.ColumnName, column.DataType);
                    if (!(data[column] is DBNull) && table.Columns[column.ColumnName].DataType == column.DataType)
                        row[column.ColumnName] = data[column];
                }
            }
            // The defaults, visible and not virtual, apply only when no data row set these flags.
            if (row["AGARowVisible"] is DBNull)
                row["AGARowVisible"] = true;
            if (row["IS_VIRTUAL_ROW"] is DBNull)
                row["IS_VIRTUAL_ROW"] = false;
            table.Rows.Add(row);
            return row;
        }

        private static Type GetColumnType(Parameter parameter)
        {
            // Yes/No parameters are stored as integers but get bool columns. ElementId and any
            // other storage type get text columns.
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return typeof(double);
                case StorageType.Integer:
                    return parameter.Definition.ParameterType == ParameterType.YesNo ? typeof(bool) : typeof(int);
                default:
                    return typeof(string);
            }
        }

        private static object GetValue(Parameter parameter)
        {
            // Returns null for a parameter without a value, which AddRow turns into DBNull.
            if (!parameter.HasValue)
                return null;
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    // The raw double and the parameter's display unit type are passed to
                    // MyUnit.CovertFromAPI.
                    return MyUnit.CovertFromAPI(parameter.DisplayUnitType, parameter.AsDouble());
                case StorageType.Integer:
                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                        return parameter.AsInteger() == 1;
                    return parameter.AsInteger();
                case StorageType.String:
                    return parameter.AsString();
                default:
                    // ElementId and other storage types are stored as the parameter's formatted
                    // value text.
                    return parameter.AsValueString();
            }
        }
    }
}
