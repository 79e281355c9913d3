using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// The point where the line really meets the plane (a bound line within its ends),
        /// null when it does not reach it or runs parallel to it
        /// </summary>
        public static XYZ LinePlaneIntersectionRealNotProjection(Plane plane, Line line)
        {
            if (plane == null || line == null)
                return null;

            var along = line.Direction.DotProduct(plane.Normal);
            if (Math.Abs(along) < 1e-12)
                return null;

            var t = (plane.Origin - line.Origin).DotProduct(plane.Normal) / along;
            if (line.IsBound && (t < line.GetEndParameter(0) - 1e-9 || t > line.GetEndParameter(1) + 1e-9))
                return null;

            return line.Origin + line.Direction * t;
        }
    }
}
