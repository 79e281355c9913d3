using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuadaVan.Utilities
{
    /// <summary>
    /// Selections of a DataGridView.
    /// </summary>
    public static partial class DgvUtils
    {
        /// <summary>
        /// The rows that are selected or hold a selected cell, in their order in the grid.
        /// </summary>
        public static List<DataGridViewRow> GetSelectedRows(DataGridView dataGridView)
        {
            // Joins rows selected whole with the rows of selected cells. Distinct drops a row
            // reached both ways. Sorting by Index gives grid order whatever order the selection
            // was made in.
            return dataGridView.SelectedRows.Cast<DataGridViewRow>()
                .Concat(dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow))
                .Distinct()
                .OrderBy(x => x.Index)
                .ToList();
        }

        /// <summary>
        /// True when there are selected cells and all are in one row.
        /// </summary>
        public static bool IsSelectedCellsOnSameRow(DataGridViewSelectedCellCollection cells)
        {
            // No selected cells gives false, never true.
            return cells.Count > 0 && cells.Cast<DataGridViewCell>().Select(x => x.RowIndex).Distinct().Count() == 1;
        }

        /// <summary>
        /// True when there are selected cells and all are in one column.
        /// </summary>
        public static bool IsSelectedCellsOnSameColumn(DataGridViewSelectedCellCollection cells)
        {
            return cells.Count > 0 && cells.Cast<DataGridViewCell>().Select(x => x.ColumnIndex).Distinct().Count() == 1;
        }
    }
}
