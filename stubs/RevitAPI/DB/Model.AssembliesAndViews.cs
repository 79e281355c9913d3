// Stand-in for the members of Autodesk.Revit.DB elements (Revit cannot be had here): assembly
// and group membership of an element, the type and scale of a view, and drafting views created in a transaction.
using System;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The assembly the element belongs to (InvalidElementId when none); set by the stand-in's model.</summary>
        public ElementId AssemblyInstanceId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The group the element belongs to (InvalidElementId when none); set by the stand-in's model.</summary>
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class AssemblyInstance : Element
    {
    }

    public partial class View
    {
        /// <summary>
        /// Settable here; read-only in Revit, as are AssemblyInstanceId and GroupId.
        /// </summary>
        public ViewType ViewType { get; set; }

        public int Scale { get; set; } = 100;
    }

    public partial class ViewDrafting : View
    {
        /// <summary>A new drafting view of a drafting view family type; the document must be in a transaction.</summary>
        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
        {
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.Drafting)
            {
                throw new ArgumentException("The view family type is not of the drafting view family.", nameof(viewFamilyTypeId));
            }
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }
            return document.Add(new ViewDrafting { ViewType = ViewType.DraftingView });
        }
    }
}
