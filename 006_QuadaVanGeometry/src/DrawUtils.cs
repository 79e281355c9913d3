using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// Model lines drawn to show geometry
    /// </summary>
    public static class DrawUtils
    {
        /// <summary>
        /// Draws the vector as a model line from the origin (inside the open transaction); null when it can't
        /// </summary>
        public static ModelCurve DrawVector(Document doc, XYZ origin, XYZ vector)
        {
            Line line = LineUtils.NewLineBound(origin, origin + vector);
            if (doc == null || line == null)
                return null;

            XYZ d = vector.Normalize();
            XYZ other = d.CrossProduct(XYZ.BasisZ).IsZeroLength() ? XYZ.BasisX : XYZ.BasisZ;
            Plane plane = Plane.CreateByNormalAndOrigin(d.CrossProduct(other).Normalize(), origin);
            return doc.Create.NewModelCurve(line, SketchPlane.Create(doc, plane));
        }
    }
}
