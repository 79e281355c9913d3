using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    public static partial class FaceUtils
    {
        /// <summary>
        /// Center of the face: the point in the middle of its UV box, transformed if a transform is given
        /// </summary>
        public static XYZ GetFaceCenter(this Face face, Autodesk.Revit.DB.Transform t = null)
        {
            var box = face.GetBoundingBox();
            var center = face.Evaluate(new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2));

            return t == null ? center : t.OfPoint(center);
        }

        /// <summary>
        /// Points of the face's edges (their tessellation), without repeats
        /// </summary>
        public static List<XYZ> GetPointsOfFaceEadges(this Face face)
        {
            var points = new List<XYZ>();

            foreach (EdgeArray loop in face.EdgeLoops)
                foreach (Edge edge in loop)
                    foreach (var p in edge.Tessellate())
                        if (!points.Any(x => x.IsAlmostEqualTo(p)))
                            points.Add(p);

            return points;
        }
    }
}
