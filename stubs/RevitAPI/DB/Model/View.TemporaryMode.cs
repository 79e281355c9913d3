// Stand-in for the temporary view modes of Autodesk.Revit.DB.View (Revit cannot be had here): the
// elements a view isolates for the time being, until the temporary hide/isolate mode is turned off.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        private ICollection<ElementId> temporarilyIsolatedIds;

        /// <summary>Shows only these elements in the view until the temporary mode is turned off; they must be in the document.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIds)
        {
            if (elementIds == null || elementIds.Count == 0 || elementIds.Any(id => Document.GetElement(id) == null))
            {
                throw new ArgumentException("The elements are not in the document.", nameof(elementIds));
            }
            Document.Change(this, () => temporarilyIsolatedIds, v => temporarilyIsolatedIds = v, elementIds.ToList());
        }

        /// <summary>Turns the temporary mode off: the view shows its elements again.</summary>
        public void DisableTemporaryViewMode(TemporaryViewMode mode)
        {
            // The mode argument is ignored: every mode clears the isolation here, unlike Revit.
            Document.Change(this, () => temporarilyIsolatedIds, v => temporarilyIsolatedIds = v, null);
        }
    }
}
