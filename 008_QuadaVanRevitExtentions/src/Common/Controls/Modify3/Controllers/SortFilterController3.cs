namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Controllers
{
    /// <summary>
    /// Sort and filter controller of the unused IBidBrowserSortFilter3 contract; the openings views use
    /// SortFilterControllerOpenings.
    /// </summary>
    public class SortFilterController3
    {
    }
}
