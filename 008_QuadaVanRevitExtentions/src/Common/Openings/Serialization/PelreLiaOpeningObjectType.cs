/*
 * Id, uId and name of an object type, kept as serializable public fields.
 */
namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaOpeningObjectType
    {
        public int Id;
        public string uId;
        public string Name;
    }
}
