// Stand-in for Autodesk.Revit.DB.Document (Revit cannot be had here): its application, active view and item factories.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Creation.Document create;
        private Creation.FamilyItemFactory familyCreate;

        public Application Application { get; set; } = new Application();

        public View ActiveView { get; set; }

        public Creation.Document Create => create ?? (create = new Creation.Document { Owner = this });

        /// <summary>The factory of family documents; null in a project.</summary>
        public Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? familyCreate ?? (familyCreate = new Creation.FamilyItemFactory { Owner = this }) : null;
    }
}
