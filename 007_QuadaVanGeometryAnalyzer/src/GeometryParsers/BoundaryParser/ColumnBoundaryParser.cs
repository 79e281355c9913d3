/*
 * Computes six bounding planes for a column-like solid and sorts its faces into side lists, in the
 * same two-step order: CalculateBoundingPlanes stores BP, then CalculateBoundingFaces reads it.
 * When a location line is given, it replaces the Back and Front planes, placing them at the
 * solid's extreme points along global Z. All six face lists come from GetBoundingFacesByPlane,
 * which returns either every flush face or at most one fallback face. Normals and centres are read
 * through T, and each method catches its own exceptions, leaving partial results instead of
 * throwing.
 */
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser
{
    //-----------------------------------------------------------------------------------
    public class ColumnBoundaryParser : ISolidBoundaryParser
    {
        #region Properties

        /// <summary>
        /// Starts as identity, and the constructor replaces it with the caller's transform used for
        /// normals, centres and extreme points.
        /// </summary>
        private Autodesk.Revit.DB.Transform _t = Autodesk.Revit.DB.Transform.Identity;
        /// <summary>
        /// Written by CalculateBoundingPlanes and required by CalculateBoundingFaces.
        /// </summary>
        public BoundingPlanes BP { get; set; }
        public BoundingFaces BF { get; set; }
        public Document Doc { get; set; }
        public Autodesk.Revit.DB.Transform T { get { return _t; } set { _t = value; } }
        public PositionVectors PV { get; set; }
        #endregion

        //-----------------------------------------------------------------------------------
        public ColumnBoundaryParser(Document doc, PositionVectors pv, Autodesk.Revit.DB.Transform t)
        {
            Doc = doc;
            T = t;
            PV = pv;
        }

        //-----------------------------------------------------------------------------------
        public void CalculateBoundingPlanes(List<FaceInfo> facesAll, Line locationLine = null)
        {
            try
            {
                Plane planeLeft = PlaneUtils.NewPlane(PV.Left, XYZ.Zero);
                Plane planeTop = PlaneUtils.NewPlane(PV.Top, XYZ.Zero);
                Plane planeFront = PlaneUtils.NewPlane(PV.Front, XYZ.Zero);

                //--- front-back 
                Plane planeBack = null;
                Plane planeFront2 = null;
                CalculateBoundingPlanesByDirection(PV.Front, PV.Back, facesAll, ref planeBack, ref planeFront2, planeFront);
                PointAndItem mdpLeft, mdpRight;
                // Extreme points along global Z across all faces. They only affect the result when
                // locationLine is supplied.
                PointAndItem.GetMostDistantPointsByDirection(facesAll.Select(fi=>fi.F).ToList(), Autodesk.Revit.DB.XYZ.BasisZ.Normalize(), T, out mdpLeft, out mdpRight);
                // With a location line, the Back/Front pair found just above is overwritten.
                // planeBack faces against the line direction through mdpRight, and planeFront2
                // faces along it through mdpLeft, so the planes sit at the Z extremes but are
                // oriented by the line.
                if (locationLine != null)
                {
                    planeBack = PlaneUtils.NewPlane(locationLine.Direction.Negate(), mdpRight.Point);
                    planeFront2 = PlaneUtils.NewPlane(locationLine.Direction, mdpLeft.Point);
                }

                //--- top-bottom
                Plane planeTop2 = null;
                Plane planeBottom = null;
                CalculateBoundingPlanesByDirection(PV.Top, PV.Bottom, facesAll, ref planeTop2, ref planeBottom, planeTop);

                //--- left-right
                Plane planeRight = null;
                Plane planeLeft2 = null;
                // Left/right always comes from face extremes here. The location line is not used
                // for this pair.
                CalculateBoundingPlanesByDirection(PV.Left, PV.Right, facesAll, ref planeRight, ref planeLeft2, planeLeft);

                // Assigned last, so an exception earlier in this method keeps the previous BP.
                BP = new BoundingPlanes(planeRight, planeLeft2,
                    planeTop2, planeBottom, planeBack, planeFront2);
            }
            catch
            {
            }
        }

        //-----------------------------------------------------------------------------------
        private void CalculateBoundingPlanesByDirection(XYZ directionLeft, XYZ directionRight, List<FaceInfo> faces,
            ref Plane leftPlane, ref Plane rightPlane, Plane mainPlane)
        {
            try
            {
                PointAndItem mdpLeft, mdpRight;
                var facesLeft = FaceInfo.FindFacesByDirectionAndNegate(directionLeft, null, faces);

                // Extreme points along directionLeft over all faces, taken through T. They are
                // later matched against the facesLeft candidates after mapping back with
                // T.Inverse.
                PointAndItem.GetMostDistantPointsByDirection(faces.Select(x => x.F).ToList(), directionLeft, T, out mdpLeft, out mdpRight);
                FaceInfo fiMinLeft = null;
                FaceInfo fiMaxRight = null;
                if (T != Autodesk.Revit.DB.Transform.Identity)
                {
                    fiMinLeft = facesLeft.Find(x => x.F.IsPointOnFace(T.Inverse.OfPoint(mdpLeft.Point)));
                    fiMaxRight = facesLeft.Find(x => x.F.IsPointOnFace(T.Inverse.OfPoint(mdpRight.Point)));
                }
                else
                {
                    fiMinLeft = facesLeft.Find(x => x.F.IsPointOnFace(mdpLeft.Point));
                    fiMaxRight = facesLeft.Find(x => x.F.IsPointOnFace(mdpRight.Point));
                }


                // Prefers the untransformed origin of the face holding the extreme point, and
                // falls back to the point itself when no candidate face contains it.
                if (fiMaxRight != null)
                {
                    XYZ origin = fiMaxRight.F.GetNotTransformedOrigin();
                    leftPlane = PlaneUtils.NewPlane(directionLeft, origin);
                }
                else
                {
                    leftPlane = PlaneUtils.NewPlane(directionLeft, mdpRight.Point);
                }

                if (fiMinLeft != null)
                {
                    XYZ origin = fiMinLeft.F.GetNotTransformedOrigin();
                    rightPlane = PlaneUtils.NewPlane(directionRight, origin);
                }
                else
                {
                    rightPlane = PlaneUtils.NewPlane(directionRight, mdpLeft.Point);
                }
            }
            catch
            {
            }
        }

        //-----------------------------------------------------------------------------------
        public void CalculateBoundingFaces(List<FaceInfo> facesAll)
        {
            // Created before the try, so BF exists even when BP is null. Lists filled before an
            // exception keep their faces.
            BF = new BoundingFaces();
            try
            {
                // Every side uses BP.Left as mainPlane and the other five planes as exclusions.
                BF.LeftFaces.AddRange(GetBoundingFacesByPlane(
                BP.Left, facesAll, BP.Left, new List<Plane>() { BP.Bottom, BP.Top, BP.Back, BP.Front, BP.Right }));

                BF.RightFaces.AddRange(GetBoundingFacesByPlane(
                    BP.Right, facesAll, BP.Left, new List<Plane>() { BP.Bottom, BP.Top, BP.Back, BP.Front, BP.Left }));

                BF.BottomFaces.AddRange(GetBoundingFacesByPlane(
                    BP.Bottom, facesAll, BP.Left, new List<Plane>() { BP.Right, BP.Top, BP.Back, BP.Front, BP.Left }));

                BF.TopFaces.AddRange(GetBoundingFacesByPlane(
                    BP.Top, facesAll, BP.Left, new List<Plane>() { BP.Bottom, BP.Right, BP.Back, BP.Front, BP.Left }));

                BF.BackFaces.AddRange(GetBoundingFacesByPlane(
                    BP.Back, facesAll, BP.Left, new List<Plane>() { BP.Front, BP.Top, BP.Bottom, BP.Right, BP.Left }));

                BF.FrontFaces.AddRange(GetBoundingFacesByPlane(
                    BP.Front, facesAll, BP.Left, new List<Plane>() { BP.Back, BP.Top, BP.Bottom, BP.Right, BP.Left }));
                // Skipped if collecting any list threw.
                OrderFacesByDirections();
            }
            catch
            {
            }
        }
        //-----------------------------------------------------------------------------------
        private void OrderFacesByDirections()
        {
            try
            {
                // Each list with two or more faces is sorted by face centre along PV.Right.
                // BottomFaces is not reordered here and keeps its collection order.
                if (!CollectionUtils.IsNullOrEmptyIList(BF.LeftFaces) && BF.LeftFaces.Count > 1)
                {
                    BF.LeftFaces = FaceInfo.OrderFacesByDirectionByFaceCenter(BF.LeftFaces, XYZ.Zero, PV.Right);
                }
                if (!CollectionUtils.IsNullOrEmptyIList(BF.RightFaces) && BF.RightFaces.Count > 1)
                {
                    BF.RightFaces = FaceInfo.OrderFacesByDirectionByFaceCenter(BF.RightFaces, XYZ.Zero, PV.Right);
                }
                if (!CollectionUtils.IsNullOrEmptyIList(BF.BackFaces) && BF.BackFaces.Count > 1)
                {
                    BF.BackFaces = FaceInfo.OrderFacesByDirectionByFaceCenter(BF.BackFaces, XYZ.Zero, PV.Right);
                }

                if (!CollectionUtils.IsNullOrEmptyIList(BF.FrontFaces) && BF.FrontFaces.Count > 1)
                {
                    BF.FrontFaces = FaceInfo.OrderFacesByDirectionByFaceCenter(BF.FrontFaces, XYZ.Zero, PV.Right);
                }
                if (!CollectionUtils.IsNullOrEmptyIList(BF.TopFaces) && BF.TopFaces.Count > 1)
                {
                    BF.TopFaces = FaceInfo.OrderFacesByDirectionByFaceCenter(BF.TopFaces, XYZ.Zero, PV.Right);
                }
            }
            catch
            {
            }
        }

        //-----------------------------------------------------------------------------------
        private List<FaceInfo> GetBoundingFacesByPlane(Plane boundingPlane, List<FaceInfo> facesAll,
            Plane mainPlane, List<Plane> remainingSidePlanes, bool draw = false)
        {
            // Null if the first lookup throws, so callers may receive null.
            List<FaceInfo> faces = null;
            try
            {
                var facesAllSameNormal = FaceInfo.FindFacesByDirection(boundingPlane.Normal, null, facesAll);      // speed up the process

                // Flush faces sharing the plane's normal win outright. The fallback below runs
                // only when there are none.
                if (!CollectionUtils.IsNullOrEmptyIList(facesAllSameNormal))
                {
                    faces = facesAllSameNormal.FindAll(f => f.F.IsFaceOnPlane(boundingPlane));
                }
                if (CollectionUtils.IsNullOrEmptyIList(faces))
                {
                    // cancels out with mainplane normal
                    faces = facesAll.FindAll(x => !x.F.GetNormal(T).GetVectorOnPlane(mainPlane).IsAlmostEqualTo(x.F.GetNormal(T)));

                    // Second filter, tried only when the first keeps nothing. It subtracts
                    // mainPlane's normal Z from the transformed normal and keeps faces where the
                    // result differs from the untransformed normalized normal. Example: mainPlane
                    // normal (0,0,1) and face normal (1,0,0) give (1,0,-1), which differs from
                    // (1,0,0), so the face stays.
                    if (faces.Count == 0)
                    {
                        faces = facesAll.FindAll(x => !(new XYZ(
                                x.F.GetNormal(T).X,
                                x.F.GetNormal(T).Y,
                                x.F.GetNormal(T).Z - mainPlane.Normal.Z)).IsAlmostEqualTo(x.F.GetNormal().Normalize()));
                    }

                    // removes faces lying on the remaining side planes
                    faces.RemoveAll(x => remainingSidePlanes.Any(p => x.F.IsFaceOnPlane(p)));
                    
                    // removes faces whose normal line does not reach the plane     
                    faces.RemoveAll(x => IntersectionUtils.CurvePlaneIntersection(
                        LineUtils.NewLineBound(x.F.GetFaceCenter(T), x.F.GetFaceCenter(T) + x.F.GetNormal(T) * 1000000),
                        boundingPlane, false) == null);

                    // Multiple survivors collapse to the face whose normal is closest in angle to
                    // the plane normal.
                    if (faces.Count > 1)
                    {
                        faces = FindFaceWithSmallesAngleToPlane(boundingPlane, faces);
                    }
                }
            }
            catch
            {
            }
            return faces;
        }

        //-----------------------------------------------------------------------------------
        public static bool IsUnboundLineFromFaceCenterIntersecting(FaceInfo fi, XYZ dir,
            List<FaceInfo> faces)
        {
            try
            {
                // Builds a line through the face centre that extends 100000 units each way along
                // dir. Only other faces (by GUID) are tested.
                Line l = LineUtils.NewLine(fi.C, fi.C + dir * 1, true);
                l = LineUtils.LengthenLine(l, 100000, 100000);
                foreach (var fiOther in faces)
                {
                    if (fiOther.GUID != fi.GUID)
                    {
                        var pointList = IntersectionUtils.FindIntersectionMethod(l, fiOther.F);
                        // Intersection points lying on an edge of the other face do not count, so
                        // touching at a shared edge is not a hit.
                        if (!CollectionUtils.IsNullOrEmptyIList(pointList) &&
                            pointList.Any(x => !fiOther.EdgesAll.Any(e => e.AsCurve().IsOnCurve(x))))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
            }
            // An exception is reported as an intersection.
            return true;
        }

        //-----------------------------------------------------------------------------------
        public static bool IsLenghtenedLineFromFaceCenterIntersecting(FaceInfo fi, XYZ dir,
            List<FaceInfo> faces)
        {
            try
            {
                // Single-direction variant: 1000000 units forward from C, with the same edge and
                // GUID rules.
                Line l = LineUtils.NewLine(fi.C, fi.C + dir * 1000000, true);
                foreach (var fiOther in faces)
                {
                    if (fiOther.GUID != fi.GUID)
                    {
                        var pointList = IntersectionUtils.FindIntersectionMethod(l, fiOther.F);
                        if (!CollectionUtils.IsNullOrEmptyIList(pointList) &&
                            pointList.Any(x => !fiOther.EdgesAll.Any(e => e.AsCurve().IsOnCurve(x))))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
            }
            return true;
        }

        //-----------------------------------------------------------------------------------
        private List<FaceInfo> FindFaceWithSmallesAngleToPlane(Plane boundingPlane, List<FaceInfo> faces)
        {
            // Requires a non-empty list. On equal angles the first face encountered wins because
            // the comparison is strict.
            var outFace = faces[0];
            var outAngle = boundingPlane.Normal.AngleTo(outFace.F.GetNormal(T));
            foreach (var f in faces)
            {
                var nextFaceAngle = boundingPlane.Normal.AngleTo(f.F.GetNormal(T));
                if (outAngle > nextFaceAngle)
                {
                    outAngle = nextFaceAngle;
                    outFace = f;
                }
            }
            faces = new List<FaceInfo>() { outFace };
            return faces;
        }

        //-----------------------------------------------------------------------------------
        public static bool IsLineIntersectingAnyFaceNotOnEdge(Line hitTestLine, List<FaceInfo> faces)
        {
            try
            {
                foreach (var fiOther in faces)
                {
                    // Tests every face in the list without skipping any. An edge-only hit is
                    // ignored, and an exception returns true.
                    var pointList = IntersectionUtils.FindIntersectionMethod(hitTestLine, fiOther.F);
                    if (!CollectionUtils.IsNullOrEmptyIList(pointList) &&
                        pointList.Any(x => !fiOther.EdgesAll.Any(e => e.AsCurve().IsOnCurve(x))))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
            }
            return true;
        }
    }
}
