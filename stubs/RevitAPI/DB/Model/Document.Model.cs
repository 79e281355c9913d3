// Stand-in for the model members of Autodesk.Revit.DB.Document (Revit cannot be had here): its units, its parameter
// bindings and, for a family document, its family manager.
namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Units units = new Units(UnitSystem.Metric);
        private FamilyManager familyManager;

        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;

        public BindingMap ParameterBindings { get; } = new BindingMap();

        public Units GetUnits() => units;

        public void SetUnits(Units newUnits) => Change(this, () => units, v => units = v, newUnits);

        /// <summary>The stand-in's model has nothing to regenerate: every change is in place at once.</summary>
        public void Regenerate()
        {
        }
    }
}
