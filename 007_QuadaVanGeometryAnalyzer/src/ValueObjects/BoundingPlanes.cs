/*
 * Models a box-shaped region as six planes (Left, Right, Top, Bottom, Front, Back) and answers
 * geometric queries against them. The static Create factories place the planes around a point set,
 * ApplyTransform or TransformPlanes move them, and the other methods classify faces, curves,
 * points and normals by which plane they lie on, hit or face, mapping each plane to a CutPosition
 * value. The edge lines where Front and Back meet Top and Bottom, and a center line between them,
 * are computed lazily by CalculateBoundingSideLines and cached in private fields. Most queries
 * skip null planes or return null, false or CutPosition.None, and many swallow exceptions, so
 * failures show up as empty results.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Threading.Tasks;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// The six planes are mutable properties, so any of them can be replaced after construction.
    /// The lazily cached lines below are not cleared when that happens.
    /// </summary>
    public class BoundingPlanes
    {
        /// <summary>
        /// Start and end planes for distance measurement. In this class they are set only by
        /// SetStartPlaneAsLeft and SetStartPlaneAsRight, and they stay null until one of those
        /// runs.
        /// </summary>
        public Plane StartPlaneForDistance{get;set;}
        public Plane EndPlaneForDistance { get; set; }
        public Plane Left { get; set; }
        public Plane Right { get; set; }
        public Plane Top { get; set; }
        public Plane Bottom { get; set; }
        public Plane Front { get; set; }
        public Plane Back { get; set; }
        /// <summary>
        /// Aliases that name four of the planes by their CutPosition roles: FenceSide is Top,
        /// FenceSideOp is Bottom, TopSide is Front and TableSide is Back.
        /// GetBoundingPlaneByPosition, FindPositionByNormal and FaceIsOnSidePlane use the same
        /// pairing.
        /// </summary>
        public Plane FenceSide { get { return Top; } }
        public Plane FenceSideOp { get { return Bottom; } }
        public Plane TopSide { get { return Front; } }
        public Plane TableSide { get { return Back; } }
        public XYZ BLP { get; set; }
        public XYZ BRP { get; set; }
        public XYZ TLP { get; set; }
        public XYZ TRP { get; set; }
        /// <summary>
        /// Records the last transform passed to ApplyTransform; TransformPlanes does not set it.
        /// </summary>
        public Transform AppliedTransform { get; set; }
        /// <summary>
        /// Builds a new list on every read, in the fixed order Left, Right, Top, Bottom, Front,
        /// Back, skipping null planes, so it holds between zero and six entries. Callers that read
        /// it inside a loop rebuild it on every pass.
        /// </summary>
        public List<Plane> AllPlanes { get {
                var r = new List<Plane>();
                if (Left != null) r.Add(Left);
                if (Right != null) r.Add(Right);
                if (Top != null) r.Add(Top);
                if (Bottom != null) r.Add(Bottom);
                if (Front != null) r.Add(Front);
                if (Back != null) r.Add(Back);
                return r;
            } }
        /// <summary>
        /// Same as AllPlanes without Left and Right: Top, Bottom, Front, Back in that order, nulls
        /// skipped.
        /// </summary>
        public List<Plane> SidePlanes { get {
                var r = new List<Plane>();
                if (Top != null) r.Add(Top);
                if (Bottom != null) r.Add(Bottom);
                if (Front != null) r.Add(Front);
                if (Back != null) r.Add(Back);
                return r;
            } }
        /// <summary>
        /// Only Top and Bottom, the planes behind the FenceSide and FenceSideOp aliases.
        /// </summary>
        public List<Plane> FenceSidePlanes { get {
                var r = new List<Plane>();
                if (Top != null) r.Add(Top);
                if (Bottom != null) r.Add(Bottom);
                return r;
            } }
        /// <summary>
        /// Only Front and Back, the planes behind the TopSide and TableSide aliases.
        /// </summary>
        public List<Plane> TableSidePlanes{ get {
                var r = new List<Plane>();
                if (Front != null) r.Add(Front);
                if (Back != null) r.Add(Back);
                return r;
            } }
        /// <summary>
        /// Cached bounded line along the edge where Back meets Top, filled by
        /// CalculateBoundingSideLines. While it is null, every read runs the calculation again, so
        /// a failed calculation is retried each time the getter is used.
        /// </summary>
        private Line _tableFenceL;
        public Line TableFenceL
 		{
            get {
                if (_tableFenceL == null)
                {
                    CalculateBoundingSideLines();
                }
                return _tableFenceL; }
            private set { _tableFenceL = value; }
        }
        /// <summary>
        /// Cached edge where Back meets Bottom; same lazy pattern as TableFenceL.
        /// </summary>
        private Line _tableFenceOpositeL;
        public Line TableFenceOpositeL
 		{
            get {
                if (_tableFenceOpositeL == null)
                {
                    CalculateBoundingSideLines();
                }
                return _tableFenceOpositeL; }
            private set { _tableFenceOpositeL = value; }
        }
        /// <summary>
        /// Cached edge where Front meets Top; same lazy pattern as TableFenceL.
        /// </summary>
        private Line _boardTopFenceL;
        public Line BoardTopFenceL
 		{
            get {
                if (_boardTopFenceL == null)
                {
                    CalculateBoundingSideLines();
                }
                return _boardTopFenceL; }
            private set { _boardTopFenceL = value; }
        }
        /// <summary>
        /// Cached edge where Front meets Bottom; same lazy pattern as TableFenceL.
        /// </summary>
        private Line _boardTopOpositeFenceL;
        public Line BoardTopOpositeFenceL
        {
            get {
                if (_boardTopOpositeFenceL == null)
                {
                    CalculateBoundingSideLines();
                }
                return _boardTopOpositeFenceL; }
            private set { _boardTopOpositeFenceL = value; }
        }
        /// <summary>
        /// Cached line from the averaged four left corners to the averaged four right corners; see
        /// the worked example in CalculateBoundingSideLines.
        /// </summary>
        private Curve _centerL;
        public Curve CenterL
        {
            get {
                if (_centerL == null) {
                    CalculateBoundingSideLines();
                }
                return _centerL; }
            private set { _centerL = value; }
        }
        /// <summary>
        /// Projection of CenterL onto FenceSide (Top), computed on first read and kept afterwards.
        /// Reading it first forces CenterL, and so CalculateBoundingSideLines, to run if that has
        /// not happened yet.
        /// </summary>
        private Curve _centerLOnFence;
        public Curve CenterLOnFence {
            get {
                if(_centerLOnFence == null)
                {
                    _centerLOnFence = ProjectionUtils.CurveProjectionOnPlane(CenterL, FenceSide);
                }
                return _centerLOnFence; }
            private set { _centerLOnFence = value; }
        }
        /// <summary>
        /// Projection of CenterL onto FenceSideOp (Bottom), computed once on first read like
        /// CenterLOnFence.
        /// </summary>
        private Curve _centerLOnFenceOp;
        public Curve CenterLOnFenceOp {
            get {
                if(_centerLOnFenceOp == null)
                {
                    _centerLOnFenceOp = ProjectionUtils.CurveProjectionOnPlane(CenterL, FenceSideOp);
                }
                return _centerLOnFenceOp; }
            private set { _centerLOnFenceOp = value; }
        }
        /// <summary>
        /// Projection of CenterL onto TableSide (Back), computed once on first read.
        /// </summary>
        private Curve _centerLOnTable;
        public Curve CenterLOnTable {
            get {
                if(_centerLOnTable == null)
                {
                    _centerLOnTable = ProjectionUtils.CurveProjectionOnPlane(CenterL, TableSide);
                }
                return _centerLOnTable; }
            private set { _centerLOnTable = value; }
        }
        /// <summary>
        /// Projection of CenterL onto TopSide (Front), computed once on first read.
        /// </summary>
        private Curve _centerLOnTop;
        public Curve CenterLOnTop {
            get {
                if(_centerLOnTop == null)
                {
                    _centerLOnTop = ProjectionUtils.CurveProjectionOnPlane(CenterL, TopSide);
                }
                return _centerLOnTop; }
            private set { _centerLOnTop = value; }
        }
        /// <summary>
        /// Returns the four edge lines in a new list. Reading each property in the condition
        /// already triggers the lazy calculation, so the explicit call runs again only when all
        /// four are still null. If the calculation fails, the list holds nulls rather than being
        /// empty.
        /// </summary>
        public List<Curve> BeamUncutedLines { get {
                if(TableFenceL == null && TableFenceOpositeL == null && BoardTopFenceL == null && BoardTopOpositeFenceL == null)
                {
                    CalculateBoundingSideLines();
                }
                return new List<Curve>() {
                    TableFenceL, TableFenceOpositeL, BoardTopFenceL, BoardTopOpositeFenceL
                };
            } }
        /// <summary>
        /// True only when all six planes are set. DrawPlanes, TransformPlanes and
        /// CreateRotationTranformByLeftLowerCorner read plane members without null checks, so this
        /// is the test to make before calling them.
        /// </summary>
        public bool NotEmpty{get{return Left != null && Right != null && Top != null && Bottom != null && Front != null && Back != null;}}
        /// <summary>
        /// All planes start null here, so NotEmpty is false until the properties are assigned.
        /// </summary>
        public BoundingPlanes() { }
        /// <summary>
        /// Assigns the planes in parameter order. The static Create factory passes its locals in an
        /// order that differs from their names; the mapping is spelled out there.
        /// </summary>
        public BoundingPlanes(Plane left, Plane right, Plane top, Plane bottom, Plane front, Plane back)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
            Front = front;
            Back = back;
        }
        /// <summary>
        /// Builds the four long edges of the box and its center line. Each edge starts as the
        /// intersection line of Back or Front with Top or Bottom and is then cut where it meets
        /// Left and Right, giving a bounded line between two corner points. If any of the four
        /// plane pairs gives no line, nothing is set. Any exception, such as from a null plane or
        /// corner, is swallowed; properties set before it stay set, and the lazy getters retry the
        /// rest on their next read.
        /// </summary>
        public void CalculateBoundingSideLines()
        {
            try
            {
                
                var tableFace = IntersectionUtils.PlanePlaneIntersection(Back, Top);
                var tableOpFace = IntersectionUtils.PlanePlaneIntersection(Back, Bottom);
                var boardTopFace = IntersectionUtils.PlanePlaneIntersection(Front, Top);
                var boardTopOpFace = IntersectionUtils.PlanePlaneIntersection(Front, Bottom);

                if (tableFace != null && tableOpFace != null && boardTopFace != null && boardTopOpFace != null)
                {
                    // The intersection lines are used as curves and cut by Left and Right, with
                    // the true flag passed on every corner lookup in this method.
                    var tableFaceLeftCorner = IntersectionUtils.CurvePlaneIntersection(tableFace, Left, true);
                    var tableFaceRightCorner = IntersectionUtils.CurvePlaneIntersection(tableFace, Right, true);
                    TableFenceL = LineUtils.NewLineBound(tableFaceLeftCorner, tableFaceRightCorner);

                    var tableOpFaceLeftCorner = IntersectionUtils.CurvePlaneIntersection(tableOpFace, Left, true);
                    var tableOpFaceRightCorner = IntersectionUtils.CurvePlaneIntersection(tableOpFace, Right, true);
                    TableFenceOpositeL = LineUtils.NewLineBound(tableOpFaceLeftCorner, tableOpFaceRightCorner);

                    var boardTopFaceLeftCorner = IntersectionUtils.CurvePlaneIntersection(boardTopFace, Left, true);
                    var boardTopFaceRightCorner = IntersectionUtils.CurvePlaneIntersection(boardTopFace, Right, true);
                    BoardTopFenceL = LineUtils.NewLineBound(boardTopFaceLeftCorner, boardTopFaceRightCorner);

                    var boardTopOpFaceLeftCorner = IntersectionUtils.CurvePlaneIntersection(boardTopOpFace, Left, true);
                    var boardTopOpFaceRightCorner = IntersectionUtils.CurvePlaneIntersection(boardTopOpFace, Right, true);
                    BoardTopOpositeFenceL = LineUtils.NewLineBound(boardTopOpFaceLeftCorner, boardTopOpFaceRightCorner);

                    // The center line runs between averaged corners. Example: left corners
                    // (0,0,0), (0,2,0), (0,0,4) and (0,2,4) average to (0,1,2); right corners at x
                    // = 10 with the same y and z average to (10,1,2), so CenterL runs from (0,1,2)
                    // to (10,1,2).
                    var linesLeftPoint = PointUtils.GetMeanPoint(new List<XYZ>() {
                        tableFaceLeftCorner, tableOpFaceLeftCorner, boardTopFaceLeftCorner, boardTopOpFaceLeftCorner
                    });
                    var linesRightPoint = PointUtils.GetMeanPoint(new List<XYZ>() {
                        tableFaceRightCorner, tableOpFaceRightCorner, boardTopFaceRightCorner, boardTopOpFaceRightCorner
                    });
                    CenterL = LineUtils.NewLineBound(linesLeftPoint, linesRightPoint);
                }
            }
            catch { }
        }

        /// <summary>
        /// Draws each plane's normal as a vector from its origin, in the order Left, Right, Back,
        /// Front, Bottom, Top. Every plane must be non-null because Origin and Normal are read
        /// directly.
        /// </summary>
        public void DrawPlanes(Document doc)
        {
            DrawUtils.DrawVector(doc, Left.Origin, Left.Normal);
            DrawUtils.DrawVector(doc, Right.Origin, Right.Normal);
            DrawUtils.DrawVector(doc, Back.Origin, Back.Normal);
            DrawUtils.DrawVector(doc, Front.Origin, Front.Normal);
            DrawUtils.DrawVector(doc, Bottom.Origin, Bottom.Normal);
            DrawUtils.DrawVector(doc, Top.Origin, Top.Normal);
        }

        /// <summary>
        /// True as soon as the curve lies on one of the six planes. The planes are tested in the
        /// order Left, Right, Back, Front, Bottom, Top, and the test stops at the first match.
        /// </summary>
        public bool LiesOnAnyPlane(Curve c)
        {
            return PlaneUtils.LineLiesOnThePlane(Left, c) ||
                PlaneUtils.LineLiesOnThePlane(Right, c) ||
                PlaneUtils.LineLiesOnThePlane(Back, c) ||
                PlaneUtils.LineLiesOnThePlane(Front, c) ||
                PlaneUtils.LineLiesOnThePlane(Bottom, c) ||
                PlaneUtils.LineLiesOnThePlane(Top, c);
        }

        /// <summary>
        /// Returns true when PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint accepts the curve for any
        /// single plane, tested in the same order as LiesOnAnyPlane and stopping at the first
        /// match.
        /// </summary>
        public bool LiesCompletely(Curve c)
        {
            return PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Left, c) ||
                PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Right, c) ||
                PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Back, c) ||
                PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Front, c) ||
                PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Bottom, c) ||
                PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Top, c);
        }

        /// <summary>
        /// Trims a line to the stretch between the two planes that flank onPlane, which come from
        /// FindLeftRightSidePlanesForCutPossition. The line is intersected with each of them, and
        /// the result is kept only when both points exist, are more than shortCurveTolerance apart
        /// and both pass IsPointInside. Example: with a tolerance of 0.01, hits 0.005 apart give
        /// null. A null line, a missing flank plane or an exception also gives null.
        /// </summary>
        public Line TrimCurveBySidePlanes(Line l, Plane onPlane, Double shortCurveTolerance)
        {
            Line r = null;
            try
            {
                if(l != null)
                {
                    Plane left = null;
                    Plane right = null;
                    // Both refs start null, so the null check below shows whether the lookup found
                    // a pair.
                    FindLeftRightSidePlanesForCutPossition(onPlane, ref left, ref right);

                    if (left != null && right != null)
                    {
                        var leftPoint = IntersectionUtils.CurvePlaneIntersection(l, left, true);
                        var rightPoint = IntersectionUtils.CurvePlaneIntersection(l, right, true);
                        if (leftPoint != null && rightPoint != null && leftPoint.DistanceTo(rightPoint) > shortCurveTolerance && IsPointInside(leftPoint) && IsPointInside(rightPoint))
                        {
                            r = LineUtils.NewLineBound(leftPoint, rightPoint);
                        }
                    }
                }
            }
            catch { }
            return r;
        }

        /// <summary>
        /// Cuts the four edges Left–Bottom, Right–Bottom, Left–Top and Right–Top with mainPlane.
        /// The corners come back in the order lower-left, upper-left, upper-right, lower-right,
        /// going around the quad, so index 0 is always the Left–Bottom corner. Returns null if any
        /// edge or any corner cannot be found.
        /// </summary>
        public List<XYZ> GetCornerPointsOfPlanesIntersectingPlane(Plane mainPlane)
        {
            var lowerLeftLine = IntersectionUtils.PlanePlaneIntersection(Left, Bottom);
            var lowerRightLine = IntersectionUtils.PlanePlaneIntersection(Right, Bottom);
            var upperLeftLine = IntersectionUtils.PlanePlaneIntersection(Left, Top);
            var upperRightLine = IntersectionUtils.PlanePlaneIntersection(Right, Top);
            if (lowerLeftLine != null && lowerRightLine != null && upperLeftLine != null && upperRightLine != null)
            {
                var lowerLeftCorner = IntersectionUtils.CurvePlaneIntersection(lowerLeftLine, mainPlane, true);
                var lowerRightCorner = IntersectionUtils.CurvePlaneIntersection(lowerRightLine, mainPlane, true);
                var upperLeftCorner = IntersectionUtils.CurvePlaneIntersection(upperLeftLine, mainPlane, true);
                var upperRightCorner = IntersectionUtils.CurvePlaneIntersection(upperRightLine, mainPlane, true);
                if (lowerLeftCorner != null && lowerRightCorner != null && upperLeftCorner != null && upperRightCorner != null)
                {
                    return new List<XYZ> { lowerLeftCorner, upperLeftCorner, upperRightCorner, lowerRightCorner };
                }
            }
            return null;
        }

        /// <summary>
        /// Sets position with FindPositionByNormal and returns the plane from the overload below.
        /// The two scan differently: the overload returns the first matching plane, while
        /// FindPositionByNormal keeps the last match, so if two planes share a normal the plane and
        /// the position can disagree. When nothing matches, position is None and the result is
        /// null.
        /// </summary>
        public Plane FindPlaneByNormal(XYZ normal, ref CutPosition position)
        {
            position = FindPositionByNormal(normal);
            return FindPlaneByNormal(normal);
        }

        /// <summary>
        /// Returns the first plane whose normal equals the given vector within 0.0001, checking
        /// Left, Right, Top, Bottom, Front, Back; onlySide skips Left and Right. The vector is
        /// compared as given, so a reversed normal does not match. A null normal or no match gives
        /// null.
        /// </summary>
        public Plane FindPlaneByNormal(XYZ normal, bool onlySide = false)
        {
            if (normal != null)
            {
                if (!onlySide)
                {
                    if (Left != null && Left.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                    {
                        return Left;
                    }
                    if (Right != null && Right.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                    {
                        return Right;
                    }
                }
                if (Top != null && Top.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    return Top;
                }
                if (Bottom != null && Bottom.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    return Bottom;
                }
                if (Front != null && Front.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    return Front;
                }
                if (Back != null && Back.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    return Back;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the pair of planes that cross a cut side. For the fence sides (Top, Bottom) the
        /// pair is Front and Back; for TopSide and TableSide (Front, Back) it is Top and Bottom.
        /// Any other position, including Left, Right and None, leaves p1 and p2 unchanged.
        /// </summary>
        public void GetCrossMessPlanes(CutPosition position, ref Plane p1, ref Plane p2)
        {
            if (position == CutPosition.FenceSide || position == CutPosition.FenceOpSide)
            {
                p1 = Front;
                p2 = Back;
            }
            else if (position == CutPosition.TopSide || position == CutPosition.TableSide)
            {
                p1 = Top;
                p2 = Bottom;
            }
        }

        /// <summary>
        /// Looks for a face touching one of the four side planes, testing Bottom, Top, Back, Front
        /// in that order and returning at the first hit with its CutPosition. For each plane, a
        /// face lying on it wins; failing that, a face whose point C is in front of the plane and
        /// within PlaneUtils.TRESHOLD of it is taken. The outer Any test only gates the search, so
        /// a plane can pass it and still yield no face, and then the next plane is tried. No match
        /// or an exception gives false, null outputs and None.
        /// </summary>
        public bool FaceIsOnSidePlane(List<FaceInfo> faces, out FaceInfo fI, out Plane p, out CutPosition position)
        {
            fI = null;
            p = null;
            position = CutPosition.None;
            try
            {
                if (Bottom != null)
                {
                    // A null faces list throws here and is caught, so the method returns false.
                    if (faces.Any((x) => PlaneUtils.IsFaceOnPlane(x.F, Bottom)) || faces.Any((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Bottom)))
                    {
                        fI = faces.Find((x) => PlaneUtils.IsFaceOnPlane(x.F, Bottom));
                        if (fI == null)
                        {
                            // Fallback: a face whose point C is in front of Bottom yet closer to
                            // it than PlaneUtils.TRESHOLD.
                            fI = faces.Find((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Bottom) && ProjectionUtils.PointProjectionOnPlane(Bottom, x.C).DistanceTo(x.C) < PlaneUtils.TRESHOLD);
                        }
                        if (fI != null)
                        {
                            position = CutPosition.FenceOpSide;
                            p = Bottom;
                            return true;
                        }
                    }
                }
                if (Top != null)
                {
                    if (faces.Any((x) => PlaneUtils.IsFaceOnPlane(x.F, Top)) || faces.Any((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Top)))
                    {
                        fI = faces.Find((x) => PlaneUtils.IsFaceOnPlane(x.F, Top));
                        if (fI == null)
                        {
                            fI = faces.Find((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Top) && ProjectionUtils.PointProjectionOnPlane(Top, x.C).DistanceTo(x.C) < PlaneUtils.TRESHOLD);
                        }
                        if (fI != null)
                        {
                            position = CutPosition.FenceSide;
                            p = Top;
                            return true;
                        }
                    }
                }
                if (Back != null)
                {
                    if (faces.Any((x) => PlaneUtils.IsFaceOnPlane(x.F, Back)) || faces.Any((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Back)))
                    {
                        fI = faces.Find((x) => PlaneUtils.IsFaceOnPlane(x.F, Back));
                        if (fI == null)
                        {
                            fI = faces.Find((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Back) && ProjectionUtils.PointProjectionOnPlane(Back, x.C).DistanceTo(x.C) < PlaneUtils.TRESHOLD);
                        }
                        if (fI != null)
                        {
                            position = CutPosition.TableSide;
                            p = Back;
                            return true;
                        }
                    }
                }
                if (Front != null)
                {
                    if (faces.Any((x) => PlaneUtils.IsFaceOnPlane(x.F, Front)) || faces.Any((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Front)))
                    {
                        fI = faces.Find((x) => PlaneUtils.IsFaceOnPlane(x.F, Front));
                        if (fI == null)
                        {
                            fI = faces.Find((x) => PlaneUtils.IsPointInFrontOfPlaneByNormal(x.C, Front) && ProjectionUtils.PointProjectionOnPlane(Front, x.C).DistanceTo(x.C) < PlaneUtils.TRESHOLD);
                        }
                        if (fI != null)
                        {
                            position = CutPosition.TopSide;
                            p = Front;
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Single-face version: only the on-plane test is used, and Left and Right are checked
        /// after the four side planes, returning true at the first plane the face lies on. A null f
        /// throws on f.F and is caught, giving false.
        /// </summary>
        public bool FaceIsOnSidePlane(FaceInfo f)
        {
            try
            {
                if (Bottom != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Bottom))
                    {
                        return true;
                    }
                }
                if (Top != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Top))
                    {
                        return true;
                    }
                }
                if (Back != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Back))
                    {
                        return true;
                    }
                }
                if (Front != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Front))
                    {
                        return true;
                    }
                }
                if (Left != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Left))
                    {
                        return true;
                    }
                }
                if (Right != null)
                {
                    if (PlaneUtils.IsFaceOnPlane(f.F, Right))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Intersects the curve with each non-null plane and returns a tuple of position, plane and
        /// hit point for each hit, in the order Left, Right, Top, Bottom, Front, Back;
        /// onlySidePlanes drops Left and Right. When includeOnlyIntersectionsInsideBoundig is set,
        /// a hit is kept only if IsPointInside accepts it, with checkOnPlane passed through. The
        /// intersection here is called without the third flag used elsewhere. When nothing is hit,
        /// the list is empty, not null.
        /// </summary>
        public List<Tuple<CutPosition, Plane, XYZ>> FindIntersectingPlanes(Curve hitTest, Boolean includeOnlyIntersectionsInsideBoundig = false, Boolean checkOnPlane = true, Boolean onlySidePlanes = false)
        {
            var r = new List<Tuple<CutPosition, Plane, XYZ>>();
            if (!onlySidePlanes)
            {
                if (Left != null)
                {
                    var intPosL = IntersectionUtils.CurvePlaneIntersection(hitTest, Left);
                    if (intPosL != null)
                    {
                        if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosL, checkOnPlane))
                        {
                            r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.Left, Left, intPosL));
                        }
                    }
                }
                if (Right != null)
                {
                    var intPosR = IntersectionUtils.CurvePlaneIntersection(hitTest, Right);
                    if (intPosR != null)
                    {
                        if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosR, checkOnPlane))
                        {
                            r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.Right, Right, intPosR));
                        }
                    }
                }
            }
            if (Top != null)
            {
                var intPosT = IntersectionUtils.CurvePlaneIntersection(hitTest, Top);
                if (intPosT != null)
                {
                    if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosT, checkOnPlane))
                    {
                        r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.FenceSide, Top, intPosT));
                    }
                }
            }
            if (Bottom != null)
            {
                var intPosTO = IntersectionUtils.CurvePlaneIntersection(hitTest, Bottom);
                if (intPosTO != null)
                {
                    if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosTO, checkOnPlane))
                    {
                        r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.FenceOpSide, Bottom, intPosTO));
                    }
                }
            }
            if (Front != null)
            {
                var intPosF = IntersectionUtils.CurvePlaneIntersection(hitTest, Front);
                if (intPosF != null)
                {
                    if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosF, checkOnPlane))
                    {
                        r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.TopSide, Front, intPosF));
                    }
                }
            }
            if (Back != null)
            {
                var intPosB = IntersectionUtils.CurvePlaneIntersection(hitTest, Back);
                if (intPosB != null)
                {
                    if (!includeOnlyIntersectionsInsideBoundig || IsPointInside(intPosB, checkOnPlane))
                    {
                        r.Add(new Tuple<CutPosition, Plane, XYZ>(CutPosition.TableSide, Back, intPosB));
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// True when PlaneUtils.IsCurveOnPlane places the curve on Back, Front, Bottom or Top; Left
        /// and Right are not tested.
        /// </summary>
        public bool LineLiesOnSidePlane(Curve c)
        {
            return PlaneUtils.IsCurveOnPlane(Back, c) ||
                PlaneUtils.IsCurveOnPlane(Front, c) ||
                PlaneUtils.IsCurveOnPlane(Bottom, c) ||
                PlaneUtils.IsCurveOnPlane(Top, c);
        }

        /// <summary>
        /// Picks a curve by plane priority: Left, then Top, then Right, then Bottom; within one
        /// plane the earliest curve in the list wins. Front and Back are never tried, and the
        /// result is null when no curve matches.
        /// </summary>
        public Curve FindOuterCurveByPriority(List<Curve> curves)
        {
            Curve c = curves.Find((x) => PlaneUtils.LineLiesOnThePlane(Left, x));
            if (c == null)
            {
                c = curves.Find((x) => PlaneUtils.LineLiesOnThePlane(Top, x));
                if (c == null)
                {
                    c = curves.Find((x) => PlaneUtils.LineLiesOnThePlane(Right, x));
                    if (c == null)
                    {
                        c = curves.Find((x) => PlaneUtils.LineLiesOnThePlane(Bottom, x));
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Checks a single crossing point of the curve. A hit on Back, or else on Front, must not
        /// be in front of Top or Bottom and must lie within distanceTolerance of both Top and
        /// Bottom. If neither Back nor Front is hit, a hit on Top, or else Bottom, is checked the
        /// same way against Back and Front. No hit at all gives false. With the default tolerance
        /// of 0, the point must be at zero distance from both planes, as judged by IsLessOrEqual.
        /// </summary>
        public bool LineIntersectsSidePlaneInBoundsOfPerpendicularPlanes(Document doc, Curve c, double distanceTolerance = 0)
        {
            Boolean r = false;
            XYZ intersection = null;
            var backIntersection = IntersectionUtils.CurvePlaneIntersection(c, Back);
            var frontIntersection = IntersectionUtils.CurvePlaneIntersection(c, Front);
            if (backIntersection != null || frontIntersection != null)
            {
                intersection = backIntersection != null ? backIntersection : frontIntersection;
                r = !PlaneUtils.IsPointInFrontOfPlaneByNormal(intersection, Top) && !PlaneUtils.IsPointInFrontOfPlaneByNormal(intersection, Bottom);
                if (r)
                {
                    r = ProjectionUtils.PointProjectionOnPlane(Top, intersection).DistanceTo(intersection).IsLessOrEqual(distanceTolerance) && 
                        ProjectionUtils.PointProjectionOnPlane(Bottom, intersection).DistanceTo(intersection).IsLessOrEqual(distanceTolerance);
                }
            }
            else
            {
                var bottomPoint = IntersectionUtils.CurvePlaneIntersection(c, Bottom);
                var topPoint = IntersectionUtils.CurvePlaneIntersection(c, Top);
                if (topPoint != null || bottomPoint != null)
                {
                    intersection = topPoint != null ? topPoint : bottomPoint;
                    r = !PlaneUtils.IsPointInFrontOfPlaneByNormal(intersection, Back) && !PlaneUtils.IsPointInFrontOfPlaneByNormal(intersection, Front);
                    if (r)
                    {
                        r = ProjectionUtils.PointProjectionOnPlane(Back, intersection).DistanceTo(intersection).IsLessOrEqual(distanceTolerance) &&
                            ProjectionUtils.PointProjectionOnPlane(Front, intersection).DistanceTo(intersection).IsLessOrEqual(distanceTolerance);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Builds a rotation by rotationAngle about an axis along Front's normal through the
        /// Left–Bottom corner on Back, which is index 0 of
        /// GetCornerPointsOfPlanesIntersectingPlane. All six planes must be set and all four
        /// corners found, because the corner list is indexed without a null check.
        /// </summary>
        public Transform CreateRotationTranformByLeftLowerCorner(double rotationAngle)
        {
            var cornerPoints = GetCornerPointsOfPlanesIntersectingPlane(Back);
            return Transform.CreateRotationAtPoint(Front.Normal, rotationAngle, cornerPoints[0]);
        }

        /// <summary>
        /// Rebuilds Left, Right, Bottom and Top from their transformed normals and origins; each of
        /// the four must be non-null. Front and Back are not moved, AppliedTransform is not
        /// updated, and any edge or center lines already cached keep their old values.
        /// </summary>
        public void TransformPlanes(Transform transform)
        {
            Left = PlaneUtils.NewPlane(transform.OfVector(Left.Normal), transform.OfPoint(Left.Origin));
            Right = PlaneUtils.NewPlane(transform.OfVector(Right.Normal), transform.OfPoint(Right.Origin));
            Bottom = PlaneUtils.NewPlane(transform.OfVector(Bottom.Normal), transform.OfPoint(Bottom.Origin));
            Top = PlaneUtils.NewPlane(transform.OfVector(Top.Normal), transform.OfPoint(Top.Origin));
        }

        /// <summary>
        /// Stores the transform and replaces each non-null plane with the result of
        /// TransformUtils.GetPlaneTransformed. AppliedTransform keeps only the latest transform,
        /// while each call transforms the current planes, so calling twice moves them twice. Lines
        /// already cached are not reset, and StartPlaneForDistance and EndPlaneForDistance are left
        /// as they were.
        /// </summary>
        public void ApplyTransform(Transform linkedTransfom)
        {
            AppliedTransform = linkedTransfom;
            if (Left != null) Left = TransformUtils.GetPlaneTransformed(Left, linkedTransfom);
            if (Right != null) Right = TransformUtils.GetPlaneTransformed(Right, linkedTransfom);
            if (Top != null) Top = TransformUtils.GetPlaneTransformed(Top, linkedTransfom);
            if (Bottom != null) Bottom = TransformUtils.GetPlaneTransformed(Bottom, linkedTransfom);
            if (Front != null) Front = TransformUtils.GetPlaneTransformed(Front, linkedTransfom);
            if (Back != null) Back = TransformUtils.GetPlaneTransformed(Back, linkedTransfom);
        }

        /// <summary>
        /// Returns the first point that is in front of none of the planes; this is the
        /// IsPointInside test without checkOnPlane. AllPlanes is rebuilt for each point tested.
        /// With no planes set, All is true for every point, so the first point is returned. A null
        /// or empty list, no match, or an exception gives null.
        /// </summary>
        public XYZ FindPointInsideBoundary(List<XYZ> points)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(points))
                {
                    return points.Find((p) => AllPlanes.All((plane) => !PlaneUtils.IsPointInFrontOfPlaneByNormal(p, plane)));
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// A point counts as inside when IsPointInFrontOfPlaneByNormal is false for every non-null
        /// plane, with checkOnPlane passed to that test. A null point or an exception gives false.
        /// With no planes set, any non-null point counts as inside.
        /// </summary>
        public Boolean IsPointInside(XYZ p, Boolean checkOnPlane = true)
        {
            try
            {
                if (p != null)
                {
                    return AllPlanes.All((plane) => !PlaneUtils.IsPointInFrontOfPlaneByNormal(p, plane, checkOnPlane));
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns the first of Top, Bottom, Front and Back whose normal lies at π/2 from the cut
        /// plane's normal, measured on the plane with normal Right.Normal and compared with
        /// IsDoublesEqual. Revit's AngleOnPlaneTo gives an angle from 0 to 2π, so a plane at 3π/2
        /// is not chosen and only one neighbour qualifies. Right must be set, and cutPositionPlane
        /// must be non-null.
        /// </summary>
        public Plane FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(Plane cutPositionPlane)
        {
            if (Right != null)
            {
                if (Top != null && (cutPositionPlane.Normal.AngleOnPlaneTo(Top.Normal, Right.Normal)).IsDoublesEqual(Math.PI / 2))
                {
                    return Top;
                }
                else if (Bottom != null && (cutPositionPlane.Normal.AngleOnPlaneTo(Bottom.Normal, Right.Normal)).IsDoublesEqual(Math.PI / 2))
                {
                    return Bottom;
                }
                else if (Front != null && (cutPositionPlane.Normal.AngleOnPlaneTo(Front.Normal, Right.Normal)).IsDoublesEqual(Math.PI / 2))
                {
                    return Front;
                }
                else if (Back != null && (cutPositionPlane.Normal.AngleOnPlaneTo(Back.Normal, Right.Normal)).IsDoublesEqual(Math.PI / 2))
                {
                    return Back;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a CutPosition to its plane: FenceOpSide to Bottom, FenceSide to Top, TableSide to
        /// Back, TopSide to Front, and Left and Right to themselves. None or any other value gives
        /// null.
        /// </summary>
        public Plane GetBoundingPlaneByPosition(CutPosition position)
        {
            if (position == CutPosition.FenceOpSide)
            {
                return Bottom;
            }
            else if (position == CutPosition.FenceSide)
            {
                return Top;
            }
            else if (position == CutPosition.TableSide)
            {
                return Back;
            }
            else if (position == CutPosition.TopSide)
            {
                return Front;
            }
            else if (position == CutPosition.Left)
            {
                return Left;
            }
            else if (position == CutPosition.Right)
            {
                return Right;
            }
            return null;
        }

        /// <summary>
        /// Picks the plane whose normal makes the smallest angle with basisX by GetSmallestAngle,
        /// scanning Left, Right, Top, Bottom, Front, Back. IsLessOrEqual lets a later plane replace
        /// an earlier one on a tie. Back's angle is not stored because Back is the last candidate.
        /// The result is null when all planes are null.
        /// </summary>
        public Plane FindPlaneBySmallestAngleToDir(XYZ basisX)
        {
            Plane pl = null;
            var angleRes = double.MaxValue;
            if (Left != null)
            {
                angleRes = basisX.GetSmallestAngle(Left.Normal);
                pl = Left;
            }
            if (Right != null && (basisX.GetSmallestAngle(Right.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Right.Normal);
                pl = Right;
            }
            if (Top != null && (basisX.GetSmallestAngle(Top.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Top.Normal);
                pl = Top;
            }
            if (Bottom != null && (basisX.GetSmallestAngle(Bottom.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Bottom.Normal);
                pl = Bottom;
            }
            if (Front != null && (basisX.GetSmallestAngle(Front.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Front.Normal);
                pl = Front;
            }
            if (Back != null && (basisX.GetSmallestAngle(Back.Normal)).IsLessOrEqual(angleRes))
            {
                pl = Back;
            }
            return pl;
        }

        /// <summary>
        /// Needs Right; without it the result is null and position is None. An exact normal match
        /// from FindPlaneByNormal is taken first, with position from FindPositionByNormal.
        /// Otherwise each plane is scored by the angle from its normal to v on the plane with
        /// normal Right.Normal; the smallest wins, later planes take ties, and position is set to
        /// match. Because that angle runs from 0 to 2π, a small offset in the other rotational
        /// direction scores close to 2π and loses.
        /// </summary>
        public Plane FindPlaneBySmallestAngleToDirInRegardsOfRightPlane(XYZ v, out CutPosition position)
        {
            position = CutPosition.None;
            if (Right != null)
            {
                var pl = FindPlaneByNormal(v, ref position);
                if (pl == null)
                {
                    var angleRes = double.MaxValue;
                    if (Top != null && (Top.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Top.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Top;
                        position = CutPosition.FenceSide;
                    }
                    if (Bottom != null && (Bottom.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Bottom.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Bottom;
                        position = CutPosition.FenceOpSide;
                    }
                    if (Front != null && (Front.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Front.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Front;
                        position = CutPosition.TopSide;
                    }
                    if (Back != null && (Back.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Back.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Back;
                        position = CutPosition.TableSide;
                    }
                    if (Left != null && (Left.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Left.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Left;
                        position = CutPosition.Left;
                    }
                    if (Right != null && (Right.Normal.AngleOnPlaneTo(v, Right.Normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = Right.Normal.AngleOnPlaneTo(v, Right.Normal);
                        pl = Right;
                        position = CutPosition.Right;
                    }
                }
                return pl;
            }
            return null;
        }

        /// <summary>
        /// Builds the six planes around a point set. After duplicate points are removed, one point
        /// is found for each frame direction (±BottomToTop, ±LeftToRight, ±Normal), and a plane is
        /// placed through it whose normal is the negation of that direction. The constructor
        /// receives them as: Left from the +LeftToRight point, Right from −LeftToRight, Top from
        /// −BottomToTop, Bottom from +BottomToTop, Front from −Normal and Back from +Normal,
        /// whatever the locals are called. A null or empty list, or an exception, gives null.
        /// </summary>
        public static BoundingPlanes Create(List<XYZ> points, FrameVectorBase fv)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(points))
                {
                    points = points.GetDistinctPoints();
                    var topPoint = PointUtils.FindPoint(points, fv.BottomToTop);
                    var t = PlaneUtils.NewPlane(fv.BottomToTop.Negate(), topPoint);
                    var bottomPoint = PointUtils.FindPoint(points, fv.BottomToTop.Negate());
                    var b = PlaneUtils.NewPlane(fv.BottomToTop, bottomPoint);
                    var backPoint = PointUtils.FindPoint(points, fv.LeftToRight);
                    var l = PlaneUtils.NewPlane(fv.LeftToRight.Negate(), backPoint);
                    var frontPoint = PointUtils.FindPoint(points, fv.LeftToRight.Negate());
                    var r = PlaneUtils.NewPlane(fv.LeftToRight, frontPoint);
                    var leftPoint = PointUtils.FindPoint(points, fv.Normal.Negate());
                    var ba = PlaneUtils.NewPlane(fv.Normal, leftPoint);
                    var rightPoint = PointUtils.FindPoint(points, fv.Normal);
                    var f = PlaneUtils.NewPlane(fv.Normal.Negate(), rightPoint);
                    return new BoundingPlanes(l, r, b, t, ba, f);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Looks up the plane for the position and delegates to the Plane overload. A position with
        /// no plane leaves both refs unchanged, and exceptions are swallowed.
        /// </summary>
        public void FindLeftRightSidePlanesForCutPossition(CutPosition cutPosition, ref Plane leftPlane, ref Plane rightPlane)
        {
            try
            {
                var positionPlane = GetBoundingPlaneByPosition(cutPosition);
                if (positionPlane != null)
                {
                    FindLeftRightSidePlanesForCutPossition(positionPlane, ref leftPlane, ref rightPlane);
                }
            }
            catch { }
        }
        /// <summary>
        /// rightPlane is the neighbour at π/2 about Right's normal, from
        /// FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane, and leftPlane is the plane whose
        /// normal is exactly its reverse. Example: if Front is found, leftPlane is the plane with
        /// normal −Front.Normal, which for planes from Create is Back. If no right plane is found,
        /// leftPlane is left untouched; if no reverse plane exists, leftPlane becomes null.
        /// </summary>
        public void FindLeftRightSidePlanesForCutPossition(Plane cutPositionPlane, ref Plane leftPlane, ref Plane rightPlane)
        {
            try
            {
                rightPlane = FindPlaneWith90DegAngleToPlaneInRegardsOfRightPlane(cutPositionPlane);
                if (rightPlane != null)
                {
                    leftPlane = FindPlaneByNormal(rightPlane.Normal.Negate());
                }
            }
            catch { }
        }

        /// <summary>
        /// Collects the points of all curves with GetPointsOfCurves and builds the planes from them
        /// along pv.FrameVectorsBase.
        /// </summary>
        public static BoundingPlanes Create(List<Curve> curves, PositionVectors pv)
        {
            var points = curves.GetPointsOfCurves(true, true, false);
            return Create(points, pv.FrameVectorsBase);
        }

        /// <summary>
        /// Returns the CutPosition of the plane whose normal matches within 0.0001. Every plane is
        /// checked and later matches overwrite earlier ones, so the last match in the order Left,
        /// Right, Top, Bottom, Front, Back wins. The result is None when nothing matches or normal
        /// is null.
        /// </summary>
        public CutPosition FindPositionByNormal(XYZ normal)
        {
            var r = CutPosition.None;
            if (normal != null)
            {
                if (Left != null && Left.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.Left;
                }
                if (Right != null && Right.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.Right;
                }
                if (Top != null && Top.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.FenceSide;
                }
                if (Bottom != null && Bottom.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.FenceOpSide;
                }
                if (Front != null && Front.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.TopSide;
                }
                if (Back != null && Back.Normal.IsTwoPointsEqualByDoubleComparison(normal, 0.0001))
                {
                    r = CutPosition.TableSide;
                }
            }
            return r;
        }

        /// <summary>
        /// Returns the plane closest to p, measured from p to its projection on each plane. Ties go
        /// to the later plane in AllPlanes order because of IsLessOrEqual, and the result is null
        /// when no plane is set. Example: a point 1 from Top and 3 from Left gives Top.
        /// </summary>
        public Plane FindNearestPlaneToPoint(XYZ p)
        {
            Plane r = null;
            double minDist = double.MaxValue;
            foreach (var plane in AllPlanes)
            {
                var dist = p.DistanceTo(ProjectionUtils.PointProjectionOnPlane(plane, p));
                if (dist.IsLessOrEqual(minDist))
                {
                    minDist = dist;
                    r = plane;
                }
            }
            return r;
        }

        /// <summary>
        /// Same as FindNearestPlaneToPoint but only over Top, Bottom, Front and Back, so a point
        /// nearest to Left or Right still gets one of these four.
        /// </summary>
        public Plane FindNearestSidePlaneToPoint(XYZ p)
        {
            Plane r = null;
            double minDist = double.MaxValue;
            foreach (var plane in SidePlanes)
            {
                var dist = p.DistanceTo(ProjectionUtils.PointProjectionOnPlane(plane, p));
                if (dist.IsLessOrEqual(minDist))
                {
                    minDist = dist;
                    r = plane;
                }
            }
            return r;
        }

        /// <summary>
        /// Same smallest-angle scan as FindPlaneBySmallestAngleToDir, limited to Top, Bottom, Front
        /// and Back, with later planes taking ties.
        /// </summary>
        public Plane FindSidePlaneBySmallestAngleToDir(XYZ basisX)
        {
            Plane pl = null;
            var angleRes = double.MaxValue;
            if (Top != null && (basisX.GetSmallestAngle(Top.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Top.Normal);
                pl = Top;
            }
            if (Bottom != null && (basisX.GetSmallestAngle(Bottom.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Bottom.Normal);
                pl = Bottom;
            }
            if (Front != null && (basisX.GetSmallestAngle(Front.Normal)).IsLessOrEqual(angleRes))
            {
                angleRes = basisX.GetSmallestAngle(Front.Normal);
                pl = Front;
            }
            if (Back != null && (basisX.GetSmallestAngle(Back.Normal)).IsLessOrEqual(angleRes))
            {
                pl = Back;
            }
            return pl;
        }

        /// <summary>
        /// Works in three stages, each over Top, Bottom, Front and Back only. First it looks for an
        /// exact normal match for basisX. Next, basisX is projected onto the plane through the
        /// origin with the given normal, normalized and matched exactly again. Last, the plane with
        /// the smallest angle to basisX measured on that plane wins, with later planes taking ties.
        /// </summary>
        public Plane FindSidePlaneBySmallestAngleToDir(XYZ basisX, XYZ normal)
        {
            var pl = FindPlaneByNormal(basisX, onlySide: true);
            if (pl == null)
            {
                var sideP = PlaneUtils.NewPlane(normal, XYZ.Zero);
                // The null-conditional skips the second exact match when GetVectorOnPlane returns
                // null.
                var onP = basisX.GetVectorOnPlane(sideP)?.Normalize();
                if (onP != null)
                {
                    pl = FindPlaneByNormal(onP, onlySide: true);
                }
                if(pl == null)
                {
                    var angleRes = double.MaxValue;
                    if (Top != null && (basisX.GetSmallestAngleOnPlane(Top.Normal, normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = basisX.GetSmallestAngleOnPlane(Top.Normal, normal);
                        pl = Top;
                    }
                    if (Bottom != null && (basisX.GetSmallestAngleOnPlane(Bottom.Normal, normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = basisX.GetSmallestAngleOnPlane(Bottom.Normal, normal);
                        pl = Bottom;
                    }
                    if (Front != null && (basisX.GetSmallestAngleOnPlane(Front.Normal, normal)).IsLessOrEqual(angleRes))
                    {
                        angleRes = basisX.GetSmallestAngleOnPlane(Front.Normal, normal);
                        pl = Front;
                    }
                    if (Back != null && (basisX.GetSmallestAngleOnPlane(Back.Normal, normal)).IsLessOrEqual(angleRes))
                    {
                        pl = Back;
                    }
                }
            }
            return pl;
        }

        /// <summary>
        /// Makes Left the start plane and Right the end plane. The two properties hold the plane
        /// objects that Left and Right reference at this moment; ApplyTransform and TransformPlanes
        /// reassign only the face properties and do not update these.
        /// </summary>
        public static void SetStartPlaneAsLeft(BoundingPlanes bp)
        {
            bp.StartPlaneForDistance = bp.Left;
            bp.EndPlaneForDistance = bp.Right;
        }

        /// <summary>
        /// Mirror of SetStartPlaneAsLeft: Right becomes the start plane and Left the end plane,
        /// captured the same way.
        /// </summary>
        public static void SetStartPlaneAsRight(BoundingPlanes bp)
        {
            bp.StartPlaneForDistance = bp.Right;
            bp.EndPlaneForDistance = bp.Left;
        }
    }
}
