/*
 * Gathers from a DataGridView selection the elements, their shared category and the parameter
 * whose value is to be copied, and returns them through ref arguments. It follows the same four
 * selection shapes as the elevation grid reader: one cell, one row, cells in one column, or cells
 * spread over rows and columns. Where the selected column cannot serve, or no single column is
 * selected, parameterName is replaced by what
 * InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters returns for the category, the key
 * "BID" and the Text type. No parameter type or storage type is checked here.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows.Forms;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public class CopyValue
    {
        /// <summary>
        /// Returns true whenever a category could be fixed for the selection, and false on a
        /// category mismatch, on no category, or on any exception.
        /// </summary>
        public static bool CopyValueGetDataFromDataGrid(ref Category category, ref string parameterName, ref List<Element> elements,
            ref DataGridView dg, Document doc)
        {
            try
            {
                // One cell: the column name stays as parameterName unless the element's parameter
                // is read-only or missing.
                if (dg.SelectedCells.Count == 1)
                {
                    bool isError = false;
                    Element newElement = null;
                    elements = new List<Element>();
                    parameterName = dg.Columns[dg.SelectedCells[0].ColumnIndex].Name;
                    newElement = CollectorUtils.GetElement(doc, (int)dg.Rows[dg.SelectedCells[0].RowIndex].Cells["Id"].Value);
                    if (newElement.Category != null)
                    {
                        category = newElement.Category;
                    }
                    
                    if (newElement != null)
                    {
                        Parameter p = ParameterUtils.GetParameter(newElement, parameterName);
                        if (p != null)
                        {
                            // A read-only parameter adds the element but flags an error, so
                            // parameterName is replaced by the getter while the element stays in
                            // the list.
                            if (!p.IsReadOnly)
                            {
                                category = newElement.Category;
                                elements.Add(newElement);
                            }
                            else
                            {
                                elements.Add(newElement);
                                isError = true;
                            }
                        }
                    }

                    // One cell in a writable column returns true with that column name and one
                    // element. A column the element lacks returns true with an empty list and a
                    // name chosen by the getter.
                    if (category != null)
                    {
                        if (elements.Count == 0)
                        {
                            isError = true;
                        }
                        if (isError)
                        {
                            parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(doc, category, "BID", ParameterType.Text, "");
                            return true;
                        }
                        return true;
                    }

                    return false;
                }
                else if (dg.SelectedRows.Count == 1 || DgvUtils.IsSelectedCellsOnSameRow(dg.SelectedCells))
                {
                    Element newElement = null;
                    elements = new List<Element>();
                    newElement = CollectorUtils.GetElement(doc, (int)dg.Rows[dg.SelectedCells[0].RowIndex].Cells["Id"].Value);
                    if (newElement.Category != null)
                    {
                        elements.Add(newElement);
                        category = newElement.Category;
                    }

                    if (category != null)
                    {
                        parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(doc, category, "BID", ParameterType.Text, "");
                        return true;
                    }

                    return false;
                }
                else if (DgvUtils.IsSelectedCellsOnSameColumn(dg.SelectedCells))
                {
                    Element newElement = null;
                    bool isError = false;
                    elements = new List<Element>();
                    parameterName = dg.Columns[dg.SelectedCells[0].ColumnIndex].Name;
                    foreach (DataGridViewRow dgvr in DgvUtils.GetSelectedRows(dg))
                    {
                        newElement = CollectorUtils.GetElement(doc, (int)dgvr.Cells["Id"].Value);
                        // The first element with a category fixes the category; a later one of
                        // another category makes the whole call return false.
                        if (newElement.Category != null)
                        {
                            if (category == null)
                            {
                                category = newElement.Category;
                            }
                            else
                            {
                                if (category.Id != newElement.Category.Id)
                                {
                                    return false;
                                }
                            }
                        }

                        if (newElement != null)
                        {
                            Parameter p = ParameterUtils.GetParameter(newElement, parameterName);
                            if (p != null)
                            {
                                if (!p.IsReadOnly)
                                {
                                    category = newElement.Category;
                                    elements.Add(newElement);
                                }
                                else
                                {
                                    elements.Add(newElement);
                                    isError = true;
                                }
                            }
                        }
                    }

                    if (category != null)
                    {
                        if (elements.Count == 0)
                        {
                            isError = true;
                        }
                        // Any read-only or missing parameter among the rows sends the choice of
                        // name to the getter, while the collected elements are kept.
                        if (isError)
                        {
                            parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(doc, category, "BID", ParameterType.Text, "");
                            return true;
                        }
                        return true;
                    }

                    return false;
                }
                else if (dg.SelectedRows.Count > 1 || !DgvUtils.IsSelectedCellsOnSameRow(dg.SelectedCells))
                {
                    Element newElement = null;
                    elements = new List<Element>();
                    foreach (DataGridViewRow dgvr in DgvUtils.GetSelectedRows(dg))
                    {
                        newElement = CollectorUtils.GetElement(doc, (int)dgvr.Cells["Id"].Value);
                        if (newElement.Category != null)
                        {
                            elements.Add(newElement);
                            if (category == null)
                            {
                                category = newElement.Category;
                            }
                            else
                            {
                                if (category.Id != newElement.Category.Id)
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    if (category != null)
                    {
                        parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(doc, category, "BID", ParameterType.Text, "");
                        return true;
                    }

                    return false;
                }
            }
            catch
            {
                // Any exception while reading the grid or resolving elements is reported as false.
                return false;
            }
            // Reached when no selection shape matched.
            return false;
        }
    }
}
