using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Descriptions of the parameters shown in the browser grid, put on the column headers as tooltips.
    /// </summary>
    public class ParameterDataManager
    {
        /// <summary>
        /// Description by parameter (column) name.
        /// </summary>
        public Dictionary<string, string> Descriptions { get; } = new Dictionary<string, string>();

        public void SetToolTips(ref DataGridView dataGridView)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                if (Descriptions.TryGetValue(column.Name, out string description))
                    column.ToolTipText = description;
            }
        }
    }
}
