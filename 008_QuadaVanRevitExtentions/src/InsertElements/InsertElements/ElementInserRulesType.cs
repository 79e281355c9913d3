/*
 * Kinds of insertion rule. Only UnderWindows has an explicit value, 1, so each later member is one
 * more than the member before it. For example, SplitMEPcurves is 21 and UnderWindowsPower3 is 23.
 * Inserting a member mid-list renumbers every member after it.
 */
namespace QuadaVan.Revit.Extentions.InsertElements.InsertElements
{
    public enum ElementInserRulesType
    {
        UnderWindows = 1,
        RoomLocationPoint,
        Plintus,
        Ceiling,
        NearDoors,
        UnderWindowsFace,
        AreaPlan,
        LocationPointWithRelatedParameters,
        FaceLocationCurveIntersection,
        LocationPointBottom,
        LocationPointTop,
        ColumnConnection,
        Lintel,
        LocationLineBottom,
        LocationLineTop,
        UnderWindowsPower,
        NearDoorsFace,
        NYNYY_ElementsInWall,
        LocationLine,
        LocationLineVertical,
        SplitMEPcurves,
        UnderWindowsPower1,
        UnderWindowsPower3,
    }

}
