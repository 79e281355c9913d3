using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.Forms;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses
{
    /// <summary>
    /// Lets the user choose a parameter of the elements of a category (for copy value, calculate elevations...):
    /// the parameters of a placed instance, of a parameter type, those whose name starts with the key first.
    /// </summary>
    public static partial class InstaceTextParametersGetter
    {
        private const string ColumnName_ParameterName = "Parameter Name";
        private const string ColumnName_Parameter = "Parameter";

        /// <summary>
        /// A visible, writable instance parameter of the type chosen by the user; empty when cancelled or none.
        /// </summary>
        public static string GetAllVisibleNotReadOnlyParameters(Document document, Category category, string key, ParameterType parameterType, string title)
        {
            return GetParameter(document, category, key, parameterType, title, 0, 0, false, false);
        }

        /// <summary>
        /// A visible instance parameter of the type chosen by the user (read-only ones and type parameters too when
        /// asked), in a window of the size given (0: default); empty when cancelled or none.
        /// </summary>
        public static string GetParameter(Document document, Category category, string key, ParameterType parameterType, string title,
            int width, int height, bool includeReadOnly, bool includeTypeParameters)
        {
            DataTable table = GetParametersTable(document, category, key, parameterType, includeReadOnly, includeTypeParameters);
            if (table.Rows.Count == 0)
                return string.Empty;

            using (var form = new FormShowData(table.DefaultView, title, DataGridViewSelectionMode.FullRowSelect, new[] { true, true },
                new[] { 300 }, new[] { ColumnName_ParameterName + " [" + parameterType + "]", ColumnName_Parameter }, width))
            {
                if (height > 0)
                    form.Height = height;
                form.dataGrid.MultiSelect = false;
                form.ShowDataCellDoubleClick += FormShowData_CellDoubleClick;
                if (form.ShowDialog() != DialogResult.OK || form.dataGrid.SelectedRows.Count == 0)
                    return string.Empty;
                return form.dataGrid.SelectedRows[0].Cells[ColumnName_ParameterName].Value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// A double-click on a row of the parameter list chooses it: the list's window closes with OK.
        /// </summary>
        public static void FormShowData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || !(sender is DataGridView grid))
                return;
            Form form = grid.FindForm();
            if (form == null)
                return;
            grid.Rows[e.RowIndex].Selected = true;
            form.DialogResult = DialogResult.OK;
            form.Close();
        }

        /// <summary>
        /// Rows (name, parameter) of the matching parameters of the first placed element of the category, by name,
        /// those starting with the key first.
        /// </summary>
        private static DataTable GetParametersTable(Document document, Category category, string key, ParameterType parameterType, bool includeReadOnly, bool includeTypeParameters)
        {
            var table = new DataTable();
            table.Columns.Add(ColumnName_ParameterName, typeof(string));
            table.Columns.Add(ColumnName_Parameter, typeof(object));
            Element element = new FilteredElementCollector(document).OfCategory((BuiltInCategory)category.Id.IntegerValue).WhereElementIsNotElementType().FirstElement();
            if (element == null)
                return table;

            IEnumerable<Parameter> parameters = element.Parameters.Cast<Parameter>();
            if (includeTypeParameters && document.GetElement(element.GetTypeId()) is Element type)
                parameters = parameters.Concat(type.Parameters.Cast<Parameter>());
            var matching = parameters
                .Where(x => x.Definition != null && x.Definition.ParameterType == parameterType && (includeReadOnly || !x.IsReadOnly) && IsVisible(x))
                .GroupBy(x => x.Definition.Name).Select(x => x.First())
                .OrderBy(x => string.IsNullOrEmpty(key) || !x.Definition.Name.StartsWith(key) ? 1 : 0)
                .ThenBy(x => x.Definition.Name);
            foreach (Parameter parameter in matching)
                table.Rows.Add(parameter.Definition.Name, parameter);
            return table;
        }

        private static bool IsVisible(Parameter parameter)
        {
            if (parameter.Definition is InternalDefinition internalDefinition)
                return internalDefinition.Visible;
            if (parameter.Definition is ExternalDefinition externalDefinition)
                return externalDefinition.Visible;
            return true;
        }
    }
}
