// Stand-in for the members of Autodesk.Revit.UI.UIApplication and UIDocument (Revit cannot be had
// here): the DialogBoxShowing event, which the host raises before it shows a dialog and whose handlers may answer it
// in the user's place, the add-in's id, and showing elements.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        /// <summary>Stand-in only: the id of the add-in the host is running.</summary>
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);

        /// <summary>Stand-in only: the host is about to show the dialog; returns the result a handler answered it with,
        /// or 0 when the dialog is shown to the user.</summary>
        public int ShowDialog(string dialogId)
        {
            var args = new DialogBoxShowingEventArgs(dialogId);
            DialogBoxShowing?.Invoke(this, args);
            return args.Result;
        }
    }

    public partial class UIDocument
    {
        /// <summary>Zooms the active view to the elements (the stand-in has no view to zoom); they must be in the document.</summary>
        public void ShowElements(ICollection<ElementId> elementIds)
        {
            if (elementIds == null || elementIds.Count == 0 || elementIds.Any(id => Document.GetElement(id) == null))
            {
                throw new ArgumentException("The elements are not in the document.", nameof(elementIds));
            }
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class DialogBoxShowingEventArgs : EventArgs
    {
        internal DialogBoxShowingEventArgs(string dialogId)
        {
            DialogId = dialogId;
        }

        public string DialogId { get; }

        internal int Result { get; private set; }

        /// <summary>Dismisses the dialog with the result, as if the user had answered it.</summary>
        public bool OverrideResult(int resultCode)
        {
            Result = resultCode;
            return true;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class AddInId
    {
        private readonly Guid guid;

        public AddInId(Guid guid)
        {
            this.guid = guid;
        }

        /// <summary>
        /// GetGUID is internal here; Revit's is public.
        /// </summary>
        internal Guid GetGUID() => guid;
    }
}
