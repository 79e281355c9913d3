namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Sort and filter controller of the unused IBidBrowserSortFilter2 contract; the openings views use
    /// SortFilterControllerOpenings.
    /// </summary>
    public class SortFilterController2
    {
    }
}
