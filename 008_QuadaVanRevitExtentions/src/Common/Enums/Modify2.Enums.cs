/*
 * Load options for Modify2, with Undefined as the 0 default and Partial as 1.
 */
namespace QuadaVan.Revit.Extentions.Common.Enums
{
    public enum Modify2LoadOptions
    {
        Undefined = 0,
        Partial = 1,
    }
}
