/*
 * Fills a Revit element browser user control with data for three opening workflows and manages the
 * grid's context menu. Each Init method resets the shared state: documents, elements, parameter
 * dictionaries and the hidden column set. It then loads the saved list of selected parameters, or
 * builds and saves a default list, and registers the column names that must stay hidden. Last, it
 * hands the table, the visible parameter names and the controller to the embedded bidBrowser. When
 * the grid menu opens, items are enabled and surplus separators are hidden. A menu command creates
 * a shared parameter for the selected elements' categories inside an optional transaction and
 * refreshes the grid.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils.RevitUnitUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Enums;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Utilities;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

#endregion

namespace QuadaVan.Revit.Extentions.Common.Controls
{
    public partial class ElementBrowserModify2 : UserControl
    {
        #region Data Members & Properties

        // Public
        public BidBrowserModify2 bidBrowser;

        #endregion

        /// <summary>
        /// Built-in parameter ids given as negative integer casts. Each one serves twice in the
        /// default column lists below: as the source of the display label through
        /// LabelUtils.GetLabelFor, and, cast back to int, as the ParameterInfo's ParameterId.
        /// </summary>
        private const BuiltInParameter FixLevelHeightParameter = (BuiltInParameter)(-1150431);
        private const BuiltInParameter RelativeLevelHeightParameter = (BuiltInParameter)(-1150430);
        /// <summary>
        /// Used only by InitCutOpeningDampers, as the single default column when no saved selection
        /// exists.
        /// </summary>
        private const BuiltInParameter DamperTypeParameter = (BuiltInParameter)(-1150434);

        protected ToolStripMenuItem miCopy;
        public ToolStripMenuItem miCalculateValue;
        protected ToolStripMenuItem miPaste;
        protected ToolStripMenuItem miDefineConnections;
        public ToolStripMenuItem menuItemCopyValue;
        public bool IncludeSharedParametersCreationMenuItem = false;
        public ToolStripMenuItem menuItemCreateSharedParameters;
        /// <summary>
        /// Set once the separator above miCalculateValue has been inserted into the grid context
        /// menu, so later openings of the menu do not add another one.
        /// </summary>
        private bool aded = false;
        public IList<SchedulableField> _schedulableFields;
        public bool TryToUseTransactionForChangeValue = false;

        public bool useCreateTableBySelectedParameters = false;

        public Func<Element, bool> FilterElementFunction;
        public Action<ElementInfoCS> CollectAdditionalInfoForElement;

        /// <summary>
        /// Column names the bidBrowser should keep out of view. The Init methods fill it with
        /// internal bookkeeping columns such as ids, row flags and serialized info, which the table
        /// carries but the user should not see.
        /// </summary>
        public Modify2State _formState;
        private List<ElementInfoCS> allElements;
        public HashSet<ElementInfoCS> selectedElements;
        public Dictionary<string, ParameterInfo> allParameters;
        public Dictionary<string, ParameterInfo> groupingParameters;
        public HashSet<string> hiddenColumns;
        public List<string> hiddenColumns4BimTree;
        public HashSet<string> HiddenParameters;
        public Dictionary<string, ParameterInfo> commonParameters;
        public DataTable _dataTable;
        public List<string> selectedParameters;
        public BidBrowserElementManagerModify2 _bem;
        public List<Category> assCategories;
        public List<string> _addedSelectedParametersByCommans;
        public string BidLibraryLocation;
        public bool MultiSelect;
        public MultiConfigurationController2 FormMultiConfigurationController;
        public Modify2LoadOptions LoadOptions;
        private ToolStripMenuItem menuItemShowGeneralParameterCreationForm;
        public UIApplication uiApp;
        public ElementInfoControler controler;
        public List<Document> _allDocuments;
        public List<ElementInfoCS> _allElements;
        protected List<Category> _selectedCategories;
        private List<ParameterInfo> _selectedParametersInfoList;
        public string _specifiedParametersFileName;
        protected bool ConfigureGroupingOK;
        private ToolStripMenuItem miCreateBluePrint;
        private int minRowIndex;
        private int minColumnIndex;
        private List<DataGridViewCell> cells;
        protected HashSet<ElementInfoCS> selectedElementsFromCurrentGridView;
        public List<DataColumn> AdditionalSpecialColumns;
        private IContainer components;
        public Panel pnDynamicSection123;
        public TableLayoutPanel tableLayoutPanel1;
        public Label labelNumberOfRows;
        public Label labelNumberOfRowsValue;
        public TableLayoutPanel tlpTop;
        public Label labelElementGrouping;
        public Panel pnDynamicSection;

        /// <summary>
        /// Builds the openings table from dTuples and configures the bidBrowser for it. The
        /// parameter dictionaries are created empty, then filled by BuildTableOpenings2 through its
        /// ref arguments. The hidden column names are added after the table is built but before
        /// bidBrowser.InitOpenings runs, so they are in the set by the time the browser receives
        /// its data. Always returns true.
        /// </summary>
        public virtual bool InitOpenings2(UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, HashSet<int> categoryIds, List<Tuple<ElementInfoCS, DataRow>> dTuples,  ref string selectedCategory, List<DocumentInfo> SelectedLinkedDocumentInformationData,List<OpeningInfo> allOpenings, DataTable ElementRelations = null, DataTable AditionalInfo = null, bool useModlessBem = false)
        {
            this.uiApp = uiApp;

            _selectedCategories = new List<Category>();

            _allElements = elements;
            _allDocuments = allDocuments;
            this.selectedElements = selectedElements;
            allParameters = new Dictionary<string, ParameterInfo>();

            hiddenColumns = new HashSet<string>();
            // Copies allParameters while it is still empty, so commonParameters also starts empty.
            // It is only filled by the table builder below.
            commonParameters = new Dictionary<string, ParameterInfo>(allParameters);

            groupingParameters = new Dictionary<string, ParameterInfo>();
            ElementsToDataTable elementsToDataTable = new ElementsToDataTable(false);

            // A non-null result is reused as is. Null means no saved selection exists, so defaults
            // are built and saved at once, and the next call finds them.
            _selectedParametersInfoList = this.LoadSelectedParameters();
            if (_selectedParametersInfoList != null)
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            else
            {
                _selectedParametersInfoList = this.DefaultColumnsInitialization(_selectedParametersInfoList);
                this.SaveSelectedParameters(_selectedParametersInfoList);
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            }

            this.AddSpecialColumns();

            for (int i = 0; i < elements.Count; i++)
            {
                CategoryNames.Add(elements[i].Category);
            }

            // One distinct category gives a suffix such as " - Walls" and clears the multiple
            // flag. Two or more give an empty suffix and set the flag. With zero elements neither
            // branch runs, so both fields keep whatever an earlier call left in them.
            if (CategoryNames.Count == 1)
            {
                CategoryName = " - " + CategoryNames.ElementAt(0);
                _isMultipleCategories = false;
            }
            else if (CategoryNames.Count > 1)
            {
                CategoryName = "";
                _isMultipleCategories = true;
            }

            // allParameters, commonParameters and groupingParameters are passed by ref, so after
            // this call they hold whatever instances the builder assigned, not necessarily the
            // ones created above.
            _dataTable = elementsToDataTable.BuildTableOpenings2(dTuples, hiddenColumns, new HashSet<string>(), ref allParameters, ref commonParameters, allDocuments, false, true, ref groupingParameters);

            // The element manager is created only on the first call and reused afterwards.
            // GenerateElementSelectionFunction runs only at creation, right after the constructor.
            if (this._bem == null)
            {
                this._bem = new Utilities.InterFerenceCheck_BidBrowserElementManager(this.bidBrowser,
                    "AGAElementHid",
                    uiApp,
                    this.pnDynamicSection,
                    AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                    QuadaVan.Common.Excecutors.AppDomainBasedStatic.TaskExecutor.GetModellesTaskExecutor(@"QuadaVan.Revit.Extentions.Modeless_Task_Executor"));
                this._bem.GenerateElementSelectionFunction();
            }


            // HashSet ignores duplicates, so re-running these additions on a reused set leaves
            // each name in it once.
            AddCommonDependencyHiddenColumnsToList(ref hiddenColumns);
            if (!hiddenColumns.Contains("OpeningInfo"))
            {
                hiddenColumns.Add("OpeningInfo");
            }
            if (!hiddenColumns.Contains("PelreLiaHasWHParam"))
            {
                hiddenColumns.Add("PelreLiaHasWHParam");
            }

            if (!hiddenColumns.Contains("IS_VIRTUAL_ROW"))
            {
                hiddenColumns.Add("IS_VIRTUAL_ROW");
            }

            if (!hiddenColumns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
            {
                hiddenColumns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            }
            // The openings, relations and additional info are stored on the browser before
            // InitOpenings is called, so they are already set when it runs.
            this.bidBrowser.allOpenings = allOpenings;
            this.bidBrowser.ElementRelations = ElementRelations;
            this.bidBrowser.AdditionalInfo = AditionalInfo;

            this.bidBrowser.GenericButton1.Visible = false;

            this.bidBrowser.InitOpenings(uiApp, 
                _dataTable,
                selectedParameters,
                this.controler,
                uiApp.ActiveUIDocument.Document,
                SelectedLinkedDocumentInformationData);

            return true;
        }
        
        /// <summary>
        /// Sets up the cut-opening view. Unlike InitOpenings2, it builds no table here and passes
        /// the current _dataTable field straight to the browser. The default selection is the fixed
        /// level height and the relative level height columns. Always returns true.
        /// </summary>
        public virtual bool InitCutOpening(UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, List<string> defaultVisibleParametersCutOpening)
        {
            this.uiApp = uiApp;

            _selectedCategories = new List<Category>();

            this._allElements = elements;
            this._allDocuments = allDocuments;
            this.selectedElements = selectedElements;
            this.allParameters = new Dictionary<string, ParameterInfo>();

            this.hiddenColumns = new HashSet<string>();
            this.commonParameters = new Dictionary<string, ParameterInfo>(this.allParameters);

            this.groupingParameters = new Dictionary<string, ParameterInfo>();
            ElementsToDataTable elementsToDataTable = new ElementsToDataTable(false);

            _selectedParametersInfoList = this.LoadSelectedParameters();
            if (_selectedParametersInfoList != null)
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            else
            {
                _selectedParametersInfoList = new List<ParameterInfo>();

                ParameterInfo piFixLevelHeight = new ParameterInfo(LabelUtils.GetLabelFor(FixLevelHeightParameter), StorageType.String) { ParameterId = (int)FixLevelHeightParameter };
                ParameterInfo piRelativeLevelHeight = new ParameterInfo(LabelUtils.GetLabelFor(RelativeLevelHeightParameter), StorageType.String) { ParameterId = (int)RelativeLevelHeightParameter };
                _selectedParametersInfoList.Add(piFixLevelHeight);
                _selectedParametersInfoList.Add(piRelativeLevelHeight);

                this.SaveSelectedParameters(_selectedParametersInfoList);
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            }

            this.AddSpecialColumns();

            // Skips null elements and blank category names, and adds a category only if it is not
            // yet listed, so CategoryNames holds distinct, non-empty names.
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] != null)
                {
                    if (!string.IsNullOrWhiteSpace(elements[i].Category))
                    {
                        if (!CategoryNames.Contains(elements[i].Category))
                        {
                            CategoryNames.Add(elements[i].Category);
                        }
                    }
                }
            }

            if (CategoryNames.Count == 1)
            {
                CategoryName = " - " + CategoryNames.ElementAt(0);
                _isMultipleCategories = false;
            }
            else if (CategoryNames.Count > 1)
            {
                CategoryName = "";
                _isMultipleCategories = true;
            }

            AddCommonDependencyHiddenColumnsToList(ref hiddenColumns);
            AddReadInsertOpeningHiddenColumnsToList(ref hiddenColumns);

            // Appends to the caller's list. The caller sees the selected parameter names added
            // after its own defaults, and a second call on the same list appends them again.
            defaultVisibleParametersCutOpening.AddRange(selectedParameters);

            this.bidBrowser.InitCutOpening(uiApp,
                _dataTable, defaultVisibleParametersCutOpening,
                this.controler,
                uiApp.ActiveUIDocument.Document);

            return true;
        }
        
        /// <summary>
        /// Prepares the damper variant of cut openings. The element list starts empty and the
        /// browser receives null in place of a table. The default selection is the single damper
        /// type column. Always returns true.
        /// </summary>
        public virtual bool InitCutOpeningDampers(UIApplication uiApp, List<Document> allDocuments, List<string> defaultVisibleParametersCutOpening)
        {
            this.uiApp = uiApp;

            this._selectedCategories = new List<Category>();

            this._allElements = new List<ElementInfoCS>();
            this._allDocuments = allDocuments;
            this.selectedElements = selectedElements;
            this.allParameters = new Dictionary<string, ParameterInfo>();

            this.hiddenColumns = new HashSet<string>();
            this.commonParameters = new Dictionary<string, ParameterInfo>(this.allParameters);

            this.groupingParameters = new Dictionary<string, ParameterInfo>();

            _selectedParametersInfoList = this.LoadSelectedParameters();
            if (_selectedParametersInfoList != null)
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            else
            {
                _selectedParametersInfoList = new List<ParameterInfo>();

                ParameterInfo piDamperType = new ParameterInfo(LabelUtils.GetLabelFor(DamperTypeParameter), StorageType.String) { ParameterId = (int)DamperTypeParameter };
                
                _selectedParametersInfoList.Add(piDamperType);
                
                this.SaveSelectedParameters(_selectedParametersInfoList);
                selectedParameters = new List<string>(_selectedParametersInfoList.Select(x => x.Name));
            }

            this.AddSpecialColumns();

            // Add common dependency Hidden Columns
            this.AddCommonDependencyHiddenColumnsToList(ref hiddenColumns);

            // These names match part of AddReadInsertOpeningHiddenColumnsToList, plus the
            // damper-info column, which only this workflow hides.
            if (!hiddenColumns.Contains("AGAElementHIDAllParameters"))
            {
                hiddenColumns.Add("AGAElementHIDAllParameters");
            }

            if (!hiddenColumns.Contains("IS_VIRTUAL_ROW"))
            {
                hiddenColumns.Add("IS_VIRTUAL_ROW");
            }

            if (!hiddenColumns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
            {
                hiddenColumns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            }

            if (!hiddenColumns.Contains(GlobalParametersOpenings.ColumnName_DamperInfoWithChanges))
            {
                hiddenColumns.Add(GlobalParametersOpenings.ColumnName_DamperInfoWithChanges);
            }

            // As in InitCutOpening, this adds to the caller's list rather than to a copy.
            defaultVisibleParametersCutOpening.AddRange(selectedParameters);

            this.bidBrowser.InitCutOpeningDampers(uiApp,
                null,
                defaultVisibleParametersCutOpening,
                this.controler);

            return true;
        }
        
        /// <summary>
        /// Adds the internal columns used by the read/insert cut-opening grid to the given set.
        /// Existing entries are left untouched, and the method can be called any number of times on
        /// the same set.
        /// </summary>
        public void AddReadInsertOpeningHiddenColumnsToList(ref HashSet<string> hiddenColumns)
        {
            if (!hiddenColumns.Contains("AGAElementHIDAllParameters"))
            {
                hiddenColumns.Add("AGAElementHIDAllParameters");
            }

            if (!hiddenColumns.Contains("IS_VIRTUAL_ROW"))
            {
                hiddenColumns.Add("IS_VIRTUAL_ROW");
            }

            if (!hiddenColumns.Contains("globalCaptionOriginalShape"))
            {
                hiddenColumns.Add("globalCaptionOriginalShape");
            }

            if (!hiddenColumns.Contains("globalCaptionShapeLock"))
            {
                hiddenColumns.Add("globalCaptionShapeLock");
            }

            if (!hiddenColumns.Contains("COPseudoUID"))
            {
                hiddenColumns.Add("COPseudoUID");
            }

            if (!hiddenColumns.Contains("Selected"))
            {
                hiddenColumns.Add("Selected");
            }

            if (!hiddenColumns.Contains("PelreLiaElementPair"))
            {
                hiddenColumns.Add("PelreLiaElementPair");
            }
            
            if (!hiddenColumns.Contains("PelreLiaCutOut"))
            {
                hiddenColumns.Add("PelreLiaCutOut");
            }
        }

        /// <summary>
        /// Hides the id and row visibility columns that every workflow in this control uses. All
        /// three Init methods call it before adding their own names.
        /// </summary>
        public void AddCommonDependencyHiddenColumnsToList(ref HashSet<string> hiddenColumns)
        {
            if (!hiddenColumns.Contains("AGAElementHid"))
            {
                hiddenColumns.Add("AGAElementHid");
            }

            if (!hiddenColumns.Contains("AGAElementHIDParameters"))
            {
                hiddenColumns.Add("AGAElementHIDParameters");
            }

            if (!hiddenColumns.Contains("UNIQUE_ID"))
            {
                hiddenColumns.Add("UNIQUE_ID");
            }

            if (!hiddenColumns.Contains("AGARowVisible"))
            {
                hiddenColumns.Add("AGARowVisible");
            }
        }

        #region *** GridContextMenu ***

        /// <summary>
        /// Runs each time the grid menu opens. It sets item enablement, inserts the separator ahead
        /// of miCalculateValue once, then tidies separators. The tidy steps run in a fixed order:
        /// the leading separator, then consecutive ones, then the trailing one. Each step reads the
        /// Available state left by the previous one.
        /// </summary>
        protected virtual void GridContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Preparing connection data is done only when the define connections item exists on
            // this menu.
            if(miDefineConnections != null)
                this.PrepareElementsForDefineConnection();

            miPaste.Enabled = this.SetMenuItemPaste();
            // SetMenuItemCalculateValue returns true in every case, so both the calculate item and
            // the copy value item are enabled on every opening.
            bool rozloz = this.SetMenuItemCalculateValue();
            miCalculateValue.Enabled = rozloz;

            if (menuItemCopyValue != null)
                menuItemCopyValue.Enabled = rozloz;

            // The key lookup means the separator is placed right before miCalculateValue wherever
            // that item currently sits. If the key is absent, nothing is inserted and the flag
            // stays false, so a later opening tries again.
            if (!aded && bidBrowser.GridContextMenu.Items.ContainsKey("miCalculateValue"))
            {
                int keyIndex = bidBrowser.GridContextMenu.Items.IndexOfKey("miCalculateValue");

                bidBrowser.GridContextMenu.Items.Insert(keyIndex, new ToolStripSeparator());
                aded = true;
            }

            this.RemoveFirstRedundantSeparator();
            this.RemoveDoubleSeparators();
            this.RemoveLastRedundantSeparator();
        }

        /// <summary>
        /// Hides a separator that would otherwise be the first thing shown. Example: for items
        /// [Export (hidden), separator, Copy], no item before the separator is Available, so the
        /// separator is hidden. Any exception is swallowed, and the menu is left as it was at that
        /// point.
        /// </summary>
        private void RemoveFirstRedundantSeparator()
        {
            try
            {
                if (bidBrowser.GridContextMenu.Items[0] is ToolStripSeparator)
                {
                    bidBrowser.GridContextMenu.Items[0].Visible = false;
                }
                else
                {
                    // Stays true only if every item before the first separator is unavailable. The
                    // backward loop clears it at the first available one.
                    bool checkForExistingAvailableItemsInTheFirstBlock = true;
                    int firstMenuSeparatorPosition = GuiControlUtils.GetFirstMenuSeparatorIndex(bidBrowser.GridContextMenu.Items);

                    for (int i = firstMenuSeparatorPosition - 1; i >= 0; i--)
                    {
                        if (bidBrowser.GridContextMenu.Items[i].Available)
                        {
                            checkForExistingAvailableItemsInTheFirstBlock = false;;
                            break;
                        }
                    }

                    if (checkForExistingAvailableItemsInTheFirstBlock)
                    {
                        bidBrowser.GridContextMenu.Items[firstMenuSeparatorPosition].Visible = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Hides a separator when only unavailable items lie between it and the next separator, so
        /// the later separator of a run is the one kept. Example: [A, sep1, B (hidden), sep2, C]
        /// gives: at sep1, B is skipped, sep2 hides sep1, and C ends the scan. The outer loop stops
        /// one short of the end because a final separator has nothing after it;
        /// RemoveLastRedundantSeparator handles that case.
        /// </summary>
        public void RemoveDoubleSeparators()
        {
            try
            {
                for (int i = 0; i < bidBrowser.GridContextMenu.Items.Count - 1; i++)
                {
                    if (bidBrowser.GridContextMenu.Items[i] is ToolStripSeparator)
                    {
                        for (int j = i + 1; j < bidBrowser.GridContextMenu.Items.Count; j++)
                        {
                            // A hidden separator is not Available, so once hidden it no longer
                            // ends the scan for an earlier separator.
                            if (bidBrowser.GridContextMenu.Items[j] is ToolStripSeparator)
                            {
                                bidBrowser.GridContextMenu.Items[i].Visible = false;
                            }
                            else if (bidBrowser.GridContextMenu.Items[j].Available)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Mirror of RemoveFirstRedundantSeparator for the end of the menu. A trailing separator is
        /// hidden outright. Otherwise the last separator is hidden when no item after it is
        /// Available, for example [Copy, separator, Paste (hidden)]. Exceptions are swallowed.
        /// </summary>
        public void RemoveLastRedundantSeparator()
        {
            try
            {
                if (bidBrowser.GridContextMenu.Items[bidBrowser.GridContextMenu.Items.Count - 1] is ToolStripSeparator)
                {
                    bidBrowser.GridContextMenu.Items[bidBrowser.GridContextMenu.Items.Count - 1].Visible = false;
                }
                else
                {
                    bool checkForExistingAvailableItemsInTheLastBlock = true;
                    int lastMenuSeparatorPosition = GuiControlUtils.GetLastMenuSeparatorIndex(bidBrowser.GridContextMenu.Items);

                    for (int i = lastMenuSeparatorPosition + 1; i < bidBrowser.GridContextMenu.Items.Count; i++)
                    {
                        if (bidBrowser.GridContextMenu.Items[i].Available)
                        {
                            checkForExistingAvailableItemsInTheLastBlock = false; ;
                            break;
                        }
                    }

                    if (checkForExistingAvailableItemsInTheLastBlock)
                    {
                        bidBrowser.GridContextMenu.Items[lastMenuSeparatorPosition].Visible = false;
                    }
                }
            }
            catch { }
        }
        #endregion

        #region *** ContextMenu Events ***

        /// <summary>
        /// Always returns true, so the enablement it drives never depends on the grid state.
        /// </summary>
        private bool SetMenuItemCalculateValue()
        {
            return true;
        }

        #endregion

        #region Copying elements through Shared parameters

        /// <summary>
        /// Builds the create-shared-parameter item and adds its click handler. When
        /// menuItemSelectColumn exists, both inserts use the same index, keyIndex - 1, so the
        /// separator ends up directly above the new item. Example: with the select-column item at
        /// 5, the result is separator at 4, new item at 5, the old item 4 at 6 and select column at
        /// 7. Otherwise the item is appended at the end with no separator.
        /// </summary>
        private void InitializeCreateSharedParametersMenuItem()
        {
            this.menuItemCreateSharedParameters = new ToolStripMenuItem();
            this.menuItemCreateSharedParameters.Name = @"menuItemCreateSharedParameters";
            this.menuItemCreateSharedParameters.Size = new System.Drawing.Size(203, 22);
            this.menuItemCreateSharedParameters.Text = Ac.Mui.Localization.GetString("globalCaptionCreateNewSharedParameter");

            if (bidBrowser.GridContextMenu.Items.ContainsKey("menuItemSelectColumn"))
            {
                int keyIndex = bidBrowser.GridContextMenu.Items.IndexOfKey("menuItemSelectColumn");
                bidBrowser.GridContextMenu.Items.Insert(keyIndex - 1, this.menuItemCreateSharedParameters);
                bidBrowser.GridContextMenu.Items.Insert(keyIndex - 1, new ToolStripSeparator());
            }
            else
            {
                bidBrowser.GridContextMenu.Items.Add(this.menuItemCreateSharedParameters);
            }

            this.menuItemCreateSharedParameters.Click += menuItemCreateSharedParameters_Click;
        }

        public bool _isMultipleCategories;

        /// <summary>
        /// Does not do the work inside the click event. It passes it to the task executor, which
        /// runs menuItemCreateSharedParameters_Click_Task.
        /// </summary>
        private void menuItemCreateSharedParameters_Click(object sender, EventArgs e)
        {
            QuadaVan.Common.Excecutors.AppDomainBasedStatic.TaskExecutor.ExecuteTaskModalOrModless(
                () =>
                {
                    this.menuItemCreateSharedParameters_Click_Task(sender, e);
                },""
                );
           
        }

        /// <summary>
        /// Creates one shared parameter bound to the categories of the selected elements. Without
        /// categories, nothing happens. A transaction is opened only when the hosting form is not
        /// modal. It is committed only if the shared parameter helper reports created or existing
        /// names. The finally block rolls back a transaction still started, and that covers a
        /// cancelled form, an empty report and any exception, all of which end silently.
        /// </summary>
        public void menuItemCreateSharedParameters_Click_Task(object sender, EventArgs e)
        {
            Forms.FormAddSharedParameter sharedParameterForm = null;

            List<Category> ass = this.GetSelectedElementsCategories();

            {
                if (ass != null && ass.Count > 0)
                {
                    Transaction transaction = null;
                    try
                    {
                        // The parameter type groups and the document's existing shared parameters
                        // are both read before the form opens, because the form receives them in
                        // its constructor.
                        Dictionary<UnitGroup, Dictionary<string, Autodesk.Revit.DB.ParameterType>> mainDict =
                            UnitTypeEnumerator.GetGroupedParameterTypesByUnitGroup(this.uiApp.ActiveUIDocument.Document);

                        Dictionary<string, SharedParameterInfo> existingSharedParameters =
                            SharedParameterInfo.GetExistingSharedParameters(this.uiApp.ActiveUIDocument.Document,
                                false);
                        sharedParameterForm = new Forms.FormAddSharedParameter(
                            this.uiApp.ActiveUIDocument.Document
                            , existingSharedParameters
                            , mainDict);

                        if (sharedParameterForm.ShowDialog() == DialogResult.OK &&
                            sharedParameterForm.ParameterForCreation != null)
                        {
                            if (!this.FindForm().Modal)
                            {
                                transaction = new Transaction(this.uiApp.ActiveUIDocument.Document);
                                transaction.Start(Ac.Mui.Localization.GetString("globalCaptionCreateNewSharedParameter"));
                            }

                            string sharedParameterFileLocation = Utilities.SharedParameters.tools4RevitSharedFile;
                            string sharedParameterGroup = AppDomainUtils.ConfigAppDomain.GetComponentDisplayName();
                            bool sharedParameterFileLocation_exists = true;
                            bool rewriteTypesIfNeeded = false;
                            // Use the shared parameter file and group from the form's settings when they are given
                            try
                            {
                                // The form's own file and group replace the defaults only when
                                // general settings are off, both values are non-blank and the file
                                // exists on disk. In that case the two flags passed to
                                // CreateSharedParametersNew are flipped as well. An exception
                                // while checking keeps the defaults.
                                if (sharedParameterForm.Settings != null
                                    && !sharedParameterForm.Settings.UseGeneral
                                    && !string.IsNullOrWhiteSpace(sharedParameterForm.Settings.File)
                                    && !string.IsNullOrWhiteSpace(sharedParameterForm.Settings.Group)
                                    && File.Exists(sharedParameterForm.Settings.File))
                                {
                                    sharedParameterFileLocation = sharedParameterForm.Settings.File;
                                    sharedParameterGroup = sharedParameterForm.Settings.Group;
                                    sharedParameterFileLocation_exists = false;
                                    rewriteTypesIfNeeded = true;
                                }
                            }
                            catch
                            {
                            }

                            Dictionary<string, Utilities.SharedParameters.Definition> siList =
                                new Dictionary<string, Utilities.SharedParameters.Definition>();
                            // Every category of the selected elements goes into the binding set,
                            // so the new parameter is bound to all of them at once.
                            CategorySet catSet = new CategorySet();
                            foreach (Category category in ass)
                            {
                                catSet.Insert(category);
                            }



                            // Keyed by the parameter name, so the dictionary passed to the helper
                            // holds exactly this one definition.
                            siList[sharedParameterForm.ParameterForCreation.Name] =
                                new Utilities.SharedParameters.Definition(sharedParameterForm.ParameterForCreation.Name
                                    , sharedParameterForm.ParameterForCreation.ParameterType, catSet
                                    , sharedParameterForm.ParameterForCreation.ParameterGroup, true,
                                    !sharedParameterForm.ParameterForCreation.Instance);
                            Utilities.SharedParameters.CreateSharedParametersNew(
                                this.uiApp.ActiveUIDocument.Document, sharedParameterFileLocation,
                                sharedParameterGroup, siList, false, sharedParameterFileLocation_exists,
                                rewriteTypesIfNeeded, true, false, false);


                            // Set StorageType
                            sharedParameterForm.ParameterForCreation.StorageType =
                                ParameterInfo.GetStorageType(this._allElements,
                                    sharedParameterForm.ParameterForCreation);


                            // The helper reports its results through these static strings, read
                            // right after the call. Both empty means nothing was created or found,
                            // so the transaction is not committed here, and the finally block
                            // rolls it back.
                            string parameters = Utilities.SharedParameters.CreatedParameters;
                            string parameters2 = Utilities.SharedParameters.ExistingParameters;

                            if (!string.IsNullOrWhiteSpace(parameters) || !string.IsNullOrWhiteSpace(parameters2))
                            {
                                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                                {
                                    transaction.Commit();
                                }

                                string messageText = string.Empty;

                                // An empty list is replaced by " - " plus a newline, so each of
                                // the two lines in the message still shows a placeholder after its
                                // localized label.
                                if (string.IsNullOrEmpty(parameters2))
                                {
                                    parameters2 += " - \n";
                                }

                                messageText += string.Format(Ac.Mui.Localization.GetString("messageSharedParametersExist"), parameters2);
                                messageText += "\n";
                                if (string.IsNullOrEmpty(parameters))
                                {
                                    parameters += " - \n";
                                }

                                messageText += string.Format(Ac.Mui.Localization.GetString("messageSharedParametersCreatedNew"), parameters);

                                if (!string.IsNullOrEmpty(messageText))
                                {
                                    MessageBox.Show(messageText, AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }

                                // The new parameter is added to the selected columns only after
                                // the commit, and the grid is then rebuilt so the column appears.
                                this.AddToSelectedParameters(sharedParameterForm.ParameterForCreation);
                                this.AddToSelectedParametersInfoList(sharedParameterForm.ParameterForCreation);
                                                               
                                {
                                    this.RefreshDataHEAVY(false, false);
                                }
                            }
                                                        
                        }

                        return;
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                        {
                            transaction.RollBack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds pi under parameterName only when that key is absent and pi is not null. A duplicate
        /// name or a null pi leaves the dictionary unchanged. The schedulable field refresh runs in
        /// every case.
        /// </summary>
        public void AddToAllParametersIfNeeded(string parameterName, ParameterInfo pi)
        {
            if (!this.allParameters.Any(x => x.Key == parameterName) && pi != null)
            {
                this.allParameters.Add(parameterName, pi);
            }

            RefreshSchedulableFieldsIfNeeded();
        }
        #endregion
    }
}
