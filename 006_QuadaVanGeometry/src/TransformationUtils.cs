using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of TransformationUtils for elements moved and rotated, the document regenerated when asked.
    public static partial class TransformationUtils
    {
        /// <summary>
        /// Moves the element; the document is regenerated afterwards when asked. False when the move fails.
        /// </summary>
        public static bool MoveElement(Element element, XYZ translation, bool regenerate = true)
        {
            try
            {
                // A null element throws here and is caught, so it also returns false.
                ElementTransformUtils.MoveElement(element.Document, element.Id, translation);
                if (regenerate)
                {
                    // Pass false to move several elements and regenerate once.
                    element.Document.Regenerate();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void RotateElement(Document doc, ElementId id, Line axis, double angle, bool regenerate = true)
        {
            // Unlike MoveElement, a failure here throws to the caller. The angle is in radians
            // about the axis.
            ElementTransformUtils.RotateElement(doc, id, axis, angle);
            if (regenerate)
            {
                doc.Regenerate();
            }
        }
    }
}
