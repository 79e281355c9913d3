/*
 * Holds process-wide values for the opening-cutting code: feature flags, parameter names to look
 * up, sets of Revit built-in category ids for cutting elements, hosts, openings and dampers,
 * localized messages for exclusion reasons, and identifiers for a mapping schema. Every member is
 * public static, so any caller can read or reassign it, and the change is seen by all other code
 * in the process. Some collections are built once and shared, either by field initializers or
 * lazily on first get. The host and column sets returned by methods are rebuilt on every call.
 * Localized strings held in fields are resolved once, when the type is first initialized.
 */
using Ac;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public static class GlobalParametersOpenings
    {
        public static bool PRO = true;
        public static bool LIGHT = false;
        //Используем экстеншен как самостоятельное приложение (для старой формы без таба)
        public static bool AppCutLT = false;
        /// <summary>
        /// Read on every call of PredefinedHostCategoriesToCut, so a change takes effect on the
        /// next call. PredefinedHostCategoriesToCutList and predefinedHorizontalHostCategotries do
        /// not depend on it.
        /// </summary>
        public static bool IncludeBeamsAndColumns = true;

        public static String File_T4R_Cut_Opening_SharedParameters = "T4R_Cut_Opening_SharedParameters.txt";

        #region ParameterName
        /// <summary>
        /// Five language variants of one name are joined by ';' into a single string, so an
        /// equality test against one element's parameter name will not match it directly.
        /// </summary>
        public static string ParameterName_CutOffset = "Cut Offset" + ";" + "Schnittversatz" + ";" + "Odsunięcie Wycięcia" + ";" + "Зазор" + ";" + "컷 옵셋" + "\t";
        public static string ParameterName_DepthOffset = "Depth Offset";
        public static string ParameterName_Host = "Host";
        public static string ParameterName_SystemClassification = "System Classification";
        public static string ParameterName_SystemType = "System Type";
        public static string ParameterName_SystemName = "System Name";
        public static string ParameterName_Additional_Top_Cut_Offset = "Additional Top Cut Offset";
        public static string ParameterName_Additional_Bottom_Cut_Offset = "Additional Bottom Cut Offset";
        /// <summary>
        /// Uses the same ';'-joined five-language form; Height and Width below follow it.
        /// </summary>
        public static string ParameterName_Depth = "Depth" + ";" + "Tiefe" + ";" + "Głębokość" + ";" + "Глубина" + ";" + "깊이"; // d
        public static string ParameterName_Height = "Height" + ";" + "Höhe" + ";" + "Wysokość" + ";" + "Высота" + ";" + "높이"; // h
        public static string ParameterName_Width = "Width" + ";" + "Breite" + ";" + "Szerokość" + ";" + "Ширина" + ";" + "폭"; // b

        //Колонки для эксельки OpeningChange
        public static string ChangeTypeOpeningFiledName = "ChangeTypeOpening";

        public static string ColumnName_DamperInfoWithChanges = "DamperInfoWithChanges";
        #endregion

        #region BarameterName
        /// <summary>
        /// Each of these is resolved through the localization lookup once, at type initialization,
        /// and is not looked up again afterwards.
        /// </summary>
        public static string D_ParameterName = Ac.Mui.Localization.GetString("D_ParameterName");
        public static string b_ParameterName = Ac.Mui.Localization.GetString("b_ParameterName");
        public static string h_ParameterName = Ac.Mui.Localization.GetString("h_ParameterName");
        #endregion

        /// <summary>
        /// These are plain single-language names, unlike the ';'-joined names above.
        /// </summary>
        public static string ParameterName_DateCreated = "Insertion Date";
        public static string ParameterName_ConfigurationName = "Insertion Configuration";
        public static string ParameterName_InsertedBy = "Inserted By";
        public static string ParameterName_OpeningMark = "Opening Mark";
        public static string ParameterName_OpeningShape = "Opening Shape";
        public static string ParameterName_OpeningElevation = "Opening Elevation";
        public static string ParameterName_OpeningLevel = "Opening Level";

        /// <summary>
        /// Approval and decline each have a _Visible companion name for their comment or reason
        /// text.
        /// </summary>
        public static string ParameterName_Approved = "Approved";
        public static string ParameterName_Approved_by = "Approved by";
        public static string ParameterName_Approval_Comment = "Approval Comment";
        public static string ParameterName_Approval_Comment_Visible = "Approval Comment_Visible";
        public static string ParameterName_Comments_Visible = "Comments Visible";

        public static string ParameterName_Declined = "Declined";
        public static string ParameterName_Declined_by = "Declined by";
        public static string ParameterName_Decline_Reason = "Decline Reason";
        public static string ParameterName_Decline_Reason_Visible = "Decline Reason_Visible";

        #region ExcludeResons
        /// <summary>
        /// Maps an exclusion reason to a message looked up by resource key. Each call does a fresh
        /// lookup rather than reusing a cached string. Any enum value not listed falls to default
        /// and yields String.Empty instead of throwing, so callers get a blank message for it.
        /// </summary>
        public static string GetExcludeReasonMessage(ExcludeReason excludeReason)
        {
            switch (excludeReason)
            {
                case ExcludeReason.IntersectingCylindrical:
                    return Ac.Mui.Localization.GetString("messageIntersectingCylindrical");
                case ExcludeReason.IntersectionNotFoundForLocationLine:
                    return Ac.Mui.Localization.GetString("messageIntersectionNotFoundForLocationLine");
                case ExcludeReason.NotSupportedHost:
                    return Ac.Mui.Localization.GetString("messageNotSupportedHost");
                case ExcludeReason.ParallelToLocationLine:
                    return Ac.Mui.Localization.GetString("messageParallelToLocationLine");
                case ExcludeReason.HostIsFaceWall:
                    return Ac.Mui.Localization.GetString("messageHostIsFaceWall");
                case ExcludeReason.IntersectingRuledFace:
                    return Ac.Mui.Localization.GetString("messageIntersectingIntersectingRuledFace");
                case ExcludeReason.IntersectingHorizontalHostNotVertical:
                    return Ac.Mui.Localization.GetString("messageIntersectingHorizontalHostNotVertical");
                case ExcludeReason.OpeningIsToSmall:
                    return Ac.Mui.Localization.GetString("messageOpeingIsToSmallByConfiguration");
                case ExcludeReason.NotSupportedCuttingElement:
                    return Ac.Mui.Localization.GetString("messageNotSupportedCuttingElement");
                case ExcludeReason.CutElementOffsetConfigNotFound:
                    return Ac.Mui.Localization.GetString("messageCutElementOffsetConfigNotFound");
                case ExcludeReason.DoesNotMeetInterferenceRequirements:
                    return Ac.Mui.Localization.GetString("messageDoesNotMeetInterferenceRequirements");
                case ExcludeReason.OffsetInterferenceJoinOpeningsSettingsNotFound:
                    return Ac.Mui.Localization.GetString("messageOffsetInterferenceJoinOpeningsSettingsNotFound");
                case ExcludeReason.NoInterferenceSettings:
                    return Ac.Mui.Localization.GetString("messageNoInterferenceSettings");
                case ExcludeReason.CuttingElementNotFound:
                    return Ac.Mui.Localization.GetString("messageElementNotFound");
                case ExcludeReason.UnexpectedErrorOccured:
                    return Ac.Mui.Localization.GetString("messageUnexpectedErrorWithErrorMessage");

                default:
                    return String.Empty;
            }
        }//GetExcludeReasonMessage
        #endregion ExcludeResons

        /// <summary>
        /// Unlike the other sets, this one is built from raw integers, with the category names
        /// given only in the comments.
        /// </summary>
        public static HashSet<int> predefinedAdditionalCategoriesCuttingforLIGHT = new HashSet<int>
        {
            -2001320, //OST_StructuralFraming
            -2001330, //OST_StructuralColumns
            -2000100  //OST_Columns
        };

        // RevitApi CategoryID
        static HashSet<int> _predefinedCategoriesCutting = null;

        /// <summary>
        /// Built on first get and then returned as the same instance, so an Add or Remove by any
        /// caller changes the set for every later caller. It differs from the duct-accessory set
        /// below by having structural framing in place of duct accessories.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCutting
        {
            get
            {
                if (_predefinedCategoriesCutting == null)
                {
                    _predefinedCategoriesCutting = new HashSet<int>
                    {
                        (int)BuiltInCategory.OST_CableTray,  //-2008130,
                        (int)BuiltInCategory.OST_DuctCurves, //-2008000,
                        (int)BuiltInCategory.OST_PipeCurves, //-2008044,
                        (int)BuiltInCategory.OST_Conduit, //-2008132
                        (int)BuiltInCategory.OST_StructuralFraming //-2001320
                    };
                }
                return _predefinedCategoriesCutting;
            }
        }

        /// <summary>
        /// An eager field holding the four MEP curve categories plus duct accessories, without
        /// structural framing.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCuttingWithDuckAccesories = new HashSet<int>
        {
            (int)BuiltInCategory.OST_CableTray,  //-2008130,
            (int)BuiltInCategory.OST_DuctCurves, //-2008000,
            (int)BuiltInCategory.OST_PipeCurves, //-2008044,
            (int)BuiltInCategory.OST_Conduit, //-2008132
            (int)BuiltInCategory.OST_DuctAccessory //-2008016
        };

        /// <summary>
        /// Holds duct curves only.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCuttingForDampers = new HashSet<int>
        {
            (int)BuiltInCategory.OST_DuctCurves, //-2008000,
        };

        /// <summary>
        /// Holds the same four host categories as the base of PredefinedHostCategoriesToCut, but
        /// fixed: IncludeBeamsAndColumns never adds framing, columns or foundations here. Being a
        /// List, it could also hold duplicates if a caller adds one.
        /// </summary>
        public static List<int> PredefinedHostCategoriesToCutList = new List<int> {
            (int)BuiltInCategory.OST_Floors, //-2000032
            (int)BuiltInCategory.OST_Roofs, //-2000035
            (int)BuiltInCategory.OST_Ceilings, //-2000038
            (int)BuiltInCategory.OST_Walls //-2000011
        };

        static HashSet<int> _predefinedCuttingCategoriesWithInsulations = null;

        /// <summary>
        /// Built lazily and shared the same way as predefinedCategoriesCutting; its contents are
        /// that set plus duct and pipe insulation.
        /// </summary>
        public static HashSet<int> predefinedCuttingCategoriesWithInsulations
        {
            get
            {
                if (_predefinedCuttingCategoriesWithInsulations == null)
                {
                    _predefinedCuttingCategoriesWithInsulations = new HashSet<int>
                    {
                        (int)BuiltInCategory.OST_CableTray,  //-2008130,
                        (int)BuiltInCategory.OST_DuctCurves, //-2008000,
                        (int)BuiltInCategory.OST_PipeCurves, //-2008044,
                        (int)BuiltInCategory.OST_Conduit, //-2008132
                        (int)BuiltInCategory.OST_DuctInsulations, //-2008123,
                        (int)BuiltInCategory.OST_PipeInsulations,  //-2008122,
                        (int)BuiltInCategory.OST_StructuralFraming //-2001320
                    };
                }
                return _predefinedCuttingCategoriesWithInsulations;
            }
        }

        // RevitApi CategoryID
        static public HashSet<int> openingCategories = new HashSet<int>
        {
            (int)BuiltInCategory.OST_GenericModel, // -2000151
        };

        // RevitApi CategoryID
        static public HashSet<int> StructuralOpeningCategories = new HashSet<int>
        {
            (int)BuiltInCategory.OST_Windows, // -2000014
            (int)BuiltInCategory.OST_Doors,  // -2000023
        };

        /// <summary>
        /// Holds duct accessories only; the same id also appears in
        /// predefinedCategoriesCuttingWithDuckAccesories.
        /// </summary>
        public static HashSet<int> DamperCategories = new HashSet<int>
        {
            (int)BuiltInCategory.OST_DuctAccessory       // -2008016 "OST_DuctAccessory"
        };


        /// <summary>
        /// Returns a new set on each call, so callers may change it freely. With
        /// IncludeBeamsAndColumns true, it holds the 4 base hosts, the 2 ids from
        /// predefinedColumnCategoriesToCut and structural foundation, 7 ids in all. With the flag
        /// false, it holds only the 4. Because it is a HashSet, adding an id that is already
        /// present leaves the count unchanged.
        /// </summary>
        public static HashSet<int> PredefinedHostCategoriesToCut()
        {
            var toReturn = new HashSet<int>
            {
                (int)BuiltInCategory.OST_Floors, //-2000032
                (int)BuiltInCategory.OST_Roofs, //-2000035
                (int)BuiltInCategory.OST_Ceilings, //-2000038
                (int)BuiltInCategory.OST_Walls //-2000011
            };

            if (IncludeBeamsAndColumns)
            {
                foreach (var predefinedColumnCategoriesToCut in predefinedColumnCategoriesToCut())
                {
                    toReturn.Add(predefinedColumnCategoriesToCut);
                }
                toReturn.Add((int)BuiltInCategory.OST_StructuralFoundation); // -2001300
            }

            return toReturn;
        }

        /// <summary>
        /// Also returns a fresh set on each call; it contains structural framing as well as
        /// structural columns.
        /// </summary>
        public static HashSet<int> predefinedColumnCategoriesToCut()
        {
            var toReturn = new HashSet<int>
            {
                (int)BuiltInCategory.OST_StructuralFraming, //-2001320
                (int)BuiltInCategory.OST_StructuralColumns //-2001330
            };
            return toReturn;
        }

        /// <summary>
        /// Holds the host categories without walls; unlike PredefinedHostCategoriesToCut, it
        /// ignores IncludeBeamsAndColumns.
        /// </summary>
        public static HashSet<int> predefinedHorizontalHostCategotries
        = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_Floors, //-2000032
            (int)BuiltInCategory.OST_Roofs, //-2000035
            (int)BuiltInCategory.OST_Ceilings  //-2000038
        };

        /// <summary>
        /// Ten built-in parameters written as casts from raw integers, so only their numeric ids
        /// appear here. The list keeps its order, and any caller can change its contents.
        /// </summary>
        public static List<BuiltInParameter> builtinForReadElements = new List<BuiltInParameter>()
        {
            (BuiltInParameter)(-1001203),
            (BuiltInParameter)(-1114240),
            (BuiltInParameter)(-1140325),
            (BuiltInParameter)(-1140324),
            (BuiltInParameter)(-1140333),
            (BuiltInParameter)(-1001405),
            (BuiltInParameter)(-1002107),
            (BuiltInParameter)(-1150431),
            (BuiltInParameter)(-1150430),
            (BuiltInParameter)(-1012100)
        };

        /// <summary>
        /// Names and description text for the cut-opening mapping schema.
        /// </summary>
        public static string Mapping_SchemaName = "CutOpeningMappingDataSchema";
        public static string Mapping_FieldName = "CutOpeningMappingDataField";
        public static string Mapping_Documentation = "Schema for CutOpening element types mapping";
        /// <summary>
        /// Parsed by the Guid constructor during type initialization; a malformed literal would
        /// make the first access to any member of this class fail with a
        /// TypeInitializationException.
        /// </summary>
        public static Guid Mapping_Persistance_GUID = new System.Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");
        /// <summary>
        /// Kept as a string rather than a Guid, so it is not validated here.
        /// </summary>
        public static string Mapping_CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";
    }
}
