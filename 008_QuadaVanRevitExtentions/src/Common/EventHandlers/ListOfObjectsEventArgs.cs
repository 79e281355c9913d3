using System;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.Common.EventHandlers
{
    /// <summary>
    /// Event data carrying a list of objects (e.g. the tags of the selected tree nodes).
    /// </summary>
    public class ListOfObjectsEventArgs : EventArgs
    {
        public ListOfObjectsEventArgs(List<object> objects)
        {
            Objects = objects ?? new List<object>();
        }

        public List<object> Objects { get; }
    }
}
