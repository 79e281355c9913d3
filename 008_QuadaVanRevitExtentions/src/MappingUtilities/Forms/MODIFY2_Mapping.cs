/*
 * A mapping window built on the element browser. ShowDialog keeps only elements of the chosen
 * categories and builds their table. It adds one column per mapping column and fills in the
 * choices stored on the project, then opens the form modally. When the browser binds its data,
 * SetMappingColumns turns those columns into drop-down lists. OK runs SaveMapping, which reads the
 * choices back through GetMappingInfo and stores them. Set the Mapping_* properties and
 * mappingColumnData before ShowDialog, because loading and saving both use them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Forms
{
    /// <summary>
    /// Mapping window: the element browser lists the elements with one choice column per mapping column (e.g. the
    /// opening type of a wall type); OK keeps the choices as a MappingInfo on the project information.
    /// </summary>
    public class MODIFY2_Mapping : MODIFY2_TEST
    {
        public Button buttonOK;
        public HashSet<int> CategoryIds { get; set; }
        public List<MappingColumnData> mappingColumnData { get; set; }
        public Guid Mapping_Persistance_GUID { get; set; }
        public string Mapping_SchemaName { get; set; }
        public string Mapping_FieldName { get; set; }
        public string Mapping_Documentation { get; set; }
        /// <summary>
        /// Set only by ShowDialog and used by SaveMapping, so saving needs the dialog to have been
        /// shown first.
        /// </summary>
        private Document _document;

        public MODIFY2_Mapping()
        {
            buttonOK = new Button { Name = "buttonOK", AutoSize = true, DialogResult = DialogResult.OK, Text = Ac.Mui.Localization.GetString("buttonOK", "OK") };
            buttonAdjustView.Visible = false;
            tableLayoutPanel1.Controls.Add(buttonOK, 1, 1);
            AcceptButton = buttonOK;
            // Saving runs in the button's Click handler, while the grid and its values still
            // exist.
            buttonOK.Click += (s, e) => SaveMapping();
            // SetMappingColumns runs again after every rebinding; it skips columns that are
            // already drop-down lists.
            elementBrowser.bidBrowser.DataSourceChanged += (s, e) => SetMappingColumns();
        }

        /// <summary>
        /// Fills the browser with the elements (of the given categories) and the saved choices, then shows the form.
        /// </summary>
        public void ShowDialog(UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> initialElements, string selectedParametersFile)
        {
            _document = uiApp.ActiveUIDocument.Document;
            elementBrowser.uiApp = uiApp;
            elementBrowser._allDocuments = allDocuments;
            elementBrowser.selectedElements = initialElements;
            if (!string.IsNullOrEmpty(selectedParametersFile))
                elementBrowser._specifiedParametersFileName = selectedParametersFile;
            InitControllers();

            // Drops null entries and elements without a category. A null or empty CategoryIds
            // keeps every category; for example, a set holding only the walls' id leaves only
            // walls.
            List<ElementInfoCS> shown = (elements ?? new List<ElementInfoCS>())
                .Where(x => x?.Element?.Category != null && (CategoryIds == null || CategoryIds.Count == 0 || CategoryIds.Contains(x.Element.Category.Id.IntegerValue))).ToList();
            elementBrowser._allElements = shown;
            foreach (ElementInfoCS info in shown)
                elementBrowser.CategoryNames.Add(info.Category);
            Dictionary<string, ParameterInfo> allParameters = new Dictionary<string, ParameterInfo>();
            Dictionary<string, ParameterInfo> commonParameters = null;
            Dictionary<string, ParameterInfo> groupingParameters = new Dictionary<string, ParameterInfo>();
            // The builder fills the parameter dictionaries passed by ref; commonParameters starts
            // as null.
            DataTable table = new ElementsToDataTable(true).BuildTableOpenings2(shown.Select(x => Tuple.Create(x, (DataRow)null)).ToList(), new HashSet<string>(), new HashSet<string>(),
                ref allParameters, ref commonParameters, allDocuments, false, true, ref groupingParameters);
            elementBrowser.allParameters = allParameters;
            elementBrowser.groupingParameters = groupingParameters;
            elementBrowser.hiddenColumns = new HashSet<string>();
            elementBrowser.AddCommonDependencyHiddenColumnsToList(ref elementBrowser.hiddenColumns);
            elementBrowser.hiddenColumns.Add("IS_VIRTUAL_ROW");

            // With nothing stored, the ?. chain leaves saved null, and no row gets a preset
            // choice.
            MappingInfo saved = MappingProjectInfoPersistance.InitIfExists(_document, Mapping_SchemaName, Mapping_FieldName, Mapping_Documentation, Mapping_Persistance_GUID)?.GetMappingInfo();
            foreach (MappingColumnData column in mappingColumnData ?? new List<MappingColumnData>())
            {
                string name = column.AdditionalColumn.ColumnName;
                // The column is typed MappingElementInfo so that its cells hold the chosen objects
                // themselves, not text.
                if (!table.Columns.Contains(name))
                    table.Columns.Add(name, typeof(MappingElementInfo));
                foreach (DataRow row in table.Rows)
                {
                    // The saved entry for this row's element that belongs to this mapping column,
                    // matched by column name.
                    MappingElementInfo mapped = saved?.GetInfoForElement(row["AGAElementHid"] as ElementInfoCS)?.FirstOrDefault(x => x.MappingColumnName == name);
                    if (mapped != null)
                        row[name] = (object)column.ElementsForColumn?.FirstOrDefault(x => x.Equals(mapped)) ?? DBNull.Value;
                }
            }
            // The table must already hold the mapping columns and preset choices before Init binds
            // it to the grid.
            elementBrowser._dataTable = table;
            elementBrowser.bidBrowser.Init(uiApp, table, null, elementBrowser.controler);
            ShowDialog();
        }

        /// <summary>
        /// Shows the mapping columns as choice lists of their elements.
        /// </summary>
        private void SetMappingColumns()
        {
            DataGridView grid = elementBrowser.bidBrowser.dataGridView;
            foreach (MappingColumnData column in mappingColumnData ?? new List<MappingColumnData>())
            {
                string name = column.AdditionalColumn.ColumnName;
                // A missing column, or one already turned into a drop-down list, is left alone, so
                // a column is never replaced twice.
                if (!grid.Columns.Contains(name) || grid.Columns[name] is DataGridViewComboBoxColumn)
                    continue;
                // The column is removed and a new one is inserted at the same index, so it keeps
                // its place. DataPropertyName binds it to the same table column.
                int index = grid.Columns[name].Index;
                grid.Columns.RemoveAt(index);
                DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn
                {
                    Name = name,
                    HeaderText = column.AdditionalColumn.Caption,
                    DataPropertyName = name,
                    DataSource = column.ElementsForColumn ?? new List<MappingElementInfo>(),
                    DisplayMember = "FamilyAndType",
                    ValueMember = "MappingElementInfoObject",
                    FlatStyle = FlatStyle.Flat
                };
                grid.Columns.Insert(index, combo);
            }
        }

        /// <summary>
        /// The mapping of the rows shown: each element with the elements chosen in the mapping columns.
        /// </summary>
        public MappingInfo GetMappingInfo()
        {
            MappingInfo mappingInfo = new MappingInfo();
            // If the grid is not bound to a DataTable, the result is an empty mapping.
            DataTable shown = elementBrowser.bidBrowser.dataGridView.DataSource as DataTable;
            if (shown == null)
                return mappingInfo;
            foreach (DataRow row in shown.Rows)
            {
                // Rows whose element yields no mapping entry are skipped.
                MappingElementInfo element = MappingElementInfo.CreateMappingElementInfo(row["AGAElementHid"] as ElementInfoCS);
                if (element == null)
                    continue;
                element.mappedTo = new List<MappingElementInfo>();
                foreach (MappingColumnData column in mappingColumnData ?? new List<MappingColumnData>())
                {
                    string name = column.AdditionalColumn.ColumnName;
                    // A missing column or a DBNull cell gives null through the as cast, and that
                    // column is skipped.
                    MappingElementInfo chosen = shown.Columns.Contains(name) ? row[name] as MappingElementInfo : null;
                    if (chosen == null)
                        continue;
                    // A copy tagged with the column name, so that ShowDialog can put it back under
                    // the right column when the dialog is opened again.
                    element.mappedTo.Add(new MappingElementInfo
                    {
                        Id = chosen.Id,
                        UniqueId = chosen.UniqueId,
                        Document = chosen.Document,
                        FullId = chosen.FullId,
                        FamilyTypeName = chosen.FamilyTypeName,
                        Category = chosen.Category,
                        Family = chosen.Family,
                        Type = chosen.Type,
                        connectorProfileType = chosen.connectorProfileType,
                        MappingColumnName = name
                    });
                }
                // Every row with an element is added, even when none of its columns has a choice
                // (empty mappedTo).
                mappingInfo.MappingElementsInfo.Add(element);
            }
            return mappingInfo;
        }

        /// <summary>
        /// Keeps the mapping on the project information.
        /// </summary>
        public void SaveMapping()
        {
            // Commits a cell that is still being edited, so a choice left open in a drop-down list
            // is also saved.
            elementBrowser.bidBrowser.dataGridView.EndEdit();
            // Unlike InitIfExists in ShowDialog, this call is meant to set up the storage. If it
            // returns null, nothing is saved.
            MappingProjectInfoPersistance persistance = MappingProjectInfoPersistance.InitPersistance(_document, Mapping_SchemaName, Mapping_FieldName, Mapping_Documentation, Mapping_Persistance_GUID);
            if (persistance == null)
                return;
            persistance.SetOpeningInfo(GetMappingInfo());
            // Passes true when the document is not modifiable, as happens when no transaction is
            // open.
            persistance.Serialize(!_document.IsModifiable);
        }
    }
}
