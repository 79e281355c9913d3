using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.MappingUtilities.Controllers;
using QuadaVan.Revit.Extentions.MappingUtilities.Forms;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;
using QuadaVan.ElementExtentions;
using System.IO;

namespace QuadaVan.Revit.Extentions.MappingUtilities
{
    /// <summary>
    /// Class that controls got/persist of selected elements
    /// </summary>
    public class MappingManager
    {
        /// <summary>
        /// all elements
        /// </summary>
        public List<ElementInfoCS> AllElements { get; set; }
        /// <summary>
        /// All preselected elements used in the point-of-use rule definitions creators.
        /// </summary>
        public HashSet<ElementInfoCS> InitialElements { get; set; }
        /// <summary>
        /// linked and current documents
        /// </summary>
        public List<Document> AllDocuments { get; set; }
        /// <summary>
        /// predifined categories for the found elements
        /// </summary>
        public HashSet<Int32> PredefinedCategories { get; set; }
        /// <summary>
        /// Symbol parameters used for the grouping and in the persistent storage.
        /// Used e.g. for the table header name aswell name of the Fields in the user level tables.
        /// </summary>
        public List<ParameterInfo> DefaultParameterColumns { get; set; }
        /// <summary>
        /// Symbol table column names used for the grouping ( and initially based on).
        /// </summary>
        public List<String> DefaulGroupingFields { get; set; }

        /// <summary>
        /// may the user pick categories in the form?
        /// </summary>
        public bool EnableMultipleCategories { get; set; }
        
        /// <summary>
        /// Persistent data structure.
        /// </summary>
        public List<MappingColumnData> mappingColumnData { get; set; }

        /// <summary>
        /// ui application
        /// </summary>
        private UIApplication _uiApp;

        /// <summary>
        /// parameters file
        /// </summary>
        public String File_SelectedParametersFile = "SelectedParameters.xml";
        /// <summary>
        /// schema name for mapping data schema
        /// </summary>
        public String Mapping_SchemaName = "CutOpeningMappingDataSchema";
        /// <summary>
        /// field name data schema
        /// </summary>
        public String Mapping_FieldName = "CutOpeningMappingDataField";
        /// <summary>
        /// schema summary
        /// </summary>
        public String Mapping_Documentation = "Schema for CutOpening element types mapping";
        /// <summary>
        /// guid for persisting data
        /// </summary>
        public Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");
        /// <summary>
        /// command id
        /// </summary>
        public String CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="uiApp"></param>
        public MappingManager(UIApplication uiApp)
        {
            this._uiApp = uiApp;
        }

        /// <summary>
        /// show mapping form
        /// </summary>
        /// <param name="formCapture"></param>
        /// <returns></returns>
        public DialogResult ShowMappingForm(String formCapture)
        {
            // All properties must be set before this call. The form receives them at this point
            // and gets no later changes to the scalar values.
            MODIFY2_Mapping form = new MODIFY2_Mapping();
            CommonCommandsController commandsController = new CommonCommandsController(this.DefaultParameterColumns,this.DefaulGroupingFields);
            // The controller gets the name without extension, so "SelectedParameters.xml" becomes
            // "SelectedParameters". ShowDialog still gets the full name.
            commandsController.ParametersFileName = Path.GetFileNameWithoutExtension(File_SelectedParametersFile);
            form.FormController = commandsController;
            form.CategoryIds = PredefinedCategories;
            // EnableMultipleCategories defaults to false, so category picking is disabled unless a
            // caller turns it on.
            if (!EnableMultipleCategories)
            {
                form.DissablePickCategoriesButton(true);
            }
            // These four values identify the storage the form uses for mapping data. Changing them
            // points the form at different stored data.
            form.Mapping_SchemaName = Mapping_SchemaName;
            form.Mapping_FieldName = Mapping_FieldName;
            form.Mapping_Documentation = Mapping_Documentation;
            form.Mapping_Persistance_GUID = Mapping_Persistance_GUID;
            form.mappingColumnData = mappingColumnData;
            form.Text = formCapture;
            form.ShowDialog(_uiApp, AllDocuments, AllElements, InitialElements, File_SelectedParametersFile);
            // The result is read from the form after the modal dialog closes.
            return form.DialogResult;
        }
    }
}
