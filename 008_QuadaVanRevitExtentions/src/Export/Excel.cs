using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace QuadaVan.Revit.Extentions.Export
{
    /// <summary>
    /// Export of tables to a spreadsheet: a CSV file (UTF-8, which Excel opens) in the temporary folder, opened for
    /// the user.
    /// </summary>
    public static class Excel
    {
        public static void ExportToExcel(DataTable table)
        {
            string path = Path.Combine(Path.GetTempPath(), (string.IsNullOrEmpty(table.TableName) ? "Export" : table.TableName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv");
            File.WriteAllText(path, ToCsv(table), Encoding.UTF8);
            try
            {
                Process.Start(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The table as CSV: a header line, then a line a row; values holding a separator or quotes are quoted.
        /// </summary>
        public static string ToCsv(DataTable table)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(x => Quote(x.ColumnName))));
            foreach (DataRow row in table.Rows)
            {
                sb.AppendLine(string.Join(",", row.ItemArray.Select(x => Quote(Convert.ToString(x)))));
            }
            return sb.ToString();
        }

        private static string Quote(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
