namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// State of the browser form.
    /// </summary>
    public enum Modify2State
    {
        Default = 0
    }
}
