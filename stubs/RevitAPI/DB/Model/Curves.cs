// Stand-in for Autodesk.Revit.DB.CurveElement and ModelCurveArrArray (Revit cannot be had here): the base of model
// curves and lines, with the curve it draws, and the loops of model curves of a sketch.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class CurveElement : Element
    {
        public CurveElementType CurveElementType { get; protected set; } = CurveElementType.ModelCurve;

        public Curve GeometryCurve { get; set; }
    }

    public partial class ModelCurveArrArray : IEnumerable<ModelCurveArray>
    {
        private readonly List<ModelCurveArray> loops = new List<ModelCurveArray>();

        public void Append(ModelCurveArray item) => loops.Add(item);

        public IEnumerator<ModelCurveArray> GetEnumerator() => loops.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
