using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Geometry
{
    // Members of IntersectionUtils for where a line meets the faces of an element, and where a line taken unbound meets a plane.
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// The points where the line meets the faces of the element (model coordinates).
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(Line line, Element element)
        {
            // The faces list is filled by the callee but dropped here; callers of this overload
            // get only the points.
            List<Face> faces = null;
            return FindIntersectionsMethod(line, element, ref faces, null);
        }

        /// <summary>
        /// The points where the line meets the faces of the element (model coordinates); <paramref name="faces"/> gets
        /// the face of each point, in the same order.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(Line line, Element element, ref List<Face> faces, UIApplication uiApp)
        {
            Autodesk.Revit.DB.Transform transform = null;
            // A null uiApp passes a null Application. The transform comes back null and is not
            // used.
            return FindIntersectionsMethodEPP(line, element, ref faces, uiApp?.Application, ref transform);
        }

        /// <summary>
        /// The point where the line, taken unbound, meets the plane; null when it runs parallel to it.
        /// </summary>
        public static XYZ LinePlaneIntersection(Plane plane, Line line)
        {
            if (plane == null || line == null)
            {
                return null;
            }
            // Rebuilt as unbound, so a plane met beyond the line's end points still gives a point.
            return LinePlaneIntersectionRealNotProjection(plane, Line.CreateUnbound(line.Origin, line.Direction));
        }
    }
}
