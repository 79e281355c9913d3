using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.DataClasses
{
    /// <summary>
    /// A closed loop of curves seen in the plane of two directions: its corners in those coordinates (x along xDir, y along yDir)
    /// </summary>
    public class AcPolygon
    {
        public List<Curve> Loop { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public List<UV> Vertices { get; }

        public AcPolygon(List<Curve> loop, XYZ xDir, XYZ yDir)
        {
            Loop = loop;
            XDirection = xDir;
            YDirection = yDir;
            // Each curve gives one vertex, from its start point, so the loop must run head to
            // tail. The coordinates are measured from the world origin and are not normalized. For
            // example, p = (3, 4, 7) with X and Y as the directions gives UV(3, 4).
            Vertices = loop == null || xDir == null || yDir == null
                ? new List<UV>()
                : loop.Select(c => c.GetEndPoint(0)).Select(p => new UV(p.DotProduct(xDir), p.DotProduct(yDir))).ToList();
        }
    }
}
