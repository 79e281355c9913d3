namespace Ac.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// How neighbouring openings are joined: Auto lets the joinery decide from the openings themselves.
    /// </summary>
    public enum JoineryType
    {
        Auto = 0
    }
}
