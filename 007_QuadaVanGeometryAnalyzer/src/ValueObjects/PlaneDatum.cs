/*
 * Groups a Revit plane, a slope angle and a FrameVectorBase frame as settable properties, with no
 * logic.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.ValueObjects
{
    public class PlaneDatum
    {
        public Plane P { get; set; }

        public double SlopeAngle { get; set; }

        public FrameVectorBase FV { get; set; }


        public PlaneDatum()
        {
        }
    }
}
