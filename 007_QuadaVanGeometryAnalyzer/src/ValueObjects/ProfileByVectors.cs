/*
 * Describes a face profile against a PositionVectors frame. ProfileCurveModel holds the outer
 * contour split into left, right, bottom and top curves, and a separate list holds inner loops.
 * The inner loops are re-filtered on every read into closed, all-arc, all-Hermite-spline and open
 * groups. ClosedLoopsOfFace and LeftToRightLine are computed once on first read and cached.
 * ApplyTransform moves the frame, contour, inner loops, bounding planes and plane together but
 * leaves those two caches untouched, so values read before a transform keep the old coordinates.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using QuadaVan.Utilities;
using QuadaVan.Geometry;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.GeometryAnalyzer.Analyzers;
using QuadaVan.ElementExtentions;

namespace QuadaVan.GeometryAnalyzer.ValueObjects
{
    public class ProfileByVectors
    {
        /// <summary>
        /// A fresh identifier is generated for each instance at construction, while ParentGuid is
        /// only set by callers.
        /// </summary>
        public string GUID = Guid.NewGuid().ToString();

        public string ParentGuid { get; set; }

        public Transform AppliedTransform { get; set; }

        public Plane P { get; set; }

        public PositionVectors PV { get; set; }

        public BoundingPlanes BP { get; set; }

        public ProfileCurveModel Profile { get; set; }


        //Distinguish inner loops by types(arcs, lines, splines, unknown)
        private List<List<Curve>> _innerLoops = new List<List<Curve>>();
        private List<Tuple<SimpleProfileModel, AcPolygon>> _closedLoopsOfFace;
        private Line _leftToRightLine;


        /// <summary>
        /// Each side property forwards to Profile. With no Profile, the getter returns null and the
        /// setter drops the value.
        /// </summary>
        public List<Curve> LeftSide
        {
            get { return Profile != null ? Profile.LeftSideCurves : null; }
            set
            {
                if (Profile != null)
                {
                    Profile.LeftSideCurves = value;
                }
            }
        }

        public List<Curve> RightSide
        {
            get { return Profile != null ? Profile.RightSideCurves : null; }
            set
            {
                if (Profile != null)
                {
                    Profile.RightSideCurves = value;
                }
            }
        }

        public List<Curve> BottomSide
        {
            get { return Profile != null ? Profile.BottomCurves : null; }
            set
            {
                if (Profile != null)
                {
                    Profile.BottomCurves = value;
                }
            }
        }

        public List<Curve> TopSide
        {
            get { return Profile != null ? Profile.TopCurves : null; }
            set
            {
                if (Profile != null)
                {
                    Profile.TopCurves = value;
                }
            }
        }

        public List<Curve> ContourLoop
        {
            get
            {
                return Profile != null ? Profile.AllCurves : null;
            }
        }

        public List<List<Curve>> InnerLoops
        {
            get
            {
                // The setter accepts null, so the getter recreates an empty list, and later reads
                // keep that list.
                if (_innerLoops == null)
                {
                    _innerLoops = new List<List<Curve>>();
                }
                return _innerLoops;
            }
            set { _innerLoops = value; }
        }

        public List<List<Curve>> InnerClosedLoops
        {
            get
            {
                // Each filter below builds a new outer list on every read, but the loops inside
                // are the same list objects held in _innerLoops.
                if (CollectionUtils.IsNullOrEmptyIList(_innerLoops)) return new List<List<Curve>>();

                return _innerLoops.FindAll(loop => loop.CheckIfLoopIsClosed());
            }
        }

        public List<List<Curve>> RoundLoops
        {
            get
            {
                if (CollectionUtils.IsNullOrEmptyIList(_innerLoops)) return new List<List<Curve>>();

                // An empty loop passes the All test, so for it only CheckIfLoopIsClosed decides. A
                // closed loop mixing arcs and lines is neither round nor spline, but it still
                // counts in InnerClosedLoops.
                return _innerLoops.FindAll(loop => loop.All(c => c is Arc) && loop.CheckIfLoopIsClosed());
            }
        }

        public List<List<Curve>> HermiteSplineLoops
        {
            get
            {
                if (CollectionUtils.IsNullOrEmptyIList(_innerLoops)) return new List<List<Curve>>();

                return _innerLoops.FindAll(loop => loop.All(c => c is HermiteSpline) && loop.CheckIfLoopIsClosed());
            }
        }

        public List<List<Curve>> InnerContourCurves
        {
            get
            {
                if (CollectionUtils.IsNullOrEmptyIList(_innerLoops)) return new List<List<Curve>>();

                return _innerLoops.FindAll(loop => !loop.CheckIfLoopIsClosed());
            }
        }

        public List<Curve> ContourLoopWithoutInnerCurves
        {
            get
            {
                if (!CollectionUtils.IsNullOrEmptyIList(ContourLoop) && !CollectionUtils.IsNullOrEmptyIList(InnerContourCurves))
                {
                    // A contour curve is dropped when it matches, in either direction, any curve
                    // of an open inner loop. Closed inner loops never remove contour curves.
                    var filted = ContourLoop.FindAll(c => !InnerContourCurves.Any(innerLoop => innerLoop.Any(inner => c.IsCurvesEqualAnyDirection(inner))));
                    return filted;
                }
                else if (!CollectionUtils.IsNullOrEmptyIList(ContourLoop))
                {
                    return ContourLoop;
                }

                // Null, not an empty list, when there is no contour.
                return null;
            }
        }

        public List<Tuple<SimpleProfileModel, AcPolygon>> ClosedLoopsOfFace
        {
            get
            {
                // Built once. If there are no closed loops, the field stays null and null is
                // returned, so the check runs again on the next read.
                if (_closedLoopsOfFace == null && !CollectionUtils.IsNullOrEmptyIList(InnerClosedLoops))
                {
                    _closedLoopsOfFace = new List<Tuple<SimpleProfileModel, AcPolygon>>();

                    InnerClosedLoops.ForEach(x =>
                    {
                        // The polygon is laid out on PV.Right and PV.Top, so PV must be set before
                        // the first read that finds closed loops.
                        _closedLoopsOfFace.Add(new Tuple<SimpleProfileModel, AcPolygon>(
                            new SimpleProfileModel(x),
                            new AcPolygon(x, this.PV.Right, this.PV.Top)
                        ));
                    });
                }

                return _closedLoopsOfFace;
            }
        }

        public Line LeftToRightLine
        {
            get
            {
                if (_leftToRightLine == null)
                {
                    // Computed from the current contour and PV on first read. A later
                    // ApplyTransform or contour change does not recompute it, and the setter
                    // replaces it.
                    _leftToRightLine = ProfileCurveUtils.CalculateLeftToRightLineByFaceOriginAndCurves(this.ContourLoop, this.PV);
                }
                return _leftToRightLine;
            }
            set { _leftToRightLine = value; }
        }

        public ProfileByVectors()
        {
        }

        //--------------------座標系の移動 Start-----------------------
        public void ApplyTransform(Transform linkedTransfom)
        {
            // PV, Profile and BP are moved through their own methods, and inner loops are replaced
            // by transformed copies. Calling this twice applies the transform twice.
            this.AppliedTransform = linkedTransfom;
            if (this.PV != null)
                this.PV.GetTransformTo(linkedTransfom);
            if (Profile != null)
                Profile.ApplyTransform(linkedTransfom);
            if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops))
            {
                var transformedLoops = new List<List<Curve>>();
                _innerLoops.ForEach(x => transformedLoops.Add(x.GetCurvesTransformed(linkedTransfom)));
                _innerLoops = transformedLoops;
            }
            if (BP != null)
                BP.ApplyTransform(linkedTransfom);
            // Normal goes through OfVector and Origin through OfPoint, so only the origin picks up
            // the translation.
            if (this.P != null)
                this.P = PlaneUtils.NewPlane(
                    linkedTransfom.OfVector(this.P.Normal),
                    linkedTransfom.OfPoint(this.P.Origin));
        }
        //--------------------座標系の移動 End-------------------------

        //Curveの周りでの位置_findCurvePosition
        public Position FindCurvePosition(Curve c)
        {
            // Sides are tried in the order left, right, bottom, top, and the first match wins, so
            // a curve matching both a left and a bottom curve reports Left. A match is equality in
            // either direction, or either curve lying on the other. Profile must not be null.
            return !CollectionUtils.IsNullOrEmptyIList(Profile.LeftSideCurves) && Profile.LeftSideCurves.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x)) ? Position.Left :
                !CollectionUtils.IsNullOrEmptyIList(Profile.RightSideCurves) && Profile.RightSideCurves.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x)) ? Position.Right :
                !CollectionUtils.IsNullOrEmptyIList(Profile.BottomCurves) && Profile.BottomCurves.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x)) ? Position.Bottom :
                !CollectionUtils.IsNullOrEmptyIList(Profile.TopCurves) && Profile.TopCurves.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x)) ? Position.Top :
                Position.None;
        }

        // Remarks: example => Slab 
        public CurveArray ConvertContourCurvesToArray()
        {
            // Curves are appended in the order left, top, right, bottom, each side in its own list
            // order. Missing sides are skipped, and with no Profile the array is empty.
            var result = new CurveArray();
            if (!CollectionUtils.IsNullOrEmptyIList(LeftSide))
            {
                LeftSide.ForEach(c => { result.Append(c); });

            }
            if (!CollectionUtils.IsNullOrEmptyIList(TopSide))
            {
                TopSide.ForEach(c => { result.Append(c); });
            }
            if (!CollectionUtils.IsNullOrEmptyIList(RightSide))
            {
                RightSide.ForEach(c => { result.Append(c); });
            }
            if (!CollectionUtils.IsNullOrEmptyIList(BottomSide))
            {
                BottomSide.ForEach(c => { result.Append(c); });
            }
            return result;
        }
    }
}
