/*
 * Prepares and binds the grid table for the openings browser. GetTmpTable builds an empty,
 * schema-only table, with read-only grouping columns first and then the visible or remaining
 * columns. ShowTmpTable binds a filled table to the DataGridView and can drop rows not flagged
 * visible. It then highlights grouping columns, restores saved widths and raises
 * DataSourceChanged.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.DataControllers
{
    public class ShowDataTableOpenings : OpeningsTreeViewInvisbleGroupingFields, IDislapayDataTable
    {
        /// <summary>
        /// When false, ShowTmpTable drops every row not marked true in AGARowVisible; true leaves
        /// the rows as they are.
        /// </summary>
        public bool showHostRows = true;

        public DataTable GetTmpTable(DataTable dataTable, List<string> groupFields, List<string> visibleColumns)
        {
            // Only columns are created here; no rows are copied into the result.
            var t = new DataTable();

            //заранее создать columns для входящих GroupFields (кроме тех которые invisible), что бы потомучитывать их ReadOnly явно
            foreach (var gf in groupFields)
            {
                // Grouping columns come first in column order and are read-only. Grouping fields
                // absent from the source table or listed as invisible get no column.
                if (dataTable.Columns.Contains(gf) && !InvisibleGroupingFields.Contains(gf))
                {
                    if (!t.Columns.Contains(gf))
                    {
                        var dc = t.Columns.Add(gf, dataTable.Columns[gf].DataType);
                        dc.ReadOnly = true;
                    }
                }
            }

            if (visibleColumns != null)
            {
                foreach (var c in visibleColumns)
                {
                    // Names that are grouping fields are skipped, because they were either added
                    // above or are invisible. For example, groupFields [Level] with visibleColumns
                    // [Mark, Level] gives Level (read-only), then Mark.
                    if (dataTable.Columns.Contains(c, true))
                    {
                        if (!groupFields.Contains(c))
                        {
                            if (!t.Columns.Contains(c, true))
                            {
                                t.Columns.Add(c, dataTable.Columns[c].DataType);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a visible-column list, every source column except the grouping fields is
                // added, in source order.
                foreach (DataColumn c in dataTable.Columns)
                {
                    if (!groupFields.Contains(c.ColumnName))
                    {
                        if (!t.Columns.Contains(c.ColumnName))
                        {
                            t.Columns.Add(c.ColumnName, c.DataType);
                        }
                    }
                }
            }

            return t;
        }

        public void ShowTmpTable(DataTable t, bool RefreshDataNeeded, DataGridView dataGridView, List<string> _groupFields, DataTable _dataTable, ParameterDataManager ParameterData, System.EventHandler DataSourceChanged, Dictionary<string, int> _columnsWidths)
        {
            // When RefreshDataNeeded is false, the call returns without touching the grid.
            if (!RefreshDataNeeded)
            {
                RefreshDataNeeded = true;
                return;
            }

            // The grid is unbound before the forced collection, so its binding no longer holds the
            // previous table.
            dataGridView.DataSource = null;
            System.GC.Collect();

            // в перспективе для openings параметра показывать хост строки не нужно
            if (!showHostRows && t != null && t.Rows.Count > 0)
            {
                // Rows are walked from last to first so that removing one does not shift the
                // indexes still to visit. A row stays only if the AGARowVisible column exists and
                // holds true. A missing column, or a value that fails the bool cast, removes it.
                for (int r = t.Rows.Count - 1; r >= 0; r--)
                {
                    try
                    {
                        if (t.Columns.Contains("AGARowVisible"))
                        {
                            bool visible = (bool)t.Rows[r]["AGARowVisible"];
                            if (!visible)
                            {
                                t.Rows.Remove(t.Rows[r]);
                            }
                        }
                        else
                        {
                            t.Rows.Remove(t.Rows[r]);
                        }
                    }
                    catch
                    {
                        t.Rows.Remove(t.Rows[r]);
                    }
                }
            }

            //*******************FOR SIMPLE LIST - not grouping

            dataGridView.DataSource = t;
            if (ParameterData != null) ParameterData.SetToolTips(ref dataGridView);

            // Visible grouping columns present in the source table get a pale yellow background.
            foreach (var gf in _groupFields)
            {
                if (_dataTable.Columns.Contains(gf))
                {
                    if (!InvisibleGroupingFields.Contains(gf))
                    {
                        dataGridView.Columns[gf].DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255, 128);
                    }
                }
            }

            // Saved widths apply only to columns the grid has; extra keys are ignored.
            foreach (var c in _columnsWidths.Keys)
            {
                if (dataGridView.Columns.Contains(c))
                {
                    dataGridView.Columns[c].Width = _columnsWidths[c];
                }
            }

            // Listeners receive the grid as sender once binding and styling are done.
            if (DataSourceChanged != null) DataSourceChanged(dataGridView, new System.EventArgs());

        }
    }
}
