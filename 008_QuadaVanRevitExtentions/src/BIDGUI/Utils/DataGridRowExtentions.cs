using System.Data;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.BIDGUI.Utils
{
    /// <summary>
    /// The element information a browser row keeps in its hidden element column.
    /// </summary>
    public static class DataGridRowExtentions
    {
        /// <summary>
        /// Name of the hidden column holding the row's ElementInfoCS.
        /// </summary>
        public const string ElementColumnName = "AGAElementHid";

        /// <summary>
        /// The row's element information; null when the row has none. With refresh it is read again from the
        /// element of its id in the document.
        /// </summary>
        public static ElementInfoCS GetElementInfoFromDataGridRow(this DataRow row, Document document, bool refresh)
        {
            if (row == null || !row.Table.Columns.Contains(ElementColumnName))
                return null;
            var elementInfo = row[ElementColumnName] as ElementInfoCS;
            if (elementInfo != null && refresh && document != null)
            {
                Element element = document.GetElement(new ElementId(elementInfo.Id));
                if (element != null)
                    elementInfo.Init(element);
            }
            return elementInfo;
        }

        public static ElementInfoCS GetElementInfoFromDataGridRow(this DataGridViewRow row, Document document, bool refresh)
        {
            return (row?.DataBoundItem as DataRowView)?.Row.GetElementInfoFromDataGridRow(document, refresh);
        }
    }
}
