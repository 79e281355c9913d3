using System.Data;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Shows a data-reader table file in a grid. With UseProjectInfoFilter only the rows whose leading values match
    /// the project information are read.
    /// </summary>
    public class DataReaderControl : UserControl
    {
        private readonly UIApplication _uiApp;

        public DataGridView dataGridView;

        public DataReaderControl(UIApplication uiApp)
        {
            _uiApp = uiApp;
            dataGridView = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false
            };
            Controls.Add(dataGridView);
        }

        public bool UseProjectInfoFilter { get; set; }

        /// <summary>
        /// The file read last; null before a file is read or when it was not a table file.
        /// </summary>
        public DataReaderData DataReader { get; private set; }

        public DataTable DataTable { get; private set; }

        /// <summary>
        /// Reads the table file and shows it; false when the file is not a table file.
        /// </summary>
        public bool OpenFileFromString(string fileName)
        {
            Document document = _uiApp?.ActiveUIDocument?.Document;
            DataReaderData reader = UseProjectInfoFilter && document != null
                ? new DataReaderData(document, fileName)
                : new DataReaderData(fileName, true);
            if (!reader.goodFormat)
            {
                DataReader = null;
                DataTable = null;
                dataGridView.DataSource = null;
                return false;
            }
            DataReader = reader;
            DataTable = reader.ToDataTable(document);
            dataGridView.DataSource = DataTable;
            return true;
        }
    }
}
