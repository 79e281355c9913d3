// Stand-in for Autodesk.Revit.DB.Reference (Revit cannot be had here): a reference to an element or to a piece of its geometry.
namespace Autodesk.Revit.DB
{
    public partial class Reference
    {
        public Reference(Element element)
        {
            // A null element gives an invalid id in this stub, where Revit throws.
            ElementId = element?.Id ?? ElementId.InvalidElementId;
        }

        public ElementId ElementId { get; internal set; }
    }
}
