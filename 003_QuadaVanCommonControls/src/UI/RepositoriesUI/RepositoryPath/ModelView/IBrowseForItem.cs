/*
 * Takes the previous path and returns the path picked by a browse step.
 */
namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView
{
    public interface IBrowseForItem
    {
        string Browse(string previousPath);
    }
}
