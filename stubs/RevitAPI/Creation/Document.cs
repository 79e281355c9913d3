// Stand-in for Autodesk.Revit.Creation.Document (Revit cannot be had here): doc.Create, whose calls add new
// elements to the in-memory model of the document.
namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document)
        {
            this.document = document;
        }
    }
}
