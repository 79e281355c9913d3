/*
 * Two work modes: Insert, the 0 default, and Revision.
 */
namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public enum WorkMode
    {
        Insert = 0,
        Revision = 1
    }
}
