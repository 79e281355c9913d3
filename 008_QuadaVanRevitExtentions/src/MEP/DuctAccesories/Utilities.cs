using System;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.MepUtils;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;

namespace QuadaVan.Revit.Extentions.MEP.DuctAccesories
{
    /// <summary>
    /// Placing a duct accessory (damper) on its duct: position, orientation, room left on the duct.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Moves the accessory so that its location point lies on the point.
        /// </summary>
        public static void CorrectPosition(Document document, FamilyInstance accessory, XYZ point)
        {
            XYZ location = (accessory.Location as LocationPoint)?.Point;
            if (location == null || location.IsAlmostEqualTo(point))
                return;
            ElementTransformUtils.MoveElement(document, accessory.Id, point - location);
        }

        /// <summary>
        /// Turns the accessory about the point so that the line between its connectors runs along the direction and
        /// its connectors' width axis along the duct's width vector.
        /// </summary>
        public static void RotateAccesoryByMepCurveVectors(Document document, FamilyInstance accessory, XYZ point, MepCurveWHVectors vectors, XYZ direction)
        {
            Line connectorsLine = ConnectorUtils.GetLineBetweenTwoConnector(accessory);
            if (connectorsLine == null || direction == null)
                return;
            XYZ axisDirection = direction.Normalize();
            XYZ current = connectorsLine.Direction;
            if (!current.IsAlmostEqualTo(axisDirection) && !current.IsAlmostEqualTo(axisDirection.Negate()))
            {
                XYZ rotationAxis = current.CrossProduct(axisDirection);
                ElementTransformUtils.RotateElement(document, accessory.Id, Line.CreateUnbound(point, rotationAxis), current.AngleTo(axisDirection));
                document.Regenerate();
            }

            Connector connector = ConnectorUtils.GetConnectors(accessory).FirstOrDefault();
            if (connector == null || vectors?.WidthVector == null)
                return;
            double angle = connector.CoordinateSystem.BasisX.AngleOnPlaneTo(vectors.WidthVector, axisDirection);
            if (Math.Abs(angle) > 1e-9 && Math.Abs(angle - 2 * Math.PI) > 1e-9)
                ElementTransformUtils.RotateElement(document, accessory.Id, Line.CreateUnbound(point, axisDirection), angle);
        }

        /// <summary>
        /// True when, with the accessory moved to the point, its end lengthLeft away in the direction still lies
        /// before the end of the duct in that direction.
        /// </summary>
        public static bool CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(Line mepCurveLine, XYZ point, XYZ direction, double lengthLeft)
        {
            if (mepCurveLine == null || !mepCurveLine.IsBound)
                return false;
            XYZ unit = direction.Normalize();
            XYZ curveEnd = new[] { mepCurveLine.GetEndPoint(0), mepCurveLine.GetEndPoint(1) }.OrderByDescending(x => x.DotProduct(unit)).First();
            XYZ accessoryEnd = point + unit * lengthLeft;
            return (curveEnd - accessoryEnd).DotProduct(unit) > 0;
        }
    }
}
