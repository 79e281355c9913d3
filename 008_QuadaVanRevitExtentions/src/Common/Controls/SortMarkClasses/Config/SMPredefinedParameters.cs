/*
 * Builds a fixed set of parameter descriptions, one SMParameter per public field, all created in
 * the constructor. Each entry gets a parameter type (Calculated, Parameter or BuildInParameter), a
 * source (Instance, Host, HostType, Type, Family or Space), two storage types, a name, an optional
 * display name and a read-only flag. Calculated entries use names starting with "BID_". Built-in
 * entries take their name from a BuiltInParameter value turned into text. Every entry uses
 * UnitType.UT_Undefined, and three entries get one more property set right after they are created.
 */
using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config
{
    /// <summary>
    /// Each instance creates its own SMParameter objects, so a change made through one instance's
    /// fields, such as a postfix or UseDefaultName, does not reach the objects of another instance.
    /// </summary>
    public class SMPredefinedParameters
    {
        #region Parameters
        /// <summary>
        /// The fields are public and writable. The constructor assigns all 37, so none is null
        /// after construction unless a caller reassigns it.
        /// </summary>
        public SMParameter ParameterSortMarkNumber;
        public SMParameter ParameterSortMarkSubNumber;
        public SMParameter ParameterSortMark;
        /// <summary>
        /// The position fields come in pairs per axis, X and -X, Y and -Y, Z and -Z. All six are
        /// calculated Double entries.
        /// </summary>
        public SMParameter ParameterPositionX;
        public SMParameter ParameterPositionMinusX;
        public SMParameter ParameterPositionY;
        public SMParameter ParameterPositionMinusY;
        public SMParameter ParameterPositionZ;
        public SMParameter ParameterPositionMinusZ;
        public SMParameter ParameterByModelLines;
        public SMParameter ParameterHostLevel;
        public SMParameter ParameterHostOffset;
        /// <summary>
        /// Unlike the sort mark and position entries above, the level and room fields are
        /// calculated entries created with readOnly false.
        /// </summary>
        public SMParameter ParameterLevelName;
        public SMParameter ParameterLevelNumber;
        public SMParameter ParameterLevelElevation;
        public SMParameter ParameterFromRoomNumber;
        public SMParameter ParameterFromRoomName;
        public SMParameter ParameterToRoomNumber;
        public SMParameter ParameterToRoomName;
        public SMParameter ParameterRoomNumber;
        public SMParameter ParameterRoomName;
        public SMParameter ParameterRoomId;
        public SMParameter ParameterStructuralMaterialType;
        public SMParameter ParameterStructuralUsage;
        /// <summary>
        /// These names are shared with the host family and host type fields further down. The same
        /// built-in value is used for both, and only the source differs.
        /// </summary>
        public SMParameter ParameterFamilyName;
        public SMParameter ParameterTypeName;
        public SMParameter ParameterElementId;
        public SMParameter ParameterElementUniqueId;
        public SMParameter ParameterHostFamilyName;
        public SMParameter ParameterHostTypeName;
        public SMParameter ParameterHostMark;
        public SMParameter ParameterHostElementId;
        public SMParameter ParameterSpaceName;
        public SMParameter ParameterSpaceNumber;
        public SMParameter ParameterSpaceZoneName;
        public SMParameter ParameterInstanceLenght;
        public SMParameter ParameterFunction;
        #endregion

        /// <summary>
        /// The entries do not depend on each other, so their order can change. The postfix and
        /// UseDefaultName lines must stay after the assignment of the entry they modify, because
        /// they set properties on that object.
        /// </summary>
        public SMPredefinedParameters()
        {
            // The number and sub-number entries are calculated Integer entries with readOnly true.
            // Every entry passes two storage types, and for calculated entries the two always
            // match.
            ParameterSortMarkNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.Integer,
                name: "BID_SortMarkNumber", // Changeable parameter name
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_SortMarkNumber", "Calculated: Sort Mark Number"), // Changeable parameter display name 
                readOnly: true);

            ParameterSortMarkSubNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.Integer,
                name: "BID_SortMarkSubNumber", // Changeable parameter name
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_SortMarkSubNumber", "Calculated: Sort Mark SubNumber"), // Changeable parameter display name 
                readOnly: true);

            // This is the only entry of type Parameter. Its name is the placeholder text "(Result
            // parameter name)", and its display name is built by putting "Instance: " in front of
            // that same text, without the localization lookup. A change to the placeholder
            // therefore has to be made in both places.
            ParameterSortMark = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Parameter,
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "(Result parameter name)", // Changeable parameter name
                displayName: "Instance: " + "(Result parameter name)", // Changeable parameter display name 
                readOnly: true);

            // The positive-axis position entries are calculated Double entries with readOnly true,
            // each with its own localization key.
            ParameterPositionX = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionX",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionX", "Instance: Element position X"),
                readOnly: true);

            // Each minus entry keeps the same settings as its positive counterpart. Only the name,
            // the key and the fallback text differ.
            ParameterPositionMinusX = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionMinusX",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionMinusX", "Instance: Element position -X"),
                readOnly: true);

            ParameterPositionY = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionY",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionY", "Instance: Element position Y"),
                readOnly: true);

            ParameterPositionMinusY = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionMinusY",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionMinusY", "Instance: Element position -Y"),
                readOnly: true);

            ParameterPositionZ = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionZ",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionZ", "Instance: Element position Z"),
                readOnly: true);

            ParameterPositionMinusZ = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_PositionMinusZ",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_PositionMinusZ", "Instance: Element position -Z"),
                readOnly: true);

            // The by-model-lines entry is a calculated String entry, read-only like the position
            // entries before it.
            ParameterByModelLines = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_ByModelLines", // Changeable parameter name
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_ByModelLines", "Instance: Element position by model lines"), // Changeable parameter display name 
                readOnly: true);

            // The host level is a calculated String entry, while the host offset after it is a
            // built-in entry with a Host source.
            ParameterHostLevel = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_HostLevel", // Changeable parameter name
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_HostLevel", "Instance: Host Level"), // Changeable parameter display name 
                readOnly: true);

            // The first built-in entry. Casting the integer to BuiltInParameter and calling
            // ToString gives the enum member's name when the value is defined in the referenced
            // API, and the digits otherwise. Its first storage type, Double, is paired with String
            // as the second, unlike the calculated entries, where the two always match. It is one
            // of only two built-in entries given a display name.
            ParameterHostOffset = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Host, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1114132)).ToString(),
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_HostLevelOffset", "Instance: Host Level Offset"), // Changeable parameter display name 
                readOnly: true);

            // The level name is a calculated String entry and, unlike the earlier calculated
            // entries, is created with readOnly false.
            ParameterLevelName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_Level:Name",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_LevelName", "Instance: Level - Name"),
                readOnly: false);

            // The level number is the only calculated Integer entry besides the sort mark number
            // and sub-number.
            ParameterLevelNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.Integer,
                name: "BID_Level:Number",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_LevelNumber", "Instance: Level - Number (from Name)"),
                readOnly: false);

            // The level elevation is a calculated Double entry, like the positions, but with
            // readOnly false.
            ParameterLevelElevation = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: "BID_Level:Elevation",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_LevelElevation", "Instance: Level - Elevation"),
                readOnly: false);

            // The from-room and to-room entries are calculated String entries with readOnly false,
            // two each, for number and name.
            ParameterFromRoomNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_FromRoom:Number",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_FromRoomNumber", "Instance: From Room - Number"),
                readOnly: false);

            ParameterFromRoomName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_FromRoom:Name",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_FromRoomName", "Instance: From Room - Name"),
                readOnly: false);

            ParameterToRoomNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_ToRoom:Number",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_ToRoomNumber", "Instance: To Room - Number"),
                readOnly: false);

            // The to-room name repeats the settings of the from-room name; only the name, the key
            // and the fallback text differ.
            ParameterToRoomName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_ToRoom:Name",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_ToRoomName", "Instance: To Room - Name"),
                readOnly: false);

            // The room number and room name entries use the same settings as the from-room and
            // to-room entries.
            ParameterRoomNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_Room:Number",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_RoomNumber", "Instance: Room - Number"),
                readOnly: false);

            ParameterRoomName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_Room:Name",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_RoomName", "Instance: Room - Name"),
                readOnly: false);

            // The room id is kept as a String entry, while the element id entries further down
            // pair ElementId with Integer.
            ParameterRoomId = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_Room:Id",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_RoomId", "Instance: Room - Id"),
                readOnly: false);

            // The source is Family, which no other entry uses. Integer is paired with String, and
            // the display name is null. Every built-in entry except ParameterHostOffset and
            // ParameterInstanceLenght passes a null display name.
            ParameterStructuralMaterialType = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Family, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1001550)).ToString(),
                displayName: null,
                readOnly: false);

            // An Instance built-in entry that pairs Integer with String. It gets a postfix right
            // after it is created.
            ParameterStructuralUsage = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1001381)).ToString(),
                displayName: null,
                readOnly: false);
            // The "*" postfix goes only on this entry and ParameterFunction.
            // ParameterStructuralMaterialType pairs the same storage types but gets no postfix.
            ParameterStructuralUsage.DisplayNamePostfix = "*";

            // The source is Type. ParameterHostFamilyName uses the same built-in value with a
            // HostType source, so the source is the only thing that tells the two apart.
            ParameterFamilyName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Type, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1002002)).ToString(),
                displayName: null,
                readOnly: false);

            // The type name pairs with ParameterHostTypeName in the same way: same built-in value,
            // Type against HostType.
            ParameterTypeName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Type, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1002001)).ToString(),
                displayName: null,
                readOnly: false);

            // An Instance entry that pairs ElementId with Integer. ParameterHostElementId uses the
            // same built-in value with a Host source.
            ParameterElementId = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.ElementId, SMParameter.ParameterStorageType.Integer,
                name: ((BuiltInParameter)(-1002100)).ToString(),
                displayName: null,
                readOnly: false);

            // The unique id is a calculated String entry with a "BID_" name, not a built-in entry
            // like the element id before it.
            ParameterElementUniqueId = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.Calculated, // Calculated
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: "BID_UniqueId",
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_UniqueId", "Instance: Unique Id"),
                readOnly: false);

            // The host family name reuses the built-in value of ParameterFamilyName, but with a
            // HostType source.
            ParameterHostFamilyName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.HostType, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1002002)).ToString(),
                displayName: null,
                readOnly: false);

            // The host type name reuses the built-in value of ParameterTypeName, with a HostType
            // source.
            ParameterHostTypeName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.HostType, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1002001)).ToString(),
                displayName: null,
                readOnly: false);

            // The host mark is a Host-sourced built-in String entry with a null display name.
            ParameterHostMark = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Host, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1001203)).ToString(),
                displayName: null,
                readOnly: false);

            // The host element id has the same built-in value and the same ElementId and Integer
            // pair as ParameterElementId, but a Host source.
            ParameterHostElementId = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Host, SMParameter.ParameterStorageType.ElementId, SMParameter.ParameterStorageType.Integer,
                name: ((BuiltInParameter)(-1002100)).ToString(),
                displayName: null,
                readOnly: false);

            // The space name, number and zone-name entries all use the Space source, String
            // storage on both sides and null display names.
            ParameterSpaceName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Space, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1006900)).ToString(),
                displayName: null,
                readOnly: false);

            ParameterSpaceNumber = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Space, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1006901)).ToString(),
                displayName: null,
                readOnly: false);

            ParameterSpaceZoneName = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Space, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1114384)).ToString(),
                displayName: null,
                readOnly: false);

            // An Instance built-in entry with Double on both sides. It is read-only and, like
            // ParameterHostOffset, is given a display name through the localization lookup.
            ParameterInstanceLenght = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Double, SMParameter.ParameterStorageType.Double,
                name: ((BuiltInParameter)(-1001375)).ToString(),
                displayName: Ac.Mui.Localization.GetString("SortMark_Parameter_ColumnLength", "Instance: Column Length"),
                readOnly: true);
            // This is the only entry whose UseDefaultName is set to false. ParameterHostOffset
            // also has a display name but keeps whatever UseDefaultName the SMParameter
            // constructor gives it.
            ParameterInstanceLenght.UseDefaultName = false;

            // A Type-sourced built-in entry that pairs Integer with String and has a null display
            // name.
            ParameterFunction = new SMParameter(
                unit: UnitType.UT_Undefined,
                type: SMParameter.ParameterType.BuildInParameter,
                source: SMParameter.ParameterSource.Type, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.String,
                name: ((BuiltInParameter)(-1001006)).ToString(),
                displayName: null,
                readOnly: false);
            // The second and last entry to get the "*" postfix, set after construction like
            // ParameterStructuralUsage.
            ParameterFunction.DisplayNamePostfix = "*";

        }

    }
}
