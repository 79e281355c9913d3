using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point where a line meets a face, with the face's normal, origin and plane.
    /// </summary>
    public class PointAndFace
    {
        public Face Face { get; set; }

        public XYZ Point { get; set; }

        public XYZ Normal { get; set; }

        public XYZ Origin { get; set; }

        public Plane Plane { get; set; }
    }
}
