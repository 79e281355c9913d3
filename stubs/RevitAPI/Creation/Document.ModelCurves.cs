// Stand-in for Autodesk.Revit.Creation.Document (Revit cannot be had here): model curves added to the in-memory model.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        /// <summary>A model curve (a model line for a line) on the sketch plane, added inside the open transaction.</summary>
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane) =>
            Add(geometryCurve is Line line ? new ModelLine(line, sketchPlane) : new ModelCurve(geometryCurve, sketchPlane));
    }
}
