using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using QuadaVan.Geometry;

namespace QuadaVan.ElementUtils
{
    // Members of SpatialElementUtils that part 008 calls.
    public static partial class SpatialElementUtils
    {
        /// <summary>
        /// The room that holds the element: in its own document, else in one of the linked documents given
        /// (its point taken into the link's coordinates through the link instance); null when none holds it.
        /// </summary>
        public static Room GetRoom(this Element element, List<Document> linkedDocuments)
        {
            Room room = element.GetRoom();
            if (room != null || linkedDocuments == null)
            {
                return room;
            }
            XYZ point = element.GetSpacialPoint() ?? element.GetBoundingBoxMidPoint();
            if (point == null)
            {
                return null;
            }
            foreach (RevitLinkInstance link in new FilteredElementCollector(element.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>())
            {
                Document linkDoc = link.GetLinkDocument();
                if (linkDoc != null && linkedDocuments.Contains(linkDoc))
                {
                    room = linkDoc.GetRoomAtPoint(link.GetTransform().Inverse.OfPoint(point));
                    if (room != null)
                    {
                        return room;
                    }
                }
            }
            return null;
        }
    }
}
