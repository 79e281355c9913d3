/*
 * Loads a file, given as folder plus name or as a full path, into a DataTable read against the
 * active Revit document; call Init before using dataTable or dataReader.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Data;

namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader {
	public class TableDataManager {
		
		public DataTable dataTable;
		public DataReaderData dataReader;

		protected UIApplication _uiApp;
		protected string _fullFileName;

		public TableDataManager(UIApplication uiApp, string libraryLocation, string fileName) {
			_uiApp = uiApp;
			_fullFileName = Path.Combine(libraryLocation, fileName);
		}
		public TableDataManager(UIApplication uiApp, string fileNameFull) {
			_uiApp = uiApp;
			_fullFileName = fileNameFull;
		}
		/// <summary>
		/// Any exception yields false; if conversion throws, dataReader is already replaced while
		/// dataTable keeps its previous value, null on a first call.
		/// </summary>
		public virtual bool Init() {
			try {
				dataReader = new DataReaderData(_fullFileName);
				dataTable = dataReader.ToDataTable(_uiApp.ActiveUIDocument.Document);
				return true;
			}
			catch(Exception) {

			}
			return false;
		}

		public string GetFullFileName() {
			return _fullFileName;
		}
	}
}
