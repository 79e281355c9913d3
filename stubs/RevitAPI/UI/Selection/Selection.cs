// Stand-in for Autodesk.Revit.UI.Selection.Selection and ISelectionFilter (Revit cannot be had here): the elements the
// user has selected, and picking. The stand-in has no user: the host queues the references the user will pick; a pick
// takes the next queued reference that the filter allows, and with none left the user has cancelled.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);

        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        private readonly UIDocument uiDocument;
        private List<ElementId> selected = new List<ElementId>();

        internal Selection(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        /// <summary>Stand-in only: the references the user will pick, in order.</summary>
        public Queue<Reference> PendingPicks { get; } = new Queue<Reference>();

        public ICollection<ElementId> GetElementIds() => selected.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds) => selected = elementIds.ToList();

        /// <summary>
        /// statusPrompt is ignored here; Revit shows it in the status bar while the user picks.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (PendingPicks.Count > 0)
            {
                Reference reference = PendingPicks.Dequeue();
                Element element = uiDocument.Document.GetElement(reference);
                bool allowed = selectionFilter == null || (objectType == ObjectType.Element
                    ? selectionFilter.AllowElement(element)
                    : selectionFilter.AllowElement(element) && selectionFilter.AllowReference(reference, reference.GlobalPoint));
                if (allowed)
                {
                    return reference;
                }
            }
            throw new Exceptions.OperationCanceledException("The user cancelled the pick.");
        }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        private Selection.Selection selection;

        public Selection.Selection Selection => selection ?? (selection = new Selection.Selection(this));
    }
}
