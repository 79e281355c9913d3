using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Joins the browser's grid to the model: the elements of the selected rows are selected in the model, shown,
    /// isolated in the active view or shown again. Model calls go through the executor (modeless windows run them
    /// in Revit's context).
    /// </summary>
    public class BidBrowserElementManagerModify2
    {
        protected readonly BidBrowserModify2 _bidBrowser;
        protected readonly string _elementColumnName;
        protected readonly UIApplication _uiApp;
        protected readonly Action<Action> _executor;
        public bool _deleteCompleted;
        public Panel PanelForDynamicSectionBox;
        public CheckBox CheckBoxDynamicSectionBox;

        public BidBrowserElementManagerModify2(BidBrowserModify2 bidBrowser, string elementColumnName, UIApplication uiApp, Panel panelForDynamicSectionBox, string displayName, Action<Action> executor)
        {
            _bidBrowser = bidBrowser;
            _elementColumnName = elementColumnName;
            _uiApp = uiApp;
            _executor = executor ?? (a => a());
            PanelForDynamicSectionBox = panelForDynamicSectionBox;
            CheckBoxDynamicSectionBox = new CheckBox
            {
                Name = "checkBoxDynamicSectionBox",
                AutoSize = true,
                Text = Ac.Mui.Localization.GetString("checkBoxShowSelectedElements", "Show selected elements")
            };
            PanelForDynamicSectionBox?.Controls.Add(CheckBoxDynamicSectionBox);
        }

        /// <summary>
        /// Elements of the selected rows (of the active document only when asked).
        /// </summary>
        public List<Element> GetSelectedElements(bool activeDocumentOnly)
        {
            Document document = _uiApp?.ActiveUIDocument?.Document;
            return _bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct()
                .Select(r => ((r.DataBoundItem as DataRowView)?.Row[_elementColumnName] as ElementInfoCS)?.Element)
                .Where(e => e != null && (!activeDocumentOnly || e.Document == document)).Distinct().ToList();
        }

        private ICollection<ElementId> SelectedIds()
        {
            return GetSelectedElements(true).Select(e => e.Id).ToList();
        }

        /// <summary>
        /// Selecting rows selects their elements in the model (and shows them when the check box is ticked).
        /// </summary>
        public void GenerateElementSelectionFunction()
        {
            _bidBrowser.dataGridView.SelectionChanged += (s, e) =>
            {
                if (_uiApp?.ActiveUIDocument == null)
                    return;
                ICollection<ElementId> ids = SelectedIds();
                _executor(() =>
                {
                    _uiApp.ActiveUIDocument.Selection.SetElementIds(ids);
                    if (CheckBoxDynamicSectionBox.Checked && ids.Count > 0)
                        _uiApp.ActiveUIDocument.ShowElements(ids);
                });
            };
            _bidBrowser.dataGridView.UserDeletedRow += (s, e) => _deleteCompleted = true;
        }

        public void ShowElement()
        {
            ICollection<ElementId> ids = SelectedIds();
            if (ids.Count > 0)
                _executor(() => _uiApp.ActiveUIDocument.ShowElements(ids));
        }

        public void IsoleteSelectedElementsInDataGrid()
        {
            ICollection<ElementId> ids = SelectedIds();
            if (ids.Count > 0)
                _executor(() => _uiApp.ActiveUIDocument.Document.ActiveView.IsolateElementsTemporary(ids));
        }

        public void UnhideHiddenElemens()
        {
            _executor(() => _uiApp.ActiveUIDocument.Document.ActiveView.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate));
        }
    }
}
