using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls.DataSerializations;
using QuadaVan.Revit.Extentions.Common.Interfaces;
using ElementFilter = QuadaVan.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Controller of the element browser's context menu: it joins the browser as its element info controller, adds
    /// its menu commands and gives the saved grouping and default columns of the browser.
    /// </summary>
    public class Modify2CommonCommandsCntroller : ElementInfoControler, IModifyElementsController2
    {
        protected ElementBrowserModify2 _elementBrowser;

        /// <summary>
        /// File of the saved grouping fields.
        /// </summary>
        public string groupingFileName = "Modify2_Grouping.xml";

        /// <summary>
        /// File of the saved columns.
        /// </summary>
        public string selectedParametersFileName = "Modify2_SelectedParameters.xml";

        public List<ParameterInfo> FormDefaultParameters;

        public ContextMenuStrip GridContextMenu
        {
            get { return _elementBrowser.bidBrowser.GridContextMenu; }
        }

        public virtual void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            _elementBrowser.controler = this;
            InitalizeMenuCommands();

            ElementFilter filter;
            ElementFilterSelected filterSelected;
            GetFilter(out filter, out filterSelected);
            _elementBrowser.bidBrowser.GroupFields = new List<string>(filterSelected.Fields);
        }

        public virtual void InitalizeMenuCommands()
        {
        }

        /// <summary>
        /// The saved grouping (an empty one when none is saved).
        /// </summary>
        public virtual void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected)
        {
            filter = new ElementFilter
            {
                Fields = new List<Field>(),
                Groups = new List<Group>(),
                SerializationName = groupingFileName
            };
            filterSelected = filter.DeserializeSelected() ?? new ElementFilterSelected();
        }

        /// <summary>
        /// Default columns: the mark, kept in the columns file.
        /// </summary>
        public virtual void DefaultColumnsInitialization()
        {
            FormDefaultParameters = new List<ParameterInfo> { ParameterInfo.GetMarkParameterInfo() };
            try
            {
                AppDomainUtils.ApplicationData.SerializeXml(FormDefaultParameters, selectedParametersFileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Elements selected in the model whose category the browser shows.
        /// </summary>
        public List<Element> GetSelectedElementsOfBrowserCategories()
        {
            var uiDocument = _elementBrowser.uiApp?.ActiveUIDocument;
            if (uiDocument == null)
                return new List<Element>();
            HashSet<string> categories = new HashSet<string>(_elementBrowser.CategoryNames);
            return uiDocument.Selection.GetElementIds().Select(id => uiDocument.Document.GetElement(id))
                .Where(e => e != null && e.Category != null && (categories.Count == 0 || categories.Contains(e.Category.Name))).ToList();
        }

        /// <summary>
        /// Shows in the grid only the rows of those elements (all rows again when none is given).
        /// </summary>
        public void FilterSelectedElements(List<Element> elements)
        {
            HashSet<string> ids = elements == null ? null : new HashSet<string>(elements.Select(e => e.UniqueId));
            _elementBrowser.bidBrowser.Refresh();
            if (ids == null)
                return;
            DataTable shown = _elementBrowser.bidBrowser.dataGridView.DataSource as DataTable;
            if (shown == null || !shown.Columns.Contains("UNIQUE_ID"))
                return;
            foreach (DataRow row in shown.Rows.Cast<DataRow>().Where(r => !ids.Contains(System.Convert.ToString(r["UNIQUE_ID"]))).ToList())
                shown.Rows.Remove(row);
        }
    }

    /// <summary>
    /// Menu controller of the interference grid: the common commands only.
    /// </summary>
    public class Modify2CommonCommandsForInterference : Modify2CommonCommandsCntroller
    {
    }
}
