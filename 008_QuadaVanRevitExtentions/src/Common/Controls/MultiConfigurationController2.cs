/*
 * Keeps named browser configurations under application data. Each one is stored as
 * configurationFolder/category/name.xml for its sort and filter and as name.formulas.xml for its
 * parameter formulas. Until InitController joins a browser, singleCategory is empty, so every path
 * falls at the folder root. The current name starts as Default, and a rename reaches the files on
 * disk only when that name is already saved. Applying a configuration sets the sort and filter,
 * reloads the formulas and reports the grid's row count to the browser, while
 * ParameterFormulasController holds one formulas entry per parameter name in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.CalculateValue;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.DataConntrollers;
using QuadaVan.Revit.Extentions.Common.Interfaces;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Saved configurations of a browser: under a configuration folder, per category, each configuration keeps its
    /// sort and filter (name.xml) and the formulas of its parameters (name.formulas.xml).
    /// </summary>
    public class MultiConfigurationController2 : IMulticonfigurationController
    {
        /// <summary>
        /// This name is always offered by GetSavedConfigurationNames, even when no file holds it.
        /// </summary>
        public const string DefaultConfigurationName = "Default";

        /// <summary>
        /// Whether the calculate-value command offers the saved formulas.
        /// </summary>
        public static bool includeFormulasForCalculatingValue = false;

        protected ElementBrowserModify2 _elementBrowser;
        protected readonly string _configurationFolder;
        /// <summary>
        /// Drives both GetSerializationName and FormulasFileName.
        /// </summary>
        protected string _configurationName = DefaultConfigurationName;

        public SortFilterControllerOpenings SortFilterController;
        public ParameterFormulasController _formulasController = new ParameterFormulasController();

        public IDefaultConfigurationControler DefaultConfiguration { get; set; }

        public MultiConfigurationController2(string configurationFolder)
        {
            // A null folder becomes empty, since Path.Combine throws on a null part.
            _configurationFolder = configurationFolder ?? string.Empty;
            SortFilterController = new SortFilterControllerOpenings(_configurationFolder);
        }

        /// <summary>
        /// Joins the browser: it keeps this controller, whose controls go into its top panel.
        /// </summary>
        public void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            // The browser is given this controller first, and then RefreshControls lets a subclass
            // place its controls into the browser.
            _elementBrowser.FormMultiConfigurationController = this;
            RefreshControls();
        }

        public virtual void RefreshControls()
        {
        }

        /// <summary>
        /// The category of the browser when it shows one only, else empty.
        /// </summary>
        public string singleCategory
        {
            get
            {
                // For example {"Walls"} gives "Walls", while no category or two categories give
                // empty, so their configurations share the folder root.
                if (_elementBrowser != null && _elementBrowser.CategoryNames.Count == 1)
                    return _elementBrowser.CategoryNames.First();
                return string.Empty;
            }
        }

        public string GetConfigurationName()
        {
            return _configurationName;
        }

        public bool ChangeConfigurationName(string newName)
        {
            // The name becomes a file name, so a blank name or one with invalid file-name
            // characters is refused and the current name is kept.
            if (string.IsNullOrWhiteSpace(newName) || newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;
            // Only a configuration already on disk is renamed there; for an unsaved Default just
            // the name in memory changes.
            if (GetSavedConfigurationNames().Contains(_configurationName))
                SortFilterController.Rename(singleCategory, _configurationName, newName);
            _configurationName = newName;
            return true;
        }

        public string GetLibraryLocation()
        {
            return _elementBrowser?.BidLibraryLocation;
        }

        public string GetSerializationName()
        {
            // For example "Default" gives "Default.xml".
            return _configurationName + ".xml";
        }

        /// <summary>
        /// Names of the configurations saved for the browser's category.
        /// </summary>
        public List<string> GetSavedConfigurationNames()
        {
            List<string> names = new List<string>();
            try
            {
                // Only the folder of the current configuration's path is used, resolved through
                // GetFilePath, and any file-system error leaves the list with Default alone.
                string folder = Path.GetDirectoryName(AppDomainUtils.ApplicationData.GetFilePath(Path.Combine(_configurationFolder, singleCategory, GetSerializationName())));
                if (Directory.Exists(folder))
                {
                    // Formulas files are excluded, so "A.xml" and "A.formulas.xml" list "A" once.
                    names.AddRange(Directory.GetFiles(folder, "*.xml").Select(Path.GetFileName)
                        .Where(f => !f.EndsWith(".formulas.xml", StringComparison.OrdinalIgnoreCase))
                        .Select(Path.GetFileNameWithoutExtension));
                }
            }
            catch
            {
            }
            // When Default is not saved it goes first, and a saved Default keeps its place in the
            // file order.
            if (!names.Contains(DefaultConfigurationName))
                names.Insert(0, DefaultConfigurationName);
            return names;
        }

        /// <summary>
        /// Keeps the browser's sort and filter under the current configuration.
        /// </summary>
        public void SaveSortFilter()
        {
            // Does nothing before InitController has joined a browser.
            if (_elementBrowser != null)
                SortFilterController.Serialize(singleCategory, GetSerializationName(), _elementBrowser.bidBrowser);
        }

        /// <summary>
        /// Gives the browser the sort and filter of the current configuration, and loads its formulas.
        /// </summary>
        public void SetSortFilter()
        {
            // Nothing is applied while the sort-filter controller's FromSelection is set.
            if (_elementBrowser == null || SortFilterController == null || SortFilterController.FromSelection)
                return;
            BidBrowserModify2 bidBrowser = _elementBrowser.bidBrowser;
            SortFilterController.SetSortAndFilter(ref bidBrowser, singleCategory, GetSerializationName());
            _formulasController.Load(FormulasFileName);
            // The row count is read after the sort and filter are applied, so it reflects the
            // filtered grid.
            _elementBrowser.SetRowsCountCallBack(bidBrowser.dataGridView.RowCount);
        }

        private string FormulasFileName
        {
            // For example folder "Cfg", category "Walls" and name "A" give
            // Cfg\Walls\A.formulas.xml on Windows.
            get { return Path.Combine(_configurationFolder, singleCategory, _configurationName + ".formulas.xml"); }
        }

        public void SaveFormulasByCurrentSelectedParametersFile()
        {
            _formulasController.Save(FormulasFileName);
        }
    }

    /// <summary>
    /// The saved formulas of the parameters of one configuration.
    /// </summary>
    public class ParameterFormulasController
    {
        public AvailableFormulas AvailableFormulasForParameters { get; private set; } = new AvailableFormulas();

        public ParameterFormulas GetFormulasForParameter(ParameterInfo parameterInfo)
        {
            // With a null parameterInfo, the first entry whose ParameterName is null is returned,
            // if there is one.
            return AvailableFormulasForParameters.Formulas.FirstOrDefault(x => x.ParameterName == parameterInfo?.Name);
        }

        public void AddUpdateFormulas(ParameterFormulas formulas)
        {
            if (formulas == null)
                return;
            // An entry with the same parameter name is replaced, so each name keeps one entry, and
            // the new one goes last.
            AvailableFormulasForParameters.Formulas.RemoveAll(x => x.ParameterName == formulas.ParameterName);
            AvailableFormulasForParameters.Formulas.Add(formulas);
        }

        public void Load(string fileName)
        {
            // When the call gives null or another type, an empty set is used instead, so
            // AvailableFormulasForParameters is never null.
            AvailableFormulasForParameters = AppDomainUtils.ApplicationData.DeserializeXml(typeof(AvailableFormulas), fileName, true) as AvailableFormulas
                ?? new AvailableFormulas();
        }

        public void Save(string fileName)
        {
            AppDomainUtils.ApplicationData.SerializeXml(AvailableFormulasForParameters, fileName);
        }

        [Serializable]
        public class AvailableFormulas
        {
            public List<ParameterFormulas> Formulas { get; set; } = new List<ParameterFormulas>();
        }
    }
}
