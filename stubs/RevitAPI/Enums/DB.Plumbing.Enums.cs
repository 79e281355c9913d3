// Stand-in for the Revit API's enums of Autodesk.Revit.DB.Plumbing: the values the code names (Revit cannot be had here).
// Values are appended one per line; this file merges by union.
namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        DomesticColdWater,
        DomesticHotWater,
        FireProtectDry,
        FireProtectOther,
        FireProtectPreaction,
        FireProtectWet,
        Fitting,
        Global,
        OtherPipe,
        ReturnHydronic,
        Sanitary,
        SupplyHydronic,
        UndefinedSystemType,
        Vent,
    }
}
