/*
 * Mutable holder for one parsed beam: the Revit element, a transform, position vectors, bounding
 * planes and faces, collected faces, cuts, connected and intersecting beams, and a free-form cache
 * dictionary. Length, width and height are computed on each read, not stored; width and height
 * read BP, so it must be set first.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class ParsedBeam : IParsedBeam
    {
        public Autodesk.Revit.DB.Element Beam { get; set; }

        public Autodesk.Revit.DB.Transform T { get; set; }

        public PositionVectors PV { get; set; }

        public BoundingPlanes BP { get; set; }

        public BoundingFaces BF { get; set; }

        public List<FaceInfo> Faces { get; set; }

        public List<CutInfo> Cuts { get; set; } = new List<CutInfo>();

        public List<ConnectedParsedBeamInfo> ConnectedBeams { get; set; } = new List<ConnectedParsedBeamInfo>();
        public List<ConnectedParsedBeamInfo> IntersectingBeams { get; set; } = new List<ConnectedParsedBeamInfo>();

        /// <summary>
        /// Recomputed through CalculateLC on every access; nothing is cached, so L_by_Solids
        /// repeats the work each time.
        /// </summary>
        public Curve LC_by_Solids
        {
            get
            {
                return CalculateLC();
            }
        }

        public double L_by_Solids
        {
            get
            {
                return this.LC_by_Solids.ApproximateLength;
            }
        }

        /// <summary>
        /// Width is the distance from the Back plane's origin to its projection on the Front plane;
        /// e.g. Back origin (0,0,0) with a Front plane at y = 0.2 gives 0.2.
        /// </summary>
        public double W_by_Solids
        {
            get
            {
                return BP.Back.Origin.DistanceTo(ProjectionUtils.PointProjectionOnPlane(BP.Front, BP.Back.Origin));
            }
        }

        /// <summary>
        /// Same measure, between the Top plane's origin and its projection on the Bottom plane.
        /// </summary>
        public double H_by_Solids
        {
            get
            {
                return BP.Top.Origin.DistanceTo(ProjectionUtils.PointProjectionOnPlane(BP.Bottom, BP.Top.Origin));
            }
        }

        /// <summary>
        /// Prefers BP.CenterL; otherwise takes the element's location curve and, when both side
        /// planes exist and the curve meets each, returns the straight line between those two
        /// intersection points, else the location curve as it is.
        /// </summary>
        private Curve CalculateLC()
        {
            Curve lc = BP?.CenterL;
            if (lc == null)
            {
                lc = Beam.GetLocationCurveCurve();
                if (lc != null && BP != null && BP.Left != null && BP.Right != null)
                {
                    XYZ fIntersection = IntersectionUtils.CurvePlaneIntersection(lc, BP.Left);
                    XYZ sIntersection = IntersectionUtils.CurvePlaneIntersection(lc, BP.Right);
                    if (fIntersection != null && sIntersection != null)
                    {
                        return LineUtils.NewLine(fIntersection, sIntersection);
                    }
                }
                else if (BP != null && lc == null)
                {
                    lc = BP.CenterL;
                }
            }
            return lc;
        }

        public Dictionary<string, object> AdditionalCachedProperties { get; set; } = new Dictionary<string, object>();
    }
}
