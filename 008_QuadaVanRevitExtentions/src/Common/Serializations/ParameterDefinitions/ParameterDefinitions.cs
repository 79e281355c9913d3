/*
 * Holds a list of parameter definitions read from an XML file and uses it to create and check
 * shared parameters in the active Revit document. InitFolders builds the XML path from a library
 * folder and a file name, and InituiApp caches the UI application and its active document. Both
 * must run before any method that reads the XML or touches the document. Definitions are wrapped
 * as SharedParameters.Definition entries and passed in one batch to
 * SharedParameters.CreateSharedParametersNew with the shared parameter file name and group, and
 * the document is regenerated afterwards. CheckParameters compares the list against the document's
 * parameter bindings and reports each missing parameter or category as a row in a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac.Mui;
using Ac.Gui.Forms;
using Microsoft.VisualBasic;
using QuadaVan.Utilities.SerializationUtils;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Revit.Extentions.Common.Normatives;
using QuadaVan.Revit.Extentions.Common.Controls.DataReader;
using static QuadaVan.Revit.Extentions.Common.Controls.DataReaderData;
using QuadaVan.Revit.Extentions.Utilities;
using Definition = QuadaVan.Revit.Extentions.Utilities.SharedParameters.Definition;
using QuadaVan.Revit.Extentions.Export;
using QuadaVan.Revit.Extentions.Forms;

namespace QuadaVan.Revit.Extentions.Common.Serializations.ParameterDefinitions
{
    public class ParameterDefinitions
    {
        /// <summary>
        /// Filled by XML deserialization and left null on an instance built only by a constructor,
        /// which is why CheckParameters tests it before use.
        /// </summary>
        public List<ParameterDefinition> Parameters;
        private string _builtInParametersFileName;
        /// <summary>
        /// Shared parameter file name passed to SharedParameters.CreateSharedParametersNew;
        /// InitFolders takes it from the sharedParametersFileName argument.
        /// </summary>
        private string _fileName;
        private string _libraryLocation;
        /// <summary>
        /// Full path of the XML that the private DeserializeXml reads; it stays null unless both
        /// the library folder and the built-in file name are non-empty.
        /// </summary>
        private string _normativePath;
        private Autodesk.Revit.UI.UIApplication _uiApp;
        private Autodesk.Revit.DB.Document _document;
        /// <summary>
        /// Group under which new shared parameters are created; the UIApplication constructor
        /// always passes Default.
        /// </summary>
        private string _parametersGroup = "Default";
        
        /// <summary>
        /// Parameterless constructor used by the private DeserializeXml to supply the type to
        /// deserialize; it leaves the paths, the document and Parameters unset.
        /// </summary>
        public ParameterDefinitions()
        {
        }
        
        public ParameterDefinitions(string libraryLocation, string builtInParametersFileName, string sharedParametersFileName, string parametersGroup)
        {
            InitFolders(libraryLocation, builtInParametersFileName, sharedParametersFileName);
            _parametersGroup = parametersGroup;
        }
        
        /// <summary>
        /// Reads ActiveUIDocument.Document during construction, so a document must be open when
        /// this runs.
        /// </summary>
        public ParameterDefinitions(Autodesk.Revit.UI.UIApplication uiApp, string libraryLocation, string builtInParametersFileName, string sharedParametersFileName) : 
                this(libraryLocation, builtInParametersFileName, sharedParametersFileName, "Default")
        {
            InituiApp(uiApp);
        }
        
        /// <summary>
        /// Every document operation in this class uses _document, so this must run first; a null
        /// ActiveUIDocument makes it throw.
        /// </summary>
        private void InituiApp(Autodesk.Revit.UI.UIApplication uiApp)
        {
            _uiApp = uiApp;
            _document = _uiApp.ActiveUIDocument.Document;
        }
        
        private void InitFolders(string libraryLocation, string builtInParametersFileName, string sharedParametersFileName)
        {
            _builtInParametersFileName = builtInParametersFileName;
            _fileName = sharedParametersFileName;
            _libraryLocation = libraryLocation;
            // For example, library folder Lib and file name Params.xml give Lib\Params.xml; if
            // either part is empty, any earlier path is kept unchanged.
            if (!string.IsNullOrEmpty(_libraryLocation) && !string.IsNullOrEmpty(_builtInParametersFileName))
            {
                _normativePath = System.IO.Path.Combine(_libraryLocation, _builtInParametersFileName);
            }
        }
        
        /// <summary>
        /// Builds a configured instance, reads the XML at its normative path and returns the
        /// deserialized object rather than the builder. The deserialized object carries only the
        /// serialized data, so the folders and the UI application are set on it again before it is
        /// returned.
        /// </summary>
        public static ParameterDefinitions DeserializeXml(Autodesk.Revit.UI.UIApplication uiApp, string libraryLocation, string builtInParametersFileName, string sharedParametersFileName)
        {
            ParameterDefinitions p = new ParameterDefinitions(uiApp, libraryLocation, builtInParametersFileName, sharedParametersFileName);
            p.InitFolders(libraryLocation, builtInParametersFileName, sharedParametersFileName);
            p.InituiApp(uiApp);
            
            ParameterDefinitions oParams = p.DeserializeXml();
            if (oParams == null)
            {
                // The message shows the path that was tried; a null path concatenates as empty
                // text.
                throw new InvalidOperationException("Parameter definitions could not be read from: " + p._normativePath);
            }
            oParams.InitFolders(libraryLocation, builtInParametersFileName, sharedParametersFileName);
            oParams.InituiApp(uiApp);
            return oParams;
        }
        
        /// <summary>
        /// Runs three creation steps in order. The first creates the shared parameters from the XML
        /// list, and the second creates them from the SP_A_ text files with element lists loaded.
        /// The third adds one extra temperature parameter on MEP spaces, whose default is 0 in
        /// Celsius converted by MyUnit.CovertToAPI.
        /// </summary>
        public void CreateParameters4BuildingEnergy(Autodesk.Revit.UI.UIApplication uiApp)
        {
            _document = uiApp.ActiveUIDocument.Document;
            
            CreateParametersFromXml(uiApp);
            CreateParametersFromTxt(uiApp, true);
            double value = MyUnit.CovertToAPI(0d, DisplayUnitType.DUT_CELSIUS);
            CreateParametersSpecial(BuiltInCategory.OST_MEPSpaces, "θit", Autodesk.Revit.DB.ParameterType.HVACTemperature, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, value);
        }
        
        /// <summary>
        /// Ensures that a named parameter exists on elements of one category and fills in value
        /// where the parameter has none. The first element that lacks the parameter triggers
        /// CreateParameter and a regeneration. The found flag limits creation to at most one
        /// attempt for the whole loop, and if the parameter is still missing after that attempt the
        /// loop stops.
        /// </summary>
        public void CreateParametersSpecial(BuiltInCategory category, string parameterName, ParameterType pt, BuiltInParameterGroup pg, object value, bool regenerate = false)
        {
            List<Autodesk.Revit.DB.Element> mepSpaces = CollectorUtils.GetElementsOfCategory(_document, category);
            // A null or empty collection ends the call with nothing created, so the parameter is
            // created only when at least one element of the category exists.
            if (mepSpaces == null)
            {
                return;
            }
            
            if (mepSpaces.Count == 0)
            {
                return;
            }
            
            bool found = false;
            foreach (Autodesk.Revit.DB.Element p in mepSpaces)
            {
                Parameter docTemp = null;
                // Each element gets at most two passes: a first lookup and, after a creation, a
                // second lookup. Once found is true the loop exits even if the lookup is still
                // null.
                while (true)
                {
                    docTemp = p.GetParameter(parameterName);
                    if (found || (docTemp != null))
                    {
                        break;
                    }
                    
                    this.CreateParameter(parameterName, category, pt, pg);
                    _document.RegenerateDocument();
                    found = true;
                }
                
                if (docTemp == null)
                {
                    break;
                }
                
                // Existing values are kept; only parameters without a value receive the default.
                if (!docTemp.HasValue)
                {
                    docTemp.SetParameterValue(value);
                }
            }
            
            if (regenerate)
            {
                _document.RegenerateDocument();
            }
        }
        
        /// <summary>
        /// Creates one shared parameter bound to a single category by wrapping it in a one-entry
        /// definitions dictionary. It then calls the same batch creator with the same flag
        /// arguments that the XML path uses.
        /// </summary>
        public void CreateParameter(string name, BuiltInCategory cat, ParameterType parameterType, BuiltInParameterGroup builtInParameterGroup)
        {
            Categories oCats = _document.Settings.Categories;
            Dictionary<string, Definition> definitions;
            definitions = new Dictionary<string, Definition>();
            CategorySet oCatSet = _document.Application.Create.NewCategorySet();
            // Indexing Categories with a BuiltInCategory returns the document's Category for it.
            oCatSet.Insert(oCats[cat]);
            Definition oDef = new Definition(name, parameterType, oCatSet, builtInParameterGroup);
            definitions.Add(oDef.Name, oDef);
            SharedParameters.CreateSharedParametersNew(_document, _fileName, _parametersGroup, definitions, false, true, false, false, false, false);
            _document.RegenerateDocument();
        }
        
        /// <summary>
        /// Reads the XML again and compares each name stored in the AppDomain data slot vzDebug
        /// with every definition name.
        /// </summary>
        private void ProceedDebugInfo()
        {
            ParameterDefinitions oParams = DeserializeXml();
            
            foreach (string s in AppDomain.CurrentDomain.GetData("vzDebug") as List<string>)
            {
                foreach (ParameterDefinition p in oParams.Parameters)
                {
                    _ = p.Name == s;
                }
            }
        }
        
        /// <summary>
        /// Refreshes the cached application and document before delegating to the UIDocument
        /// overload.
        /// </summary>
        public void CreateParametersFromXml(Autodesk.Revit.UI.UIApplication uiApp)
        {
            InituiApp(uiApp);
            CreateParametersFromXml(uiApp.ActiveUIDocument);
        }
        
        /// <summary>
        /// Finds each normative file in the library folder that matches the SP_A_ prefix and opens
        /// a GeneralParameterCreatorForm in auto-run mode on it, so parameters are created one file
        /// at a time. A progress display wraps the whole run. A failure on one file is skipped and
        /// the next file is processed.
        /// </summary>
        public void CreateParametersFromTxt(Autodesk.Revit.UI.UIApplication uiApp, bool initElements)
        {
            ProgressUtilities.Show(Localization.GetString("globalCaptionProceedingData"));
            try
            {
                InituiApp(uiApp);
                NormativeData nd = new NormativeData(this._uiApp, _libraryLocation, null);
                DataTable oData = nd.GetNormativeFilesDataTable(_libraryLocation, "SP_A_");
                Progress.ProgressInit(oData.Rows.Count);
                foreach (DataRow dr in oData.Rows)
                {
                    try
                    {
                        Progress.ProgressNext();
                        string filename = dr["FullPath"].ToString();
                        // Files whose names FileNameInfoData.Init cannot parse are skipped; the
                        // parsed info supplies the target category.
                        var ffnid = FileNameInfoData.Init(filename);
                        if (ffnid == null)
                        {
                            continue;
                        }
                        
                        List<Autodesk.Revit.DB.Element> mepSpaces = null;
                        // When requested, the non-type elements of the file's category are
                        // collected and handed to the form. Project information is excluded, and a
                        // collector error leaves the list null and the form's element list
                        // untouched.
                        if (initElements)
                        {
                            try
                            {
                                if (ffnid.Category != BuiltInCategory.OST_ProjectInformation)
                                {
                                    mepSpaces = new FilteredElementCollector(this._document).OfCategory(ffnid.Category).WhereElementIsNotElementType().ToList();
                                }
                            }
                            catch
                            {
                            }
                        }
                        
                        
                        // Configures the form to run without user interaction: buttons disabled,
                        // AutoRun set, tooltips created and the project info filter enabled.
                        var f = new GeneralParameterCreatorForm(uiApp, "", true, 0);
                        f.DisableButtons = true;
                        f.InsertOnlyYellowFieldsToConfigure = true;
                        f.dataReader.UseProjectInfoFilter = true;
                        f.CreateParametersToolTips = true;
                        f.AutoRun = true;
                        if (mepSpaces != null)
                        {
                            f._elementsList = mepSpaces;
                        }
                        
                        f.dataReader.OpenFileFromString(filename);
                        
                        f.ShowDialog();
                        f.Dispose();
                        f = null;
                        
                        // Regenerating after each file keeps the document current before the next
                        // file is processed.
                        _document.RegenerateDocument();
                        GC.Collect();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
            // Reached after both success and failure because the outer catch absorbs every
            // exception, so the progress display is always closed here.
            Progress.ProgressMargue();
            Progress.Hide();
        }
        
        /// <summary>
        /// Reads the XML definitions and turns each into a Definition whose category set maps every
        /// stored BuiltInCategory to the target document's Category, then creates them all in one
        /// batch call. An entry whose category lookup throws, or whose name repeats an earlier one
        /// so that Dictionary.Add throws, is skipped by the catch. The remaining entries are still
        /// created.
        /// </summary>
        public void CreateParametersFromXml(Autodesk.Revit.UI.UIDocument document)
        {
            ParameterDefinitions oParams = this.DeserializeXml();
            if (oParams == null)
            {
                // A missing or unreadable XML file means nothing is created.
                return;
            }
            
            Categories oCatsDest = document.Document.Settings.Categories;
            Dictionary<string, Definition> definitions;
            definitions = new Dictionary<string, Definition>();
            foreach (ParameterDefinition e in oParams.Parameters)
            {
                try
                {
                    var cats = document.Document.Application.Create.NewCategorySet();
                    Definition oDef;
                    foreach (Category c in e.Categories)
                    {
                        cats.Insert(oCatsDest[c.Id]);
                    }
                    
                    oDef = new Definition(e.Name, e.ParameterType, cats, e.ParameterGroup);
                    definitions.Add(oDef.Name, oDef);
                }
                catch (Exception ex)
                {
                }
            }
            
            SharedParameters.CreateSharedParametersNew(document.Document, _fileName, _parametersGroup, definitions, false, true, false, false, false, false);
            document.Document.RegenerateDocument();
        }
        
        /// <summary>
        /// Lays out a two-column table: one row with the parameter name, followed by one row per
        /// category holding an empty name and the category id. For example, a parameter with two
        /// categories gives three rows.
        /// </summary>
        private void Export2Excel(ParameterDefinitions oParameterDefinitions)
        {
            DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("ParamName");
            dt.Columns.Add("Category");
            foreach (ParameterDefinition e in oParameterDefinitions.Parameters)
            {
                dt.Rows.Add(new object[] {e.Name});
                foreach (Category c in e.Categories)
                {
                    dt.Rows.Add(new object[] {"", c.Id.ToString()});
                }
            }
            
            Excel.ExportToExcel(dt);
        }
        
        /// <summary>
        /// Writes each definition's stored Value into every non-type element of each category it
        /// lists. Integer parameters get Value through Convert.ToInt32, and double parameters get
        /// it converted from ValueDUT to API units. Other storage types are left unchanged, and any
        /// element or parameter that fails is skipped.
        /// </summary>
        private void UpdateParametersValue(Autodesk.Revit.DB.Document document, ParameterDefinitions oParameterDefinitions)
        {
            // Collects distinct category ids so that each category is gathered only once, even
            // when several definitions share it.
            var categoryList = oParameterDefinitions.Parameters.SelectMany(p => p.Categories, (p, c) => c.Id).Distinct().ToList();
            foreach (BuiltInCategory id in categoryList)
            {
                FilteredElementCollector oFEC = new FilteredElementCollector(document);
                oFEC.OfCategory(id).WhereElementIsNotElementType();
                
                // Pairs each definition with each of its categories and keeps only the pairs for
                // the current category.
                var parametersList = oParameterDefinitions.Parameters.SelectMany(p => p.Categories, (p, c) => new { p, c }).Where(a => a.c.Id == id).Select(a => new { a.p.Name, Parameter = a.p, Category = a.c }).ToList();
                
                foreach (Autodesk.Revit.DB.Element e in oFEC)
                {
                    foreach (var p in parametersList)
                    {
                        try
                        {
                            Parameter oParam = e.GetParameter(p.Parameter.Name);
                            switch (oParam.StorageType)
                            {
                                case StorageType.Integer:
                                    int i = Convert.ToInt32(p.Parameter.Value);
                                    oParam.Set(i);
                                    break;
                                case StorageType.Double:
                                    double dbl = MyUnit.CovertToAPI(Convert.ToDouble(p.Parameter.Value), p.Parameter.ValueDUT);
                                    oParam.Set(dbl);
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Deserializes a new ParameterDefinitions from _normativePath; any exception yields null,
        /// which callers test for.
        /// </summary>
        private ParameterDefinitions DeserializeXml()
        {
            try
            {
                ParameterDefinitions oParameterDefinitions = new ParameterDefinitions();
                
                return Serializer.DeserializeXml(oParameterDefinitions.GetType(), _normativePath, false, false) as ParameterDefinitions;
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }

        /// <summary>
        /// Builds a table with one row per definition, holding its name and its category ids each
        /// followed by a semicolon, for example OST_Walls;OST_Doors;. An optional third column
        /// holds the definition object itself. Returns null if Parameters is null or anything else
        /// throws.
        /// </summary>
        public DataTable ToDataTable(bool addParameterDefinitionObject)
        {
            try
            {
                DataTable dtResult = new System.Data.DataTable();
                dtResult.Columns.Add("Name");
                dtResult.Columns.Add("Categories");
                if (addParameterDefinitionObject)
                    dtResult.Columns.Add("ParameterDefinition", typeof(ParameterDefinition));
                
                foreach(ParameterDefinition p in this.Parameters)
                {
                    DataRow dr = dtResult.NewRow();
                    dr["Name"] = p.Name;
                    
                    if(addParameterDefinitionObject)
                        dr["ParameterDefinition"] = p;
                    
                    string sCat = "";
                    foreach(Category c in p.Categories)
                    {
                        sCat += c.Id + ";";
                    }
                    dr["Categories"] = sCat;
                    dtResult.Rows.Add(dr);
                }
                
                return dtResult;
            }
            catch (Exception ex)
            {
                
            }
            return null;
        }

        /// <summary>
        /// Returns true only when every definition is bound in the document and its binding covers
        /// all of its listed categories. Otherwise notFoundData lists each gap and message is set.
        /// A missing binding gets type 0_NotCreated, and a binding that lacks categories gets type
        /// 1_HaveNotCategories with only the missing category ids. Both outputs are reset at the
        /// start, and a null Parameters list gives an empty table and a false result.
        /// </summary>
        public bool CheckParameters(out DataTable notFoundData, ref string message)
        {
            message = null;
            notFoundData = null;
            bool result = false;
            try
            {
                notFoundData = new DataTable();
                notFoundData.Columns.Add("ParameterDefinition", typeof(ParameterDefinition));
                notFoundData.Columns.Add("Name");
                notFoundData.Columns.Add("Categories");
                notFoundData.Columns.Add("NotFoundType");
                notFoundData.Columns.Add("Comments");
                
                if(Parameters != null)
                {
                    var bindings = _document.ParameterBindings;
                    foreach (ParameterDefinition p in Parameters)
                    {
                        CategorySet catSet = null;
                        
                        // A null result is treated as no binding under that name; otherwise catSet
                        // receives the categories the binding covers.
                        var pb = bindings.GetParametersDefinition(p.Name, ref catSet);
                        
                        if(pb == null)
                        {
                            string sCat = "";
                            foreach(Category c in p.Categories)
                            {
                                sCat += c.Id + ";";
                            }
                            
                            this.AddRow(ref notFoundData, p, sCat, "0_NotCreated");
                        }
                        else
                        {
                            string cat = "";
                            foreach(Category c in p.Categories)
                            {
                                // Only categories missing from the binding are collected. For
                                // example, a definition for walls and doors that is bound only to
                                // walls yields OST_Doors;.
                                if(!this.HaveCategory(c, catSet))
                                    cat += c.Id + ";";
                            }
                            if(!string.IsNullOrEmpty(cat))
                                this.AddRow(ref notFoundData, p, cat, "1_HaveNotCategories");
                        }
                    }
                    
                    if(notFoundData.Rows.Count == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        // DataView rows refer to rows of notFoundData, so writing Comments through
                        // the view updates the table returned to the caller.
                        DataView dvNotCreated = new DataView(notFoundData, "NotFoundType = '0_NotCreated'", "", DataViewRowState.CurrentRows);
                        foreach (DataRowView drv in dvNotCreated)
                        {
                            drv["Comments"] = Localization.GetString("messageParameterNotCreated");
                        }
                        
                        DataView dvHaveNotCategories = new DataView(notFoundData, "NotFoundType = '1_HaveNotCategories'", "", DataViewRowState.CurrentRows);
                        foreach (DataRowView drv in dvHaveNotCategories)
                        {
                            var pp = drv["ParameterDefinition"] as ParameterDefinition;
                            // Decides whether a parameter missing some category bindings is a
                            // project parameter, a shared one, or undecidable because no element
                            // carries it. The enum text written first is then replaced by a
                            // localized caption.
                            var tr = pp.IsProjectParameter(_document, pp.Name);
                            
                            drv["Comments"] = tr.ToString();
                            
                            if(tr == TriState.True)
                                drv["Comments"] = Localization.GetString("globalCaptionProjectParameter");
                            else if(tr == TriState.False)
                                drv["Comments"] = Localization.GetString("globalCaptionSharedParameter");
                            else
                                drv["Comments"] = Localization.GetString("messageCannotCheck");
                            
                            // A project parameter sets message001, but message002 below overrides
                            // it whenever any definition was not created at all.
                            if(tr == TriState.True)
                            {
                                message = Localization.GetString("message001");
                            }
                        }

                        if(dvNotCreated.Count == 0)
                        {
                            dvNotCreated = null;
                            GC.Collect();
                        }
                        else
                        {
                            message = Localization.GetString("message002");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            return result;
        }
        
        /// <summary>
        /// Appends one row; Comments stays empty until CheckParameters fills it according to
        /// NotFoundType.
        /// </summary>
        private void AddRow(ref DataTable notFoundData, ParameterDefinition pd, string categories1, string NotFoundType)
        {
            DataRow dr = notFoundData.NewRow();
            dr["ParameterDefinition"] = pd;
            dr["Name"] = pd.Name;
            dr["Categories"] = categories1;
            dr["NotFoundType"] = NotFoundType;
            notFoundData.Rows.Add(dr);
        }

        /// <summary>
        /// Matches by integer id, comparing the Revit category's ElementId value with the
        /// BuiltInCategory cast to int, the id Revit gives built-in categories.
        /// </summary>
        private bool HaveCategory(Category category, CategorySet categories)
        {
            foreach (Autodesk.Revit.DB.Category c in categories)
            {
                if(c.Id.IntegerValue == (int)category.Id)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Linear search that returns the first definition with an exactly equal name, or null when
        /// none matches or Parameters is null.
        /// </summary>
        public ParameterDefinition GetParameter(string name)
        {
            try
            {
                foreach(ParameterDefinition p in this.Parameters)
                {
                    if(p.Name == name)
                        return p;
                }
            }
            catch
            {
            }
            return null;
        }
    }
    
    /// <summary>
    /// One serialized parameter entry: name, type, group and target categories, plus an optional
    /// default in Value with its display unit in ValueDUT, which UpdateParametersValue writes into
    /// elements.
    /// </summary>
    public class ParameterDefinition
    {
        public bool IsReadOnly;
        public string Name;
        public Autodesk.Revit.DB.BuiltInParameterGroup ParameterGroup;
        public Autodesk.Revit.DB.ParameterType ParameterType;
        public bool InstanceParameter;
        public bool Visible;
        public List<Category> Categories;
        public Autodesk.Revit.DB.DisplayUnitType ValueDUT;
        public string Value;
        public bool CheckValue;
        
        /// <summary>
        /// Scans the non-type instances of each listed category in order and answers from the first
        /// element that has a parameter named after this definition: False if that parameter is
        /// shared, True otherwise. UseDefault means no element had the parameter, so its kind
        /// cannot be decided.
        /// </summary>
        public TriState IsProjectParameter(Autodesk.Revit.DB.Document document, string name)
        {
            foreach(Category c in this.Categories)
            {
                FilteredElementCollector oFEC = new FilteredElementCollector(document);
                oFEC.OfCategory(c.Id).WhereElementIsNotElementType();
                foreach(Autodesk.Revit.DB.Element e in oFEC)
                {
                    var p = e.GetParameter(this.Name);
                    if(p != null)
                    {
                        if(p.IsShared)
                            return Microsoft.VisualBasic.TriState.False;
                        else
                            return Microsoft.VisualBasic.TriState.True;
                    }
                }
            }
            return TriState.UseDefault;
        }
    }
    
    /// <summary>
    /// Serialized category reference holding only a BuiltInCategory; its enum name is the text that
    /// appears in the category strings built above.
    /// </summary>
    public class Category
    {
        public BuiltInCategory Id;
    }
}
