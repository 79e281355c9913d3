using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.ElementUtils.GeometryUtils
{
    public static class LocationExtensionUtils
    {
        /// <summary>
        /// The element's location curve; for a framing instance its end points are moved by the beam's justification
        /// and offsets (BeamUtils.RecalculateBeamPoint).
        /// </summary>
        public static Curve GetLocationCurveCurveRecalculated(this Element element)
        {
            Curve curve = (element?.Location as LocationCurve)?.Curve;
            if (curve == null || !(element is FamilyInstance) || element.Category == null
                || element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_StructuralFraming)
            {
                return curve;
            }
            XYZ start = BeamUtils.RecalculateBeamPoint(element, curve.GetEndPoint(0));
            XYZ end = BeamUtils.RecalculateBeamPoint(element, curve.GetEndPoint(1));
            if (start == null || end == null || start.IsAlmostEqualTo(end))
            {
                return curve;
            }
            return LineUtils.NewLineBound(start, end);
        }
    }
}
