/*
 * Stores a line as two serialisable end points and can rebuild a Revit line from them.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// An XML-serialisable line: its two end points.
    /// </summary>
    public class LinePoints
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create the object before setting P0 and
        /// P1.
        /// </summary>
        public LinePoints()
        {
        }

        public LinePoints(XYZ p0, XYZ p1)
        {
            P0 = new XYZPoint(p0);
            P1 = new XYZPoint(p1);
        }

        /// <summary>
        /// Only the end points are kept, so an arc stored here comes back from GetGeometryLine as
        /// its chord.
        /// </summary>
        public LinePoints(Curve c) : this(c.GetEndPoint(0), c.GetEndPoint(1))
        {
        }

        /// <summary>
        /// The cast selects the Curve constructor rather than recursing into this one.
        /// </summary>
        public LinePoints(Line l) : this((Curve)l)
        {
        }

        public XYZPoint P0 { get; set; }

        public XYZPoint P1 { get; set; }

        public Line GetGeometryLine()
        {
            return LineUtils.NewLineBound(P0.GetXYZ(), P1.GetXYZ());
        }
    }
}
