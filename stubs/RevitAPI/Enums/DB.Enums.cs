// Stand-in for the Revit API's enums of Autodesk.Revit.DB: the values the code names (Revit cannot be had here).
// Values are appended one per line; this file merges by union.
namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Revit has four members here, numbered Undefined 0, Coarse 1, Medium 2 and Fine 3. This stub
    /// has only Fine, as 0, so default(ViewDetailLevel) is Fine and a cast of 3 names no member.
    /// </summary>
    public enum ViewDetailLevel
    {
        Fine,
    }

    public enum SetComparisonResult
    {
        Overlap,
        Disjoint,
        Subset,
        Superset,
        Equal,
    }

    public enum BooleanOperationsType
    {
        Union,
    }

    /// <summary>
    /// The ids from OST_Walls through OST_GenericModel match Revit's, but most later members run in
    /// a -21000xx series of their own. So a Revit id such as -2000160 (OST_Rooms) or -2000240
    /// (OST_Levels) names no member here, and int casts disagree with Revit.
    /// </summary>
    public enum BuiltInCategory
    {
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_StructuralFraming = -2001320,
        OST_Doors = -2000023,
        OST_Roofs = -2000035,
        OST_StructuralColumns = -2001330,
        OST_Floors = -2000032,
        OST_Ceilings = -2000038,
        OST_StructuralFoundation = -2001300,
        OST_Columns = -2000100,
        OST_DuctCurves = -2008000,
        OST_Levels = -2100011,
        OST_PipeCurves = -2008044,
        OST_CableTray = -2008130,
        OST_Conduit = -2008132,
        OST_GenericModel = -2000151,
        OST_StructConnections = -2100016,
        OST_DuctAccessory = -2008016,
        OST_FlexDuctCurves = -2100018,
        OST_MEPSpaces = -2100019,
        INVALID = -1,
        OST_ProjectInformation = -2100021,
        OST_RvtLinks = -2100022,
        OST_SpecialityEquipment = -2100023,
        OST_AreaSchemes = -2100024,
        OST_Areas = -2100025,
        OST_CableTrayFitting = -2100026,
        OST_Casework = -2100027,
        OST_CommunicationDevices = -2100028,
        OST_ConduitFitting = -2100029,
        OST_CurtainWallMullions = -2100030,
        OST_CurtainWallPanels = -2100031,
        OST_DataDevices = -2100032,
        OST_DuctFitting = -2100033,
        OST_DuctInsulations = -2008123,
        OST_DuctTerminal = -2100035,
        OST_ElectricalEquipment = -2100036,
        OST_ElectricalFixtures = -2100037,
        OST_Entourage = -2100038,
        OST_FireAlarmDevices = -2100039,
        OST_FlexPipeCurves = -2100040,
        OST_Furniture = -2100041,
        OST_FurnitureSystems = -2100042,
        OST_HVAC_Zones = -2100043,
        OST_LightingDevices = -2100044,
        OST_LightingFixtures = -2100045,
        OST_Lines = -2100046,
        OST_MechanicalEquipment = -2100047,
        OST_PipeAccessory = -2100048,
        OST_PipeFitting = -2100049,
        OST_PipeInsulations = -2008122,
        OST_PlumbingFixtures = -2100051,
        OST_ProjectBasePoint = -2100052,
        OST_Rooms = -2100053,
        OST_SecurityDevices = -2100054,
        OST_Sprinklers = -2100055,
        OST_StructuralFramingSystem = -2100056,
        OST_StructuralStiffener = -2100057,
        OST_StructuralTruss = -2100058,
        OST_TelephoneDevices = -2100059,
        OST_Wire = -2100060,
    }

    public enum FamilyPlacementType
    {
        CurveBased,
        CurveBasedDetail,
        CurveDrivenStructural,
        WorkPlaneBased,
    }

    public enum WallSweepType
    {
        Reveal,
        Sweep,
    }

    public enum FloorFace
    {
        Bottom,
        Top,
    }

    public enum MaterialFunctionAssignment
    {
        Structure,
    }

    public enum FamilyHostingBehavior
    {
        Wall,
        None,
    }

    /// <summary>
    /// Revit gives this enum members such as Architectural and Coordination, but this stub has
    /// none, so only unnamed cast values exist.
    /// </summary>
    public enum ViewDiscipline
    {

    }

    public enum ShellLayerType
    {
        Exterior,
        Interior,
    }

    public enum ViewType
    {
        Legend,
        DraftingView,
    }

    public enum ViewFamily
    {
        Drafting,
        ThreeDimensional,
    }

    /// <summary>
    /// Revit numbers this enum Unknown -1, Basic 0, Curtain 1 and Stacked 2, but here Curtain is 0
    /// and Basic is 1, so default(WallKind) is Curtain.
    /// </summary>
    public enum WallKind
    {
        Curtain,
        Basic,
    }

    public enum CurveElementType
    {
        ModelCurve,
    }

    public enum CutFailureReason
    {

        CutAllowed,
        ElementNotSolid,
        SameElement,
    }

    public enum BuiltInParameter
    {
        DOOR_HEIGHT = -1100000,
        DOOR_WIDTH = -1100001,
        WINDOW_HEIGHT = -1100002,
        WINDOW_WIDTH = -1100003,
        FAMILY_HEIGHT_PARAM = -1100004,
        FAMILY_WIDTH_PARAM = -1100005,
        GENERIC_HEIGHT = -1100006,
        GENERIC_WIDTH = -1100007,
        IFC_GUID = -1100008,
        INVALID = -1,
        ALL_MODEL_MARK = -1100010,
        FAMILY_BASE_LEVEL_OFFSET_PARAM = -1100011,
        STRUCTURAL_SECTION_COMMON_HEIGHT = -1100012,
        FAMILY_BASE_LEVEL_PARAM = -1100013,
        FAMILY_ROUGH_HEIGHT_PARAM = -1100014,
        FAMILY_ROUGH_WIDTH_PARAM = -1100015,
        FAMILY_TOP_LEVEL_PARAM = -1100016,
        RBS_CURVE_WIDTH_PARAM = -1100017,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1100018,
        INSTANCE_REFERENCE_LEVEL_PARAM = -1100019,
        RBS_CABLETRAY_HEIGHT_PARAM = -1100020,
        RBS_CABLETRAY_WIDTH_PARAM = -1100021,
        RBS_CONDUIT_OUTER_DIAM_PARAM = -1100022,
        RBS_CURVE_HEIGHT_PARAM = -1100023,
        STRUCTURAL_BEND_DIR_ANGLE = -1100024,
        STRUCTURAL_SECTION_COMMON_WIDTH = -1100025,
        Y_JUSTIFICATION = -1100026,
        Z_JUSTIFICATION = -1100027,
        ALL_MODEL_TYPE_NAME = -1100028,
        CONNECTOR_DIAMETER = -1100029,
        CURTAIN_WALL_ANALYTICAL_OFFSET = -1100030,
        CURVE_ELEM_LENGTH = -1100031,
        END_EXTENSION = -1100032,
        FAMILY_LEVEL_PARAM = -1100033,
        INSTANCE_FREE_HOST_PARAM = -1100034,
        RBS_CALCULATED_SIZE = -1100035,
        RBS_CONDUIT_DIAMETER_PARAM = -1100036,
        RBS_CONNECTOR_DESCRIPTION = -1100037,
        RBS_PIPE_OUTER_DIAMETER = -1100038,
        RBS_PIPE_SYSTEM_TYPE_PARAM = -1100039,
        RBS_REFERENCE_INSULATION_THICKNESS = -1100040,
        RBS_START_LEVEL_PARAM = -1100041,
        ROOM_NAME = -1100042,
        ROOM_NUMBER = -1100043,
        SCHEDULE_BASE_LEVEL_PARAM = -1100044,
        SCHEDULE_LEVEL_PARAM = -1100045,
        START_EXTENSION = -1100046,
        STRUCTURAL_BEAM_END0_ELEVATION = -1100047,
        STRUCTURAL_BEAM_END1_ELEVATION = -1100048,
        BASEPOINT_EASTWEST_PARAM = -1100049,
        BASEPOINT_ELEVATION_PARAM = -1100050,
        BASEPOINT_NORTHSOUTH_PARAM = -1100051,
        BEAM_V_JUSTIFICATION = -1100052,
        BEAM_V_JUSTIFICATION_OTHER_VALUE = -1100053,
        CONNECTOR_FLOW = -1100054,
        CONNECTOR_HEIGHT = -1100055,
        CONNECTOR_WIDTH = -1100056,
        DATUM_TEXT = -1100057,
        ELEM_FAMILY_PARAM = -1100058,
        ELEM_PARTITION_PARAM = -1100059,
        HOST_ID_PARAM = -1100060,
        INSTANCE_ELEVATION_PARAM = -1100061,
        LEVEL_ELEV = -1100062,
        PHASE_CREATED = -1100063,
        PHASE_DEMOLISHED = -1100064,
        PLAN_VIEW_LEVEL = -1100065,
        RBS_CSTY_FLOW_PARAM = -1100066,
        RBS_CURVE_DIAMETER_PARAM = -1100067,
        RBS_DUCT_SYSTEM_TYPE_PARAM = -1100068,
        RBS_FLOW_CONNECTOR_PRESSURE_DROP_PARAM = -1100069,
        RBS_LINING_THICKNESS = -1100070,
        RBS_PIPE_DIAMETER_PARAM = -1100071,
        RBS_PIPE_FLOW_CONNECTION_ENABLE_PARAM = -1100072,
        RBS_PIPE_FLOW_DIRECTION_PARAM = -1100073,
        RBS_PIPE_LENGTH_PARAM = -1100074,
        RBS_PIPE_SLOPE = -1100075,
        RBS_PRESSURE_DROP = -1100076,
        ROOF_LEVEL_HEIGHT_OFFSET_PARAM = -1100077,
        ROOM_COMMENTS = -1100078,
        ROOM_DEPARTMENT = -1100079,
        ROOM_LEVEL_ID = -1100080,
        SPACE_ASSOC_ROOM_NAME = -1100081,
        SPACE_ASSOC_ROOM_NUMBER = -1100082,
        STRUCTURAL_FRAME_CUT_LENGTH = -1100083,
        STRUCTURAL_MATERIAL_PARAM = -1100084,
        WALL_BASE_OFFSET = -1100085,
        WALL_HEIGHT_TYPE = -1100086,
        WALL_STRUCTURAL_SIGNIFICANT = -1100087,
        Y_OFFSET_VALUE = -1100088,
        Z_OFFSET_VALUE = -1100089,
        ROOF_ATTR_THICKNESS_PARAM = -1100090,
        FAMILY_CONTENT_PART_TYPE = -1300000,
        FLOOR_PARAM_IS_STRUCTURAL = -1300001,
        ALL_MODEL_TYPE_MARK = -1700000,
        RBS_PIPE_INNER_DIAM_PARAM = -1900000,
        RBS_SYSTEM_NAME_PARAM = -1900001,
        RBS_SYSTEM_CLASSIFICATION_PARAM = -1900002,
        EDITED_BY = -2400000,
        FAMILY_HOSTING_BEHAVIOR = -2200000,
    }

    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId,
    }

    public enum UnitType
    {
        UT_Undefined,
        UT_Angle,
        UT_Length,
        UT_HVAC_DuctSize,
        UT_Area,
        UT_Volume,
        UT_Number,
        UT_HVAC_Temperature,
    }

    /// <summary>
    /// Revit starts this enum with Invalid 0 and Text 1, but here Text is 0, so
    /// default(ParameterType) is Text and the numbers differ from Revit's. The names, which
    /// DefinitionFile.Read parses, still match.
    /// </summary>
    public enum ParameterType
    {
        Text,
        Length,
        YesNo,
        FamilyType,
        Angle,
        Integer,
        Invalid,
        Number,
        Volume,
        Area,
        AreaForce,
        FixtureUnit,
        Force,
        Image,
        LinearForce,
        LoadClassification,
        Material,
        Moment,
        NumberOfPoles,
        URL,
        HVACAirflow,
        HVACPressure,
        HVACTemperature,
        PipeSize,
    }

    public enum DisplayUnitType
    {
        DUT_DECIMAL_DEGREES,
        DUT_MILLIMETERS,
        DUT_CELSIUS,
        DUT_DECIMAL_FEET,
        DUT_DECIMAL_INCHES,
        DUT_FEET_FRACTIONAL_INCHES,
        DUT_FRACTIONAL_INCHES,
        DUT_CENTIMETERS,
        DUT_METERS,
        DUT_SQUARE_METERS,
        DUT_CUBIC_METERS,
        DUT_GENERAL,
    }

    public enum BuiltInParameterGroup
    {
        PG_DATA = -5000175,
        PG_ELECTRICAL = -5000130,
        PG_ENERGY_ANALYSIS = -5000129,
        PG_GEOMETRY = -5000101,
        PG_MECHANICAL_AIRFLOW = -5000127,
        INVALID = -1,
    }

    public enum DisplayUnit
    {
        METRIC,
        IMPERIAL,
    }

    public enum UnitGroup
    {

        Common,
        HVAC,
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed,
        Pending,
        Error,
        Proceed,
    }

    public enum ConnectorProfileType
    {
        Invalid,
        Round,
        Rectangular,
        Oval,
    }

    public enum PartType
    {

        Undefined,
        Normal,
    }

    public enum UnitSystem
    {
        Metric,
        Imperial,
    }

    public enum ConnectorType
    {
        End,
        Logical,
    }

    public enum TemporaryViewMode
    {
        TemporaryHideIsolate,
    }

    public enum CheckoutStatus
    {
        OwnedByCurrentUser,
        OwnedByOtherUser,
        NotOwned,
    }
}
