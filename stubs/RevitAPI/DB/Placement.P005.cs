// Stand-in for placement members of Autodesk.Revit.DB (Revit cannot be had here): the orientation of walls from their
// location, and moving and rotating elements (their location changes; a rollback restores it).
using System;

namespace Autodesk.Revit.DB
{
    public partial class Wall
    {
        /// <summary>The wall's exterior side: to the left of its location line, the other way when flipped.</summary>
        public XYZ Orientation
        {
            get
            {
                Curve curve = (Location as LocationCurve)?.Curve;
                if (curve == null)
                {
                    return XYZ.BasisY;
                }
                XYZ orientation = XYZ.BasisZ.CrossProduct(curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
                return Flipped ? orientation.Negate() : orientation;
            }
        }
    }

    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            Transformed(document, elementToMove, Transform.CreateTranslation(translation), 0);

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
            Transformed(document, elementToRotate, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin), axis.Direction.Normalize().Z * angle);

        private static void Transformed(Document document, ElementId id, Transform transform, double rotation)
        {
            Element element = document.GetElement(id) ?? throw new ArgumentException("The element is not in the document.");
            if (element.Location is LocationPoint point)
            {
                element.Location = new LocationPoint(transform.OfPoint(point.Point), point.Rotation + rotation);
            }
            else if (element.Location is LocationCurve curve)
            {
                element.Location = new LocationCurve(curve.Curve.CreateTransformed(transform));
            }
        }
    }
}
