using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of BoundingBoxUtils for elements' bounding boxes and outlines: their middle, one outline within another, outlines grown along a direction.
    public static partial class BoundingBoxUtils
    {
        public static BoundingBoxXYZ GetBoundingBox(Element element, View view = null)
        {
            // A null view gives the model box; a null element gives null.
            return element?.get_BoundingBox(view);
        }

        /// <summary>
        /// The outline of the box in model coordinates.
        /// </summary>
        public static Outline GetOutline(BoundingBoxXYZ box)
        {
            if (box == null)
            {
                return null;
            }
            // The outline is started from one point and then grown, so the transformed corners may
            // come in any order. Only the two transformed corners are taken, not all eight.
            Outline outline = new Outline(box.Transform.OfPoint(box.Min), box.Transform.OfPoint(box.Min));
            outline.AddPoint(box.Transform.OfPoint(box.Max));
            return outline;
        }

        public static XYZ GetBoundingBoxMidPoint(BoundingBoxXYZ box)
        {
            // The middle is taken in box coordinates and then moved into model coordinates.
            return box == null ? null : box.Transform.OfPoint((box.Min + box.Max) / 2);
        }

        /// <summary>
        /// True when the other outline lies within the outline (with the tolerance).
        /// </summary>
        public static bool ContainsOtherOutline(this Outline outline, Outline other, double tolerance)
        {
            // Both extreme corners must lie inside; a null outline on either side gives false.
            return outline != null && other != null
                && outline.Contains(other.MinimumPoint, tolerance) && outline.Contains(other.MaximumPoint, tolerance);
        }

        /// <summary>
        /// Grows the outline so that it also holds itself moved by the distance along the direction.
        /// </summary>
        public static void ExpandOutline(ref Outline outline, XYZ direction, double distance)
        {
            if (outline == null || direction == null)
            {
                return;
            }
            // Normalised so that the distance is in length units; a negative distance grows the
            // outline the other way.
            XYZ offset = direction.Normalize() * distance;
            // Both corners are read before any AddPoint, because adding the moved min can already
            // change the maximum.
            XYZ min = outline.MinimumPoint;
            XYZ max = outline.MaximumPoint;
            outline.AddPoint(min + offset);
            outline.AddPoint(max + offset);
        }

        /// <summary>
        /// Grows the outline along the direction by twice its own diagonal (a window's box reaching through its wall);
        /// the direction of an element of a link is first turned into the host's coordinates by the link instance.
        /// </summary>
        public static void ExpandBBoxTwoTimes(ref Outline outline, XYZ direction, Instance linkInstance = null)
        {
            if (outline == null || direction == null)
            {
                return;
            }
            // Only the direction is transformed (OfVector), so the link's translation does not
            // apply.
            XYZ vector = linkInstance == null ? direction : linkInstance.GetTransform().OfVector(direction);
            // For example, a diagonal of 3 grows the outline by 6 along the direction.
            ExpandOutline(ref outline, vector, 2 * outline.MinimumPoint.DistanceTo(outline.MaximumPoint));
        }
    }
}
