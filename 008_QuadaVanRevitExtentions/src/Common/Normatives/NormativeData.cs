using System.Data;
using System.IO;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The normative table files of the library folder (the application is not needed to find them).
    /// </summary>
    public class NormativeData
    {
        private readonly string _libraryLocation;
        private readonly string _searchPattern;

        public NormativeData(UIApplication uiApp, string libraryLocation, string searchPattern)
        {
            _libraryLocation = libraryLocation;
            _searchPattern = string.IsNullOrEmpty(searchPattern) ? "*.txt" : searchPattern;
        }

        /// <summary>
        /// One row (FileName, FullPath) for each table file of the folder whose name starts with the prefix, by name.
        /// </summary>
        public DataTable GetNormativeFilesDataTable(string libraryLocation, string fileNamePrefix)
        {
            var table = new DataTable("NormativeFiles");
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("FullPath", typeof(string));
            string folder = string.IsNullOrEmpty(libraryLocation) ? _libraryLocation : libraryLocation;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return table;

            string[] files = Directory.GetFiles(folder, _searchPattern);
            System.Array.Sort(files, System.StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                if (string.IsNullOrEmpty(fileNamePrefix) || name.StartsWith(fileNamePrefix, System.StringComparison.OrdinalIgnoreCase))
                    table.Rows.Add(name, file);
            }
            return table;
        }
    }
}
