// Stand-in for the model members of Autodesk.Revit.DB.Document (Revit cannot be had here): its units, its creation
// factory, its application and, for a family document, its family manager.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Units units = new Units(UnitSystem.Metric);
        private FamilyManager familyManager;
        private Creation.Document create;

        public Application Application { get; set; } = new Application();

        public Creation.Document Create => create ?? (create = new Creation.Document(this));

        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;

        public Units GetUnits() => units;

        public void SetUnits(Units newUnits) => Change(this, () => units, v => units = v, newUnits);

        /// <summary>The stand-in's model has nothing to regenerate: every change is in place at once.</summary>
        public void Regenerate()
        {
        }
    }
}
