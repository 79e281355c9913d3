/*
 * Writes computed elevations into a Length parameter of Revit elements, and reads a grid selection
 * to decide which elements and which parameter to use. CalculateElevationsGetDataFromDataGrid
 * turns the selected cells or rows of a DataGridView into elements, one category and a parameter
 * name, all returned through ref arguments. Those outputs, plus an elevation code, are what
 * CalculateElevationss or RecalculateElevations take. Both writers share one CalculateCoordinates
 * instance across their loop and map the code to one of its Calculate* methods.
 * SetCalculateElevationsMenu reports whether every element belongs to the active UI document.
 */
using Ac.Gui.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Static helpers with no fields, so no call depends on another having run first; the grid
    /// reader's ref outputs are the hand-off between them.
    /// </summary>
    public class CalculateElevations
    {
        /// <param name="code">
        ///  B - bottomElevationAtSharedLocation
        ///  C - centerElevationAtSharedLocation
        ///  T - topElevationAtSharedLocation
        ///  PB - bottomElevationAtProjectLocation
        ///  PC - centerElevationAtProjectLocation
        ///  PT - topElevationAtProjectLocation
        ///  LT - levelInGeometryElevationAtTopBoundingBox
        ///  LC - levelInGeometryElevationAtCenterBoundingBox
        ///  LB - levelInGeometryElevationAtBottomBoundingBox
        ///  LAT - levelInGeometryElevationAtTopOfLevelAboveBoundingBox
        ///  LAC - levelInGeometryElevationAtCenterOfLevelAboveBoundingBox
        ///  LAB - levelInGeometryElevationAtBottomOfLevelAboveBoundingBox
        /// </param> 
        public static void CalculateElevationss(string code, List<Element> elements, string parameterName, UIApplication uiApp, 
            bool initProgress = true, Level levelForReference = null)
        {
            // Progress is driven only when initProgress is true, so a caller running several
            // batches can pass false and run the progress display itself; the init, one step per
            // element and the call after the loop stay in step.
            if (initProgress)
            {
                Progress.ProgressInit(elements.Count);
            }

            // One calculator is built before the loop and serves every element of the batch.
            CalculateCoordinates calculateCoordinates = new CalculateCoordinates(uiApp, false);

            foreach (Element element in elements)
            {
                if (initProgress)
                {
                    Progress.ProgressNext();
                }

                // Elements whose parameter is missing, read-only or not of Length type get nothing
                // written, but they still advance the progress counter above.
                Parameter p = ParameterUtils.GetParameter(element, parameterName);
                if (p != null && !p.IsReadOnly && p.Definition.ParameterType == ParameterType.Length)
                {
                    double value = 0;
                    // SB, SC and ST are aliases of B, C and T, so both spellings give
                    // shared-location elevations. A code outside the listed cases leaves value at
                    // 0, and that 0 is still written by the Set call below.
                    switch (code)
                    {
                        case "B":
                        case "SB":
                            value = calculateCoordinates.CalculateSharedElevationBottom(element);
                            break;
                        case "C":
                        case "SC":
                            value = calculateCoordinates.CalculateSharedElevationCenter(element);
                            break;
                        case "T":
                        case "ST":
                            value = calculateCoordinates.CalculateSharedElevationTop(element);
                            break;

                        // The P codes use project location where the B, C and T codes use shared
                        // location.
                        case "PB":
                            value = calculateCoordinates.CalculateProjectElevationBottom(element);
                            break;
                        case "PC":
                            value = calculateCoordinates.CalculateProjectElevationCenter(element);
                            break;
                        case "PT":
                            value = calculateCoordinates.CalculateProjectElevationTop(element);
                            break;
                        // The L and LA codes pass levelForReference along; it is null when the
                        // caller omits it, and CalculateCoordinates decides what null means.
                        case "LT":
                            value = calculateCoordinates.CalculateLevelElevationTopBoundingBox(element, levelForReference);
                            break;
                        case "LC":
                            value = calculateCoordinates.CalculateLevelElevationCenterBoundingBox(element, levelForReference);
                            break;
                        case "LB":
                            value = calculateCoordinates.CalculateLevelElevationBottomBoundingBox(element, levelForReference);
                            break;
                        case "LAT":
                            value = calculateCoordinates.CalculateLevelAboveElevationTopBoundingBox(element, levelForReference);
                            break;
                        case "LAC":
                            value = calculateCoordinates.CalculateLevelAboveElevationCenterBoundingBox(element, levelForReference);
                            break;
                        case "LAB":
                            value = calculateCoordinates.CalculateLevelAboveElevationBottomBoundingBox(element, levelForReference);
                            break;
                    }

                    // Revit accepts Set only inside an open transaction, and this method does not
                    // start one, so the caller must hold it.
                    p.Set(value);
                }
            }

            if (initProgress)
            {
                // Called once after the loop, matching the ProgressInit call made before it.
                Progress.ProgressMargue();
            }
        }
        /// <returns>
        /// true - can show
        /// false - cant show
        /// </returns>
        public static bool SetCalculateElevationsMenu(List<Element> elements, UIApplication uiApp)
        {
            // Returns false at the first element whose document is not the active UI one; an empty
            // list gives true.
            foreach (Element element in elements)
            {
                if (!DocumentUtils.IsActiveUIDocument(uiApp, element.Document))
                {
                    return false;
                }
            }

            return true;
        }
        /// <param name="code">
        /// B - bottomElevationAtSharedLocation
        /// T - topElevationAtSharedLocation
        /// PB - bottomElevationAtProjectLocation
        /// PT - topElevationAtProjectLocation
        /// </param>
        public static void RecalculateElevations(string code, List<Element> elements, string parameterName, UIApplication uiApp)
        {
            // Same loop as CalculateElevationss but without progress or level codes, and its
            // filter checks only that the parameter exists and is of Length type, not IsReadOnly.
            CalculateCoordinates calculateCoordinates = new CalculateCoordinates(uiApp, false);

            foreach (Element element in elements)
            {
                Parameter p = ParameterUtils.GetParameter(element, parameterName);
                if (p != null && p.Definition.ParameterType == ParameterType.Length)
                {
                    double value = 0;
                    // Only B, T, PB and PT are mapped here; SB, ST or any other code leaves value
                    // at 0, and that 0 is then written.
                    switch (code)
                    {
                        case "B":
                            value = calculateCoordinates.CalculateSharedElevationBottom(element);
                            break;
                        case "T":
                            value = calculateCoordinates.CalculateSharedElevationTop(element);
                            break;

                        case "PB":
                            value = calculateCoordinates.CalculateProjectElevationBottom(element);
                            break;
                        case "PT":
                            value = calculateCoordinates.CalculateProjectElevationTop(element);
                            break;
                    }
                    p.Set(value);
                }
            }
        }

        /// <summary>
        /// Reads the grid selection into category, parameterName and elements, and returns true
        /// when a category could be fixed. The shape of the selection picks the branch: one cell,
        /// one row or cells in one row, cells in one column, or cells across several rows and
        /// columns. When the selected column's parameter cannot be used, or no single column
        /// applies, parameterName is replaced by what InstaceTextParametersGetter.GetParameter
        /// returns for the category and the Length type.
        /// </summary>
        public static bool CalculateElevationsGetDataFromDataGrid(ref Category category, ref string parameterName, ref List<Element> elements,
            ref DataGridView dg, Document doc)
        {
            // Short key passed to every InstaceTextParametersGetter.GetParameter call below.
            string currentShortKey = "BID";

            try
            {
                // One cell: the column name is the candidate parameter, and the row's "Id" cell
                // gives the element.
                if (dg.SelectedCells.Count == 1)
                {
                    bool isError = false;
                    Element newElement = null;
                    elements = new List<Element>();
                    parameterName = dg.Columns[dg.SelectedCells[0].ColumnIndex].Name;
                    // The "Id" cell value is cast to int and resolved in doc through
                    // CollectorUtils.GetElement.
                    newElement = CollectorUtils.GetElement(doc, (int)dg.Rows[dg.SelectedCells[0].RowIndex].Cells["Id"].Value);
                    if (newElement.Category != null)
                    {
                        category = newElement.Category;
                    }

                    StorageType firstStorageType = StorageType.None;
                    if (newElement != null)
                    {
                        Parameter p = ParameterUtils.GetParameter(newElement, parameterName);
                        if (p != null)
                        {
                            // A non-Length parameter only flags an error. That error later
                            // replaces the parameter name rather than rejecting the selection.
                            if (p.Definition.ParameterType != ParameterType.Length)
                            {
                                isError = true;
                            }
                            if (firstStorageType == StorageType.None)
                            {
                                firstStorageType = p.StorageType;
                            }
                            if (p.StorageType != firstStorageType)
                            {
                                isError = true;
                            }
                            // A read-only parameter still adds the element but flags an error, so
                            // the element is kept and only the parameter name is replaced.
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

                    // With a category the result is true either way; isError only decides whether
                    // the column name survives. For example, one cell in a read-only column gives
                    // one element, isError true, and a parameterName from the getter. A missing
                    // parameter leaves elements empty, which also counts as an error.
                    if (category != null)
                    {
                        if (elements.Count == 0)
                        {
                            isError = true;
                        }
                        if (isError)
                        {
                            parameterName = InstaceTextParametersGetter.GetParameter(doc, category, currentShortKey, ParameterType.Length, "", 0, 0, false, false);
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
                    // An element without a category is not added. Unless the caller passed a
                    // category in, the call then returns false.
                    if (newElement.Category != null)
                    {
                        elements.Add(newElement);
                        category = newElement.Category;
                    }

                    if (category != null)
                    {
                        parameterName = InstaceTextParametersGetter.GetParameter(doc, category, currentShortKey, ParameterType.Length, "", 0, 0, false, false);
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
                        // The first element with a category fixes the category; a later element of
                        // another category makes the whole call return false, so mixed selections
                        // are refused.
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

                        StorageType firstStorageType = StorageType.None;
                        if (newElement != null)
                        {
                            Parameter p = ParameterUtils.GetParameter(newElement, parameterName);
                            if (p != null)
                            {
                                if (p.Definition.ParameterType != ParameterType.Length)
                                {
                                    isError = true;
                                }
                                if (firstStorageType == StorageType.None)
                                {
                                    firstStorageType = p.StorageType;
                                }
                                if (p.StorageType != firstStorageType)
                                {
                                    isError = true;
                                }
                                // As in the single-cell branch, a read-only parameter adds the
                                // element and flags an error.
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

                    // Rows whose parameter is missing are left out of elements; if none remain,
                    // the getter chooses the parameter.
                    if (category != null)
                    {
                        if (elements.Count == 0)
                        {
                            isError = true;
                        }
                        if (isError)
                        {
                            parameterName = InstaceTextParametersGetter.GetParameter(doc, category, currentShortKey, ParameterType.Length, "", 0, 0, false, false);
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
                                // As in the column branch, a category mismatch returns false.
                                if (category.Id != newElement.Category.Id)
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    if (category != null)
                    {
                        parameterName = InstaceTextParametersGetter.GetParameter(doc, category, currentShortKey, ParameterType.Length, "", 0, 0, false, false);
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
            // Reached only when no selection shape matched.
            return false;
        }
    }
}
