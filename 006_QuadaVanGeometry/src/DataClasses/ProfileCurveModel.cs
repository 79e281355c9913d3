using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry.DataClasses
{
    /// <summary>
    /// The curves of a profile (a face's outer loop) sorted by the side of the profile they lie on
    /// </summary>
    public class ProfileCurveModel
    {
        public List<Curve> TopCurves { get; set; } = new List<Curve>();
        public List<Curve> BottomCurves { get; set; } = new List<Curve>();
        public List<Curve> LeftSideCurves { get; set; } = new List<Curve>();
        public List<Curve> RightSideCurves { get; set; } = new List<Curve>();

        /// <summary>
        /// All curves of the profile: bottom, right side, top, left side
        /// </summary>
        public List<Curve> AllCurves
        {
            get
            {
                return new[] { BottomCurves, RightSideCurves, TopCurves, LeftSideCurves }
                    .Where(x => x != null).SelectMany(x => x).ToList();
            }
        }

        public ProfileCurveModel()
        {
        }

        public ProfileCurveModel(List<Curve> bottom, List<Curve> left, List<Curve> right, List<Curve> top)
        {
            BottomCurves = bottom;
            LeftSideCurves = left;
            RightSideCurves = right;
            TopCurves = top;
        }

        /// <summary>
        /// Moves every curve of the profile through the transform
        /// </summary>
        public void ApplyTransform(Transform t)
        {
            if (t == null)
                return;

            TopCurves = Transformed(TopCurves, t);
            BottomCurves = Transformed(BottomCurves, t);
            LeftSideCurves = Transformed(LeftSideCurves, t);
            RightSideCurves = Transformed(RightSideCurves, t);
        }

        private static List<Curve> Transformed(List<Curve> curves, Transform t)
        {
            return curves?.Select(x => x.CreateTransformed(t)).ToList();
        }
    }
}
