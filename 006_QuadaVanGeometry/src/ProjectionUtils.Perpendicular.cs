using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of ProjectionUtils for points projected square onto lines and planes, curves onto a plane and a line onto a line.
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// The foot of the perpendicular from the point to the endless line through the line
        /// </summary>
        public static XYZ GetPointProjectedWith90Deg(this Line line, XYZ point)
        {
            // A null line or point gives null instead of throwing.
            if (line == null || point == null)
                return null;

            // A bound line is measured from its start point and an unbound one from its origin.
            // Both lie on the same endless line, so the foot is the same either way.
            XYZ origin = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            // The direction is normalized so the dot product is a signed distance along the line.
            // For origin (1,0,0), direction X and point (4,2,0), the distance is 3 and the foot is
            // (4,0,0).
            XYZ direction = line.Direction.Normalize();
            return origin + direction * (point - origin).DotProduct(direction);
        }

        /// <summary>
        /// The foot of the perpendicular from the point to the endless line through the line
        /// </summary>
        public static XYZ GetPointProjectedPerpendicular(this Line line, XYZ point)
        {
            return GetPointProjectedWith90Deg(line, point);
        }

        public static List<XYZ> PointsProjectionOnPlane(Plane plane, List<XYZ> points)
        {
            // Gives one projected point per input point, in the same order.
            return points.Select(p => PointProjectionOnPlane(plane, p)).ToList();
        }

        /// <summary>
        /// The curves projected onto the plane (an arc through its projected end and middle points); curves that shrink to a point are left out
        /// </summary>
        public static List<Curve> CurvesProjectionOnPlane(this Plane plane, List<Curve> curves)
        {
            var result = new List<Curve>();
            foreach (Curve c in curves)
            {
                // Lines project exactly. Any other curve becomes an arc through three projected
                // points, so a projected spline or ellipse is only approximated.
                Curve projected = c is Line
                    ? c.CurveProjectionOnPlane(plane)
                    : CurveUtils.NewArc(PointProjectionOnPlane(plane, c.GetEndPoint(0)), PointProjectionOnPlane(plane, c.GetEndPoint(1)),
                        PointProjectionOnPlane(plane, c.Evaluate(0.5, true)));
                // Dropped curves make the result shorter than the input, so indices no longer
                // match the input list.
                if (projected != null)
                    result.Add(projected);
            }

            return result;
        }

        /// <summary>
        /// The line's end points projected square onto the endless line through the other line, as a bound line (null when it shrinks to a point)
        /// </summary>
        public static Line LineProjectationOnLine(Line onto, Line line)
        {
            if (onto == null || line == null)
                return null;

            // The result runs the way the projected line runs, from its projected start to its
            // projected end, whatever the direction of onto.
            return LineUtils.NewLineBound(GetPointProjectedWith90Deg(onto, line.GetEndPoint(0)), GetPointProjectedWith90Deg(onto, line.GetEndPoint(1)));
        }
    }
}
