// Stand-in for Autodesk.Revit.DB.Document (Revit cannot be had here): a family document's FamilyManager and the
// application that opened the document.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private FamilyManager familyManager;

        public Application Application { get; set; } = new Application();

        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;
    }
}
