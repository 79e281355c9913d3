/*
 * Name, integer id and uId of a material, kept as public fields so XmlSerializer can store them.
 */
using Autodesk.Revit.DB;
using System.Xml.Serialization;
using QuadaVan.CollectionExtensions;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaOpeningMaterial
    {
        public string Name;
        public int Id;
        public string uId;

    }
}
