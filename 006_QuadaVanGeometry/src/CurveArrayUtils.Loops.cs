using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry.Comparers;

namespace QuadaVan.Geometry
{
    // Members of CurveArrayUtils for lists of curves as loops: made distinct, joined, split, ordered, closed, and what lies inside a loop.
    public static partial class CurveArrayUtils
    {
        /// <summary>
        /// In model length units; used for end-point matching, on-loop tests and curve equality.
        /// </summary>
        private const double LoopTolerance = 0.001;

        public static List<Curve> ToList(this CurveArray curves)
        {
            var list = new List<Curve>();
            foreach (Curve c in curves)
                list.Add(c);

            return list;
        }

        /// <summary>
        /// The curves without repeats (a curve equal to an earlier one in either direction is left out)
        /// </summary>
        public static List<Curve> Distinct(this List<Curve> curves)
        {
            var result = new List<Curve>();
            if (curves == null)
                return result;

            // The first of equal curves is kept, and input order is kept.
            foreach (Curve c in curves)
                if (!result.Any(x => x.IsCurvesEqualAnyDirection(c, LoopTolerance)))
                    result.Add(c);

            return result;
        }

        /// <summary>
        /// The curves (with the other curves, when given) where lines that lie on one straight line and meet or overlap are joined into one line
        /// </summary>
        public static List<Curve> ConnectecConnectedParallelCurves(this List<Curve> curves, List<Curve> otherCurves = null)
        {
            var result = new List<Curve>();
            if (curves == null)
                return result;

            // Nulls are dropped; the other curves go into the result too.
            var all = curves.Concat(otherCurves ?? new List<Curve>()).Where(x => x != null).ToList();
            foreach (Curve c in all)
            {
                Curve current = c;
                bool joined = true;
                // A grown curve may now reach a result curve it missed before, so the scan
                // restarts until nothing joins. For example, with A and C kept, B bridging them
                // joins A, and AB then joins C.
                while (joined)
                {
                    joined = false;
                    for (int i = 0; i < result.Count; i++)
                    {
                        Curve connected = CurveUtils.ConnectCurves(result[i], current);
                        if (connected != null)
                        {
                            current = connected;
                            result.RemoveAt(i);
                            joined = true;
                            break;
                        }
                    }
                }

                result.Add(current);
            }

            return result;
        }

        /// <summary>
        /// The curves joined where they run on in one line, without repeats
        /// </summary>
        public static List<Curve> ConnectAndRemoveRedundantLines(this List<Curve> curves)
        {
            // Repeats are removed before joining and again after, since joins can give equal
            // lines.
            return Distinct(ConnectecConnectedParallelCurves(Distinct(curves)));
        }

