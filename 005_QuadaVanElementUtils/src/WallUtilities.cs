/*
 * Raises a wall's location curve by its base offset, or gives null when the wall has no location
 * curve.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    public static class WallUtilities
    {
        /// <summary>
        /// The wall's location curve moved up by its base offset.
        /// </summary>
        public static Curve GetLocationCurveByBaseOffset(Wall wall)
        {
            Curve curve = (wall?.Location as LocationCurve)?.Curve;
            if (curve == null)
            {
                return null;
            }
            double offset = wall.GetParameterValueAsDoubleNotNullable(BuiltInParameter.WALL_BASE_OFFSET);
            // Only Z shifts: an offset of 2 lifts a curve at Z 0 to Z 2.
            return curve.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, offset)));
        }
    }
}
