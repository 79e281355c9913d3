/*
 * Turns the front faces of Revit parts, or a ready curve loop, into a planar contour and sorts its
 * curves into an outer loop, inner loops, round loops and Hermite spline loops. Each analyzer
 * works in a frame built from a plane normal and two in-plane direction vectors. In the parts
 * path, faces are ordered and joined, bounding planes and corner points are defined, shared edges
 * are filtered out, and FindLoops splits the remaining edges into loops. The outer loop is then
 * split into left, right, bottom and top sides. Openings that cut across the outer loop can split
 * one analyzer into several, which share the parent's GUID as their ParentGuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.GeometryAnalyzer.DataClasses;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.ElementUtils.PartUtilities;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Holds one contour, its sides and inner loops. Bounding planes (BP) must be set by
    /// DefineGeneralBoundings before FindLoops, the side split or opening analysis run, because all
    /// of them query BP.
    /// </summary>
    public class ContourAnalyzerByVectors
    {
        /// <summary>
		/// It helps to find the same set
		/// </summary>
		public string GUID = Guid.NewGuid().ToString();

        #region PUBLIC
        /// <summary>
        /// Parent's GUID of the analyzer.
        /// Parsed contours can have a parent Part. Each contour has its own analyzer, so if several contours has the same parent Part - they will have the same parentGuid
        /// </summary>
		public string ParentGuid { get; set; }

        /// <summary>
        /// Normal, Elevation, Origin
        /// </summary>
        public Plane P { get; set; }
        /// <summary>
        /// Parent Document
        /// </summary>
        public Document Doc { get; set; }
        /// <summary>
        /// Vectors: Normal, and all 4 generalized vectors (Right, Left, Top, Bottom)
        /// </summary>
        public PositionVectors PV { get; set; }
        /// <summary>
        /// Transform applied to the object. 
        /// </summary>
        public Autodesk.Revit.DB.Transform AppliedTransform { get; set; }
        /// <summary>
        /// The most parent Part of the contour.
        /// Contour can be parsed from the most parent Part, child Parts or any face (Wall, floor, roof, etc).
        /// </summary>
        public Part ParentPart
        {
            // Reads only the first FaceInfo and casts its element to Part, so this path works for
            // analyzers whose faces came from parts; it returns null when there are no faces.
            get
            {
                if (!CollectionUtils.IsNullOrEmptyIList(FaceInfos))
                    return (FaceInfos[0].E as Part).GetPartsMostParentPart();
                return null;
            }
        }
        /// <summary>
        /// Main Entity is face level. Analyzers are created from the face level
        /// </summary>
        public List<FaceInfo> FaceInfos
        {
            get { return _partsAndFaces; }
            set { _partsAndFaces = value; }
        }
        /// <summary>
        /// Bounding Planes to define the closest planes for the curves and faces.
        /// Bounding Planes helps to find the contour.
        /// </summary>
        public BoundingPlanes BP { get; set; }
        /// <summary>
        /// Main contour.
        /// </summary>
        public List<Curve> ContourLoop
        {
            get { return _contourLoop; }
            set { _contourLoop = value; }
        }
        /// <summary>
        /// Container for Contour, where all sides are
        /// </summary>
        public ProfileCurveModel Profile
        {
            get
            {
                // Builds a new ProfileCurveModel from the current four side lists on every read,
                // so it reflects side changes made by ApplyTransform or MakeCurvesGoToRightAndTop,
                // and the stored _profile is only overwritten.
                _profile = new ProfileCurveModel(this.BottomSide, this.LeftSide, this.RightSide, this.TopSide);
                return _profile;
            }
            private set { _profile = value; }
        }
        public List<Curve> LeftSide
        {
            get { return _leftSide; }
            set { _leftSide = value; }
        }
        public List<Curve> RightSide
        {
            get { return _rightSide; }
            set { _rightSide = value; }
        }
        public List<Curve> BottomSide
        {
            get { return _bottomSide; }
            set { _bottomSide = value; }
        }
        public List<Curve> TopSide
        {
            get { return _topSide; }
            set { _topSide = value; }
        }
        /// <summary>
        /// Contour Loops which are inside master contour
        /// </summary>
        public List<List<Curve>> InnerLoops
        {
            get { return _innerLoops; }
            set { _innerLoops = value; }
        }

        /// <summary>
        /// Contour Rounded Loops which are inside master contour
        /// </summary>
        public List<List<Curve>> RoundLoops
        {
            get { return _roundLoops; }
            set { _roundLoops = value; }
        }

        /// <summary>
        /// Contour Hermite spline Loops which are inside master contour
        /// </summary>
        public List<List<Curve>> HermiteSplineLoops
        {
            get { return _hermiteSplineLoops; }
            set { _hermiteSplineLoops = value; }
        }
        /// <summary>
        /// Summary of all loops - inner, rounded or hermite spline
        /// </summary>
        public List<List<Curve>> AllInnerLoops
        {
            get
            {
                // Concatenates plain inner loops, then round loops, then Hermite spline loops in
                // that order; returns null rather than an empty list when all three are empty.
                if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops) || !CollectionUtils.IsNullOrEmptyIList(_roundLoops) || !CollectionUtils.IsNullOrEmptyIList(_hermiteSplineLoops))
                {
                    List<List<Curve>> loops = new List<List<Curve>>();
                    if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops))
                        loops.AddRange(_innerLoops);
                    if (!CollectionUtils.IsNullOrEmptyIList(_roundLoops))
                        loops.AddRange(_roundLoops);
                    if (!CollectionUtils.IsNullOrEmptyIList(_hermiteSplineLoops))
                        loops.AddRange(_hermiteSplineLoops);
                    return loops;
                }
                return null;
            }
        }

        /// <summary>
        /// Cache for ClosedLoopsOfFace, filled on first read and not rebuilt by later reads.
        /// </summary>
        private List<Tuple<SimpleProfileModel, AcPolygon>> _closedLoopsOfFace;
        public List<Tuple<SimpleProfileModel, AcPolygon>> ClosedLoopsOfFace
        {
            get
            {
                // Built only once; if all three loop lists are empty on the first read the cache
                // stays null and the check is repeated on the next read.
                if (_closedLoopsOfFace == null)
                {
                    if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops) || !CollectionUtils.IsNullOrEmptyIList(_roundLoops) || !CollectionUtils.IsNullOrEmptyIList(_hermiteSplineLoops))
                    {
                        _closedLoopsOfFace = new List<Tuple<SimpleProfileModel, AcPolygon>>();

                        if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops))
                        {
                            _innerLoops.ForEach(x =>
                            {
                                // Each loop is paired with a polygon built in the analyzer's
                                // Right/Top frame, so PV must be set before this property is first
                                // read.
                                _closedLoopsOfFace.Add(new Tuple<SimpleProfileModel, AcPolygon>(new SimpleProfileModel(x), new AcPolygon(x, PV.Right, PV.Top)));
                            });
                        }
                        if (!CollectionUtils.IsNullOrEmptyIList(_roundLoops))
                        {
                            _roundLoops.ForEach(x =>
                            {
                                _closedLoopsOfFace.Add(new Tuple<SimpleProfileModel, AcPolygon>(new SimpleProfileModel(x), new AcPolygon(x, PV.Right, PV.Top)));
                            });
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(_hermiteSplineLoops))
                        {
                            _hermiteSplineLoops.ForEach(x =>
                            {
                                _closedLoopsOfFace.Add(new Tuple<SimpleProfileModel, AcPolygon>(new SimpleProfileModel(x), new AcPolygon(x, PV.Right, PV.Top)));
                            });
                        }
                    }
                }

                return _closedLoopsOfFace;
            }

        }
        private Line _leftToRightLine;
        public Line LeftToRightLine
        {
            get
            {
                // Computed lazily from ContourLoop and PV on first read; assigning a value
                // replaces the cached line.
                if (_leftToRightLine == null)
                    _leftToRightLine = this.ContourLoop.CalculateLeftToRightLineByFaceOriginAndCurves(this.PV);
                return _leftToRightLine;
            }
            set
            {
                _leftToRightLine = value;
            }
        }
        /// <summary>
        /// Filled by DefineGeneralBoundings from the bounding-plane corners; stays at its default
        /// when no bounding planes or corner points are available.
        /// </summary>
        public BoundaryPoints CornerPoints { get; set; } = new BoundaryPoints();
        #endregion

        /// <summary>
        /// Faces with their parts.
        /// </summary>
        private List<FaceInfo> _partsAndFaces;
        /// <summary>
        /// Main contour.
        /// </summary>
        private List<Curve> _contourLoop = new List<Curve>();
        /// <summary>
        /// Wrapper for contour curves. It contains all sides of contour.
        /// </summary>
        private ProfileCurveModel _profile = new ProfileCurveModel();

        /// <summary>
        /// The four side lists are filled together by DefineBoundingCurvesForContour and read by
        /// Profile, MakeCurvesGoToRightAndTop, ConvertContourCurvesToArray and FindCurvePosition.
        /// </summary>
        private List<Curve> _leftSide = new List<Curve>();
        private List<Curve> _rightSide = new List<Curve>();
        private List<Curve> _bottomSide = new List<Curve>();
        private List<Curve> _topSide = new List<Curve>();
        /// <summary>
        /// Contour Loops which are inside master contour
        /// </summary>
        private List<List<Curve>> _innerLoops = new List<List<Curve>>();

        /// <summary>
        /// Round loops which are inside master contour
        /// </summary>
        private List<List<Curve>> _roundLoops = new List<List<Curve>>();

        /// <summary>
        /// Hermite spline loops which are inside master contour
        /// </summary>
        private List<List<Curve>> _hermiteSplineLoops = new List<List<Curve>>();
        
        /// <summary>
        /// Fields are set through the CreateContourAnalyzer factories or by object initializers;
        /// the constructor itself leaves PV, P, BP and Doc null.
        /// </summary>
        public ContourAnalyzerByVectors()
        {
        }
        #region INITIALISATION
        /// <summary>
        /// Create the analyzers from each Part per linked element.
        /// There can be from 1 to infinite parts for each element.
        /// Contours should be parsed from the most parent part with all children.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="plane"></param>
        /// <param name="parts"></param>
        /// <param name="leftToRight"></param>
        /// <param name="bottomToTop"></param>
        /// <returns></returns>
		public static List<ContourAnalyzerByVectors> CreateContourAnalyzer(Document doc, Plane plane, XYZ leftToRight, XYZ bottomToTop, List<Part> parts)
        {
            // Builds one analyzer per most-parent part. For example, four parts where two share
            // parent A and two share parent B give two analyzers, each holding two FaceInfos.
            // Parts whose most-parent part is null are skipped.
            List<ContourAnalyzerByVectors> analyzers = new List<ContourAnalyzerByVectors>();

            try
            {
                Dictionary<string, List<FaceInfo>> parsedFaceParts = new Dictionary<string, List<FaceInfo>>();
                // Passed by reference to GetFacesAll so the transform of each part's faces is
                // written here and stored on that part's FaceInfo.
                Transform facesTransform = null;

                try
                {
                    foreach (Part part in parts)
                    {
                        // The UniqueId of this part is the grouping key, so child parts of one
                        // element end up in the same analyzer.
                        Part parentPart = part.GetPartsMostParentPart();
                        if (parentPart != null)
                        {
                            // Chooses the planar face of the part that faces along the plane
                            // normal; this face is what the analyzer later reads edges from.
                            PlanarFace f = PartUtilities.GetPartFrontFace(part.GetFacesAll(ref facesTransform, true), facesTransform, plane.Normal);

                            FaceInfo partAndFace = new FaceInfo()
                            {
                                E = part,
                                T = facesTransform,
                                N = plane.Normal,
                                F = f
                            };

                            // Creates the group on first sight of a parent, then appends, so parts
                            // keep their input order inside each group.
                            if (!parsedFaceParts.ContainsKey(parentPart.UniqueId))
                                parsedFaceParts.Add(parentPart.UniqueId, new List<FaceInfo>());

                            parsedFaceParts[parentPart.UniqueId].Add(partAndFace);
                        }
                    }
                }
                catch { }

                // If the loop above throws, the groups gathered before the failure still produce
                // analyzers.
                if (parsedFaceParts != null)
                {
                    foreach (var kvp in parsedFaceParts)
                    {
                        // PV is built from the two input directions and their negations, with the
                        // plane normal as Front and its negation as Back; leftToRight and
                        // bottomToTop are used as given, without normalizing.
                        ContourAnalyzerByVectors analyzer = new ContourAnalyzerByVectors()
                        {
                            Doc = doc,

                            FaceInfos = kvp.Value.ToList(),
                            P = plane,
                            PV = new PositionVectors()
                            {
                                Left = leftToRight.Negate(),
                                Right = leftToRight,
                                Bottom = bottomToTop.Negate(),
                                Top = bottomToTop,
                                Back = plane.Normal.Negate(),
                                Front = plane.Normal
                            }
                        };

                        analyzers.Add(analyzer);
                    }
                }
            }
            catch { }
            return analyzers;
        }
        /// <summary>
        /// Create the analyzers from simple contour does not matter from which element it was parsedVectors
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="p"></param>
        /// <param name="contourLoop"></param>
        /// <param name="leftToRight"></param>
        /// <param name="bottomToTop"></param>
        /// <returns></returns>
        public static ContourAnalyzerByVectors CreateContourAnalyzer(Document doc, Plane p, List<Curve> contourLoop, XYZ leftToRight, XYZ bottomToTop)
        {
            // Builds an analyzer from a bare curve loop without faces; bounding planes then come
            // from the loop's points. Returns null if construction throws.
            ContourAnalyzerByVectors analyzer = null;

            try
            {
                analyzer = new ContourAnalyzerByVectors()
                {
                    Doc = doc,
                    P = p,
                    ContourLoop = contourLoop,
                    PV = new PositionVectors()
                    {
                        Left = leftToRight.Negate(),
                        Right = leftToRight,
                        Bottom = bottomToTop.Negate(),
                        Top = bottomToTop,
                        Back = p.Normal.Negate(),
                        Front = p.Normal
                    }
                };
            }
            catch { }
            return analyzer;
        }
        /// <summary>
        /// Create the analyzers from simple contour does not matter from which element it was parsedVectors
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="p"></param>
        /// <param name="faceInfo"></param>
        /// <param name="leftToRight"></param>
        /// <param name="bottomToTop"></param>
        /// <returns></returns>
        public static ContourAnalyzerByVectors CreateContourAnalyzer(Document doc, Plane p, FaceInfo faceInfo, XYZ leftToRight, XYZ bottomToTop)
        {
            ContourAnalyzerByVectors analyzer = null;

            try
            {
                // Wraps a single FaceInfo so the face-based flow (CalculateProfileFromParts) can
                // run on one face of any element. Returns null if construction throws.
                analyzer = new ContourAnalyzerByVectors()
                {
                    Doc = doc,
                    P = p,
                    FaceInfos = new List<FaceInfo>() { faceInfo },
                    PV = new PositionVectors()
                    {
                        Left = leftToRight.Negate(),
                        Right = leftToRight,
                        Bottom = bottomToTop.Negate(),
                        Top = bottomToTop,
                        Back = p.Normal.Negate(),
                        Front = p.Normal
                    }
                };
            }
            catch { }
            return analyzer;
        }
        #endregion

        /// <summary>
        /// Main method to get contour from list of Parts
        /// </summary>
        /// <returns></returns>
        public bool CalculateProfileFromParts()
        {
            // Sorts faces along PV.Right starting from the origin, so later loops see faces in
            // left-to-right order.
            FaceInfos = FaceInfo.OrderFacesByDirectionByFaceCenter(FaceInfos, XYZ.Zero, PV.Right);
            // Must run before FilterOutJoinedEdges, which reads each FaceInfo's JoinedFaces to
            // drop shared edges.
            JoinedFacesInfo.CollectJoinedFaces(FaceInfos);

            // Bounding planes are needed by FindLoops to choose the outer curve and to split the
            // loop into sides.
            DefineGeneralBoundings();

            // Only edges not shared between joined faces remain, so the faces of several parts
            // merge into one outline.
            List<Curve> allNotConnectedCurves = FilterOutJoinedEdges().GetEdgesAsCurves();
            List<Curve> notDefinedEdges = new List<Curve>();
            // The first loop returned is the outer contour; every further entry is an inner loop.
            List<List<Curve>> allLoops = FindLoops(allNotConnectedCurves, ref notDefinedEdges, true);

            if (!CollectionUtils.IsNullOrEmptyIList(allLoops))
            {
                // When no loop is found, ContourLoop and InnerLoops keep their previous values.
                ContourLoop = allLoops[0];
                InnerLoops = allLoops.GetRange(1, allLoops.Count - 1);
            }

            // Success requires the outer loop to close, not just to exist.
            return ContourLoop != null && ContourLoop.CheckIfLoopIsClosed();
        }
        /// <summary>
        /// Define all needed Bounding planes constructed by all combination of PV vectors. 
        /// Planes consists of all points of Curves, Faces, so all other geometry is only in plane coordinates.
        /// These planes helps to evaluate the outer most curve and assigned PositionVectors to other curves built by collected points.
        /// </summary>
        public void DefineGeneralBoundings()
        {
            // Replaces BP on each call; a null or empty result leaves CornerPoints unchanged.
            BP = DefineBoundingPlanesForFaces();


            if (BP != null && BP.NotEmpty)
            {
                // The corner list is read in bottom-left, top-left, top-right, bottom-right order
                // and must hold at least four points.
                List<XYZ> cornerPoints = BP.GetCornerPointsOfPlanesIntersectingPlane(P);
                if (!CollectionUtils.IsNullOrEmptyIList(cornerPoints))
                {
                    CornerPoints.BLP = cornerPoints[0];
                    CornerPoints.TLP = cornerPoints[1];
                    CornerPoints.TRP = cornerPoints[2];
                    CornerPoints.BRP = cornerPoints[3];
                }
            }
        }
        /// <summary>
        /// Define Bounding planes based on collected points from Faces list or from curves list
        /// </summary>
        /// <returns></returns>
        private BoundingPlanes DefineBoundingPlanesForFaces()
        {
            BoundingPlanes boundings = null;
            try
            {
                List<XYZ> points = null;
                // Face edges take priority; the contour loop is used only when there are no faces.
                if (!CollectionUtils.IsNullOrEmptyIList(FaceInfos))
                {
                    // Collects the points of all edges of every front face.
                    points = FaceInfos.Select(x => x.F).ToList().GetEdges().GetPoints();
                }
                else if (!CollectionUtils.IsNullOrEmptyIList(_contourLoop))
                {
                    // Used by analyzers created from a bare curve loop.
                    points = _contourLoop.GetPointsOfCurves(true);
                }

                if (!CollectionUtils.IsNullOrEmptyIList(points))
                {
                    // Duplicate points shared by adjacent edges are removed before the planes are
                    // fitted along the PV frame vectors.
                    points = points.GetDistinctPoints();
                    boundings = BoundingPlanes.Create(points, PV.FrameVectorsBase);
                }
            }
            catch { }
            return boundings;
        }
        /// <summary>
        /// Filter out joined edges
        /// </summary>
        /// <returns></returns>
        private List<Edge> FilterOutJoinedEdges()
        {
            // Returns the edges that form the outline of the merged faces. With one face every
            // edge is kept. With several faces, an edge is dropped if it is a recorded joint edge
            // of any face, or if it lies on an edge of another face.
            List<Edge> allNotConnectedCurvesFiltered = new List<Edge>();
            List<Curve> innerJoinedEdges = new List<Curve>();
            for (int i = 0; i < FaceInfos.Count; i++)
            {
                for (int ii = 0; ii < FaceInfos[i].EdgesAll.Count; ii++)
                {
                    Edge edge = FaceInfos[i].EdgesAll[ii];

                    // Edges already recorded as overlapping (direction-sensitive equality) are
                    // skipped so a shared edge is not reconsidered from the other face.
                    if (!innerJoinedEdges.Any(x => x.IsCurvesEqual(edge.AsCurve())))
                    {
                        // A single face has no neighbours, so all its edges are outline edges.
                        if (FaceInfos.Count > 1)
                        {
                            // Joint edges found by JoinedFacesInfo are compared in either
                            // direction, so the two faces meeting there both lose that edge.
                            if (!FaceInfos.Any(paf => paf.JoinedFaces.Any(jf => jf.JointEdge.AsCurve().IsCurvesEqualAnyDirection(edge.AsCurve()))))
                            {
                                List<Curve> innerJoinedFaces = new List<Curve>();
                                // Scans every other face for edges on which this edge lies,
                                // catching overlaps that were not recorded as joints.
                                for (int j = 0; j < FaceInfos.Count; j++)
                                {
                                    if (j != i)
                                    {
                                        for (int jj = 0; jj < FaceInfos[j].EdgesAll.Count; jj++)
                                        {
                                            Edge e2 = FaceInfos[j].EdgesAll[jj];
                                            // The edge is checked against e2 with IsOnCurve; each
                                            // matching e2 curve is collected.
                                            if (!innerJoinedEdges.Any(x => x.IsCurvesEqual(edge.AsCurve())) && edge.AsCurve().IsOnCurve(e2.AsCurve()))
                                            {
                                                innerJoinedFaces.Add(e2.AsCurve());
                                            }
                                        }
                                    }
                                }

                                // On any overlap both this edge and the overlapping edges are
                                // recorded, so later faces skip those curves too; otherwise the
                                // edge is an outline edge.
                                if (!CollectionUtils.IsNullOrEmptyIList(innerJoinedFaces))
                                {
                                    innerJoinedEdges.Add(edge.AsCurve());
                                    innerJoinedEdges.AddRange(innerJoinedFaces);
                                }
                                else
                                {
                                    allNotConnectedCurvesFiltered.Add(edge);
                                }
                            }
                        }
                        else
                        {
                            // Single-face case: keep the edge unconditionally.
                            allNotConnectedCurvesFiltered.Add(edge);
                        }
                    }

                }
            }
            return allNotConnectedCurvesFiltered;
        }
        /// <summary>
        /// Based on all not connected curves, find all loops for Openings, Small Profiles, so they can be rebuild and covered in Bounding planes. 
        /// </summary>
        /// <param name="allNotConnectedCurves"></param>
        /// <param name="notDefinedEdges"></param>
        /// <param name="joinCollinearCurves"></param>
        /// <returns></returns>
        private List<List<Curve>> FindLoops(List<Curve> allNotConnectedCurves, ref List<Curve> notDefinedEdges, bool joinCollinearCurves = true)
        {
            List<List<Curve>> allLoops = new List<List<Curve>>();
            try
            {
                if (joinCollinearCurves)
                {
                    // Merges adjoining collinear curves first so a straight side split into pieces
                    // counts as one curve when loops are traced.
                    allNotConnectedCurves = allNotConnectedCurves.ConnectecConnectedParallelCurves();
                }

                // A curve is treated as not part of a closed chain if it is an unbounded arc (a
                // full circle) or if zero or exactly one other curve connects at its ends.
                List<Curve> notConnectedEdges = allNotConnectedCurves.FindAll(x =>
                {
                    if (x is Arc && x.IsBound == false || CollectionUtils.IsNullOrEmptyIList(allNotConnectedCurves.GetConnectedCurvesOnEndsOfCurve(x)) || allNotConnectedCurves.GetConnectedCurvesOnEndsOfCurve(x).Count == 1)
                        return true;
                    else
                        return false;
                });

                // These curves are removed from the tracing pool and returned through
                // notDefinedEdges for round loop and spline handling below.
                if (notConnectedEdges.Count() > 0)
                {
                    allNotConnectedCurves.RemoveAll(x => notConnectedEdges.Contains(x));
                    notDefinedEdges = notConnectedEdges.ToList();
                }

                // Bounding planes pick the outermost curve, which is the seed for tracing the
                // outer contour; with no such curve the result is empty.
                Curve outerMostCurve = BP.FindOuterCurveByPriority(allNotConnectedCurves);

                if (outerMostCurve != null)
                {
                    // Traces a loop from the outermost curve through the remaining pool.
                    List<Curve> loop = CurvesAnalyzer.FindContourLoop(outerMostCurve, allNotConnectedCurves);
                    List<List<Curve>> innerLoops = null;
                    if (!CollectionUtils.IsNullOrEmptyIList(loop))
                    {
                        // Removing the traced curves leaves only candidates for inner loops in the
                        // pool.
                        loop.ForEach(x => allNotConnectedCurves.RemoveAll(c => c.IsCurvesEqual(x)));

                        if (joinCollinearCurves)
                        {
                            // Rejoins collinear pieces inside the traced loop, which may have been
                            // split at junctions during tracing.
                            loop = loop.ConnectecConnectedParallelCurves();
                        }

                        // Curves not lying on any bounding plane run inside the overall extent,
                        // which signals that the traced loop dips inward around a notch or hole.
                        List<Curve> wideCurves = loop.FindAll(x => !BP.LiesOnAnyPlane(x));
                        // Needs more than two such curves, with at least one not lying completely
                        // within the bounding planes, before trying to separate inner loops from
                        // the outer loop.
                        if (wideCurves.Count > 2 && wideCurves.Any(c => !BP.LiesCompletely(c)))
                        {
                            innerLoops = new List<List<Curve>>();
                            FindInnerLoops(wideCurves, ref innerLoops, joinCollinearCurves);

                            if (!CollectionUtils.IsNullOrEmptyIList(innerLoops))
                            {
                                if (innerLoops.Any(x => !CollectionUtils.IsNullOrEmptyIList(x)))
                                {
                                    innerLoops.ForEach(x =>
                                    {
                                        // Curves that belong to a found inner loop are removed
                                        // from the outer loop so the outer contour keeps only its
                                        // own boundary.
                                        loop.RemoveAll(c => x.Any(inner => c.IsCurvesEqual(inner)));
                                    });
                                }
                            }
                        }

                        // Splits the outer loop into the four sides here, while BP is still in the
                        // frame the loop was traced in.
                        DefineBoundingCurvesForContour(loop);


                        // The outer loop is put first; callers rely on index 0 being the outer
                        // contour.
                        allLoops.Add(loop);

                        if (!CollectionUtils.IsNullOrEmptyIList(innerLoops))
                            allLoops.AddRange(innerLoops);

                        // Any curves still in the pool form further inner loops, appended after
                        // the ones above.
                        if (!CollectionUtils.IsNullOrEmptyIList(allNotConnectedCurves))
                        {
                            FindInnerLoops(allNotConnectedCurves, ref allLoops, joinCollinearCurves);
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges))
                        {
                            // Each full circle becomes its own one-curve round loop and is taken
                            // out of notDefinedEdges.
                            List<Curve> notDefinedArcs = notDefinedEdges.FindAll(x => x is Arc && x.IsBound == false);
                            if (!CollectionUtils.IsEmptyIList(notDefinedArcs))
                            {
                                foreach (Curve c in notDefinedArcs)
                                {
                                    notDefinedEdges.Remove(c);
                                    _roundLoops.Add(new List<Curve>() { c });
                                }
                            }

                            if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges))
                            {
                                #region Round Loops
                                // With more than one arc left, the rest are grouped into loops and
                                // only two-curve, all-arc loops are kept.
                                if (notDefinedEdges.FindAll(x => x is Arc).Count > 1)
                                {
                                    List<List<Curve>> roundLoops = new List<List<Curve>>();
                                    FindInnerLoops(notDefinedEdges, ref roundLoops, joinCollinearCurves);
                                    if (!CollectionUtils.IsNullOrEmptyIList(roundLoops))
                                    {
                                        foreach (List<Curve> arcPair in roundLoops)
                                        {
                                            // Loops that are not pairs of arcs are dropped here.
                                            if (arcPair.Count == 2)
                                            {
                                                if (arcPair.All(x => x is Arc))
                                                {
                                                    // A pair goes to the round loops when either arc's
                                                    // angle equals π (a half circle); when neither is π,
                                                    // the pair is treated as a regular inner loop.
                                                    if (!DoubleUtilities.IsDoublesEqual((arcPair[0] as Arc).GetArcAngle(), Math.PI) && !DoubleUtilities.IsDoublesEqual((arcPair[1] as Arc).GetArcAngle(), Math.PI))
                                                        allLoops.Add(arcPair);
                                                    else
                                                        _roundLoops.Add(arcPair);
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion
                                else
                                {
                                    #region HermiteSplines
                                    // Otherwise the leftovers count as a spline loop only if there
                                    // are at least two, they close, and every curve is a
                                    // HermiteSpline; the whole notDefinedEdges list is stored as
                                    // one loop.
                                    if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges) && notDefinedEdges.Count > 1 && notDefinedEdges.CheckIfLoopIsClosed())
                                    {
                                        // Checks if all curves are of HermiteSpline Type
                                        if (notDefinedEdges.All(x => x is HermiteSpline))
                                            _hermiteSplineLoops.Add(notDefinedEdges);
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return allLoops;
        }
        /// <summary>
        /// Evaluate if profile makes sense on 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public List<ContourAnalyzerByVectors> EvaluateOpeningsToIncludeOrRemakeProfileToGoInsideByOpening(Document doc, List<HostOpening> openings)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(openings))
            {
                // Works on a copy so removing candidates does not change the caller's list.
                List<HostOpening> intersectingOpenings = openings.Select(x => x).ToList();
                // Resets all inner loop lists and keeps only openings lying inside the outer
                // contour.
                AddAnyInsideOpeningLoops(intersectingOpenings);

                // Openings already held as inner loops are holes and need no splitting; the rest
                // are candidates that may cut across the contour.
                if (!CollectionUtils.IsNullOrEmptyIList(InnerLoops))
                    intersectingOpenings.RemoveAll(ho => InnerLoops.Any(il => ho.ProfileCurves.AreEqual(il)));

                if (!CollectionUtils.IsNullOrEmptyIList(intersectingOpenings))
                {
                    // Returns split analyzers only when every piece could be built; otherwise null
                    // and this analyzer is returned unchanged.
                    List<ContourAnalyzerByVectors> intersectedProfiles = this.AnalyzeProfileWithRespectToIntersectingOpenings(doc, intersectingOpenings);
                    if (!CollectionUtils.IsNullOrEmptyIList(intersectedProfiles))
                    {
                        var freshOpenings = openings.Select(x => x).ToList();

                        foreach (ContourAnalyzerByVectors analyzer in intersectedProfiles)
                        {
                            // Pieces share this analyzer's GUID as ParentGuid only when the split
                            // produced more than one piece.
                            if (intersectedProfiles.Count > 1)
                            {
                                analyzer.ParentGuid = this.GUID;
                            }

                            // When this analyzer had inside openings, each piece collects its own
                            // from the full, unfiltered opening list.
                            if (!CollectionUtils.IsNullOrEmptyIList(InnerLoops))
                                analyzer.AddAnyInsideOpeningLoops(freshOpenings);
                        }
                        return intersectedProfiles;
                    }
                }
            }
            // Falls back to a one-element list holding this analyzer when there are no openings or
            // no split happened.
            return new List<ContourAnalyzerByVectors>() { this };
        }
        /// <summary>
        /// Logic to add any opening if it is inside main loop
        /// </summary>
        /// <param name="openings"></param>
        public void AddAnyInsideOpeningLoops(List<HostOpening> openings)
        {
            // All three inner loop lists are cleared first, so after the call inner loops are
            // exactly the inside openings and round and spline loops are empty.
            RoundLoops.Clear();
            InnerLoops.Clear();
            HermiteSplineLoops.Clear();

            // An opening counts as inside when its profile lies within ContourLoop completely or
            // by an end point, per the named helper.
            List<HostOpening> insideOpenings = openings.FindAll(x => x.ProfileCurves.IsLoopInsideLoopByCurveInsideCompletelyOrEndPoint(ContourLoop));
            if (!CollectionUtils.IsNullOrEmptyIList(insideOpenings))
            {
                InnerLoops.AddRange(insideOpenings.Select(x => x.ProfileCurves).ToList());
            }
        }
        /// <summary>
        /// Profile is not simple enough. It has some openings or some other stuff dividing it
        /// </summary>
        /// <returns></returns>
        private List<ContourAnalyzerByVectors> AnalyzeProfileWithRespectToIntersectingOpenings(Document doc, List<HostOpening> openings)
        {
            try
            {
                // An opening is added once for every contour curve its profile intersects.
                List<HostOpening> intersectingHostOpenings = new List<HostOpening>();
                foreach (var opening in openings)
                {
                    for (int i = 0; i < ContourLoop.Count; i++)
                    {
                        // Any intersection point or overlapping curve with this contour curve
                        // marks the opening.
                        if (!CollectionUtils.IsNullOrEmptyIList(IntersectionUtils.GetIntersectionPointsAndCurvesWithCurve(opening.ProfileCurves, ContourLoop[i])))
                        {
                            intersectingHostOpenings.Add(opening);
                        }
                    }
                }

                if (!CollectionUtils.IsNullOrEmptyIList(intersectingHostOpenings))
                {
                    List<Curve> allCurves = new List<Curve>();
                    intersectingHostOpenings.ForEach(x => { allCurves.AddRange(x.ProfileCurves); });
                    // The pool holds the profiles of all intersecting openings followed by the
                    // contour curves.
                    allCurves.AddRange(ContourLoop.Select(x => x).ToList());

                    // Splits every curve at its intersections with the others, using the
                    // application's short-curve tolerance.
                    List<Curve> dividedLines = allCurves.DivideCurvesByIntersections(Doc.Application.ShortCurveTolerance, doc);
                    if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                    {
                        dividedLines = dividedLines.Distinct();
                        // If the count after removing duplicates equals the input count, nothing
                        // was split and the method returns null.
                        if (!CollectionUtils.IsNullOrEmptyIList(dividedLines) && dividedLines.Count != allCurves.Count)
                        {
                            #region REMOVE EXTRA KLADKA
                            // Pieces in front of any bounding plane lie outside the contour's
                            // extent and are dropped.
                            dividedLines.RemoveAll(c => BP.AllPlanes.Any(p => p.IsCurveInFrontOfPlaneByAnyEndPoint(c, true)));
                            // Pieces that fall inside an opening loop are dropped, leaving only
                            // the boundary of the remaining material.
                            dividedLines.RemoveAll(c =>
                            {
                                return intersectingHostOpenings.Any(loop => c.IsCurveInsideLoopCompletelyOrEndPoint(loop.ProfileCurves, doc));
                            });
                            #endregion

                            // Finds contour curves that coincide with opening curves; these are
                            // kept apart when collinear pieces are merged.
                            List<Curve> newListCurvesOnContourLoops = CurvesAnalyzer.FindCurvesOnCurves(ContourLoop, intersectingHostOpenings.Select(x => x.ProfileCurves).ToList());
                            dividedLines = dividedLines.ConnectecConnectedParallelCurves(newListCurvesOnContourLoops);

                            if (!CollectionUtils.IsNullOrEmptyIList(newListCurvesOnContourLoops))
                            {
                                foreach (HostOpening hostOpening in intersectingHostOpenings)
                                {
                                    List<Curve> curvesOnContour = CurvesAnalyzer.FindCurvesOnCurves(ContourLoop, hostOpening.ProfileCurves);
                                    if (!CollectionUtils.IsNullOrEmptyIList(curvesOnContour))
                                    {
                                        // For an opening lying entirely within the bounding
                                        // planes, the contour segments it shares are removed from
                                        // the pool.
                                        if (hostOpening.ProfileCurves.All(c => !BP.AllPlanes.Any(p => p.IsCurveInFrontOfPlaneByAnyEndPoint(c, true))))
                                        {
                                            dividedLines.RemoveAll(c =>
                                            {
                                                return curvesOnContour.Any(lc => c.IsCurvesEqualAnyDirection(lc));
                                            });
                                        }
                                    }
                                }
                            }

                            // Traces the first new loop starting from the first remaining piece.
                            List<Curve> newLoop = CurvesAnalyzer.FindContourLoop(dividedLines[0], dividedLines);
                            if (newLoop.CheckIfLoopIsClosed())
                            {
                                List<List<Curve>> loops = new List<List<Curve>>() { newLoop };

                                // Removes the traced curves in either direction so the same piece
                                // cannot be used by the next loop.
                                dividedLines.RemoveAll(c =>
                                {
                                    return newLoop.Any(lc => c.IsCurvesEqualAnyDirection(lc));
                                });

                                // Collects further loops from what is left, appending to loops.
                                ProcessRemainingCurvesForContours(ref dividedLines, ref loops);
                                // The split is accepted only if every piece was used by some loop;
                                // leftovers mean the method returns null.
                                if (CollectionUtils.IsNullOrEmptyIList(dividedLines))
                                {
                                    List<ContourAnalyzerByVectors> contourAnalyzers = new List<ContourAnalyzerByVectors>();
                                    foreach (List<Curve> loop in loops)
                                    {
                                        // Each loop becomes a new analyzer in the same plane and
                                        // frame; its bounding planes must be defined before
                                        // CalculateProfileFromCurves runs FindLoops.
                                        ContourAnalyzerByVectors analyzer = ContourAnalyzerByVectors.CreateContourAnalyzer(Doc, P, loop, PV.Right, PV.Top);
                                        analyzer.DefineGeneralBoundings();

                                        if (analyzer.CalculateProfileFromCurves(false))
                                        {
                                            analyzer.MakeCurvesGoToRightAndTop();
                                            contourAnalyzers.Add(analyzer);
                                        }
                                        else
                                        {
                                            // One piece that fails to form a profile discards the
                                            // whole split.
                                            return null;
                                        }
                                    }
                                    return contourAnalyzers;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Create small profile to cover. 
        /// </summary>
        /// <param name="dividedLines"></param>
        /// <param name="loops"></param>
        private void ProcessRemainingCurvesForContours(ref List<Curve> dividedLines, ref List<List<Curve>> loops)
        {
            try
            {
                // Recursively peels closed loops off dividedLines, each starting from the first
                // remaining curve. It stops as soon as a traced loop is not closed, leaving the
                // remaining curves in the list.
                if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                {
                    List<Curve> newLoop = CurvesAnalyzer.FindContourLoop(dividedLines[0], dividedLines);
                    if (newLoop.CheckIfLoopIsClosed())
                    {
                        loops.Add(newLoop);

                        dividedLines.RemoveAll(c =>
                        {
                            return newLoop.Any(lc => c.IsCurvesEqualAnyDirection(lc));
                        });

                        // Recurses only while curves remain; each round removes at least the
                        // curves of one closed loop.
                        if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                        {
                            ProcessRemainingCurvesForContours(ref dividedLines, ref loops);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Evaluate contour based on Loops.
        /// </summary>
        /// <param name="joinCollinearCurves"></param>
        /// <returns></returns>
        public bool CalculateProfileFromCurves(bool joinCollinearCurves = true)
        {
            try
            {
                // The contour loop itself is the pool; when joinCollinearCurves is false FindLoops
                // works on this same list object and trims it in place before ContourLoop is
                // replaced.
                List<Curve> allNotConnectedCurves = this._contourLoop;
                List<Curve> notDefinedEdges = new List<Curve>();
                // BP must already be set, because FindLoops picks the outer curve from it.
                List<List<Curve>> allLoops = FindLoops(allNotConnectedCurves, ref notDefinedEdges, joinCollinearCurves);

                // Unlike CalculateProfileFromParts, success here only requires at least one loop,
                // not a closed one.
                if (!CollectionUtils.IsNullOrEmptyIList(allLoops))
                {
                    ContourLoop = allLoops[0];
                    InnerLoops = allLoops.GetRange(1, allLoops.Count - 1);
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Define sides of the Profile. Sides of the Profile will be broken or updated in case if profile goes for example from bottom right corner to bottom left, so it is needed to move bottom curve from BLP to BRP.
        /// </summary>
        /// <returns></returns>
        public bool DefineBoundingCurvesForContour()
        {
            // Splits the current ContourLoop into the four side lists using BP; returns false and
            // keeps the old sides when the loop is empty, no profile is produced, or an exception
            // occurs.
            return DefineBoundingCurvesForContour(this._contourLoop);
        }
        private bool DefineBoundingCurvesForContour(List<Curve> contourLoop)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(contourLoop))
                {
                    // Passes a copy of the loop so the side split cannot change the caller's list.
                    ProfileCurveModel profile = ProfileCurveUtils.GetProfileCurveModelByBoundingPlanes(contourLoop.Select(x => x).ToList(), this.BP);
                    if (profile != null)
                    {
                        // All four sides are replaced together from one profile so they stay
                        // consistent.
                        _leftSide = profile.LeftSideCurves;
                        _rightSide = profile.RightSideCurves;
                        _bottomSide = profile.BottomCurves;
                        _topSide = profile.TopCurves;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Recursive loop to find all inner loops.
        /// Algorithm starts from the most bottom and right points of imagine of curves located in space. 
        /// 
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="loops"></param>
        /// <param name="joinCollinearCurves"></param>
        private void FindInnerLoops(List<Curve> curves, ref List<List<Curve>> loops, bool joinCollinearCurves)
        {
            // Merges collinear pieces before tracing, as FindLoops does.
            if (joinCollinearCurves)
            {
                curves = curves.ConnectecConnectedParallelCurves();
            }
            // Reference point taken from all curve points along PV.Right and PV.Top; used to pick
            // a start curve when no other start is found.
            XYZ centerPoints = curves.GetAllPoints().FindPoint(PV.Right, PV.Top);

            // Prefers a curve with exactly one connected neighbour at its ends; otherwise uses the
            // curve whose end point equals the reference point.
            Curve outerCurve = curves.FirstOrDefault(x => !CollectionUtils.IsNullOrEmptyIList(curves.GetConnectedCurvesOnEndsOfCurve(x)) && curves.GetConnectedCurvesOnEndsOfCurve(x).Count == 1);
            if (outerCurve == null)
                outerCurve = curves.GetCurveByEndPointEqualToPoint(centerPoints);

            // Two curves with at least one arc that close are taken as one loop, such as a circle
            // split into two arcs.
            if (curves.Count == 2 && curves.Any(x => x is Arc) && curves.CheckIfLoopIsClosed())
            {
                loops.Add(curves);
                return;
            }

            List<Curve> innerLoop = CurvesAnalyzer.FindContourLoop(outerCurve, curves);
            // A traced loop is accepted when it has more than two curves or contains an arc;
            // otherwise recursion stops and the remaining curves are left out.
            if ((!CollectionUtils.IsNullOrEmptyIList(innerLoop) && innerLoop.Count > 2) || innerLoop.Any(x => x is Arc))
            {
                loops.Add(innerLoop);

                // The accepted loop's curves are removed before recursing, so each call works on a
                // smaller set.
                innerLoop.ForEach(x => curves.RemoveAll(c => c.IsCurvesEqual(x)));
                if (!CollectionUtils.IsNullOrEmptyIList(curves))
                {
                    FindInnerLoops(curves, ref loops, joinCollinearCurves);
                }
            }
        }

        /// <summary>
        /// Moves everything this analyzer holds into another coordinate system: frame vectors,
        /// contour, sides, all inner loop kinds, bounding planes and plane.
        /// </summary>
        public void ApplyTransform(Transform linkedTransfom)
        {
            this.AppliedTransform = linkedTransfom;
            // PV is passed the transform first; the curves and planes below are then transformed
            // one by one.
            if (PV != null)
                PV.GetTransformTo(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(ContourLoop))
                ContourLoop = ContourLoop.GetCurvesTransformed(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(BottomSide))
                BottomSide = BottomSide.GetCurvesTransformed(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(TopSide))
                TopSide = TopSide.GetCurvesTransformed(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(LeftSide))
                LeftSide = this.LeftSide.GetCurvesTransformed(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(RightSide))
                RightSide = this.RightSide.GetCurvesTransformed(linkedTransfom);

            if (!CollectionUtils.IsNullOrEmptyIList(_innerLoops))
            {
                List<List<Curve>> transformedLoops = new List<List<Curve>>();
                _innerLoops.ForEach(x => transformedLoops.Add(x.GetCurvesTransformed(linkedTransfom)));
                _innerLoops = transformedLoops;
            }

            if (!CollectionUtils.IsNullOrEmptyIList(_roundLoops))
            {
                List<List<Curve>> transformedLoops = new List<List<Curve>>();
                _roundLoops.ForEach(x => transformedLoops.Add(x.GetCurvesTransformed(linkedTransfom)));
                _roundLoops = transformedLoops;
            }

            if (!CollectionUtils.IsNullOrEmptyIList(_hermiteSplineLoops))
            {
                List<List<Curve>> transformedLoops = new List<List<Curve>>();
                _hermiteSplineLoops.ForEach(x => transformedLoops.Add(x.GetCurvesTransformed(linkedTransfom)));
                _hermiteSplineLoops = transformedLoops;
            }

            if (BP != null)
            {
                BP.ApplyTransform(linkedTransfom);
            }

            // Rebuilds the plane from the transformed normal and origin.
            if (P != null)
                P = linkedTransfom.OfVector(P.Normal).NewPlane(linkedTransfom.OfPoint(P.Origin));
        }
        /// <summary>
        /// Rotate all Curves to make consistent contour working with booleans easily. 
        /// </summary>
        public void MakeCurvesGoToRightAndTop()
        {
            // Sides are reoriented in order left, right, bottom, top; right, bottom and top read
            // sides already reoriented above, so changing the order changes the inputs each step
            // sees.
            if (!CollectionUtils.IsNullOrEmptyIList(LeftSide))
                LeftSide = LeftSide.OrderedAndReversedCurves(BottomSide, RightSide);
            if (!CollectionUtils.IsNullOrEmptyIList(RightSide))
                RightSide = RightSide.OrderedAndReversedCurves(BottomSide, LeftSide);
            if (!CollectionUtils.IsNullOrEmptyIList(BottomSide))
                BottomSide = BottomSide.OrderedAndReversedCurves(LeftSide, TopSide);
            if (!CollectionUtils.IsNullOrEmptyIList(TopSide))
                TopSide = TopSide.OrderedAndReversedCurves(LeftSide, BottomSide);
        }
        /// <summary>
        /// Take ShapeTemplate of analyzer - and with respect of Planes form Curve Array
        /// </summary>
        /// <returns></returns>
        public CurveArray ConvertContourCurvesToArray()
        {
            // Appends sides in left, top, right, bottom order, skipping empty sides, so the array
            // follows the boundary around the contour.
            CurveArray carray = new CurveArray();

            if (!CollectionUtils.IsNullOrEmptyIList(LeftSide))
            {
                LeftSide.ForEach(c => carray.Append(c));
            }

            if (!CollectionUtils.IsNullOrEmptyIList(TopSide))
            {
                TopSide.ForEach(c => carray.Append(c));
            }

            if (!CollectionUtils.IsNullOrEmptyIList(RightSide))
            {
                RightSide.ForEach(c => carray.Append(c));
            }

            if (!CollectionUtils.IsNullOrEmptyIList(BottomSide))
            {
                BottomSide.ForEach(c => carray.Append(c));
            }

            return carray;
        }
        /// <summary>
        /// Find position of the curve in relation to contour loop.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public Position FindCurvePosition(Curve c)
        {
            // Sides are tested in the order left, right, bottom, top and the first match wins, so
            // a curve matching both left and bottom returns Left. A match is equality in either
            // direction or one curve lying on the other.
            if (!CollectionUtils.IsNullOrEmptyIList(LeftSide) && LeftSide.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x))) return Position.Left;
            if (!CollectionUtils.IsNullOrEmptyIList(RightSide) && RightSide.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x))) return Position.Right;
            if (!CollectionUtils.IsNullOrEmptyIList(BottomSide) && BottomSide.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x))) return Position.Bottom;
            if (!CollectionUtils.IsNullOrEmptyIList(TopSide) && TopSide.Any(x => x.IsCurvesEqualAnyDirection(c) || x.IsOnCurve(c) || c.IsOnCurve(x))) return Position.Top;

            return Position.None;
        }
    }
}
