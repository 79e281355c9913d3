// Stand-in for the Revit API's enums of Autodesk.Revit.DB.Structure: the values the code names (Revit cannot be had here).
// Values are appended one per line; this file merges by union.
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural,
        Beam,
        Brace,
        Column,
    }

    public enum StructuralMaterialType
    {
        Undefined = 0,
        Wood = 3,
    }

    public enum StructuralInstanceUsage
    {
        HorizontalBracing,
        VerticalBracing,
        Undefined,
    }

    public enum AnalyticalCurveType
    {
        ActiveCurves,
    }
}
