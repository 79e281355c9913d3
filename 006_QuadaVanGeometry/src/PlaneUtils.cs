using System;
using System.Linq;
using Autodesk.Revit.DB;
using getf = QuadaVan.Geometry.FaceUtils;
using QuadaVan.Utilities;
using u2 = QuadaVan.Utilities.CollectionUtils;
using p = QuadaVan.Geometry.ProjectionUtils;

namespace QuadaVan.Geometry
{
    public static class PlaneUtils
    {
        public static double TRESHOLD = 0.017;


        #region sketchPlane

        /// <summary>
        /// Create a new sketchplane using a doc and a plane
        /// return null if we can't
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        public static SketchPlane NewSketchPlane(Document doc, Plane plane)
        {
            SketchPlane skTemp = null;
            try
            {
                if (doc != null && doc.IsModifiable)
                {
                    skTemp = SketchPlane.Create(doc, plane);
                }
            }
            catch { skTemp = null; }

            return skTemp;
        }
        #endregion

        #region GetPlane

        /// <summary>
        /// Return s plane from a CurveArray (createed by a form or floor)...
        /// only works on PLANE, so if the array is not PLANE the result should crash
        /// </summary>
        /// <param name="curveLoop"></param>
        /// <returns></returns>
        public static Plane GetPlane(CurveLoop curveLoop)
        {
            try
            {
                return curveLoop.GetPlane();
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Is point closer to plane then other point?
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <returns></returns>
        public static bool IsPointCloserToPlaneThen(Plane plane, XYZ p0, XYZ p1)
        {
            try
            {
                if (plane != null && p0 != null && p1 != null)
                {
                    XYZ p0iPlane = p.PointProjectionOnPlane(plane, p0);
                    XYZ p1iP1lane = p.PointProjectionOnPlane(plane, p1);

                    double p0to0p = p0.DistanceTo(p0iPlane);
                    double p1to1p = p1.DistanceTo(p1iP1lane);

                    if (p0to0p < p1to1p || p0to0p.IsDoublesEqual(p1to1p))
                        return true;
                }
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Return true if a line is on a plane.
        /// Doing it because we can not contain the line by it self.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="p"></param>
        /// <param name="la"></param>
        /// <param name="lb"></param>
        /// <returns></returns>
        public static bool LineLiesOnThePlane(XYZ n, XYZ p, XYZ la, XYZ lb)
        {
            var d = -(-p.DotProduct(n)) - la.DotProduct(n);
            if (Math.Abs((lb - la).DotProduct(n)) < 0.001 & Math.Abs(d) < 0.001)
                return true;

            return false;
        }

        /// <summary>
        /// Return true if a line is on a plane.
        /// Doing it because we can not contain the line by it self.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static bool LineLiesOnThePlane(Plane plane, Curve curve)
        {
            if (plane == null || curve == null)
                return false;

            var la = CurveUtils.GetEndPoint(curve, 0);
            var lb = CurveUtils.GetEndPoint(curve, 1);

            var d = -(-plane.Origin.DotProduct(plane.Normal)) - la.DotProduct(plane.Normal);
            if (Math.Abs((lb - la).DotProduct(plane.Normal)) < 0.001 & Math.Abs(d) < 0.001)
                return true;

            return false;
        }

        /// <summary>
        /// Return true if the plane are the same.
        /// Can't compare it by ref.equals because they have different X and Y axis.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool IsTheSamePlane(Plane p1, Plane p2)
        {
            if (p1 != null && p2 != null)
            {
                if (PointUtils.IsTwoPointsEqualByDoubleComparison(p1.Normal, p2.Normal, 0.0001) == true)
                {
                    var p1OnP2 = ProjectionUtils.PointProjectionOnPlane(p2, p1.Origin);

                    if (p1OnP2 != null)
                    {
                        if (p1OnP2.DistanceTo(p1.Origin).IsDoublesEqual(0))
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same as the other with only difference that we only need to give two normals and two points that lies on the plane.
        /// Normals can be the same if the points dont lies on the same plane.
        /// The planes is the same if the normals are on the same side and the vector between two points is perpendicular on the normals.
        /// </summary>
        /// <param name="n1"></param>
        /// <param name="p1"></param>
        /// <param name="n2"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool IsTheSamePlane(XYZ n1, XYZ p1, XYZ n2, XYZ p2)
        {
            //nromals are almost the same and one point lies on the same plane
            if ((n1.DistanceTo(n2) < 0.001) && PointLiesOnThePlane(n1, p1, p2))
                return true;
            return false;
        }

        /// <summary>
        /// Method that calculates whether the point lies on the same plane
        /// </summary>
        /// <param name="n"></param>
        /// <param name="p"></param>
        /// <param name="tp"></param>
        /// <returns></returns>
        public static bool PointLiesOnThePlane(XYZ n, XYZ p, XYZ tp)
        {
            var d = -p.DotProduct(n);
            if (Math.Abs(tp.DotProduct(n) + d) < 0.001)
                return true;

            return false;
        }

        /// <summary>
        /// This is creating plane like plane in Y axis from another base plane
        /// For example. We have a normal in Y axis we need to create a normal like that one in Xaxis from another plane.
        /// I made this because I was trying do to that with Mirror... but that didnt wok.
        /// </summary>
        /// <param name="createPlaneBy">Plane that will be the base for new plane</param>
        /// <param name="plane">Plane that we whant to create</param>
        /// <returns></returns>
        public static Plane CreatePlaneLike(Plane createPlaneBy, Plane plane)
        {
            try
            {
                if (createPlaneBy != null && plane != null)
                {
                    var origin = createPlaneBy.Origin;

                    //find closer origin
                    var ofX = origin + plane.XVec * 10;
                    var ofY = origin + plane.YVec * 10;

                    //get projection xYZ
                    var ptX = p.PointProjectionOnPlane(createPlaneBy, ofX);
                    var ptY = p.PointProjectionOnPlane(createPlaneBy, ofY);

                    //get vectors
                    var xVec = VectorUtils.GetVector(origin, ptX);
                    var yVec = VectorUtils.GetVector(origin, ptY);

                    //create planes
                    return NewPlane(xVec, yVec, plane.Origin);
                }
            }
            catch { }

            //all over
            return createPlaneBy;
        }

        /// <summary>
        /// Return the plane of a planar face, null otherwise.
        /// </summary>
        /// <param name="face"></param>
        /// <returns></returns>
        public static Plane GetPlane(Face face)
        {
            try
            {
                if (face != null && face is PlanarFace)
                {
                    PlanarFace pf = face as PlanarFace;

                    if (pf != null)
                        return NewPlane(pf.FaceNormal, pf.Origin);
                }
            }
            catch { }

            return null;
        }



        /// <summary>
        /// Returning the plane from the locationcurve poeprdicular to the ground...
        ///  
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Plane GetPlaneFromLocationCurvePerpendicularToGround(Element element)
        {
            try
            {
                var line = LocationUtils.GetLocationCurveLine(element);

                if (line != null)
                {
                    //line vector
                    var dir = VectorUtils.GetVectorOfCurve(line);

                    //new vector is the any plane that is normal to the Z basis and the dir
                    var normal = XYZ.BasisZ.CrossProduct(dir);

                    //return the plane
                    return NewPlane(normal, line.GetEndPoint(0));
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the middle point of the ReferencePlane...
        /// </summary>
        /// <param name="rp"></param>
        /// <returns></returns>
        public static XYZ GetMiddlePointOfPlane(ReferencePlane rp)
        {
            try
            {
                if (rp != null)
                    return PointUtils.GetMiddlePoint(rp.BubbleEnd, rp.FreeEnd);
            }
            catch { }

            return null;
        }
        #endregion

        #region create plane

        /// <summary>
        /// Create a plane...
        /// </summary>
        /// <param name="appCreate"></param>
        /// <param name="normal"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static Plane NewPlane(Autodesk.Revit.Creation.Application appCreate, XYZ normal, XYZ origin)
        {
            return NewPlane(normal, origin);
        }

        /// <summary>
        /// Create a plane
        /// </summary>
        /// <param name="normal"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static Plane NewPlane(this XYZ normal, XYZ origin)
        {
            try
            {
                if (normal != null && origin != null)
                {
                    return Plane.CreateByNormalAndOrigin(normal, origin);
                }
            }
            catch { }

            return null;
        }
        /// <summary>
        /// Create a plane with two vecors and an origin
        /// </summary>
        /// <param name="xDir"></param>
        /// <param name="yDir"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static Plane NewPlane(XYZ xDir, XYZ yDir, XYZ origin)
        {
            return Plane.CreateByOriginAndBasis(origin, xDir, yDir);
        }
        #endregion






        #region getDistanceBetweenPlanes

        /// <summary>
        /// Return distanece between plane 1 and 2..
        /// </summary>
        /// <param name="plane1"></param>
        /// <param name="plane2"></param>
        /// <returns></returns>
        public static double GetDistanceBetweenPlanes(Plane plane1, Plane plane2)
        {
            try
            {
                //project planes origin
                return p.PointProjectionOnPlane(plane1, plane2.Origin).DistanceTo(plane2.Origin);
            }
            catch { }

            return -1;
        }

        /// <summary>
        /// Get sign on measurements between  plane...
        /// </summary>
        /// <param name="plane1"></param>
        /// <param name="plane2"></param>
        /// <returns></returns>
        public static double GetDistanceBetweenPlanesWithSign(Plane plane1, Plane plane2)
        {
            try
            {
                //project point...
                var projected = p.PointProjectionOnPlane(plane2, plane1.Origin);

                return PointUtils.GetDistanceWithSign(plane1.Origin, projected, plane1.Normal);
            }
            catch { }

            return -1;
        }



        /// <summary>
        /// Return vectos between two planes
        /// </summary>
        /// <param name="plane1"></param>
        /// <param name="plane2"></param>
        /// <returns></returns>
        public static XYZ GetVectorBetweenPlanes(Plane plane1, Plane plane2)
        {
            try
            {
                return VectorUtils.GetVector(plane1.Origin, p.PointProjectionOnPlane(plane2, plane1.Origin));
            }
            catch { }

            return null;
        }
        #endregion







        #region oldPlaneUtils

        /// <summary>
        /// Create a new referencePlane. The reference has moved, beacuase we want to have an offset to the new creation.
        /// </summary>
        /// <param name="doc">DefininingDocument</param>
        /// <param name="host">Reference plane that will be the origin of the new plane</param>
        /// <param name="view">Defining View</param>
        /// <param name="cutVec">Cut vector in that plane</param>
        /// <param name="offSet">How moved from the origin the new plane should be.</param>
        /// <param name="name">Name of the new created plane.</param>
        /// <returns>Returns a new ReferencePlane.</returns>
        public static ReferencePlane CreateReferencePlane(Document doc, ReferencePlane host, View view, XYZ offSet, XYZ cutVec, string name)
        {
            XYZ bubbleEnd = new XYZ();
            XYZ freeEnd = new XYZ();
            try
            {
                ReferencePlane rp = host;
                if (rp != null)
                {
                    bubbleEnd = rp.BubbleEnd.Add(offSet);
                    freeEnd = rp.FreeEnd.Add(offSet);
                    rp = doc.FamilyCreate.NewReferencePlane(bubbleEnd, freeEnd, cutVec, view);
                    rp.Name = name;
                }
                return rp;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Copy A plane to a view - the same one
        /// </summary>
        /// <param name="view">View where we would want to have plane copied</param>
        /// <param name="rp">Reference plane that will be used as a base class</param>
        /// <returns>Returns a new plane</returns>
        public static ReferencePlane CopyPlane(View view, ReferencePlane rp)
        {
            ReferencePlane resultPlane = null;
            try
            {
                XYZ bubbleEnd = new XYZ(rp.BubbleEnd.X, rp.BubbleEnd.Y, rp.BubbleEnd.Z);
                XYZ freeEnd = new XYZ(rp.FreeEnd.X, rp.FreeEnd.Y, rp.FreeEnd.Z);

                bool isFamilyDocument = view.Document.IsFamilyDocument;
                if (isFamilyDocument)
                {
                    resultPlane = view.Document.FamilyCreate.NewReferencePlane(bubbleEnd, freeEnd, XYZ.BasisZ, view);
                }
                else
                {
                    resultPlane = view.Document.Create.NewReferencePlane(bubbleEnd, freeEnd, XYZ.BasisZ, view);
                }
                resultPlane.Direction = rp.Direction;
            }
            catch (Exception)
            {
                return null;
            }
            return resultPlane;
        }

        public static void CreateAndAssignNewWorkplaneTransaction(Document doc, String trName, String sketchPlaneName)
        {
            Transaction trans = new Transaction(doc, trName);
            trans.Start();

            CreateAndAssignNewWorkplane(doc, sketchPlaneName);

            trans.Commit();
        }

        /// <summary>
        /// Creates a new workplane in active view and assigns it to the active view
        /// And it should have a default name, if a sketch name is not given...
        /// </summary>
        /// <param name="doc">Defining Document</param>
        public static void CreateAndAssignNewWorkplane(Document doc, String sketchPlaneName)
        {
            View activeView = doc.ActiveView;
            XYZ origin = activeView.Origin;
            XYZ viewDirection = activeView.ViewDirection;
            var plane = NewPlane(doc.Application.Create, viewDirection, origin);
            var sketchPlane = NewSketchPlane(doc, plane);
            sketchPlane.Name = sketchPlaneName;
            activeView.SketchPlane = sketchPlane;
        }

        /// <summary>
        /// Return true or false if the point is infront of plane
        /// </summary>
        /// <param name="point"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public static bool IsPointInFrontOfPlaneByNormal(this XYZ point, Plane p, bool checkIfPointIsOnPlane = false)
        {
            bool result = true;

            if (point != null && p != null)
            {
                //set new point
                //1mil normal in the point this line should only go forward..
                XYZ newP = point + p.Normal * 1000000;

                //create line
                Line l = LineUtils.NewLine(point, newP, true);
                //var point on the plane(if some lines will not intersect it's still null)
                var pointOnPlane = IntersectionUtils.LinePlaneIntersectionRealNotProjection(p, l);

                if (pointOnPlane != null && PointUtils.IsTwoPointsEqualByDoubleComparison(pointOnPlane, point, 0.0001) == false)
                    return false;

                if (checkIfPointIsOnPlane == true)
                {
                    if (IsPointOnPlane(point, p) == true)
                        return false;
                }
            }

            //if we are here point before should be infront of the plane
            return result;
        }
        public static bool IsPointOnPlane(XYZ point, Plane p)
        {
            //project the points and point..
            try
            {
                if (p != null && point != null)
                {
                    var projectPointOnPlane = p.PointProjectionOnPlane(point);
                    var distance = projectPointOnPlane.DistanceTo(point);

                    return distance < TRESHOLD;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// overlaod..
        /// </summary>
        /// <param name="point"></param>
        /// <param name="p"></param>
        /// <param name="treshold"></param>
        /// <returns></returns>
        public static bool IsPointOnPlane(XYZ point, Plane p, double treshold)
        {
            //project the points and point..
            try
            {
                if (p != null && point != null)
                {
                    var projectPointOnPlane = p.PointProjectionOnPlane(point);
                    var distance = projectPointOnPlane.DistanceTo(point);

                    return distance < treshold;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Return a plane based on the view..
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Plane GetViewPlane(View view)
        {
            return NewPlane(view.ViewDirection, view.Origin);
        }


        #region isCurveOnPlane



        /// <summary>
        /// Return true if all edge points of the face are on the same plane...
        /// </summary>
        /// <param name="face"></param>
        /// <param name="p"></param>
        /// <param name="onlyParallel">Only parallel is calculating if the mid point of the face lies on the plane this measurements is faster then the entire face</param>
        /// <returns></returns>
        public static bool IsFaceOnPlane(this Face face, Plane p, bool onlyParallel = false, double tollerance = 0.001)
        {
            try
            {
                if (face != null && p != null)
                {
                    //only parallel is for optimisition...
                    if (onlyParallel == false)
                    {
                        //get only edges and create points from that..
                        var features = FaceUtils.GetPointsOfFaceEadges(face);

                        if (!features.IsNullOrEmptyIList())
                        {
                            //return true if every point projected on the plane stays within tolerance
                            return features.All(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < tollerance);
                        }
                    }
                    else
                    {
                        //get face center
                        var center = FaceUtils.GetFaceCenter(face);
                        //get project distance
                        return ProjectionUtils.PointProjectionOnPlane(p, center).DistanceTo(center) < tollerance;
                    }
                }
            }
            catch { }
            return false;
        }

        public static bool IsCurveOnPlaneByAtleasOneEndPoint(Plane p, Curve c)
        {
            try
            {
                //get points..
                if (p != null && c != null)
                {
                    var cP = CurveUtils.GetCurvePoints(c);

                    if (!cP.IsNullOrEmptyIList())
                        return cP.Any(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < TRESHOLD);
                }
            }
            catch { }

            return false;
        }

        public static bool IsCurveOnPlane(Plane p, Curve c)
        {
            try
            {
                //get points..
                if (p != null && c != null)
                {
                    var cP = CurveUtils.GetCurvePoints(c);

                    if (!cP.IsNullOrEmptyIList())
                        return cP.All(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < TRESHOLD);
                }
            }
            catch { }

            return false;
        }

        public static bool IsCurveOnPlaneEntirely(this Plane p, Curve c)
        {
            try
            {
                if (p != null && c != null)
                {
                    var cP = CurveUtils.GetCurvePoints(c);

                    if (!cP.IsNullOrEmptyIList())
                        return cP.All(x => PointUtils.IsTwoPointsEqualByDoubleComparison(ProjectionUtils.PointProjectionOnPlane(p, x), x, 0.0001));
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether curve is infront of a plane by any of endpoints.
        /// </summary>
        /// <param name="p">Plane to check.</param>
        /// <param name="c">Curve to check.</param>
        /// <returns>A value indicating whether curve is infront of a plane.</returns>
        public static bool IsCurveInFrontOfPlaneByAnyEndPoint(this Plane p, Curve c, bool checkIfPointIsOnPlane = false)
        {
            try
            {
                if (p != null && c != null)
                {
                    return CurveUtils.GetCurvePoints(c).Any(pt => IsPointInFrontOfPlaneByNormal(pt, p, checkIfPointIsOnPlane));
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Return a value based on teh side of the plane on which the line lies
        /// 1=infornt of plane
        /// -1= under plane
        /// 0= on plane...
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        public static int LineSideOfPlane(Plane plane, Line line)
        {

            // lines can only cross the plane or be completely to one side
            int p0 = PointSideOfPlane(plane, line.GetEndPoint(0));
            int p1 = PointSideOfPlane(plane, line.GetEndPoint(1));

            // if both points are in plane then it means line is in plane
            if (p0 == 0 && p1 == 0)
                return 0;

            // if one of the points is in plane then it can be treated as infront of plane for our purposes.
            if (p0 >= 0 || p1 >= 0)
                return 1;

            return -1;
        }

        /// <summary>
        /// Get Size of the plane of a point...
        /// 1 is in frond...
        /// -1 is in the back
        /// 0 on the plane...
        /// --------------------------
        /// If a point is in plane it's return 0..
        /// So point is evetywhere where 0...
        /// 
        /// If point behing return -1..
        /// 
        /// If point is in front return 1...
        /// 
        /// 
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int PointSideOfPlane(Plane plane, XYZ point)
        {
            XYZ projection = ProjectionUtils.PointProjectionOnPlane(plane, point);

            XYZ vector = (point - projection).Normalize();

            if (point.DistanceTo(projection).IsDoublesEqual(0))
                return 0;
            //Overusing IsAlmostEqualTo control
            if (vector.IsAlmostEqualTo(plane.Normal))
                return 1;
            return -1;
        }

        /// <summary>
        /// This distance to a line is not that correct...
        /// Result:
        /// Distance to plane is not that correct because the line may not lie on one plane.
        /// MSDN documentation says that can be done with projection...so...
        /// First project line on plane, then create a line from the projected line to original point, if result is:
        /// null (can happen in the case, when projected line is point) - that means distance from the point to 3d line is not achievable
        /// anyway - because it's lying on the same plane...so... return distance to line as point
        /// a nummber (not null) - that means that the distance from 3d line to the point od believable with Distance3D line method.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        public static double DistanceToLine(Plane plane, Line line)
        {
            //project the line
            var projectionLine = ProjectionUtils.LineProjectationOnPlane(plane, line);

            //get distance between tod lines
            var dis = LineUtils.Distance3D(projectionLine, line);

            //if the answer is -1 return distance to point
            if (dis == -1)
                return line.GetEndPoint(0).DistanceTo(projectionLine.GetEndPoint(0));

            //normal anwser returned
            return dis;

        }

        /// <summary>
        /// Get Distance to plane, where infronto of the plane it's positive, and
        /// behind it's negative
        /// </summary>
        /// <param name="p"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        public static double GetDistanceToPlaneWithRegardOfPlaneNormal(this XYZ p, Plane plane)
        {
            //set positive
            var result = 1;

            //check if it's beahind
            if (PlaneUtils.IsPointInFrontOfPlaneByNormal(p, plane) == true)
                result = -1;

            //return projection distance
            return plane.PointProjectionOnPlane(p).DistanceTo(p) * result;
        }

        public static Plane GetPerpendicularPlaneOnArcInPoint(Arc arc, XYZ p)
        {
            try
            {
                //get center
                var center = arc.Center;

                //plane on arc
                var arcPlane = PlaneUtils.NewPlane(arc.Normal, center);

                //get line from center to the point
                var linBound = LineUtils.NewLineBound(center, p);

                //get transform
                var trans = Autodesk.Revit.DB.Transform.CreateRotationAtPoint(arc.Normal, Math.PI / 2, p);

                //transfomr
                var transformedLine = linBound.CreateTransformed(trans);

                //get vector from line
                var vector = VectorUtils.GetVectorOfCurve(transformedLine);

                //return plane
                return PlaneUtils.NewPlane(vector, p);
            }
            catch { }

            return null;
        }
        #endregion
        #endregion
    }
}
