// Stand-in for Autodesk.Revit.DB.CurveElement (Revit cannot be had here): the base of model curves and lines,
// with the curve it draws.
namespace Autodesk.Revit.DB
{
    public partial class CurveElement : Element
    {
        public CurveElementType CurveElementType { get; protected set; } = CurveElementType.ModelCurve;

        public Curve GeometryCurve { get; set; }
    }
}
