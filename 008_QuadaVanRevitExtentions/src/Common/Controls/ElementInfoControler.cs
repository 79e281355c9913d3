namespace QuadaVan.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Controller of the element information of one browser; it carries no state of its own yet.
    /// </summary>
    public class ElementInfoControler
    {
    }
}
