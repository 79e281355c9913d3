/*
 * Wraps a Revit beam FamilyInstance and derives its geometry from its solids rather than from its
 * location curve alone. Orientation vectors come from the instance's facing and hand orientation.
 * The start and end points are the element's most distant solid points, projected onto the
 * location line. One of the Parse methods filters the beam's faces and builds a SolidParser, which
 * finds bounding planes, bounding faces or cuts. The dimension, cut, edge and plane-lookup members
 * read that parser, so they only give results after a Parse call has created it.
 */
using QuadaVan.ElementUtils.GeometryUtils;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Most derived values are cached in fields: the start and end points, the location line and
    /// the four uncut edge lines. Each is computed on first access or during parsing, and later
    /// reads reuse it.
    /// </summary>
    public class BeamSolidParser
    {
        #region Properties
        Document _doc;
        /// <summary>
        /// An explicitly assigned document wins. Otherwise the beam's own document is returned, so
        /// a parser built only from a beam still has a document.
        /// </summary>
        public Document Doc
        {
            get
            {
                if (_doc == null && Beam != null)
                    return Beam.Document;

                return _doc;
            }
            set { _doc = value; }
        }

        public FamilyInstance Beam { get; set; }
        public PositionVectors PV { get; set; }
        XYZ _FO { get { return Beam.FacingOrientation; } }
        XYZ _HO { get { return Beam.HandOrientation; } }
        /// <summary>
        /// Facing × hand, normalized. GeneratePositionVectorsByBeam uses it as Bottom and its
        /// negation as Top.
        /// </summary>
        XYZ _FH_Cross { get { return Beam.FacingOrientation.CrossProduct(Beam.HandOrientation).Normalize(); } }

        //CUT INFO
        public bool IsElementCutted
        {
            // Evaluated on every read; the result is not cached.
            get { return SolidUtilities.IsElementCutted(Beam); }
        }

        public Line LocationLineBySolids
        {
            // Built once from the solid-based start and end points and then cached. It stays null
            // while either point is null, which happens when the beam has no location line.
            get
            {
                CalculateStartEndPointsBySolidsIfNull();
                if (_locationLineBySolids == null && _start_P_by_Solids != null && _end_P_by_Solids != null)
                    _locationLineBySolids = LineUtils.NewLine(_start_P_by_Solids, _end_P_by_Solids, true);
                return _locationLineBySolids;
            }
        }
        Line _locationLineBySolids;

        /// <summary>
        /// The first read of this, of End_P_by_Solids or of LocationLineBySolids computes both
        /// points together. The calculation is repeated on each read until both points are set.
        /// </summary>
        public XYZ Start_P_by_Solids
        {
            get
            {
                CalculateStartEndPointsBySolidsIfNull();
                return _start_P_by_Solids;
            }
        }
        public XYZ End_P_by_Solids
        {
            get
            {
                CalculateStartEndPointsBySolidsIfNull();
                return _end_P_by_Solids;
            }
        }
        XYZ _start_P_by_Solids;
        XYZ _end_P_by_Solids;

        public XYZ LoctionLineDirection
        {
            get
            {
                return LocationLineBySolids.GetVectorOfCurve();
            }
        }

        #region Dimensions
        /// <summary>
        /// The distance between the two extreme solid points after projection onto the axis, so it
        /// spans the whole solid and not just the location curve.
        /// </summary>
        public double L_by_Solids
        {
            get
            {
                return LocationLineBySolids.Length;
            }
        }
        public double W_by_Solids
        {
            // Measures the perpendicular distance from the Back plane's origin to the Front plane.
            // This equals the beam width when the two planes are parallel. It needs bounding
            // planes from a Parse call.
            get
            {
                var testPoint = oBoundingPlanesByF.Back.Origin;
                return testPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(oBoundingPlanesByF.Front, testPoint));
            }
        }
        public double H_by_Solids
        {
            // Same approach as the width, measured from the Top plane's origin to the Bottom
            // plane.
            get
            {
                var testPoint = oBoundingPlanesByF.Top.Origin;
                return testPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(oBoundingPlanesByF.Bottom, testPoint));
            }
        }
        #endregion

        public List<FaceInfo> FacesAll
        {
            get { return _facesAll; }
            set { _facesAll = value; }
        }
        List<FaceInfo> _facesAll;
        public SolidParser SolidParserM { get; set; }
        public BoundingFaces oBoundingFaces
        {
            // Null until a Parse method has created SolidParserM. Assignments made before that are
            // silently dropped.
            get
            {
                if (SolidParserM != null)
                    return SolidParserM.BF;
                else
                    return null;
            }
            set
            {
                if (SolidParserM != null)
                    SolidParserM.BF = value;
            }
        }

        public BoundingPlanes oBoundingPlanesByF
        {
            get
            {
                if (SolidParserM != null)
                    return SolidParserM.BP;
                else
                    return null;
            }
            set
            {
                if (SolidParserM != null)
                    SolidParserM.BP = value;
            }
        }

        public List<CutInfo> Cuts
        {
            // Cuts are only filled in by ParseGeometry, which calls AnalyzeCuts.
            get
            {
                if (SolidParserM != null)
                    return SolidParserM.Cuts;
                return null;
            }
            set { SolidParserM.Cuts = value; }
        }

        /// <summary>
        /// The four uncut edge lines are assigned only by CalculateUncutedBoxOfBeam.
        /// </summary>
        public Line TableFenceL { get; set; }
        public Line TableFenceOpositeL { get; set; }
        public Line BoardTopFenceL { get; set; }
        public Line BoardTopOpositeFenceL { get; set; }
        public List<Line> BeamUncutedLines
        {
            // The calculation runs only while all four lines are null. The returned list always
            // has four entries, any of which may be null if the calculation could not run.
            get
            {
                if (TableFenceL == null && TableFenceOpositeL == null && BoardTopFenceL == null && BoardTopOpositeFenceL == null)
                    CalculateUncutedBoxOfBeam();

                return new List<Line>
                {
                    TableFenceL, TableFenceOpositeL, BoardTopFenceL, BoardTopOpositeFenceL
                };
            }
        }

        /// <summary>
        /// Set by the caller. It is used only to choose which way the solid extremes are ordered
        /// when the start and end points are computed.
        /// </summary>
        public BoundingPlanes FrameBP { get; set; }

        #endregion

        public Transform Transformation = Transform.Identity;

        public BeamSolidParser()
        {
        }

        /// <summary>
        /// Computes the position vectors at construction, so the beam's orientation is captured at
        /// that moment.
        /// </summary>
        public BeamSolidParser(FamilyInstance element)
        {
            Beam = element;
            PV = GeneratePositionVectorsByBeam();
        }

        /// <summary>
        /// Back follows the facing orientation and Right the hand orientation, and Front and Left
        /// are their negations. Bottom is facing × hand and Top is its negation. Any exception,
        /// such as a null Beam, yields null instead of propagating.
        /// </summary>
        public PositionVectors GeneratePositionVectorsByBeam()
        {
            try
            {
                var positionVectors = new PositionVectors()
                {
                    Back = _FO,
                    Front = _FO.Negate(),
                    Right = _HO,
                };
                positionVectors.Left = positionVectors.Right.Negate();
                positionVectors.Top = _FH_Cross.Negate();
                positionVectors.Bottom = _FH_Cross;
                return positionVectors;
            }
            catch { }
            return null;
        }

        void CalculateStartEndPointsBySolidsIfNull()
        {
            // Both points are computed together, so a partial result is never mixed with a later
            // one.
            if (_start_P_by_Solids == null || _end_P_by_Solids == null)
            {
                XYZ firstP = null, secondP = null;
                var lineDirectionVec = Beam.GetVectorOfElementLocationLine();
                // Flips the search direction when needed. For example, with direction (1,0,0) and
                // a curve midpoint at the origin, the test point is (10000,0,0). If that point is
                // in front of neither the Right nor the Top plane, the direction becomes (-1,0,0).
                // After this, the end point lies on the Right or Top side.
                if (FrameBP != null && FrameBP.Right != null && FrameBP.Top != null)
                {
                    var middlePoint = Beam.GetLocationCurveCurve().GetMiddlePointOfCurve() + lineDirectionVec * 10000;
                    if (!middlePoint.IsPointInFrontOfPlaneByNormal(FrameBP.Right) && !middlePoint.IsPointInFrontOfPlaneByNormal(FrameBP.Top))
                        lineDirectionVec = lineDirectionVec.Negate();
                }

                // firstP and secondP receive the element's extreme points along the chosen
                // direction. They stay null if none are found.
                ElementGeometryBoundaryUtils.GetMostDistantPointsOfElement(Beam, lineDirectionVec, ref firstP, ref secondP);

                var LocationLine = Beam.GetLocationCurveLine();
                if (LocationLine != null)
                {
                    if (firstP != null && secondP != null)
                    {
                        // Unbounding the line lets an extreme point beyond the curve's ends still
                        // project onto the axis, so the result can be longer than the location
                        // curve.
                        LocationLine = LocationLine.MakeLineUnbound();
                        _start_P_by_Solids = LocationLine.GetPointProjectedWith90Deg(firstP);
                        _end_P_by_Solids = LocationLine.GetPointProjectedWith90Deg(secondP);
                    }
                    else
                    {
                        _start_P_by_Solids = LocationLine.GetEndPoint(0);
                        _end_P_by_Solids = LocationLine.GetEndPoint(1);
                    }
                }
            }
        }

        public void ParseGeometry(Transform beamGemoetryTransform = null, 
            ViewDetailLevel viewDetailLevel = ViewDetailLevel.Fine)
        {
            // Every call replaces the face list. Zero-area, Hermite and ruled faces are dropped
            // before analysis.
            _facesAll = FaceInfo.GetFacesAll(Beam, beamGemoetryTransform, viewDetailLevel);
            _facesAll.RemoveAll(x =>
            {
                return x.F.Area.IsDoublesEqual(0) ||
                x.F is HermiteFace ||
                x.F is RuledFace;
            });
            // When no faces survive the filter, SolidParserM is not replaced, so a parser from an
            // earlier call remains in use.
            if (!_facesAll.IsNullOrEmptyIList())
            {
                SolidParserM = new SolidParser(Doc, PV, _facesAll,
                    new BeamBoundaryParser(Doc, PV, Transform.Identity));
                SolidParserM.AnalyzeCuts();
            }
        }

        /// <summary>
        /// Always reads Fine-detail geometry. It finds bounding planes and faces, skips cut
        /// analysis, and then builds the uncut edge lines.
        /// </summary>
        public void ParseBeamBoundingGeometry(Transform beamGemoetryTransform = null)
        {
            _facesAll = FaceInfo.GetFacesAll(Beam, beamGemoetryTransform, ViewDetailLevel.Fine);
            _facesAll.RemoveAll(x =>
            {
                return x.F.Area.IsDoublesEqual(0) ||
                x.F is HermiteFace ||
                x.F is RuledFace;
            });
            if (!_facesAll.IsNullOrEmptyIList())
            {
                SolidParserM = new SolidParser(Doc, PV, _facesAll,
                    new BeamBoundaryParser(Doc, PV, Transform.Identity));
                SolidParserM.AnalyzeBoundingPlanesAndFaces();
                CalculateUncutedBoxOfBeam();
            }
        }

        /// <summary>
        /// With getBoundingFaces false, only the bounding planes are analysed, using
        /// LocationLineBySolids. That read computes the start and end points first if they are not
        /// yet set.
        /// </summary>
        public void ParseBoundingGeometry(Transform beamGemoetryTransform = null, bool getBoundingFaces = false)
        {
            _facesAll = FaceInfo.GetFacesAll(Beam, beamGemoetryTransform, ViewDetailLevel.Fine);
            _facesAll.RemoveAll(x =>
            {
                return x.F.Area.IsDoublesEqual(0) ||
                x.F is HermiteFace ||
                x.F is RuledFace;
            });
            if (!_facesAll.IsNullOrEmptyIList())
            {
                SolidParserM = new SolidParser(Doc, PV, _facesAll,
                    new BeamBoundaryParser(Doc, PV, Transform.Identity));
                if (getBoundingFaces)
                    SolidParserM.AnalyzeBoundingPlanesAndFaces();
                else
                    SolidParserM.AnalyzeBoundingPlanes(LocationLineBySolids);
                CalculateUncutedBoxOfBeam();
            }
        }

        /// <summary>
        /// Returns the edges and bounding planes of the two sides adjacent to the cut side.
        /// Opposite cut sides get the same pair in reverse order: FenceOpSide gives Table then Top,
        /// while FenceSide gives Top then Table. Left, Right and any other position leave all ref
        /// arguments unchanged.
        /// </summary>
        public void GetCutSideEdges(CutPosition currentCutPos, List<CutPosition> cutSides, List<FaceInfo> cutFaces, ref List<Edge> cutSide1Edges, ref List<Edge> cutSide2Edges, ref Plane cutSide1Plane, ref Plane cutSide2Plane)
        {
            if (currentCutPos == CutPosition.FenceOpSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.TableSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.TopSide, cutFaces);
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.TableSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.TopSide);
            }
            else if (currentCutPos == CutPosition.FenceSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.TopSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.TableSide, cutFaces);
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.TopSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.TableSide);
            }
            else if (currentCutPos == CutPosition.TableSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.FenceOpSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.FenceSide, cutFaces);
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.FenceSide);
            }
            else if (currentCutPos == CutPosition.TopSide)
            {
                cutSide1Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.FenceSide, cutFaces);
                cutSide2Edges = FindEdgesOnBoundigFacesByPosition(CutPosition.FenceOpSide, cutFaces);
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.FenceSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
            }
        }

        /// <summary>
        /// Uses the same side pairs and order as GetCutSideEdges but returns only the planes.
        /// Unmatched positions leave the arguments untouched.
        /// </summary>
        public void GetCutSidePlanes(CutPosition currentCutPos, ref Plane cutSide1Plane, ref Plane cutSide2Plane)
        {
            if (currentCutPos == CutPosition.FenceOpSide)
            {
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.TableSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.TopSide);
            }
            else if (currentCutPos == CutPosition.FenceSide)
            {
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.TopSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.TableSide);
            }
            else if (currentCutPos == CutPosition.TableSide)
            {
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.FenceSide);
            }
            else if (currentCutPos == CutPosition.TopSide)
            {
                cutSide1Plane = GetBoundingPlaneByPosition(CutPosition.FenceSide);
                cutSide2Plane = GetBoundingPlaneByPosition(CutPosition.FenceOpSide);
            }
        }

        /// <summary>
        /// Throws if no bounding planes exist yet, because the lookup is not null-guarded.
        /// </summary>
        public Plane GetBoundingPlaneByPosition(CutPosition position)
        {
            return oBoundingPlanesByF.GetBoundingPlaneByPosition(position);
        }

        /// <summary>
        /// Maps cut positions to bounding face groups: FenceOpSide to Bottom, FenceSide to Top,
        /// TableSide to Back, TopSide to Front, and Left and Right to themselves. Any other
        /// position returns null. It requires bounding faces, which only
        /// AnalyzeBoundingPlanesAndFaces produces.
        /// </summary>
        public List<Edge> FindEdgesOnBoundigFacesByPosition
            (CutPosition position, List<FaceInfo> faces)
        {
            if (position == CutPosition.FenceOpSide)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.BottomFaces, faces);
            else if (position == CutPosition.FenceSide)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.TopFaces, faces);
            else if (position == CutPosition.TableSide)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.BackFaces, faces);
            else if (position == CutPosition.TopSide)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.FrontFaces, faces);
            else if (position == CutPosition.Left)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.LeftFaces, faces);
            else if (position == CutPosition.Right)
                return FindEdgesWhichAreConnectedToFaces(oBoundingFaces.RightFaces, faces);
            return null;
        }



        /// <summary>
        /// Collects each edge of the given faces that equals an edge of any bounding face, which
        /// are the edges shared with that side. Each face edge is compared with every bounding-face
        /// edge. An exception ends the search and returns whatever was collected up to that point.
        /// </summary>
        public List<Edge> FindEdgesWhichAreConnectedToFaces(List<FaceInfo> boundingFaces, List<FaceInfo> faces)
        {
            var filteredEdges = new List<Edge>();
            try
            {
                foreach (FaceInfo face in faces)
                {
                    List<Edge> foundedEdges = face.EdgesAll.FindAll(e =>
                        boundingFaces.Any(bF => bF.EdgesAll.Any(me => e.IsEqual(me))));

                    if (!foundedEdges.IsNullOrEmptyIList())
                        filteredEdges.AddRange(foundedEdges);
                }
            }
            catch { }
            return filteredEdges;
        }

        /// <summary>
        /// All six planes must exist, even though only Back, Front, Top and Bottom are intersected.
        /// If any of the six is missing, the existing lines are left unchanged.
        /// </summary>
        public void CalculateUncutedBoxOfBeam()
        {
            if (oBoundingPlanesByF != null && oBoundingPlanesByF.Back != null && oBoundingPlanesByF.Front != null
                && oBoundingPlanesByF.Top != null && oBoundingPlanesByF.Bottom != null && oBoundingPlanesByF.Left != null 
                && oBoundingPlanesByF.Right != null)
            {
                //Z_P_Back_U_Top
                var A = IntersectionUtils.PlanePlaneIntersection(oBoundingPlanesByF.Back, oBoundingPlanesByF.Top);

                //Z_P_Back_U_Bottom
                var B = IntersectionUtils.PlanePlaneIntersection(oBoundingPlanesByF.Back, oBoundingPlanesByF.Bottom);

                //Z_P_Front_U_Top
                var C = IntersectionUtils.PlanePlaneIntersection(oBoundingPlanesByF.Front, oBoundingPlanesByF.Top);

                //Z_P_Front_U_Bottom
                var D = IntersectionUtils.PlanePlaneIntersection(oBoundingPlanesByF.Front, oBoundingPlanesByF.Bottom);

                // Each side-pair intersection is projected onto the solid-based location line, so
                // each edge line has the beam's full solid length. If any intersection fails, none
                // of the four lines is updated.
                if (A != null && B != null && C != null && D != null)
                {
                    TableFenceL = ProjectionUtils.LineProjectationOnLine(LocationLineBySolids, A);
                    TableFenceOpositeL = ProjectionUtils.LineProjectationOnLine(LocationLineBySolids, B);
                    BoardTopFenceL = ProjectionUtils.LineProjectationOnLine(LocationLineBySolids, C);
                    BoardTopOpositeFenceL = ProjectionUtils.LineProjectationOnLine(LocationLineBySolids, D);
                }
            }
        }

        /// <summary>
        /// Intersects the curve with the Top plane, falling back to the Back plane. It returns the
        /// intersection's perpendicular distance to the Left plane; for a point 2.5 units from
        /// Left, the result is 2.5. It returns 0 when there is no intersection or an exception
        /// occurs.
        /// </summary>
        public double CalculateDistanceFromStart(Curve curve, ref XYZ fenceIntersection)
        {
            try
            {
                fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, oBoundingPlanesByF.Top, true);
                if (fenceIntersection == null)
                    fenceIntersection = IntersectionUtils.CurvePlaneIntersection(curve, oBoundingPlanesByF.Back, true);

                if (fenceIntersection != null)
                    return fenceIntersection.DistanceTo(ProjectionUtils.PointProjectionOnPlane(oBoundingPlanesByF.Left, fenceIntersection));
            }
            catch { }
            return 0;
        }

        public Plane FindPlaneBoundingFacePosition(XYZ n, ref CutPosition position)
        {
            // Each face group is checked in sequence and a later match overwrites an earlier one,
            // so Back beats Front, and Front beats Bottom and Top. If nothing matches, position
            // keeps the caller's value, and a non-None value still returns that side's plane.
            if (oBoundingFaces != null)
            {
                if (oBoundingFaces.LeftFaces != null && oBoundingFaces.LeftFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.Left;

                if (oBoundingFaces.RightFaces != null && oBoundingFaces.RightFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.Right;

                if (oBoundingFaces.TopFaces != null && oBoundingFaces.TopFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.FenceSide;

                if (oBoundingFaces.BottomFaces != null && oBoundingFaces.BottomFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.FenceOpSide;

                if (oBoundingFaces.FrontFaces != null && oBoundingFaces.FrontFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.TopSide;

                if (oBoundingFaces.BackFaces != null && oBoundingFaces.BackFaces.Any(x => x.N.IsAlmostEqualTo(n)))
                    position = CutPosition.TableSide;

                if (position != CutPosition.None)
                    return GetBoundingPlaneByPosition(position);
            }
            return null;
        }

        /// <summary>
        /// Maps TopSide to 1, FenceOpSide to 2, TableSide to 3 and FenceSide to 4. Every other
        /// position maps to -1.
        /// </summary>
        public static int GetRederenceSide(CutPosition position)
        {
            if (position == CutPosition.FenceOpSide)
                return 2;
            else if (position == CutPosition.FenceSide)
                return 4;
            else if (position == CutPosition.TableSide)
                return 3;
            else if (position == CutPosition.TopSide)
                return 1;
            return -1;
        }
    }
}
