using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace QuadaVan.ElementUtils
{
    public static partial class CalculatedParams
    {
        /// <summary>
        /// The room of the element in its own document, else the room at its point in one of the linked documents
        /// (the point taken into each link through its link instance).
        /// </summary>
        public static Room GetRoom(this Element e, List<Document> linkedDocuments)
        {
            Room room = e.GetRoom();
            // The element's own room wins. A null list means links are never searched.
            if (room != null || linkedDocuments == null)
                return room;
            XYZ point = e.GetSpacialPoint();
            if (point == null)
                return null;
            foreach (RevitLinkInstance link in new FilteredElementCollector(e.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>())
            {
                Document linked = link.GetLinkDocument();
                if (linked == null || !linkedDocuments.Contains(linked))
                    continue;
                // The link transform maps link coordinates to host coordinates, so its inverse
                // brings the host point into the link. The first link with a room wins.
                room = linked.GetRoomAtPoint(link.GetTransform().Inverse.OfPoint(point));
                if (room != null)
                    return room;
            }
            return null;
        }
    }
}
