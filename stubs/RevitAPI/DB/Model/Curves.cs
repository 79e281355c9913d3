// Stand-in for the curve elements of Autodesk.Revit.DB (Revit cannot be had here): model curves and lines.
namespace Autodesk.Revit.DB
{
    public partial class CurveElement : Element
    {
        public CurveElementType CurveElementType { get; protected set; } = CurveElementType.ModelCurve;
    }

    public partial class ModelCurve : CurveElement
    {
    }

    public partial class ModelLine : ModelCurve
    {
    }
}
