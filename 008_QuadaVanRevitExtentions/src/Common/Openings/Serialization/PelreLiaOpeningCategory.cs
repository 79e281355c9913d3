/*
 * Plain id and name pair for a category, kept as public fields for XML.
 */
namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaOpeningCategory
    {
        public int Id;
        public string Name;
    }
}
