using Autodesk.Revit.DB;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// holds the document that providers and analyzers work in
    /// </summary>
    public class DocumentContainer
    {
        public Document Doc { get; set; }
    }
}
