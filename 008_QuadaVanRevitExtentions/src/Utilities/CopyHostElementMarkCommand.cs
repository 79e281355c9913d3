using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.ElementUtils;
using QuadaVan.Utilities;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// What a browser command that writes a parameter works on: the elements of the selected rows, their common
    /// category, and the parameter of the selected column.
    /// </summary>
    public static class CopyHostElementMarkCommand
    {
        public static bool CopyHostElementMarkGetDataFromDataGridREFACTORED(out bool result, ref Category commonCategory, ref string parameterName,
            ref List<Element> elements, ref DataGridView dg, Document doc, bool useAllCategories, bool parameterMayBeNull = false)
        {
            return CopyHostElementMarkGetDataFromDataGridREFACTORED(out result, ref commonCategory, ref parameterName, ref elements, ref dg, doc,
                ParameterType.Text, useAllCategories, parameterMayBeNull);
        }

        /// <summary>
        /// False when no element is selected or, unless useAllCategories, the elements are of several categories.
        /// Else true, with the elements and the first element's category; when the selected cells are in one column
        /// that column is the parameter, and result tells that the user must choose the parameter instead (a whole
        /// row is selected, or an element lacks the parameter (unless parameterMayBeNull), has it read-only or of
        /// another type than paramType).
        /// </summary>
        public static bool CopyHostElementMarkGetDataFromDataGridREFACTORED(out bool result, ref Category commonCategory, ref string parameterName,
            ref List<Element> elements, ref DataGridView dg, Document doc, ParameterType paramType, bool useAllCategories, bool parameterMayBeNull = false)
        {
            result = false;
            elements = new List<Element>();
            foreach (DataGridViewRow row in DgvUtils.GetSelectedRows(dg))
            {
                Element element = dg.Columns.Contains("Id") && row.Cells["Id"].Value is int id ? CollectorUtils.GetElement(doc, id) : null;
                if (element != null)
                    elements.Add(element);
            }
            if (elements.Count == 0)
                return false;

            Category category = elements[0].Category;
            commonCategory = category;
            if (!useAllCategories && elements.Any(x => x.Category == null || category == null || x.Category.Id != category.Id))
                return false;

            bool oneColumn = dg.SelectedRows.Count == 0 && DgvUtils.IsSelectedCellsOnSameColumn(dg.SelectedCells);
            if (!oneColumn)
            {
                result = true;
                return true;
            }

            parameterName = dg.Columns[dg.SelectedCells[0].ColumnIndex].Name;
            foreach (Element element in elements)
            {
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                if (parameter == null)
                {
                    if (!parameterMayBeNull)
                        result = true;
                }
                else if (parameter.IsReadOnly || (paramType != ParameterType.Text && parameter.Definition.ParameterType != paramType))
                {
                    result = true;
                }
            }
            return true;
        }
    }
}
