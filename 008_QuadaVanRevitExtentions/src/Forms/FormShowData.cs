/*
 * Builds, in code, a dialog that binds a DataView to a grid which generates its own columns. It
 * then applies read-only flags, widths and headers to the columns by position. Double-clicks on
 * cells are passed on through ShowDataCellDoubleClick, and OK and Cancel only set the dialog
 * result.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// Shows a table in a grid with OK and Cancel; a double-click on a cell raises ShowDataCellDoubleClick.
    /// </summary>
    public class FormShowData : Form
    {
        /// <summary>
        /// Public so the caller can reach the grid, its rows and its selection.
        /// </summary>
        public DataGridView dataGrid;

        public event DataGridViewCellEventHandler ShowDataCellDoubleClick;

        /// <summary>
        /// Passes a form width of 0, which gives the default width of 500.
        /// </summary>
        public FormShowData(DataView data, string caption, DataGridViewSelectionMode selectionMode, bool[] readOnlyColumns, int[] columnWidths, string[] headers)
            : this(data, caption, selectionMode, readOnlyColumns, columnWidths, headers, 0d)
        {
        }

        /// <summary>
        /// The grid's columns take the read-only flags, widths and headers given in their order; formWidth 0 keeps
        /// the default width.
        /// </summary>
        public FormShowData(DataView data, string caption, DataGridViewSelectionMode selectionMode, bool[] readOnlyColumns, int[] columnWidths, string[] headers, double formWidth)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterScreen;
            // A fractional width is truncated, so 612.7 gives 612; zero or a negative width gives
            // 500.
            Width = formWidth > 0 ? (int)formWidth : 500;
            Height = 450;

            dataGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = selectionMode,
                AutoGenerateColumns = true
            };
            // Columns exist only once binding completes, so formatting is hooked to that event and
            // attached before DataSource is set. It runs again each time binding completes.
            dataGrid.DataBindingComplete += (s, e) => FormatColumns(readOnlyColumns, columnWidths, headers);
            // The grid is passed on as sender. With no subscriber, a double-click does nothing.
            dataGrid.CellDoubleClick += (s, e) => ShowDataCellDoubleClick?.Invoke(s, e);
            dataGrid.DataSource = data;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(dataGrid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void FormatColumns(bool[] readOnlyColumns, int[] columnWidths, string[] headers)
        {
            // Arrays are matched to columns by index, and a null or short array leaves the later
            // columns as generated. For example, three columns with headers {"A","B"} keep the
            // third column's own name as its header.
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                DataGridViewColumn column = dataGrid.Columns[i];
                if (readOnlyColumns != null && i < readOnlyColumns.Length)
                    column.ReadOnly = readOnlyColumns[i];
                if (columnWidths != null && i < columnWidths.Length)
                    column.Width = columnWidths[i];
                if (headers != null && i < headers.Length)
                    column.HeaderText = headers[i];
            }
        }
    }
}
