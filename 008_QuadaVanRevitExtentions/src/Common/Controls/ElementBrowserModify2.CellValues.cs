/*
 * Builds the element browser grid's context menu and handles editing of its cells. Each grid row
 * carries a hidden ElementInfoCS in the "AGAElementHid" column and the set of editable parameter
 * names in "AGAElementHIDParameters". Cell formatting uses both to grey out cells that can't be
 * edited and to colour columns whose parameters are not schedulable fields. The cell-value handler
 * writes an edited value back into the matching Revit parameter, opening a transaction only when
 * the document isn't already modifiable. The copy-value command copies one parameter's values into
 * another across the selected rows, or across all rows. The allParameters and _schedulableFields
 * caches are shared with the rest of the class; adding a parameter re-reads the schedulable fields
 * inside a transaction that is then rolled back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses;
using QuadaVan.Revit.Extentions.Migrate2013.Schedules;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.Utilities;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.GlobalConstants;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.Extentions.Utilities;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Ac;
using Ac.Mui;
using QuadaVan.MepUtils;
using Autodesk.Revit.DB.Plumbing;
using MessageBox = System.Windows.Forms.MessageBox;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2;
using System.Runtime.Serialization.Json;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using Autodesk.Revit.UI.Selection;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    public partial class ElementBrowserModify2 : UserControl  
    {
        /// <summary>
        /// The initialize menu items
        /// </summary>
        private void InitalizeMenuItems()
        {
            //
            // GRID CONTEXT MENU OPENING
            //
            bidBrowser.GridContextMenu.Opening += new CancelEventHandler ( GridContextMenu_Opening );

            //
            // CHANGE VALUE
            //
            bidBrowser.GridContextMenu.Items [ "menuItemChangeValue" ].Text = Localization.GetString ( "menuItemChangeSelectedParameters" );
            
            //My copy/paste
            miCopy = new System.Windows.Forms.ToolStripMenuItem ();
            //
            // miCopy
            //
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new System.Drawing.Size ( 203, 22 );
            this.miCopy.Text = Localization.GetString ( "menuItemCopy" );
            // The copy item is always created and named, but its click handler, its Ctrl+C
            // shortcut and its place in the menu are added only when IncludeCopy is set.
            if ( IncludeCopy )
            {
                this.miCopy.Click += new System.EventHandler ( this.miCopy_Click );
                this.miCopy.ShortcutKeys = ( ( System.Windows.Forms.Keys ) ( System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control ) );
                bidBrowser.GridContextMenu.Items.Add ( this.miCopy );
            }

            //Копии
            miPaste = new System.Windows.Forms.ToolStripMenuItem ();
            //
            // miPaste
            //
            this.miPaste.Name = "miPaste";
            this.miPaste.Size = new System.Drawing.Size ( 203, 22 );
            this.miPaste.Text = Localization.GetString ( "menuItemPaste" );
            // The paste item works the same way: it is created unconditionally and is wired to
            // Ctrl+V and added to the menu only when IncludePaste is set.
            if ( IncludePaste )
            {
                this.miPaste.Click += new System.EventHandler ( this.miPaste_Click );
                this.miPaste.ShortcutKeys = ( ( System.Windows.Forms.Keys ) ( System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control ) );
                bidBrowser.GridContextMenu.Items.Add(this.miPaste);
            }

            //
            // miCopyValue
            //
            this.menuItemCopyValue = new System.Windows.Forms.ToolStripMenuItem ();
            this.menuItemCopyValue.Name = "menuItemCopyValue";
            this.menuItemCopyValue.Size = new System.Drawing.Size ( 203, 22 );
            this.menuItemCopyValue.Text = Localization.GetString ( "menuItemCopyValue" );
            // The copy-value item has no shortcut key; it is hooked up and shown only when
            // IncludeCopyValue is set.
            if ( IncludeCopyValue )
            {
                this.menuItemCopyValue.Click += new System.EventHandler ( this.menuItemCopyValue_Click );
                bidBrowser.GridContextMenu.Items.Add ( this.menuItemCopyValue );
            }

            //
            // miCalculateValue
            //
            this.miCalculateValue = new System.Windows.Forms.ToolStripMenuItem ();
            this.miCalculateValue.Name = "miCalculateValue";
            this.miCalculateValue.Tag = "miCalculateValue";
            this.miCalculateValue.Size = new System.Drawing.Size ( 203, 22 );
            this.miCalculateValue.Text = Localization.GetString ( "menuItemCalculateValue" );
            if ( IncludeCalculateValue )
            {
                // Exactly one of the two calculate handlers is attached, chosen by the static
                // includeFormulasForCalculatingValue flag at the moment the menu is built.
                if ( !MultiConfigurationController2.includeFormulasForCalculatingValue )
                    this.miCalculateValue.Click += new System.EventHandler ( this.miCalculateValue_Click_NEW );
                else
                    this.miCalculateValue.Click += new System.EventHandler(this.miCalculateValue_Click_WithFormulasPersistance);
                bidBrowser.GridContextMenu.Items.Add ( this.miCalculateValue );
            }

            //
            // Настройка параметров, доступных для создания
            //
            int indexForAddingSeparator = GuiControlUtils.GetFirstMenuSeparatorIndex ( this.BidBrowser.GridContextMenu.Items );

            // FindForm returns null while the control is not yet placed on a form, or when the
            // form is not a MODIFY2_TEST. In either case the parameter-creation item is skipped.
            var FFF = this.FindForm() as MODIFY2_TEST;
            if ( FFF != null && FFF._createAdditionalMenuForDataReader ) 
            {
                this.menuItemShowGeneralParameterCreationForm = new System.Windows.Forms.ToolStripMenuItem();
                //
                // menuItemShowGeneralParameterCreationForm
                //
                this.menuItemShowGeneralParameterCreationForm.Name = "menuItemShowGeneralParameterCreationForm";
                this.menuItemShowGeneralParameterCreationForm.Size = new System.Drawing.Size(203, 22);
                this.menuItemShowGeneralParameterCreationForm.Text = Localization.GetString("menuItemShowGeneralParameterCreationForm");
                this.menuItemShowGeneralParameterCreationForm.Click += new System.EventHandler(this.menuItemShowGeneralParameterCreationForm_Click);
                // The item is inserted just after the first separator. For example, if the
                // separator is at index 3, the new item lands at index 4.
                this.BidBrowser.GridContextMenu.Items.Insert ( indexForAddingSeparator + 1, this.menuItemShowGeneralParameterCreationForm );
            }
        }

        /// <summary>
        /// Stores the selected element infos only when ManageDefineConnectionActivation accepts
        /// them; otherwise the previously stored selection is kept.
        /// </summary>
        private void PrepareElementsForDefineConnection ()
        {
            var r = GetSelectedElementInfoCSs ();
            if ( ManageDefineConnectionActivation ( r ) )
                this.selectedElementsForDefineConnection = r;
        }

        /// <summary>
        /// The set menu item paste
        /// </summary>
        /// <returns></returns>
        private bool SetMenuItemPaste()
        {
            // Paste is possible only with exactly one selected cell and a non-null cells buffer
            // from an earlier copy.
            if (bidBrowser.DataGridView.SelectedCells.Count != 1 || cells == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The data grid view_ cell formatting.
        /// 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void DataGridView_CellFormattingSchedule(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // This handler reads the row's hidden columns directly; if they are missing or
                // hold other types, the cast throws and the outer catch leaves the cell
                // unformatted.
                DataGridView tmp = ((DataGridView)sender);
                HashSet<string> par;
                ElementInfoCS AGAElementClass;
                par = (HashSet<string>)tmp.Rows[e.RowIndex].Cells["AGAElementHIDParameters"].Value;
                AGAElementClass = (ElementInfoCS)tmp.Rows[e.RowIndex].Cells["AGAElementHid"].Value;
                // A cell counts as not editable when its column is not in the row's editable-name
                // set or the row's element is read-only. Columns that are already read-only are
                // left alone; for the others, the cell is greyed and marked ReadOnly as a side
                // effect of formatting.
                if (!par.Contains(tmp.Columns[e.ColumnIndex].Name) || AGAElementClass.ReadOnly)
                {
                    if (!tmp.Columns[e.ColumnIndex].ReadOnly)
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.LightGray;
                        tmp.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = true;
                    }
                }



                try
                {
                    // Grouped columns are matched to a grouping parameter by column name.
                    // Returning after colouring keeps the later selected-parameter loop from
                    // recolouring the cell.
                    if (bidBrowser.GroupFields.Contains(tmp.Columns[e.ColumnIndex].Name))
                    {
                        try
                        {
                            foreach (var kvp in groupingParameters)
                            {
                                if (kvp.Value.Name == tmp.Columns[e.ColumnIndex].Name)
                                {
                                    // A parameter is not schedulable when no schedulable field
                                    // carries its id; fields with an invalid id are ignored. On an
                                    // empty field list, All is true, so every matched column is
                                    // coloured. A null list throws and is swallowed.
                                    if (_schedulableFields.All(
                                            x => x.ParameterId == ElementId.InvalidElementId || x.ParameterId.IntegerValue != kvp.Value.ParameterId))
                                    {
                                        e.CellStyle.BackColor = notSchedulableFieldColor;
                                        return;
                                    }
                                    else if (GlobalConstantsBid.ScheduleNoFiltersparameters.Contains ( kvp.Value.ParameterId ))
                                    {
                                        e.CellStyle.BackColor = GlobalColorValues.NotFilterableSchedulaleFieldColor;
                                        return;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }


                    // Ungrouped columns, and grouped columns that no grouping parameter matched,
                    // get the same schedulability check through SelectedParametersInfoList.
                    foreach (ParameterInfo parInfo in SelectedParametersInfoList)
                    {
                        if (parInfo.Name == tmp.Columns[e.ColumnIndex].Name)
                        {
                            if (_schedulableFields.All(x => x.ParameterId == ElementId.InvalidElementId || x.ParameterId.IntegerValue != parInfo.ParameterId))
                            {
                                e.CellStyle.BackColor = notSchedulableFieldColor;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The add to all parameters list if needed.
        /// </summary>
        /// <param name="parameterName">The parameter name.</param>
        /// <param name="elements">The elements.</param>
        public void AddToAllParametersIfNeeded(string parameterName, List<Element> elements)
        {
            // ParameterInfo is built only from the first element. If that element lacks the
            // parameter, nothing is added, even when other elements have it. An empty list adds
            // nothing, but the schedulable fields are still refreshed.
            if (allParameters.Any(x => x.Key == parameterName) == false && elements.Count > 0)
            {
                Autodesk.Revit.DB.Parameter paramNew = elements[0].GetParameter(parameterName);
                if (paramNew != null)
                {
                    ParameterInfo parInfo = new ParameterInfo(paramNew, true);
                    allParameters.Add(parameterName, parInfo);
                }
            }
            //Пробую ускорить работу с Расписаниями
            RefreshSchedulableFieldsIfNeeded();
        }

        /// <summary>
        /// Adds the given info under its name unless that name is already a key; the refresh runs
        /// either way.
        /// </summary>
        public void AddToAllParametersIfNeeded(ParameterInfo parameterInfo)
        {
            if (allParameters.Any(x => x.Key == parameterInfo.Name) == false)
            {
                allParameters.Add(parameterInfo.Name, parameterInfo);
            }
            //Пробую ускорить работу с Расписаниями
            RefreshSchedulableFieldsIfNeeded();
        }

        /// <summary>
        /// Re-reads the fields only when the cache already exists, so a null cache stays null. The
        /// Start, Commit, Start sequence leaves a transaction open while ScheduleManager works; it
        /// is rolled back afterwards, so the document is left unchanged. Any failure along the way
        /// is swallowed and the old cache is kept.
        /// </summary>
        private void RefreshSchedulableFieldsIfNeeded()
        {
            try
            {
                if (this._schedulableFields != null)
                {
                    Transaction tran = null;
                    try
                    {
                        tran = new Transaction(uiApp.ActiveUIDocument.Document, "rollback");
                        {
                            tran.Start();
                            tran.Commit();
                            tran.Start();
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // With more than one selected category, InvalidElementId is passed in
                        // place of a category id. An empty selection makes First throw, and the
                        // catch keeps the previous field list.
                        if (SelectedCategories.Count > 1)
                            _schedulableFields = ScheduleManager.GetCategorySchedulableFields(uiApp.ActiveUIDocument.Document,
                                ElementId.InvalidElementId);
                        else
                            _schedulableFields = ScheduleManager.GetCategorySchedulableFields(uiApp.ActiveUIDocument.Document,
                                SelectedCategories.First().Id);
                    }
                    catch
                    {
                    }

                    try
                    {
                        tran.RollBack();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The data grid view_ cell value changed proccess.
        /// 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Non-modal forms send the update through TaskExecutor.ExecuteTaskModalOrModless,
                // while modal forms run it directly. If the routing throws, for example because
                // FindForm returned null, the task is run directly as a fallback.
                if (!this.FindForm().Modal)
                    QuadaVan.Common.Excecutors.AppDomainBasedStatic.TaskExecutor.ExecuteTaskModalOrModless(() => DataGridView_CellValueChangedTask(sender, e));
                else
                    DataGridView_CellValueChangedTask(sender, e);
            }
            catch
            {
                DataGridView_CellValueChangedTask(sender, e);
            }
        }

        public void DataGridView_CellValueChangedTask (object sender, DataGridViewCellEventArgs e)
        {
            // Negative row indexes, as raised for header cells, are ignored.
            if ( e.RowIndex < 0 )
            {
                return;
            }
            DataGridViewRow dataGridViewRow = null;
            try
            {
                dataGridViewRow = bidBrowser.DataGridView.Rows[e.RowIndex];
            }
            catch
            {
            }
            if ( dataGridViewRow == null ) return;

            // The hidden column is assumed to hold an ElementInfoCS. Rows marked read-only,
            // including elements from linked documents, are never written.
            ElementInfoCS AGAElementClass = ( ElementInfoCS ) dataGridViewRow.Cells [ "AGAElementHid" ].Value;
            if ( AGAElementClass.ReadOnly )
                return;

            Element element = AGAElementClass.Element;
            string columnName = bidBrowser.DataGridView.Columns[e.ColumnIndex].Name;



            if ( element != null )
            {
                // The column name is used as the parameter name. Columns that are not parameters
                // on this element make no change.
                var parameter = element.GetParameter ( columnName);
                if ( parameter != null )
                {
                    Transaction tranDataGrid = null;
                    System.Windows.Forms.Form prForm = this.FindForm ();

                    // A transaction is started only for a non-modal form, or when
                    // TryToUseTransactionForChangeValue is set, and only if the document is not
                    // already modifiable. Otherwise the caller's open transaction is used and is
                    // not committed here.
                    if ( !prForm.Modal || TryToUseTransactionForChangeValue )
                    {
                        if ( !uiApp.ActiveUIDocument.Document.IsModifiable )
                        {
                            tranDataGrid = TransactionUtilities.Start ( uiApp.ActiveUIDocument.Document, prForm.Text );
                        }
                    }

                    try
                    {
                        // A non-null cell value is cast to the type the storage type implies:
                        // double, bool or int, or string. A value of any other type throws and
                        // goes to the rollback path.
                        if (!(dataGridViewRow.Cells[e.ColumnIndex].Value is DBNull))
                        {
                            switch (parameter.StorageType)
                            {
                                case StorageType.Double:
                                    {
                                        // The grid shows doubles in display units, so the value is
                                        // converted to Revit's internal units with the parameter's
                                        // DisplayUnitType before it is stored.
                                        double num = MyUnit.CovertToAPI((double)dataGridViewRow.Cells[e.ColumnIndex].Value, parameter.DisplayUnitType);
                                        parameter.Set(num);
                                        break;
                                    }
                                case StorageType.Integer:
                                    {
                                        if (parameter.Definition.ParameterType == ParameterType.YesNo)
                                        {
                                            // Yes/No parameters store an integer, so the cell's
                                            // bool is written as 1 or 0.
                                            parameter.Set((bool)dataGridViewRow.Cells[e.ColumnIndex].Value ? 1 : 0);
                                        }
                                        else
                                        {
                                            parameter.Set((int)dataGridViewRow.Cells[e.ColumnIndex].Value);
                                        }
                                        break;
                                    }
                                // Parameters with no storage or with ElementId storage are not
                                // written from the grid.
                                case StorageType.None:
                                    {
                                        break;
                                    }
                                case StorageType.ElementId:
                                    {
                                        break;
                                    }
                                case StorageType.String:
                                    {
                                        parameter.Set((string)dataGridViewRow.Cells[e.ColumnIndex].Value);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // A DBNull cell resets the value: doubles get zero converted through
                            // the unit helper, integers get 0, and strings get an empty string.
                            // Yes/No parameters are left as they are.
                            switch (parameter.StorageType)
                            {
                                case StorageType.Double:
                                    {
                                        double num = MyUnit.CovertToAPI(0.0d, parameter.DisplayUnitType);
                                        parameter.Set(num);
                                        break;
                                    }
                                case StorageType.Integer:
                                    {
                                        if (parameter.Definition.ParameterType != ParameterType.YesNo)
                                        {
                                            parameter.Set(0);
                                        }
                                        break;
                                    }
                                case StorageType.None:
                                    {
                                        break;
                                    }
                                case StorageType.ElementId:
                                    {
                                        break;
                                    }
                                case StorageType.String:
                                    {
                                        parameter.Set("");
                                        break;
                                    }
                            }
                        }

                        // The model is regenerated and the active view refreshed before the
                        // commit, so the change is visible at once.
                        QuadaVan.ElementUtils.DocumentRefreshUtils.RegenerateWithRefreshActiveView(uiApp.ActiveUIDocument);

                        if ( tranDataGrid != null )
                            TransactionUtilities.Commit ( tranDataGrid );
                    }
                    catch ( Exception )
                    {
                        // On failure the transaction is rolled back and this column is reloaded
                        // for just this element, so the cell again shows the model's actual value.
                        if ( tranDataGrid != null )
                            TransactionUtilities.RollBack ( tranDataGrid );
                        RefreshDataLIGHT ( columnName, new List<Element> { element }, true, true, false );
                    }
                }
            }
        }



        /// <summary>
        /// The copy value_ click.
        /// 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void menuItemCopyValue_Click(object sender, EventArgs e)
        {
            // This always goes through TaskExecutor, whatever the form mode.
            QuadaVan.Common.Excecutors.AppDomainBasedStatic.TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCopyValue_ClickTask(sender, e));
        }

        public void menuItemCopyValue_ClickTask(object sender, EventArgs e)
        {

            // A transaction is opened only for a non-modal form. If it fails to start, tran stays
            // null and the work runs without one.
            Boolean transactionCalucation = !FindForm ().Modal;
            Transaction tran = null;
            try
            {
                if (transactionCalucation)
                {
                    try
                    {
                        tran = new Transaction ( uiApp.ActiveUIDocument.Document );
                        tran.Start ( Localization.GetString ( "menuItemCopyValue" ) );
                    }
                    catch { }
                }

                String labelRightPane = null;
                List<Element> selecteElements = null;
                DataGridView dgr = bidBrowser.DataGridView;

                Boolean isShiftKeyPressed = false;
                Category cat = null;

                // The helper fills the category, the target parameter name and the selected
                // elements from the grid, and reports whether there is anything to copy. When it
                // returns false, nothing is changed.
                if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out isShiftKeyPressed, ref cat, ref labelRightPane, ref selecteElements, ref dgr, uiApp.ActiveUIDocument.Document, true))
                {
                    // Holding Shift replaces the target with a visible, writable text parameter
                    // the user picks from those of the category.
                    if (isShiftKeyPressed)
                    {
                        //Вызываю окно для выбора параметра из доступных в Ревите.
                        labelRightPane = Localization.GetString("globalCaptionSelectWhereToCopy");
                        labelRightPane = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(uiApp.ActiveUIDocument.Document, cat, "",
                            ParameterType.Text, Localization.GetString("globalCaptionSelectWhereToCopy"));
                    }

                    // A blank target, such as a cancelled picker, rolls back the transaction and
                    // ends the command.
                    if (String.IsNullOrWhiteSpace(labelRightPane))
                    {
                        if (transactionCalucation && tran != null)
                        {
                            try
                            {
                                tran.RollBack ();
                            }
                            catch
                            { }
                        }
                        return;
                    }


                    // The scope starts as the editable selected rows. When the helper found
                    // exactly one element, it widens to every element of the category and every
                    // editable row.
                    List<DataGridViewRow> rowsAllDataGrid = GetSelectedRows().Where(r => !r.ReadOnly).Select(r => r).ToList();
                    DataGridViewRow rowFirst = rowsAllDataGrid.FirstOrDefault();
                    if (selecteElements.Count() == 1)
                    {
                        selecteElements = GetAllElementsAsElementsForCategory(cat.Id.IntegerValue);
                        rowsAllDataGrid = GetAllRows().Where(r => !r.ReadOnly).Select(r => r).ToList();
                    }
                    // The first editable selected row supplies the template element. With no such
                    // row this throws, and the outer catch ends the command.
                    Element element = (GetBoundRow(rowFirst)["AGAElementHid"] as ElementInfoCS).Element;
                    // The target parameter is taken from the template element, or else from the
                    // first row whose element has it.
                    Autodesk.Revit.DB.Parameter selectedParameter = ParameterUtils.GetParameter(element, labelRightPane) ?? rowsAllDataGrid.Select(r => ParameterUtils.GetParameter((GetBoundRow(r)["AGAElementHid"] as ElementInfoCS).Element, labelRightPane)).FirstOrDefault(p => p != null);
                    // The source list shows the visible columns. For a text target, every visible
                    // column is offered; for any other target, only columns whose parameter on the
                    // template element has the same storage type.
                    DataTable dtt = PrepareDataTable(bidBrowser.dataGridView.Columns
                                            .Cast<DataGridViewColumn>()
                                            .Where(col => col.Visible)
                                            .Select(col => new { Name = col.Name, Param = ParameterUtils.GetParameter(element, col.Name) })
                                            .Where(p => selectedParameter.StorageType == StorageType.String || (p.Param != null && p.Param.StorageType == selectedParameter.StorageType))
                                            .Select(p => new KeyValuePair<string, object>(p.Name, p.Param))
                                            .ToList());

                    //
                    // Локализация

                    String strParameter = Localization.GetString("globalCaptionParameter");
                    String strHowItem = Localization.GetString("globalCaptionSelectToWhatToCopy");
                    // The dialog lists the candidate columns in full-row, single-selection mode; a
                    // double-click is handled by InstaceTextParametersGetter.
                    FormShowData fo = new FormShowData(dtt.DefaultView, strHowItem, DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false },
                        new int[] { 300 }, new string[] { Localization.GetString("globalCaptionParameterName") + " [" + ParameterType.Text.ToString() + "]", strParameter });
                    fo.ShowDataCellDoubleClick += InstaceTextParametersGetter.FormShowData_CellDoubleClick;
                    fo.dataGrid.MultiSelect = false;

                    if (fo.ShowDialog() == DialogResult.OK)
                    {
                        // The target parameter is registered and added to the shown parameters, so
                        // its column exists before the values are written.
                        if (rowsAllDataGrid.Count > 0)
                        {
                            AddToAllParametersIfNeeded(labelRightPane, new List<Element> { (GetBoundRow(rowsAllDataGrid[0])["AGAElementHid"] as ElementInfoCS).Element as Element });
                            AddToSelectedParameters(labelRightPane);
                        }

                        foreach (DataGridViewRow rowFo in fo.dataGrid.SelectedRows)
                        {
                            // Each chosen source gives the column name to read from and the
                            // Parameter object shown in the dialog.
                            String fromTextParameter = rowFo.Cells["Parameter Name"].Value.ToString();
                            Autodesk.Revit.DB.Parameter toSelectedParameter = rowFo.Cells["Parameter"].Value as Autodesk.Revit.DB.Parameter;
                            foreach (DataGridViewRow r in rowsAllDataGrid)
                            {
                                Element eHD = (GetBoundRow(r)["AGAElementHid"] as ElementInfoCS).Element;

                                try
                                {
                                    // Elements from linked documents are skipped, since their
                                    // parameters belong to another document.
                                    if (eHD != null && !DocumentUtils.IsElementLinked(eHD, uiApp.ActiveUIDocument.Document))
                                    {
                                        selectedParameter = ParameterUtils.GetParameter(eHD, labelRightPane);
                                        // A text target receives the source cell's value as text,
                                        // with DBNull written as an empty string. Any other target
                                        // receives the typed value read from the element's own
                                        // source parameter, so internal units are kept without
                                        // conversion.
                                        if (selectedParameter.StorageType == StorageType.String)
                                        {
                                            selectedParameter.Set(r.Cells[fromTextParameter].Value is DBNull ? String.Empty : Convert.ToString(r.Cells[fromTextParameter].Value));
                                        }
                                        else
                                        {
                                            Autodesk.Revit.DB.Parameter p = ParameterUtils.GetParameter(eHD, toSelectedParameter.Definition.Name);
                                            switch (p.StorageType)
                                            {
                                                case StorageType.Double:
                                                    {
                                                        selectedParameter.Set(p.AsDouble());
                                                        break;
                                                    }
                                                case StorageType.ElementId:
                                                    {
                                                        selectedParameter.Set(p.AsElementId());
                                                        break;
                                                    }
                                                case StorageType.Integer:
                                                    {
                                                        selectedParameter.Set(p.AsInteger());
                                                        break;
                                                    }
                                                case StorageType.String:
                                                    {
                                                        selectedParameter.Set(p.AsString());
                                                        break;
                                                    }
                                            }
                                        }

                                        try
                                        {
                                            // The grid cell is updated in place so it matches
                                            // before the reload. A missing target column is
                                            // ignored.
                                            r.Cells[selectedParameter.Definition.Name].Value = r.Cells[fromTextParameter].Value;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                    // A failure on one row skips only that row; the remaining rows
                                    // are still processed.
                                    continue;
                                }
                            }
                        }
                        // Reloads the target column for all rows from the model.
                        RefreshDataLIGHT(labelRightPane, null, true, true, false);
                    }


                }
            }
            catch
            { }
            finally
            {
                // The commit runs even when an exception stopped the loop, so rows already written
                // are kept. A failing commit, for example on a transaction already rolled back, is
                // swallowed.
                if (transactionCalucation)
                {
                    try
                    {
                        tran.Commit ();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The copy value_ click_ cut opening.
        /// 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void menuItemCopyValue_ClickCutOpening(object sender, EventArgs e)
        {
            // Runs menuItemCopyValue_ClickCutOpeningTask through TaskExecutor, in the same way as
            // the plain copy-value command.
            QuadaVan.Common.Excecutors.AppDomainBasedStatic.TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCopyValue_ClickCutOpeningTask(sender, e));
        }
    }
}