        /// <summary>
        /// The curves split at every point where another curve meets them; pieces shorter than the tolerance are left out
        /// </summary>
        public static List<Curve> DivideCurvesByIntersections(this List<Curve> curves, double shortCurveTolerance, Document doc)
        {
            var result = new List<Curve>();
            if (curves == null)
                return result;

            foreach (Curve c in curves)
            {
                // An unbound curve has no end parameters, so it is kept whole.
                if (!c.IsBound)
                {
                    result.Add(c);
                    continue;
                }

                // The end parameters are always in the list, so the pieces cover the whole curve.
                var parameters = new List<double> { c.GetEndParameter(0), c.GetEndParameter(1) };
                foreach (Curve other in curves.Where(x => !ReferenceEquals(x, c)))
                {
                    var points = IntersectionUtils.GetIntersectPointsReal(c, other);
                    // The other curve's end points lying on this curve within the tolerance also
                    // split it.
                    points.AddRange(new[] { other.GetEndPoint(0), other.GetEndPoint(1) }.Where(p => c.Distance(p) < LoopTolerance));
                    foreach (XYZ p in points)
                    {
                        double t = c.Project(p).Parameter;
                        // Parameters within 1e-9 count as one, so repeated points give no empty
                        // pieces.
                        if (!parameters.Any(x => Math.Abs(x - t) < 1e-9))
                            parameters.Add(t);
                    }
                }

                // Sorted so that each neighbouring pair bounds one piece.
                parameters.Sort();
                for (int i = 1; i < parameters.Count; i++)
                {
                    XYZ p0 = c.Evaluate(parameters[i - 1], false), p1 = c.Evaluate(parameters[i], false);
                    // The length is measured as the straight distance between the piece's ends.
                    if (p0.DistanceTo(p1) < shortCurveTolerance)
                        continue;

                    if (c is Line)
                    {
                        result.Add(Line.CreateBound(p0, p1));
                    }
                    else
                    {
                        // Other kinds are cloned before MakeBound, so the input curve is not
                        // changed.
                        Curve piece = c.Clone();
                        piece.MakeBound(parameters[i - 1], parameters[i]);
                        result.Add(piece);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The curves ordered along the direction by their middle points
        /// </summary>
        public static List<Curve> OrderCurvesByDirection(this List<Curve> curves, XYZ direction)
        {
            // A copy is sorted; the input order is unchanged.
            var ordered = curves.ToList();
            ordered.Sort(new CurveByDirectionComparer(direction));
            return ordered;
        }

        /// <summary>
        /// True when the loops have the same curves (in any order and direction)
        /// </summary>
        public static bool AreEqual(this List<Curve> loop1, List<Curve> loop2)
        {
            if (loop1 == null || loop2 == null || loop1.Count != loop2.Count)
                return false;

            // Each curve of loop1 needs only some equal curve in loop2. With equal counts, repeats
            // are not paired one to one.
            return loop1.All(c => loop2.Any(x => x.IsCurvesEqualAnyDirection(c, LoopTolerance)));
        }

        /// <summary>
        /// True when the curves are four lines making a closed loop with square corners
        /// </summary>
        public static bool IsRectangular(this List<Curve> curves)
        {
            if (curves == null || curves.Count != 4 || curves.Any(x => !(x is Line)) || !curves.CheckIfLoopIsClosed())
                return false;

            // Every pair of lines that touch must be perpendicular.
            return curves.All(c => curves.Where(x => !ReferenceEquals(x, c) && x.AreConnected(c)).All(x => x.IsLinesPerpendicular(c)));
        }

        /// <summary>
        /// The chain of curves that hang together with the first one, in the order they follow each other
        /// </summary>
        public static List<Curve> GetContiguosCurves(this List<Curve> curves)
        {
            var chain = new List<Curve>();
            if (curves == null || curves.Count == 0)
                return chain;

            var rest = curves.Skip(1).ToList();
            chain.Add(curves[0]);
            // grow at the end, then at the start
            for (bool atEnd = true; ; )
            {
                Curve edge = atEnd ? chain.Last() : chain.First();
                // Once the chain has two or more curves, a curve touching both chain ends is only
                // taken when it is the last one left. For example, the fourth side of a rectangle
                // is added last.
                Curve next = rest.Find(x => x.AreConnected(edge) && (chain.Count == 1 || !x.AreConnected(atEnd ? chain.First() : chain.Last()) || rest.Count == 1));
                if (next != null)
                {
                    rest.Remove(next);
                    if (atEnd)
                        chain.Add(next);
                    else
                        chain.Insert(0, next);
                }
                else if (atEnd)
                {
                    // Nothing more fits at the end, so growing turns to the start; the loop stops
                    // when the start cannot grow either.
                    atEnd = false;
                }
                else
                {
                    break;
                }
            }

            return chain;
        }

        /// <summary>
        /// Three curves of an open chain get the line that closes it between their two free end points
        /// </summary>
        public static List<Curve> TryToCloseLoopByOneMissing(this List<Curve> curves)
        {
            // A null or already closed list is returned as the same object.
            if (curves == null || curves.CheckIfLoopIsClosed())
                return curves;

            var freePoints = new List<XYZ>();
            foreach (Curve c in curves)
                for (int i = 0; i < 2; i++)
                {
                    XYZ p = c.GetEndPoint(i);
                    // An end point that meets no other curve's end point within the tolerance is
                    // free.
                    if (!curves.Any(x => !ReferenceEquals(x, c) && x.GetCurvesWithEndPointOf(p)))
                        freePoints.Add(p);
                }

            // Only exactly two free ends are closed. For example, three sides of a rectangle leave
            // two.
            if (freePoints.Count != 2)
                return curves;

            Line closing = LineUtils.NewLineBound(freePoints[0], freePoints[1]);
            if (closing == null)
                return curves;

            // A copy is returned; the input list is unchanged.
            var result = curves.ToList();
            result.Add(closing);
            return result;
        }

        private static bool GetCurvesWithEndPointOf(this Curve curve, XYZ point)
        {
            return curve.GetEndPoint(0).DistanceTo(point) <= LoopTolerance || curve.GetEndPoint(1).DistanceTo(point) <= LoopTolerance;
        }

        /// <summary>
        /// True when every curve of the loop lies inside the other loop (its end points may lie on it)
        /// </summary>
        public static bool IsLoopInsideLoopByCurveInsideCompletelyOrEndPoint(this List<Curve> loop, List<Curve> outerLoop)
        {
            if (loop.IsNullOrEmptyCurves() || outerLoop.IsNullOrEmptyCurves())
                return false;

            // The middle may lie on the outer loop here (>= 0), unlike
            // IsCurveInsideLoopCompletelyOrEndPoint.
            return loop.All(c => PointInLoop(c.Evaluate(0.5, true), outerLoop) >= 0
                && PointInLoop(c.GetEndPoint(0), outerLoop) >= 0 && PointInLoop(c.GetEndPoint(1), outerLoop) >= 0);
        }

        /// <summary>
        /// True when the curve lies inside the loop: its middle inside, its end points inside or on the loop
        /// </summary>
        public static bool IsCurveInsideLoopCompletelyOrEndPoint(this Curve curve, List<Curve> loop, Document doc)
        {
            if (curve == null || loop.IsNullOrEmptyCurves())
                return false;

            // The middle must be strictly inside, so a curve lying along the loop gives false.
            return PointInLoop(curve.Evaluate(0.5, true), loop) > 0
                && PointInLoop(curve.GetEndPoint(0), loop) >= 0 && PointInLoop(curve.GetEndPoint(1), loop) >= 0;
        }

        /// <summary>
        /// True when both end points of the curve are inside the loop or on it
        /// </summary>
        public static bool IsCurveIsInsideLoopByEndPoints(Curve curve, List<Curve> loop, Document doc)
        {
            if (curve == null || loop.IsNullOrEmptyCurves())
                return false;

            return PointInLoop(curve.GetEndPoint(0), loop) >= 0 && PointInLoop(curve.GetEndPoint(1), loop) >= 0;
        }

        /// <summary>
        /// True when one end point of the curve is on the loop and the other inside it
        /// </summary>
        public static bool IsInsideLoopByOneEndPointOnLoop(Curve curve, List<Curve> loop)
        {
            if (curve == null || loop.IsNullOrEmptyCurves())
                return false;

            int p0 = PointInLoop(curve.GetEndPoint(0), loop), p1 = PointInLoop(curve.GetEndPoint(1), loop);
            return (p0 == 0 && p1 > 0) || (p0 > 0 && p1 == 0);
        }

        /// <summary>
        /// For a curve with one end point on the loop and the other (<paramref name="point"/>) inside it: the nearest point
        /// where the curve, carried on beyond its inner end point, meets the loop; null when there is none
        /// </summary>
        public static XYZ GetNearestIntersectingPointForPointInsideLoopByCurveBeingInsideWithOneEndPointOnLoop(Curve curve, List<Curve> loop, ref XYZ point)
        {
            if (!IsInsideLoopByOneEndPointOnLoop(curve, loop))
                return null;

            XYZ onLoop = PointInLoop(curve.GetEndPoint(0), loop) == 0 ? curve.GetEndPoint(0) : curve.GetEndPoint(1);
            XYZ inside = PointInLoop(curve.GetEndPoint(0), loop) == 0 ? curve.GetEndPoint(1) : curve.GetEndPoint(0);
            // Set only once the curve qualifies; it is set even when no meeting point is then
            // found.
            point = inside;
            // Points from the end on the loop to the inner end, so the ray carries on past the
            // inner end.
            XYZ direction = (inside - onLoop).Normalize();
            Line ray = Line.CreateUnbound(inside, direction);
            XYZ nearest = null;
            foreach (Curve c in loop)
                foreach (XYZ p in IntersectionUtils.GetIntersectPointsReal(ray, c))
                {
                    double t = (p - inside).DotProduct(direction);
                    // Only points more than the tolerance ahead count. This drops the inner end
                    // itself and everything behind it, including the end on the loop.
                    if (t > LoopTolerance && (nearest == null || t < (nearest - inside).DotProduct(direction)))
                        nearest = p;
                }

            return nearest;
        }

        private static bool IsNullOrEmptyCurves(this List<Curve> curves)
        {
            return curves == null || curves.Count == 0;
        }

        /// <summary>
        /// 1 when the point is inside the planar loop, 0 on it, -1 outside (seen along the loop's normal)
        /// </summary>
        private static int PointInLoop(XYZ point, List<Curve> loop)
        {
            // Nearness to a curve is tested first, so a point on the loop gives 0 before any
            // crossing test.
            if (loop.Any(c => c.Distance(point) <= LoopTolerance))
                return 0;

            List<XYZ> polygon = loop.SelectMany(c => c.Tessellate()).ToList();
            // the loop's plane: the normal of the largest triangle on its first point
            XYZ normal = XYZ.Zero;
            XYZ far = polygon.OrderBy(x => x.DistanceTo(polygon[0])).Last();
            foreach (XYZ p in polygon)
            {
                XYZ cross = (far - polygon[0]).CrossProduct(p - polygon[0]);
                if (cross.GetLength() > normal.GetLength())
                    normal = cross;
            }

            // All points on one line give no plane; the point is then reported outside.
            if (normal.IsZeroLength())
                return -1;

            normal = normal.Normalize();
            // Any axis in the plane will do. BasisZ is used unless the normal is near Z, where
            // their cross product would be almost zero.
            XYZ u = Math.Abs(normal.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(normal).Normalize() : XYZ.BasisX.CrossProduct(normal).Normalize();
            XYZ v = normal.CrossProduct(u);
            // The point is projected onto the plane; its offset along the normal is ignored.
            double px = point.DotProduct(u), py = point.DotProduct(v);
            // winding by crossings of the loop's curves (each curve's tessellation) with a ray along u
            bool inside = false;
            foreach (Curve c in loop)
            {
                IList<XYZ> pts = c.Tessellate();
                for (int i = 1; i < pts.Count; i++)
                {
                    double x0 = pts[i - 1].DotProduct(u), y0 = pts[i - 1].DotProduct(v);
                    double x1 = pts[i].DotProduct(u), y1 = pts[i].DotProduct(v);
                    // Even-odd rule. The y test leaves out segments parallel to the ray, so y1 -
                    // y0 is never zero in the division.
                    if ((y0 > py) != (y1 > py) && px < x0 + (py - y0) * (x1 - x0) / (y1 - y0))
                        inside = !inside;
                }
            }

            return inside ? 1 : -1;
        }
    }
}
