/*
 * Holds the context-menu handlers of an element browser grid of Revit elements: copying one
 * parameter's values into another, calculating values for a parameter (plainly or with saved
 * formulas), and moving spaces to a zone. The copy and calculate commands first call
 * CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED to get the target
 * parameter name, category and elements from the grid. They may then ask the user for the target
 * parameter, and they widen a single-element selection to the whole category. Values are written
 * with Parameter.Set or ParameterUtils.SetParameterValue, and RefreshDataLIGHT then redraws the
 * target column. When the hosting form is not modal, the handlers open their own Revit
 * Transaction, because Revit accepts document changes only inside a started transaction.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using QuadaVan.Revit.Extentions.CalculateValue;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.Extentions.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities.AppDomainUtils;
using System.Data;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using Autodesk.Revit.UI;
using Ac.Mui;
using Autodesk.Revit.DB.Mechanical;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    public partial class ElementBrowserModify2
    {
        public event EventHandler AfterSelectParameters;
        public event DataGridViewCellFormattingEventHandler CellFormatting;
        public event DataGridViewCellCancelEventHandler CellBeginEdit;
        public event EventHandler SelectedCategoriesChanged;

        /// <summary>
        /// Copies the value of a chosen source column into the target parameter for every writable
        /// selected row, or for the whole category when a single element is selected.
        /// </summary>
        public void menuItemCopyValue_ClickCutOpeningTask(object sender, EventArgs e)
        {
            // useTransaction is true only when the hosting form is modeless; in that case this
            // method opens its own transaction and commits it in finally.
            var useTransaction = !FindForm().Modal;
            Transaction trans = null;
            try
            {
                if (useTransaction)
                {
                    // A failure to create or start the transaction is swallowed, and the work
                    // below still runs.
                    try
                    {
                        trans = new Transaction(uiApp.ActiveUIDocument.Document);
                        trans.Start(Localization.GetString("menuItemCopyValue"));
                    }
                    catch
                    {
                    }
                }

                String parameterName = null;
                List<Element> elements = null;
                DataGridView dataGridView = bidBrowser.DataGridView;
                bool selectRowsForCopyFirst = false;
                Category category = null;
                // Fills category, parameterName and elements from the grid selection.
                // selectRowsForCopyFirst means the user must still pick the target parameter. A
                // false result skips everything except the commit in finally.
                if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out selectRowsForCopyFirst, ref category, ref parameterName, ref elements, ref dataGridView, uiApp.ActiveUIDocument.Document, true))
                {
                    if (selectRowsForCopyFirst)
                    {
                        String title = Localization.GetString("globalCaptionSelectWhereToCopy");
                        // The prompt lists only visible, writable text parameters of the category;
                        // a blank result is caught just below.
                        parameterName = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(uiApp.ActiveUIDocument.Document, category,String.Empty,ParameterType.Text,Localization.GetString("globalCaptionSelectWhereToCopy"));
                    }

                    // Returning here still runs finally, which commits the transaction opened
                    // above.
                    if (string.IsNullOrWhiteSpace(parameterName))
                    {
                        return;
                    }

                    // Read-only rows are dropped so that no value is written into them; the first
                    // remaining row becomes the reference row used to choose the source columns.
                    List<DataGridViewRow> selectedRows = GetSelectedRows().Where(r => !r.ReadOnly).ToList();
                    DataGridViewRow lastSelectedRow = selectedRows.FirstOrDefault();

                    // A single selected element is taken to mean the whole category: elements and
                    // target rows widen to the category's elements and to every writable row from
                    // GetAllRows, while lastSelectedRow keeps the original first row.
                    if (elements.Count == 1)
                    {
                        elements = GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                        selectedRows = GetAllRows().Where(r => !r.ReadOnly).ToList();
                    }

                    // Each grid row is bound to a data row whose AGAElementHid column holds an
                    // ElementInfoCS; its Element is the Revit element behind that row.
                    Element lastSelectedElement = ((ElementInfoCS)GetBoundRow(lastSelectedRow)["AGAElementHid"])
                        .Element;
                    // The target parameter is looked up on the reference element first. If that
                    // element lacks it, the first target row whose element has it supplies the
                    // parameter, whose StorageType and Definition.Name drive the filter and the
                    // writes below. It stays null if no row has it.
                    var selectedParameter =
                        ParameterUtils.GetParameter(lastSelectedElement, parameterName) ?? selectedRows.Select(r => ParameterUtils.GetParameter(((ElementInfoCS)GetBoundRow(r)["AGAElementHid"]).Element, parameterName)).FirstOrDefault(p => p != null);

                    // Only visible grid columns whose parameter on the reference element has the
                    // target's StorageType are offered as sources. When the target is text or
                    // unresolved, every visible column qualifies. Example: for an Integer target,
                    // a Double column is left out and another Integer column stays.
                    DataTable dataTable = PrepareDataTable(bidBrowser.dataGridView.Columns.Cast<DataGridViewColumn>()
                        .Where(col => col.Visible)
                        .Select(col => new { col.Name, Param = ParameterUtils.GetParameter(lastSelectedElement, col.Name) })
                        .Where(ad => selectedParameter == null || selectedParameter.StorageType == StorageType.String || ad.Param != null &&
                        ad.Param.StorageType == selectedParameter.StorageType)
                        .Select(p => new KeyValuePair<string, object>(p.Name, p.Param)).ToList());

                    string columnName = Localization.GetString("globalCaptionParameter");
                    string title2 = Localization.GetString("globalCaptionSelectToWhatToCopy");
                    DataView dataView = dataTable.DefaultView;
                    // Single-row dialog listing the candidate columns; a cell double-click is
                    // handled by InstaceTextParametersGetter.FormShowData_CellDoubleClick.
                    var frmResult = new FormShowData(dataView, title2, DataGridViewSelectionMode.FullRowSelect, new[] { true, false }, new[] { 300 }, new string[] { Localization.GetString("globalCaptionParameterName") + " [" + ParameterType.Text.ToString() + "]", columnName }, 0d)
                    {
                        dataGrid = { MultiSelect = false }
                    };
                    frmResult.ShowDataCellDoubleClick += new DataGridViewCellEventHandler(InstaceTextParametersGetter.FormShowData_CellDoubleClick);

                    if (frmResult.ShowDialog() == DialogResult.OK)
                    {
                        // The target parameter is added to the browser's parameter lists before
                        // any value is written, with elements[0] as the sample element.
                        if (selectedRows.Count != 0)
                        {
                            AddToAllParametersIfNeeded(parameterName,
                                new List<Element>() { elements[0] });
                            AddToSelectedParameters(parameterName);
                        }

                        foreach (var row in frmResult.dataGrid.SelectedRows)
                        {
                            // The dialog's Parameter Name cell holds the source name, which is
                            // used both as a grid column name and as a parameter name on each
                            // row's element.
                            var selectedTextParameter =
                                  ((DataGridViewRow)row).Cells["Parameter Name"].Value.ToString();

                            foreach (DataGridViewRow dataGridViewRow in selectedRows)
                            {
                                Element rowElement = ((ElementInfoCS)GetBoundRow(dataGridViewRow)["AGAElementHid"])
                                    .Element;

                                // Revit is written to only when a target parameter was resolved; a
                                // failure on one row is swallowed and the loop goes on with the
                                // next row.
                                if (selectedParameter != null)
                                {
                                    try
                                    {
                                        var parameter = ParameterUtils.GetParameter(rowElement,
                                            selectedParameter.Definition.Name);

                                        if (parameter != null)
                                        {
                                            // A text target takes the source value as shown in the
                                            // grid cell, with DBNull turned into an empty string,
                                            // so formatted numbers are copied as displayed text.
                                            if (parameter.StorageType == StorageType.String)
                                            {
                                                parameter.Set((dataGridViewRow.Cells[selectedTextParameter].Value is DBNull) ? string.Empty : Convert.ToString(dataGridViewRow.Cells[selectedTextParameter].Value));
                                            }
                                            else
                                            {
                                                // A non-text target gets the raw stored value of the
                                                // source parameter. The column filter above kept
                                                // only sources with the target's StorageType, so the
                                                // matching Set overload is used. A None storage type
                                                // matches no case and writes nothing.
                                                var textParameter = ParameterUtils.GetParameter(rowElement, selectedTextParameter);

                                                switch (textParameter.StorageType)
                                                {
                                                    case StorageType.Double:
                                                        parameter.Set(textParameter.AsDouble());
                                                        break;

                                                    case StorageType.ElementId:
                                                        parameter.Set(textParameter.AsElementId());
                                                        break;

                                                    case StorageType.Integer:
                                                        parameter.Set(textParameter.AsInteger());
                                                        break;

                                                    case StorageType.String:
                                                        parameter.Set(textParameter.AsString());
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    { }
                                }
                                // The grid cell is also updated to match the copied value; errors
                                // here are ignored for each row.
                                try
                                {
                                    dataGridViewRow.Cells[selectedParameter.Definition.Name].Value = dataGridViewRow.Cells[selectedTextParameter].Value;
                                }
                                catch { }
                            }
                        }
                        // Redraws the target column once, after all rows are written.
                        RefreshDataLIGHT(parameterName, null, true, true, false);
                    }
                }
            }
            catch
            {

            }
            finally
            {
                try
                {
                    // Commits whatever was written, including after an early return or a swallowed
                    // exception; a failing commit is ignored.
                    if (useTransaction)
                    {
                        trans.Commit();
                    }
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Standard Calculate Value command: resolves the target parameter as the copy command does
        /// and opens CalculateValueStandardForm, inside this method's own transaction when the form
        /// is modeless.
        /// </summary>
        private void miCalculateValue_Click_NEW(object sender, EventArgs e)
        {
            var useTransaction = !FindForm().Modal;
            Transaction trans = null;
            try
            {
                if (useTransaction)
                {
                    try
                    {
                        trans = new Transaction(uiApp.ActiveUIDocument.Document);
                        trans.Start(Localization.GetString("menuItemCalculateValue"));
                    }
                    catch
                    {
                    }
                }

                String parameterName = null;
                List<Element> elements = null;

                DataGridView dataGridView = bidBrowser.DataGridView;
                bool selectRowsForCopyFirst = false;
                Category category = null;

                if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out selectRowsForCopyFirst, ref category, ref parameterName, ref elements, ref dataGridView, uiApp.ActiveUIDocument.Document, true))
                {
                    if (selectRowsForCopyFirst)
                    {
                        parameterName = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(uiApp.ActiveUIDocument.Document, category, String.Empty, ParameterType.Text, Localization.GetString("SelectParameterForm"));
                    }


                    if (string.IsNullOrWhiteSpace(parameterName))
                    {
                        return;
                    }

                    // A single selected element again widens the work to every element of the
                    // category.
                    if (elements.Count == 1)
                    {
                        elements = GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                    }

                    if (elements != null)
                    {
                        try
                        {
                            // The first element is the template for the target parameter. When
                            // that instance has no such parameter, its type element is searched
                            // instead, so type parameters can be calculated as well.
                            Element checkedElement = elements[0];
                            var templeateParameter = ParameterUtils.GetParameter(checkedElement, parameterName);

                            var templeateParameterOriginal = templeateParameter;

                            var rowElementType = ElementInfoUtils.GetObjectTypeAsElement(checkedElement, null);

                            if (templeateParameter == null && rowElementType != null) //definicia
                            {
                                templeateParameter = ParameterUtils.GetParameter(rowElementType, parameterName);
                                templeateParameterOriginal =
                                    ParameterUtils.GetParameter(rowElementType, parameterName);
                            }

                            // Nothing is shown if the parameter exists on neither the instance nor
                            // its type.
                            if (templeateParameter != null)
                            {
                                CalculateValueStandardForm(parameterName, category, elements, checkedElement, templeateParameterOriginal, templeateParameter);
                            }
                        }
                        catch (Exception exp)
                        {
                            // Errors from building or applying the calculation hide any progress
                            // display and are shown to the user; the transaction is still
                            // committed in finally.
                            ProgressUtilities.Hide();
                            MessageBox.Show(exp.Message, Localization.GetString("messageBoxCaptionMessage"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

            }
            catch
            {

            }
            finally
            {
                try
                {
                    if (useTransaction)
                    {
                        trans.Commit();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds a value matrix for the CalculateValue dialog. dataValues lists the category's
        /// visible instance parameters filtered by the target's StorageType. resultData holds one
        /// list per candidate parameter, with one value per element in elements order; for example,
        /// three candidates over ten elements give three lists of ten values. The chosen results
        /// are written back by position.
        /// </summary>
        private void CalculateValueStandardForm(string parameterName, Category category, List<Element> elements,
            Element element, Parameter selectedParameterOriginal, Parameter selectedParameter)
        {
            List<List<object>> resultData = new List<List<object>>();
            List<KeyValuePair<string, object>> dataValues = new List<KeyValuePair<string, object>>();

            // Without a category, the template element's own category supplies the candidates.
            if (category != null)
            {
                dataValues = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleInstanceParametersCalculateValue(uiApp.ActiveUIDocument.Document, category, selectedParameterOriginal.StorageType, true);
            }
            else
            {
                dataValues = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleInstanceParametersCalculateValue(uiApp.ActiveUIDocument.Document, element.Category, selectedParameterOriginal.StorageType, true);
            }

            object data = null;
            for (int i = 0; i <= dataValues.Count - 1; i++)
            {
                List<object> elementRes = new List<object>();
                foreach (Element e in elements)
                {
                    data = null;
                    // The instance is searched first and then its type element, so type values
                    // also fill the matrix.
                    selectedParameter = ParameterUtils.GetParameter(e, dataValues[i].Key);
                    if (selectedParameter == null)
                    {
                        selectedParameter = ParameterUtils.GetParameter(ElementInfoUtils.GetObjectTypeAsElement(e, null), dataValues[i].Key);
                    }

                    if (selectedParameter != null)
                    {
                        // MyUnit converts doubles from Revit internal units with rounding, so the
                        // dialog sees converted values; other storage types pass their plain
                        // value.
                        if (selectedParameter.StorageType == StorageType.Double)
                        {
                            data = MyUnit.CovertFromApiWithRounding(selectedParameter, false);
                        }
                        else
                        {
                            data = ParameterUtils.GetParameterValue(selectedParameter);
                        }
                    }

                    // A missing parameter or value becomes DBNull, so each list keeps exactly one
                    // entry per element and the positions stay aligned.
                    if (data == null)
                    {
                        data = DBNull.Value;
                    }

                    elementRes.Add(data);
                }
                resultData.Add(elementRes);
            }

            // The template's StorageType tells the dialog which type of result to produce.
            CalculateValue.CalculateValue calculateValue = new CalculateValue.CalculateValue(dataValues, resultData, selectedParameterOriginal.StorageType);

            if (calculateValue.ShowDialog() == DialogResult.OK)
            {
                // The target parameter is registered with the browser before the values are
                // written, with element as the sample.
                AddToAllParametersIfNeeded(parameterName,
                    new List<Element>() { element });
                AddToSelectedParameters(parameterName);

                List<object> result = calculateValue.SelectedCalculatedValues;
                AssignCalculatedValuesAndRefreshDataGrid(parameterName, elements, result);
            }
        }

        /// <summary>
        /// Formula-aware Calculate Value: unlike the standard command, this method opens no
        /// transaction itself; CalculateValueWithFormulasForm starts one for the writes only after
        /// its dialog closes.
        /// </summary>
        private void miCalculateValue_Click_WithFormulasPersistance(object sender, EventArgs e)
        {
            String parameterName = null;
            List<Element> elements = null;

            DataGridView dataGridView = bidBrowser.DataGridView;
            bool selectRowsForCopyFirst = false;
            Category category = null;

            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out selectRowsForCopyFirst, ref category, ref parameterName, ref elements, ref dataGridView, uiApp.ActiveUIDocument.Document, true))
            {
                if (selectRowsForCopyFirst)
                {
                    var title = Localization.GetString("globalCaptionSelectWhereToCopy");
                    parameterName = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(uiApp.ActiveUIDocument.Document, category, String.Empty, ParameterType.Text, Localization.GetString("SelectParameterForm"));
                }

                if (string.IsNullOrWhiteSpace(parameterName))
                {
                    return;
                }

                if (elements.Count == 1)
                {
                    elements = GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                }

                if (elements != null)
                {
                    try
                    {
                        Element element = elements[0];
                        var selectedParameter = ParameterUtils.GetParameter(element, parameterName);
                        var selectedParameterOriginal = ParameterUtils.GetParameter(element, parameterName);

                        var rowElementType = ElementInfoUtils.GetObjectTypeAsElement(element, null);

                        // isInstance records where the parameter was found: it is false only when
                        // the instance lacks the parameter and its type has it.
                        bool isInstance = true;
                        if (selectedParameter == null && rowElementType != null) //definicia
                        {
                            selectedParameter = ParameterUtils.GetParameter(rowElementType, parameterName);
                            if (ParameterUtils.GetParameter(rowElementType, parameterName) != null)
                            {
                                isInstance = false;
                            }
                        }

                        if (selectedParameter != null)
                        {
                            // From a modeless form, the dialog and its writes run through
                            // TaskExecutor.ExecuteTaskModalOrModless, as the zone command does;
                            // from a modal form they run directly.
                            if (!FindForm().Modal)
                            {
                                TaskExecutor.ExecuteTaskModalOrModless(() =>
                                {
                                    CalculateValueWithFormulasForm(category, elements, element, selectedParameter, isInstance);
                                }, "");
                            }
                            else
                            {
                                CalculateValueWithFormulasForm(category, elements, element, selectedParameter, isInstance);
                            }
                        }                       
                    }
                    catch (Exception exp)
                    {
                        ProgressUtilities.Hide();
                        MessageBox.Show(exp.Message, Localization.GetString("messageBoxCaptionMessage"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up any saved formula for the target parameter and gathers parameter infos for the
        /// category. Then shows CalculateValueWithFormulas, writes the chosen values to the
        /// elements it returns, and stores edited formulas through
        /// FormMultiConfigurationController.
        /// </summary>
        private void CalculateValueWithFormulasForm(Category category, List<Element> elements, Element element,
            Parameter selectedParameter, bool selectedParameterIsInstance)
        {
            ParameterFormulas selectedParameterFormula = null;
            ParameterInfo selectedParameterInfo = new ParameterInfo(selectedParameter, selectedParameterIsInstance);

            // A saved formula is looked up only when a formulas controller exists and holds at
            // least one formula; otherwise the dialog receives null.
            if (FormMultiConfigurationController != null && FormMultiConfigurationController._formulasController != null)
            {
                if (FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas != null
                    && FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas.Count > 0)
                {
                    selectedParameterFormula = FormMultiConfigurationController._formulasController.GetFormulasForParameter(selectedParameterInfo);
                }
            }

            // The formula check family is chosen by the document's display unit system, the M_
            // file for metric and the I_ file otherwise, both under BidLibraryLocation.
            string fileForFormulaCheck = Path.Combine(BidLibraryLocation, uiApp.ActiveUIDocument.Document.DisplayUnitSystem == DisplayUnit.METRIC ? "M_FormulaCheckFamily.rfa" : "I_FormulaCheckFamily.rfa");


            List<List<object>> resultData = new List<List<object>>();
            Dictionary<string, ParameterInfo> dataValues = new Dictionary<string, ParameterInfo>();
            if (category != null)
            {
                dataValues = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(uiApp.ActiveUIDocument.Document, category, selectedParameter.StorageType, true);
            }
            else
            {
                dataValues = SortMarkClasses.InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(uiApp.ActiveUIDocument.Document, element.Category, selectedParameter.StorageType, true);
            }

            CalculateValue.CalculateValueWithFormulas calculateValue = new CalculateValue.CalculateValueWithFormulas(uiApp.ActiveUIDocument.Document, dataValues, elements, selectedParameterInfo, selectedParameterFormula);
           
            try
            {
                // The path is passed only if the file exists, otherwise an empty string is set;
                // any error while checking is ignored.
                calculateValue.PathForFormulaCheckFamily = (File.Exists(fileForFormulaCheck)) ? fileForFormulaCheck : string.Empty;
            }
            catch
            {
               
            }

            if (calculateValue.ShowDialog() == DialogResult.OK)
            {

                // Values go only to ElementsAfterCalculation, the elements the dialog returns,
                // paired by position with SelectedCalculatedValues.
                if (calculateValue.ElementsAfterCalculation != null && calculateValue.ElementsAfterCalculation.Count > 0)
                {
                    List<object> result = calculateValue.SelectedCalculatedValues;

                    // ExecuteUpdater is switched off around the writes and switched back on after
                    // the commit.
                    ExecuteUpdater = false;

                    Transaction transNew = null;
                    // A modeless form gets a new transaction for the writes; it is committed and
                    // disposed only if it is still started after the assignment.
                    if (!this.FindForm().Modal)
                    {
                        transNew = new Transaction(uiApp.ActiveUIDocument.Document);
                        transNew.Start(Localization.GetString("menuItemCalculateValue"));
                    }

                    AssignCalculatedValuesAndRefreshDataGrid(selectedParameter.Definition.Name, calculateValue.ElementsAfterCalculation, result);

                    if (transNew != null)
                    {
                        if (transNew.GetStatus() == TransactionStatus.Started)
                        {
                            transNew.Commit();
                            transNew.Dispose();
                        }
                    }

                    ExecuteUpdater = true;
                }
            }



            // Edited formulas are saved whenever the dialog reports UpdateFormulas, whatever
            // button closed it, and only when the formulas controller exists. They are added to
            // the controller and then written to the file for the currently selected parameters.
            if (calculateValue.UpdateFormulas)
            {
                if (FormMultiConfigurationController != null && FormMultiConfigurationController._formulasController!=null)
                {
                    this.FormMultiConfigurationController._formulasController.AddUpdateFormulas(calculateValue.FormulasForParameter);
                    this.FormMultiConfigurationController.SaveFormulasByCurrentSelectedParametersFile();
                }
            }
        }

        /// <summary>
        /// Writes result values to elements by position, so result[i] goes to the i-th element. The
        /// index advances even when an element lacks the parameter, and result needs at least as
        /// many entries as elements. Example: with three elements and the middle one lacking the
        /// parameter, result[0] and result[2] are written and result[1] is skipped.
        /// </summary>
        private void AssignCalculatedValuesAndRefreshDataGrid(string parameterName,
            List<Element> elements, List<object> result)
        {
            int i = 0;
            foreach (Element e in elements)
            {
                var currentParameter = ParameterUtils.GetParameter(e, parameterName);

                if (currentParameter != null)
                {
                    ParameterUtils.SetParameterValue(currentParameter, result[i]);
                }

                i++;
            }

            // Refreshes the target column once, after all writes.
            RefreshDataLIGHT(parameterName, null, true, true, false);
        }

        /// <summary>
        /// Runs the zone command through TaskExecutor.ExecuteTaskModalOrModless, passing on the
        /// same sender and arguments.
        /// </summary>
        public void menuItemSetZone_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemSetZone_ClickTask(sender, e);
            }, "");
        }

        /// <summary>
        /// Lets the user pass an existing zone, or the name of a new one, to ChangeSpaceZone,
        /// inside this method's own transaction when the form is modeless.
        /// </summary>
        public void menuItemSetZone_ClickTask(object sender, EventArgs e)
        {
            var useTransaction = !FindForm().Modal;
            Transaction trans = null;
            try
            {
                if (useTransaction)
                {
                    try
                    {
                        trans = new Transaction(uiApp.ActiveUIDocument.Document);
                        trans.Start(Localization.GetString("menuItemSetZone"));
                    }
                    catch
                    {
                    }
                }

                // Each existing zone is listed by name with its Zone object as the value. A final
                // entry with a null value, its caption in angle brackets, stands for creating a
                // new zone.
                List<KeyValuePair<string, object>> zones = Zones.Select(p => new KeyValuePair<string, object>(p.Name, p)).ToList();
                zones.Add(new KeyValuePair<string, object>("<" + Localization.GetString("globalCaptionNewZone") + ">", null));

                FormListSelector formListSelector = new FormListSelector(zones);
                if (formListSelector.ShowDialog() == DialogResult.OK)
                {
                    // A null SelectedId means the new-zone entry was chosen; a value that is not a
                    // Zone is ignored.
                    if (formListSelector.SelectedId != null)
                    {
                        Zone zone = formListSelector.SelectedId as Zone;
                        if (zone != null)
                        {
                            // ChangeSpaceZone returns false on failure, which shows an information
                            // message asking the user to try again.
                            if (!ChangeSpaceZone(zone))
                            {
                                MessageBox.Show(Localization.GetString("messageUnexpectedErrorTryAgain"),
                    ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    else
                    {
                        // The new zone's name is asked for as a string; an empty name or a
                        // cancelled dialog changes nothing.
                        FormGetValue frmNewZone = new FormGetValue(Localization.GetString("messageEnterNewZoneName"), typeof(string));
                        if (frmNewZone.ShowDialog() == DialogResult.OK)
                        {
                            string strValue = (string)frmNewZone.ReturnValue;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                // This overload takes the new zone's name, and its result is not
                                // checked.
                                ChangeSpaceZone(strValue);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                try
                {
                    if (useTransaction)
                    {
                        // Unlike the other commands, this commit is skipped when no transaction
                        // object was created.
                        if (trans != null)
                        {
                            trans.Commit();
                        }
                    }
                }
                catch
                {
                }

            }
        }
    }
}
