/*
 * Selects whether the category work targets openings (0, the default) or dampers (1).
 */
namespace QuadaVan.Revit.Extentions.CutOpening
{
    public enum WorkWithCategoryType
    {
        Openings = 0,
        Dampers = 1
    }
}
