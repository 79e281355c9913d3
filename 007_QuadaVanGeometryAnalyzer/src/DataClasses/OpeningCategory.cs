/*
 * Enumerates opening kinds with fixed integer values, from Window at 0 to Undifiend at 6.
 */
namespace QuadaVan.GeometryAnalyzer.DataClasses
{
    /// <summary>
    /// Category of opening.
    /// </summary>
    public enum OpeningCategory
    {
        Window=0,
        Door = 1,
        Generic=2,
        Opening=3,
        Mixed = 4,
        System = 5,
        Undifiend = 6
    }
}
