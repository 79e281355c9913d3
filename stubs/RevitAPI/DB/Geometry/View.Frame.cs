// Stand-in for Autodesk.Revit.DB.View (Revit cannot be had here): the view's frame and its work plane.
namespace Autodesk.Revit.DB
{
    public partial class View : Element
    {
        private SketchPlane sketchPlane;

        /// <summary>Towards the viewer (a plan view by default).</summary>
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;

        /// <summary>
        /// Settable here, as are the other frame members; in Revit they are read-only.
        /// </summary>
        public XYZ UpDirection { get; set; } = XYZ.BasisY;

        public XYZ RightDirection { get; set; } = XYZ.BasisX;

        public XYZ Origin { get; set; } = XYZ.Zero;

        public SketchPlane SketchPlane
        {
            get => sketchPlane;
            set => Document.Change(this, () => sketchPlane, v => sketchPlane = v, value);
        }
    }
}
