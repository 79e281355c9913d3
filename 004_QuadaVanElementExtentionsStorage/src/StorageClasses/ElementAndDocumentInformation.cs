using Autodesk.Revit.DB;

namespace QuadaVan.ElementExtentions.StorageClasses
{
    /// <summary>
    /// an element and the (linked) document it was found in
    /// </summary>
    public class ElementAndDocumentInformation
    {
        public Element oElement;

        public DocumentInfo DocInfo;
    }
}
