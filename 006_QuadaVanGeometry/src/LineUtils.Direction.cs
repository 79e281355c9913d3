using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LineUtils for lines carried on to a point, turned to a direction, and the upward perpendicular of a line.
    public static partial class LineUtils
    {
        /// <summary>
        /// The line carried on to the point (projected onto it): the end nearer to the point moves there
        /// </summary>
        public static Line LengthenLineToPoint(this Line line, XYZ point)
        {
            XYZ p = line.GetPointProjectedWith90Deg(point);
            XYZ p0 = line.GetEndPoint(0), p1 = line.GetEndPoint(1);
            // The end nearer to the projected point is replaced and the far end kept. When
            // NewLineBound gives null, the line comes back unchanged.
            return p0.DistanceTo(p) < p1.DistanceTo(p) ? NewLineBound(p, p1) ?? line : NewLineBound(p0, p) ?? line;
        }

        /// <summary>
        /// The line turned (reversed when needed) to run the way of the direction
        /// </summary>
        public static Line MakeLineGoDirection(this Line line, XYZ direction)
        {
            // The cast relies on MakeCurveGoDirection returning a Line when given a Line.
            return (Line)line.MakeCurveGoDirection(direction);
        }

        /// <summary>
        /// The unit vector square to the line in its vertical plane, pointing up (a vertical line gives X)
        /// </summary>
        public static XYZ GetPerpendicularVectorToCurveUp(this Line line)
        {
            XYZ d = line.Direction.Normalize();
            // The horizontal side vector is zero only when the line is vertical, which is why X is
            // returned then.
            XYZ side = XYZ.BasisZ.CrossProduct(d);
            if (side.IsZeroLength())
                return XYZ.BasisX;

            // Example: d = (1,0,0) gives side = (0,1,0) and up = (0,0,1).
            XYZ up = d.CrossProduct(side).Normalize();
            // The result always has Z at or above zero.
            return up.Z < 0 ? up.Negate() : up;
        }
    }
}
