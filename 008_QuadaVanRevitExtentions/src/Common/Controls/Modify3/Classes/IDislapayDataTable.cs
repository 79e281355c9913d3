using System.Collections.Generic;
using System.Data;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// Controller that builds the table the browser's grid shows from its data and grouping.
    /// </summary>
    public interface IDislapayDataTable
    {
        DataTable GetTmpTable(DataTable dataTable, List<string> groupFields, List<string> visibleColumns);
    }
}
