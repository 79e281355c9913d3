/*
 * Holds shared settings for the opening tool: fixed family, form, configuration-file, menu-command
 * and grid-column names, plus static helpers that build the lists the forms need at run time. The
 * column helpers build on one another: AdditionalModelOpeningColumns extends
 * AdditionalHtmlOpeningColumns, and AdditionalRevisionOpeningColumns trims that result again,
 * while the GlobalParametersOpenings.PRO flag picks the longer or shorter set. Category helpers go
 * from a cutting element to an ElementCategory, and from that category to the opening shapes it
 * allows. Most fields are public static and writable, so a change made by any caller is seen by
 * every other.
 */
using System;
using System.Collections.Generic;
using QuadaVan.Revit.Extentions.BIDGUI;
using QuadaVan.Revit.Extentions.Common.Controls;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Enums;
using QuadaVan.ElementExtentions;
using QuadaVan.MepUtils;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common;
using QuadaVan.Revit.Extentions.MEP.Common;
using Autodesk.Revit.DB.Plumbing;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Carries how a tree node is drawn: an image key, a bold flag and a text color, which starts
    /// as black unless a caller sets it.
    /// </summary>
    public class TreeViewNodeStyle
    {
        public string ImageKey;
        public Boolean Bold;
        public System.Drawing.Color TextColor = System.Drawing.Color.Black;
    }
    /// <summary>
    /// globalnije konstante za aSuite OpeningTool
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Version tag for the cut-opening XML data; it is static rather than const, so other code
        /// may reassign it at run time.
        /// </summary>
        public static String CutOpeningXMLVersion = "1.0";
        /// <summary>
        /// Ovde se navodi defaultni prikaz opening roditelja u v3 (GridForm za elementOpening)
        /// </summary>
        public static Boolean ShowOpeninghostByDefault = true;


        #region RFA file names
        /// <summary>
        /// Properties pravougaonog otvora.
        /// </summary>
        public static String Rectangular_Face_Opening_RFA = "M_Rectangular Face Opening";
        /// <summary>
        /// Properties okruglog otvora.
        /// </summary>
        public static String Round_Face_Opening_RFA = "M_Round Face Opening";

        /// <summary>
        /// Puno ime porodice pravougaonog otvora.
        /// </summary>
        public static String Rectangular_Face_Opening_SymbolName = "Rectangular Face Opening";
        /// <summary>
        /// Puno ime porodice okruglog otvora.
        /// </summary>
        public static String Round_Face_Opening_SymbolName = "Round Face Opening";

        #endregion

        #region FormName

        /// <summary>
        /// Form names are plain strings, so any code that looks a form up by name must match them
        /// exactly, including case.
        /// </summary>
        public static String FormName_ReadElementsModless = "FormHtmlReader";
        public static String FormName_InsertModifyOpenings = "FormInsertModifyOpenings";
        public static String FormName_InsertModifyStructuralOpenings = "FormInsertModifyStructuralOpenings";
        public static String FormName_DampersConfiguration = "FormDampersConfiguration";
        public static String FormName_InsertModifyDampers = "FormInsertModifyDampers";

        #endregion

        #region ConfigurationFIleName
        /// <summary>
        /// Configuration files come in pairs, an sp_ file and a grouping_ file, for each of four
        /// forms: insert/modify openings, structural openings, damper configuration and
        /// insert/modify dampers.
        /// </summary>
        public static String File_sp_ParameterInsertModifyOpenings = "sp_InsertModifyOpenings.xml";
        public static String File_grouping_InsertModifyOpenings = "grouping_InsertModifyOpenings.xml";
        public static String File_sp_StructuralOpenings = "sp_StructuralOpenings.xml";
        public static String File_grouping_StructuralOpenings = "grouping_StructuralOpenings.xml";
        public static String File_sp_ParameterDampersConfiguration = "sp_DampersConfiguration.xml";
        public static String File_grouping_DampersConfiguration = "grouping_DampersConfiguration.xml";
        public static String File_sp_ParameterInsertModifyDampers = "sp_InsertModifyDampers.xml";
        public static String File_grouping_InsertModifyDampers = "grouping_InsertModifyDampers.xml";
        #endregion

        #region Context meni Grane

        /// <summary>
        /// Command keys for the context menu; the command-order helpers below place them into menu
        /// lists next to the global separator and change-tracking keys.
        /// </summary>
        public static String menuItemJoinOpenings = "commandJoinOpenings";
        public static String menuItemUnjoinOpenings = "commandUnjoinOpenings";

        public static String menuItemInsertUpdate = "menuItemInsertUpdate";
        public static String menuItemRecheckChanges = "menuItemRecheckChanges";

        #endregion

        #region treeView elementId column's name

        /// <summary>
        /// Unlike the column names that follow, this one is static rather than const, so its value
        /// is read at run time and can be reassigned.
        /// </summary>
        public static String ColumnName_PairGuid = "columnPairGuid";

        /// <summary>
        /// These column keys are const, so their values are compiled into every caller; changing
        /// one means rebuilding the code that uses it. The column-list helpers below combine them
        /// into the sets each grid shows.
        /// </summary>
        public const String ColumnName_CutOffset = "globalCaptionCutOffset";
        public const String ColumnName_DepthOffset = "globalCaptionDepthOffset";
        public const String ColumnName_AdditionalTopCutOffset = "globalCaptionAdditionalTopCutOffset";
        public const String ColumnName_AdditionalBottomCutOffset = "globalCaptionAdditionalBottomCutOffset";
        public const String ColumnName_OpeningDimensionsType = "globalCaptionOpeningDimensionsType";
        public const String ColumnName_OpeningDiameter = "globalCaptionDiameterConstant";
        public const String ColumnName_OpeningWidth = "globalCaptionOpeningWidth";
        public const String ColumnName_OpeningHeight = "globalCaptionOpeningHeight";
        public const String ColumnName_Marking = "globalCaptionMarking";
        public const String ColumnName_ElevationCalculationSystem = "globalElevationCalculationType";
        public const String ColumnName_ElevationCalculationPosition = "globalElevationCalculationPosition";
        public const String ColumnName_CalculatedElevation = "globalCalculatedElevation";
        public const String ColumnName_OpeningShape = "globalCaptionOpeningShape";
        public const String ColumnName_OpeningLevel = "globalCaptionOpeningLevel";

        #endregion

        #region treeView element captions

        /// <summary>
        /// Each caption is fetched from localization once, when the class's static fields are
        /// initialized, so a caption keeps the text that was current then.
        /// </summary>
        public static String TreeViewElement_Opening = Ac.Mui.Localization.GetString("treeViewElementOpening");
        public static String TreeViewElement_New_Opening = Ac.Mui.Localization.GetString("treeViewElementNewOpening");
        public static String TreeViewElement_New_Window_Opening = Ac.Mui.Localization.GetString("treeViewElementNewWindowOpening");
        public static String TreeViewElement_Damper = Ac.Mui.Localization.GetString("treeViewElementDamper");
        public static String TreeViewElement_New_Damper = Ac.Mui.Localization.GetString("treeViewElementNewDamper");

        #endregion

        /// <summary>
        /// Built-in parameters given by raw numeric id; the list is a shared, writable static, so
        /// an Add or Remove by one caller changes it for all. Two of these ids are also used in
        /// DefaultInitialOpeningsParameters.
        /// </summary>
        public static List<BuiltInParameter> ReadElementsPredefinedParameters = new List<BuiltInParameter>()
        {
            (BuiltInParameter)(-1001203), (BuiltInParameter)(-1114240), (BuiltInParameter)(-1140325),
            (BuiltInParameter)(-1140324), (BuiltInParameter)(-1140333), (BuiltInParameter)(-1001405),
            (BuiltInParameter)(-1002107), (BuiltInParameter)(-1150431), (BuiltInParameter)(-1150430),
            (BuiltInParameter)(-1012100)
        };

        /// <summary>
        /// Parameter names matched by plain string, so they must equal the names as they appear on
        /// the elements.
        /// </summary>
        public static String ParameterName_Slope = "Slope";
        public static String ParameterName_Rotate = "Rotate";

        /// <summary>
        /// GetMainElementCommandsOrderWithElementViewControl prosirjen za samu operaciju.
        /// Lista se pojavljuje kada se selektuje nece iz udaljenog stabla.
        /// </summary>
        /// <returns></returns>
        public static List<String> GetMainElementCommandsOrderWithElementViewControl()
        {
            // Starts from the global command order, falls back to an empty list on null, then puts
            // the opening commands in front. Example: if the global list is [A, B], the result is
            // [AgreeWithChanges, UndoChanges, Separator, Join, Unjoin, Separator, A, B].
            // InsertRange changes the very list object the global method returned.
            List<String> ret = GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            if (ret == null)
                ret = new List<string>();
            ret.InsertRange(0, GetInsertModifyOpeningCommandOrder());

            return ret;
        }
        public static List<String> GetMainElementCommandsOrderForStructuralOpeningsWithElementViewControl()
        {
            // Same steps as GetMainElementCommandsOrderWithElementViewControl, but the front block
            // is the structural order: insert/update, recheck, join and unjoin, each group closed
            // by a separator.
            List<String> ret = GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            if (ret == null)
                ret = new List<string>();
            ret.InsertRange(0, GetInsertModifyStructuralOpeningCommandOrder());

            return ret;
        }
        public static List<String> GetInsertModifyStructuralOpeningCommandOrder()
        {
            // A new list is built on each call, so callers such as the methods above can insert
            // into it without affecting later calls.
            return new List<String>(){
                                Constants.menuItemInsertUpdate, GlobalConstants.menuItem_Separator,
                                Constants.menuItemRecheckChanges, GlobalConstants.menuItem_Separator,
                                Constants.menuItemJoinOpenings, Constants.menuItemUnjoinOpenings, GlobalConstants.menuItem_Separator                               
                               };
        }



        /// <summary>
        /// Za koje se komande evidentiraju promene
        /// </summary>
        /// <returns></returns>
        public static List<String> GetInsertModifyOpeningCommandOrder()
        {
            // Agree and undo changes come first, then join and unjoin, each group closed by a
            // separator; a fresh list is returned each call.
            return new List<String>(){
                                GlobalConstants.menuItemAgreeWithChanges4TreeView, GlobalConstants.menuItemUndoChanges4TreeView, GlobalConstants.menuItem_Separator,
                                Constants.menuItemJoinOpenings, Constants.menuItemUnjoinOpenings, GlobalConstants.menuItem_Separator                               
                               };
        }

        public static List<String> AdditionalHtmlOpeningColumns()
        {
            // With PRO set this gives 12 columns, adding depth offset, dimension type, diameter,
            // width and height; without it, 7 columns. A new list is built every call, which
            // AdditionalModelOpeningColumns relies on when it appends to the result.
            if (GlobalParametersOpenings.PRO)
                return new List<String>(){ColumnName_CutOffset, ColumnName_DepthOffset, 
                    ColumnName_OpeningShape, ColumnName_AdditionalTopCutOffset, ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition, 
                    ColumnName_OpeningDimensionsType, ColumnName_OpeningDiameter, ColumnName_OpeningWidth, ColumnName_OpeningHeight};
            else
                return new List<String>(){ColumnName_CutOffset,
                    ColumnName_OpeningShape, ColumnName_AdditionalTopCutOffset, ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition}; 
        }

        public static List<String> AdditionalHtmlOpeningColumnsByOffset()
        {
            // Like AdditionalHtmlOpeningColumns but without diameter, width and height: 9 columns
            // with PRO set, and without it the same 7 columns as the non-PRO set there.
            if (GlobalParametersOpenings.PRO)
                return new List<String>(){ColumnName_CutOffset, ColumnName_DepthOffset, 
                    ColumnName_OpeningShape, ColumnName_AdditionalTopCutOffset, ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition, 
                    ColumnName_OpeningDimensionsType};
            else
                return new List<String>(){ColumnName_CutOffset,
                    ColumnName_OpeningShape, ColumnName_AdditionalTopCutOffset, ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition}; 
        }

        public static List<String> AdditionalHtmlOpeningColumnsDefinedSize()
        {
            // Leaves out the cut offset and the additional top and bottom offsets: 9 columns with
            // PRO set, 5 without. Here the non-PRO set keeps the depth offset, which the other
            // non-PRO sets leave out.
            if (GlobalParametersOpenings.PRO)
                return new List<String>(){
                    ColumnName_DepthOffset, 
                    ColumnName_OpeningShape, 
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition, 
                    ColumnName_OpeningDimensionsType, ColumnName_OpeningDiameter, ColumnName_OpeningWidth, ColumnName_OpeningHeight};
            else
                return new List<String>(){
                    ColumnName_DepthOffset,ColumnName_OpeningShape,                    
                    ColumnName_Marking, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition}; 
        }


        public static List<String> AdditionalModelOpeningColumns()
        {
            // Appends calculated elevation and level to the HTML set, giving 14 columns with PRO
            // set and 9 without; appending is safe because that method returns a new list each
            // time.
            List<string> ret = AdditionalHtmlOpeningColumns();
            ret.Add(ColumnName_CalculatedElevation);
            ret.Add(ColumnName_OpeningLevel);
            return ret;
        }

        public static List<String> AdditionalRevisionOpeningColumns()
        {
            // Strips diameter, width and height from the model set: with PRO set 14 becomes 11;
            // without it none of the three are present, RemoveAll matches nothing and the 9
            // columns stay as they are.
            List<string> ret = AdditionalModelOpeningColumns();
            ret.RemoveAll(x => x == ColumnName_OpeningDiameter);
            ret.RemoveAll(x => x == ColumnName_OpeningWidth);
            ret.RemoveAll(x => x == ColumnName_OpeningHeight);
            return ret;
        }

        public static List<String> ReadOnlyModelOpeningColumns()
        {
            // Six columns the grid treats as read-only; calculated elevation and level appear only
            // in the model and revision sets, while the other four also appear in the HTML sets.
            return  new List<string>(){
                ColumnName_OpeningShape, ColumnName_OpeningDimensionsType, ColumnName_ElevationCalculationSystem, ColumnName_ElevationCalculationPosition,
                ColumnName_CalculatedElevation, ColumnName_OpeningLevel
            };
        }

        public static Dictionary<String, List<String>> DefaultInitialGrouping()
        {
            // One "Common" group listing Category, Level, Family, Type in that order; each call
            // builds a new dictionary, so callers may change it freely.
            Dictionary<String, List<String>> groupingGridForm = new Dictionary<String, List<String>> { { "Common", new List<string>() } };
            groupingGridForm["Common"].Add("Category");
            groupingGridForm["Common"].Add("Level");
            groupingGridForm["Common"].Add("Family");
            groupingGridForm["Common"].Add("Type");

            return groupingGridForm;

        }
        public static Dictionary<String, List<String>> DefaultInitialStructuralGrouping()
        {
            // Same shape as DefaultInitialGrouping, but Level comes before Category.
            Dictionary<String, List<String>> groupingGridForm = new Dictionary<String, List<String>> { { "Common", new List<string>() } };
            groupingGridForm["Common"].Add("Level");
            groupingGridForm["Common"].Add("Category");
            groupingGridForm["Common"].Add("Family");
            groupingGridForm["Common"].Add("Type");

            return groupingGridForm;

        }

        public static List<ParameterInfo> DefaultInitialOpeningsParameters()
        {
            // Builds two entries under the same parameter group. ParameterId and BuiltinParam are
            // set from the same number on each entry so the two stay consistent.
            List<ParameterInfo> ret = new List<ParameterInfo>();

            ParameterInfo piStartElevation = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1150431)),
                Autodesk.Revit.DB.StorageType.Double);
            piStartElevation.ParameterId = -1150431;
            piStartElevation.BuiltinParam = (BuiltInParameter)(-1150431);
            piStartElevation.ParameterGroup = (BuiltInParameterGroup)(-5000188);
            // Only the group label lookup is guarded: if it throws, Group keeps whatever
            // ParameterInfo gave it and the entry is still added.
            try
            {
                piStartElevation.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            }
            catch { }
            ret.Add(piStartElevation);
            
            ParameterInfo piExtensions = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1150430)),
                Autodesk.Revit.DB.StorageType.String);
            piExtensions.ParameterId = -1150430;
            piExtensions.BuiltinParam = (BuiltInParameter)(-1150430);
            piExtensions.ParameterGroup = (BuiltInParameterGroup)(-5000188);
            // Same guard as above: a failed group label lookup leaves Group unset by this method
            // and the entry is still added.
            try
            {
                piExtensions.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            }
            catch { }
            ret.Add(piExtensions);

            return ret;            
        }

        public static List<ParameterInfo> DefaultInitialStructuralOpeningsParameters()
        {
            List<ParameterInfo> ret = new List<ParameterInfo>();

            // Structural openings start with just the mark parameter, built by
            // ParameterInfo.GetMarkParameterInfo.
            ret.Add(ParameterInfo.GetMarkParameterInfo());

            return ret;
        }


        public static List<ParameterInfo> DefaultInitialDampersParameters()
        {
            List<ParameterInfo> ret = new List<ParameterInfo>();

            // A single string parameter; only the Group label is set, and that lookup is not
            // inside a try block, so a failing lookup ends the call with an exception.
            ParameterInfo piSymbolID = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1150434)),
                Autodesk.Revit.DB.StorageType.String);
            piSymbolID.ParameterId = -1150434;
            piSymbolID.BuiltinParam = (BuiltInParameter)(-1150434);
            piSymbolID.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            ret.Add(piSymbolID);


            return ret;
        }

        public static Dictionary<String, List<String>> DefaultInitialDampersConfigurationGrouping()
        {
            // One "Common" group with Category, Family, Type, with no Level, unlike the opening
            // groupings above.
            Dictionary<String, List<String>> groupingGridForm = new Dictionary<String, List<String>> { { "Common", new List<string>() } };
            groupingGridForm["Common"].Add("Category");
            groupingGridForm["Common"].Add("Family");
            groupingGridForm["Common"].Add("Type");

            return groupingGridForm;

        }

        public static List<ParameterInfo> DefaultInitialDampersConfigurationParameters()
        {
            List<ParameterInfo> ret = new List<ParameterInfo>();

            // A single string parameter with BuiltinParam and ParameterId from the same number;
            // the Group label lookup is unguarded, as in DefaultInitialDampersParameters.
            ParameterInfo piSymbolID = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1001206)),
                Autodesk.Revit.DB.StorageType.String);
            piSymbolID.BuiltinParam = (BuiltInParameter)(-1001206);
            piSymbolID.ParameterId = -1001206;
            piSymbolID.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000100));
            ret.Add(piSymbolID);


            return ret;
        }


        public static ElementCategory GetElementCategoryEnumByPipingSystemType(PipeSystemType pipeSystemType)
        {
            // Four fire-protection types, two domestic water types, sanitary and vent, and the two
            // hydronic types each map to their own category; undefined, other, fitting and global
            // map to PipesOther; any other value gives None. Example: PipeSystemType.Vent gives
            // PipesSanitary, which GetAvailableShapesForElementCategory turns into Round and
            // Rectangle.
            switch(pipeSystemType)
            {
                case PipeSystemType.FireProtectWet:
                case PipeSystemType.FireProtectDry:
                case PipeSystemType.FireProtectPreaction:
                case PipeSystemType.FireProtectOther:
                    return ElementCategory.PipesFireProtection;

                case PipeSystemType.DomesticHotWater:
                case PipeSystemType.DomesticColdWater:
                    return ElementCategory.PipesPlumbing;

                case PipeSystemType.Sanitary:
                case PipeSystemType.Vent:
                    return ElementCategory.PipesSanitary;
                
                case PipeSystemType.SupplyHydronic:
                case PipeSystemType.ReturnHydronic:
                    return ElementCategory.PipesHydronic;

                case PipeSystemType.UndefinedSystemType:
                case PipeSystemType.OtherPipe:
                case PipeSystemType.Fitting:
                case PipeSystemType.Global:
                return ElementCategory.PipesOther;
                    
                default:
                    return ElementCategory.None;


            }
        }

        public static ElementCategory GetElementCategoryEnumByPelreLiaCutElement(ElementPair element)
        {
            // With no Revit element on the cutting side there is nothing to inspect, so the result
            // is None.
            if (element.CuttingElement.oElement != null)
            {
                Int32 iCategoryId = -1;
                // The category id starts at -1 and reading it is guarded, so an element without a
                // readable category keeps -1 and can then match only through the type checks.
                try
                {
                    iCategoryId = element.CuttingElement.oElement.Category.Id.IntegerValue;
                }
                catch { }

                // A pipe is recognized by its type or its category id; its system type, read
                // through MepSystemUtils, then picks the pipe category.
                if (element.CuttingElement.oElement is Pipe || iCategoryId == (int)BuiltInCategory.OST_PipeCurves)
                {                    
                    return GetElementCategoryEnumByPipingSystemType(MepSystemUtils.GetPipeSystemType(element.CuttingElement.oElement));

                }
                else if (element.CuttingElement.oElement is Autodesk.Revit.DB.Mechanical.Duct || iCategoryId == (int)BuiltInCategory.OST_DuctCurves)
                {
                    try
                    {
                        // The duct's profile shape decides the category; a valid shape other than
                        // Rectangular, Round or Oval falls back to RectangularDuct.
                        ConnectorProfileType theShape = (ConnectorProfileType)element.CuttingElement.ProfileShape;
                        if (theShape != ConnectorProfileType.Invalid)
                        {
                            switch (theShape)
                            {
                                case ConnectorProfileType.Rectangular: return ElementCategory.RectangularDuct;
                                case ConnectorProfileType.Round: return ElementCategory.RoundDuct;
                                case ConnectorProfileType.Oval: return ElementCategory.OvalDuct;
                                default:
                                    return ElementCategory.RectangularDuct;
                            };
                        }
                    }
                    catch { }

                    // Reached when the profile is Invalid or reading it threw: the pair's
                    // ElementForm decides, Rectangle giving RectangularDuct and any other form
                    // RoundDuct.
                    if (element.ElementForm == OpeningShape.Rectangle)
                        return ElementCategory.RectangularDuct;
                    else
                        return ElementCategory.RoundDuct;

                }
                else if (element.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray || iCategoryId == (int)BuiltInCategory.OST_CableTray)
                {
                    return ElementCategory.CableTrays;
                }
                else if (element.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.Conduit || iCategoryId == (int)BuiltInCategory.OST_Conduit)
                {
                    return ElementCategory.Conduits;
                }
                else if (element.CuttingElement.oElement is FamilyInstance && iCategoryId == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    return ElementCategory.Beams;
                }
                else
                   return ElementCategory.None;
            }
            return ElementCategory.None;
        }

        public static List<OpeningShape> GetAvailableShapesForElementCategory(ElementCategory category)
        {
            try
            {
                // Categories that accept round openings list Round first; None, OvalDuct,
                // RectangularDuct, CableTrays, Beams and any unlisted value give Rectangle only.
                // Each call returns a new list, and the fallback after the catch also gives
                // Rectangle only.
                switch (category)
                {
                    case ElementCategory.None: return new List<OpeningShape>() { OpeningShape.Rectangle };
                    case ElementCategory.PipesFireProtection: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.PipesPlumbing: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.PipesSanitary: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.PipesHydronic: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.RoundDuct: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.OvalDuct: return new List<OpeningShape>() { OpeningShape.Rectangle };
                    case ElementCategory.RectangularDuct: return new List<OpeningShape>() { OpeningShape.Rectangle };
                    case ElementCategory.CableTrays: return new List<OpeningShape>() { OpeningShape.Rectangle };
                    case ElementCategory.Beams: return new List<OpeningShape>() { OpeningShape.Rectangle };
                    case ElementCategory.Conduits: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.PipesOther: return new List<OpeningShape>() { OpeningShape.Round, OpeningShape.Rectangle };

                    default: return new List<OpeningShape>() { OpeningShape.Rectangle };
                }
            }
            catch { }
            return new List<OpeningShape>() { OpeningShape.Rectangle };
        }


        public static List<ColorValue> LegendColorValues()
        {
            // Four legend entries, each pairing a row color with a localized caption: added,
            // deleted, changed position and changed dimension.
            return new List<ColorValue>() { new ColorValue(GlobalColorValues.VirtualRowColor, Ac.Mui.Localization.GetString("buttonAdd")),
                    new ColorValue(GlobalColorValues.Red,  Ac.Mui.Localization.GetString("globalCaptionDelete")),
                       new ColorValue(GlobalColorValues.Changed, Ac.Mui.Localization.GetString("globalCaptionChangePosition")),
                    new ColorValue(GlobalColorValues.SoftBlue, Ac.Mui.Localization.GetString("globalCaptionChangeDimension"))                     
            };
        }

        public static OpeningShape GetMepCurveOpeningShape(Element element)
        {
            // Any profile other than Round, oval included, gives a rectangular opening; only a
            // Round profile gives a round one.
            ConnectorProfileType cpt = HangersManager.GetShape(element, false);
            if (cpt != ConnectorProfileType.Round)
                return OpeningShape.Rectangle;

            return OpeningShape.Round;
        }

        public static bool EnumTryParse<T>(string input,out T theEnum)
        {
            // Walks every value of T and accepts the first whose name or localized description
            // equals the input exactly, with case counted. Example: with T as OpeningShape and
            // input "Round", the Round member is returned with true. On no match the result is
            // default(T) and false. Enum.GetValues sits outside the try, so a T that is not an
            // enum throws.
            theEnum = default(T);
            foreach (Enum item in Enum.GetValues(typeof(T)))
            {   
                
                try
                {
                    // An exception while checking one value is swallowed and the loop moves on to
                    // the next value.
                    if (item.ToString() == input || EnumLocalizationExt.GetDescription(item) == input)
                    {
                        theEnum = (T)Convert.ChangeType(item, typeof(T));
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }
    }
}
