// Stand-in for Autodesk.Revit.DB.ModelCurveArrArray (Revit cannot be had here): the loops of model curves of a
// profile, non-generic as Revit's is.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class ModelCurveArrArray : IEnumerable
    {
        private readonly List<ModelCurveArray> loops = new List<ModelCurveArray>();

        public int Size => loops.Count;

        public bool IsEmpty => loops.Count == 0;

        public ModelCurveArray get_Item(int index) => loops[index];

        public void Append(ModelCurveArray item) => loops.Add(item);

        public IEnumerator GetEnumerator() => loops.GetEnumerator();
    }
}
