/*
 * Finds the room that contains an element's spatial point. A room is returned as itself, and when
 * asked an element whose created phase does not resolve gets no room. Any failure while finding
 * the point or the room gives null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// The room that holds an element (its spatial point); none for an element without phase when asked.
    /// </summary>
    public static class SpatialElementUtils
    {
        public static Room GetRoom(Element element, bool searchByPoint, bool skipIfPhaseNull)
        {
            if (element == null)
            {
                return null;
            }
            if (element is Room room)
            {
                return room;
            }
            Document doc = element.Document;
            Phase phase = doc.GetElement(element.CreatedPhaseId) as Phase;
            // The phase is used only for this check; it is not passed to the room lookup.
            if (phase == null && skipIfPhaseNull)
            {
                return null;
            }
            try
            {
                if (searchByPoint)
                {
                    XYZ point = element.GetSpacialPoint();
                    if (point != null)
                    {
                        // GetRoomAtPoint without a phase searches the project's final phase.
                        return doc.GetRoomAtPoint(point);
                    }
                }
            }
            catch
            {
            }
            // Reached when searchByPoint is false, when there is no spatial point, or when the
            // lookup threw.
            return null;
        }
    }
}
