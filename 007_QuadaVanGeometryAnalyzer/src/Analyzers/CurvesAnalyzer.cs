/*
 * Static helpers that order and group Revit curves by following shared end points. They chain
 * curves from a point toward a set of side curves, order a loop from a lower-left start point,
 * pick one curve with a directional comparer, keep curves that lie on a contour, and split a curve
 * set into connected loops. Most traversals scan the list and reset the index to -1 after each
 * match, so every new step searches from the start again. Some methods change the list they are
 * given, and several catch all exceptions and return whatever was collected so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Utilities;
using QuadaVan.ElementExtentions;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Geometry.Comparers;
using Autodesk.Revit.UI;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public class CurvesAnalyzer
    {
        /// <summary>
        /// Walks from startPoint one curve at a time and removes each found curve from the caller's
        /// profileCurves list. The walk stops after adding the first curve that connects to any
        /// endSide curve, or when no curve ends at the current point. If the first step finds
        /// nothing, the result is empty.
        /// </summary>
        public static List<Curve> SearchForCurvesFromPointTillSideCurves(List<Curve> profileCurves, XYZ startPoint, List<Curve> endSide)
        {
            List<Curve> curvesFromPointTillEndSide = new List<Curve>();
            bool finished = true;
            while (finished)
            {
                Curve connectedC = profileCurves.GetCurveByEndPointEqualToPoint(startPoint);
                if (connectedC != null)
                {
                    // Removing the curve matters because the next start point is its far end, so
                    // the same curve would be found again there and the walk would step back and
                    // forth.
                    profileCurves.RemoveAll(x => x.IsCurvesEqual(connectedC));
                    curvesFromPointTillEndSide.Add(connectedC);
                    if (endSide.Any(x => connectedC.AreConnected(x)))
                    {
                        finished = false;
                        break;
                    }
                    // The next point is whichever end of connectedC is not the current point.
                    startPoint = connectedC.GetEndPoint(0).IsTwoPointsEqualByDoubleComparison(startPoint) ? connectedC.GetEndPoint(1) : connectedC.GetEndPoint(0);
                }
                else
                {
                    finished = false;
                    break;
                }
            }
            return curvesFromPointTillEndSide;
        }

        /// <summary>
        /// Builds an ordered, direction-adjusted chain from curves. It starts at the point
        /// FindPoint picks from all curve points using bottomToTop and leftToRight. Any exception
        /// ends the search, and the curves chained so far are returned.
        /// </summary>
        public static List<Curve> MakeCurvesGoClockwiseByLowestLeftPoint(Document doc, List<Curve> curves, XYZ leftToRight, XYZ bottomToTop)
        {
            List<Curve> clockWiseCurves = new List<Curve>();
            try
            {

                XYZ leftLP = curves.GetAllPoints(true)
                    .FindPoint(
                    bottomToTop, leftToRight, null
                    );

                List<Curve> curvesWithLeftLP = curves.GetCurvesWithEndPoint(leftLP);
                if (!curvesWithLeftLP.IsNullOrEmptyIList())
                {
                    // When several curves meet at the start point, the one whose vector from that
                    // point makes the smallest angle with bottomToTop is taken first, which is the
                    // most upward edge.
                    var toTopCurve = curvesWithLeftLP.Count > 1 ?
                        curvesWithLeftLP.OrderBy(x =>
                                x.GetVectorFromPoint(leftLP).GetMinAngle(bottomToTop)).FirstOrDefault()
                        :
                        curvesWithLeftLP.First();
                    clockWiseCurves.Add(toTopCurve.MakeCurveGoDirection(toTopCurve.GetVectorFromPoint(leftLP)));
                    // searchP is the first curve's point that differs from the start point by more
                    // than 0.0001, which is the end to continue from.
                    XYZ searchP = toTopCurve.GetCurvePoints().Find(p => !p.IsTwoPointsEqualByDoubleComparison(leftLP, 0.0001));

                    // Each match appends a curve, moves searchP to its far point and restarts the
                    // scan. The loop ends after a full pass adds nothing, because curves already
                    // chained in either direction are skipped. For a square traced from its
                    // lower-left corner, the order is left edge up, then top, right and bottom
                    // edges.
                    for (int i = 0; i < curves.Count; i++)
                    {
                        if (!clockWiseCurves.Any(x => curves[i].IsCurvesEqualAnyDirection(x)))
                        {
                            XYZ connectionPoint = toTopCurve.GetConnectionPoint(curves[i]);
                            if (connectionPoint != null && searchP.IsTwoPointsEqualByDoubleComparison(connectionPoint, 0.0001))
                            {
                                var makeC = curves[i].MakeCurveGoDirection(curves[i].GetVectorFromPoint(searchP));
                                var allPs = new List<Curve>() { makeC }.GetPointsOfCurves();
                                searchP = allPs.Find(x => !x.IsTwoPointsEqualByDoubleComparison(searchP, 0.0001));
                                clockWiseCurves.Add(makeC);
                                toTopCurve = makeC;
                                i = -1;
                            }
                            else if (connectionPoint != null && curves.Count == 2)
                            {
                                // Two arcs that form a closed shape touch at both ends, so the
                                // reported connection point may be the end already used. In that
                                // case the other point of curves[i] is tested against searchP
                                // instead.
                                if (curves.All(x => x is Arc))
                                {
                                    connectionPoint = new List<Curve>() { curves[i] }.GetPointsOfCurves().Find(x => !x.IsTwoPointsEqualByDoubleComparison(connectionPoint, 0.0001));

                                    if (connectionPoint != null && searchP.IsTwoPointsEqualByDoubleComparison(connectionPoint, 0.0001))
                                    {
                                        var makeC = curves[i].MakeCurveGoDirection(curves[i].GetVectorFromPoint(searchP));
                                        var allPs = new List<Curve>() { makeC }.GetPointsOfCurves();
                                        searchP = allPs.Find(x => !x.IsTwoPointsEqualByDoubleComparison(searchP, 0.0001));
                                        clockWiseCurves.Add(makeC);
                                        toTopCurve = makeC;
                                        i = -1;
                                    }
                                }

                            }

                        }
                    }


                }
            }
            catch { }

            return clockWiseCurves;
        }

        /// <summary>
        /// Drops curves parallel to primaryDir (tolerance 0.01). If every curve is parallel, it
        /// falls back to a copy of all of them. It sorts the new list with the two-direction
        /// comparer and returns the first curve. The caller's list order is unchanged, and an empty
        /// input makes First throw.
        /// </summary>
        public static Curve FindCurveByTwoDirectionsNotParallelToPrimaryDirection(Document doc, List<Curve> curves, XYZ primaryDir, XYZ secondaryDir)
        {
            var searchCurves = curves.FindAll(x => !x.AreParallel(primaryDir, 0.01));
            if (searchCurves.IsNullOrEmptyIList())
            {
                searchCurves = curves.Select(x => x).ToList();
            }
            CurveByMultipleDirectionComparerByNearestEndPoint c = new CurveByMultipleDirectionComparerByNearestEndPoint(primaryDir, secondaryDir, doc);
            searchCurves.Sort(c);
            return searchCurves.First();
        }

        /// <summary>
        /// Runs the single-list overload on each inner list and concatenates the results. Null
        /// results from that overload are skipped.
        /// </summary>
        public static List<Curve> FindCurvesOnCurves(List<Curve> contourLoop, List<List<Curve>> list)
        {
            List<Curve> curves = new List<Curve>();
            try
            {
                foreach (var items in list)
                {
                    var clockCurves = FindCurvesOnCurves(contourLoop, items);
                    if (!clockCurves.IsNullOrEmptyIList())
                    {
                        curves.AddRange(clockCurves);
                    }
                }
            }
            catch { }
            return curves;
        }

        public static List<Curve> FindCurvesOnCurves(List<Curve> contourLoop, List<Curve> curves)
        {
            try
            {
                // Keeps each curve that lies on at least one contour-loop curve within 0.001. Any
                // exception yields null rather than an empty list.
                return curves.FindAll(c => contourLoop.Any(x => c.IsOnCurve(x, 0.001)));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Works on a copy of curves, so the caller's list is not changed. An empty sideCurves list
        /// throws at index 0, which is caught and gives an empty result.
        /// </summary>
        public static List<Curve> FindCurvesBetween(List<Curve> sideCurves, List<Curve> curves)
        {
            List<Curve> curvesBetween = new List<Curve>();
            try
            {
                List<Curve> listOfCurve = curves.Select(x => x).ToList();
                XYZ dir = sideCurves[0].GetVectorOfCurve();
                var sortedSides = sideCurves.OrderCurvesByDirection(dir);
                if (!sortedSides.IsNullOrEmptyIList())
                {
                    for (int i = 0; i < sortedSides.Count - 1; i++)
                    {
                        // Only neighbouring side curves that do not connect, meaning a gap, are
                        // examined.
                        if (!sortedSides[i].AreConnected(sortedSides[i + 1]))
                        {
                            List<XYZ> endPointsOfConnectedSideCurve = new List<Curve>() { sortedSides[i], sortedSides[i + 1] }.GetEndPoints();
                            endPointsOfConnectedSideCurve = endPointsOfConnectedSideCurve.SortPointsInDirection(dir);
                            Curve cfp = null;
                            // The end points of the two sides are sorted along dir, and index 1,
                            // the second point in that order, is the seed. A curve ending there
                            // starts a loop trace.
                            cfp = listOfCurve.GetCurveByEndPointEqualToPoint(endPointsOfConnectedSideCurve[1]);
                            if (cfp != null)
                            {
                                var loop = FindContourLoop(cfp, listOfCurve);
                                if (!loop.IsNullOrEmptyIList())
                                {
                                    curvesBetween.AddRange(loop);
                                    // Curves already placed in a loop are removed from the working
                                    // copy so a later gap cannot trace them again.
                                    listOfCurve.RemoveAll(x => curvesBetween.Any(c => c.IsCurvesEqualAnyDirection(x)));
                                }
                            }
                        }
                    }
                }

            }
            catch { }
            return curvesBetween;
        }


        /// <summary>
        /// Returns firstCurve followed by the curves reached through shared points, keeping each
        /// curve's own direction. The result always holds at least firstCurve.
        /// </summary>
        public static List<Curve> FindContourLoop(Curve firstCurve, List<Curve> curves)
        {
            List<Curve> clockWiseCurves = new List<Curve>();
            clockWiseCurves.Add(firstCurve);
            Curve curve = firstCurve;
            // The walk leaves from end 1 of firstCurve unless no other curve shares that point
            // within 0.001. In that case it leaves from end 0.
            XYZ cP = curve.GetEndPoint(1);
            var curvesWithSameP = curves.GetCurvesWithEndPoint(cP, 0.001);
            if (!curvesWithSameP.IsNullOrEmptyIList())
            {
                curvesWithSameP.RemoveAll(x => x.IsCurvesEqual(firstCurve, 0.001));
            }
            if (curvesWithSameP.IsNullOrEmptyIList())
            {
                cP = curve.GetEndPoint(0);
            }

            // Same restart scan as the chaining above. Each matched curve moves cP to its far
            // point, and the scan ends when a full pass finds no unvisited curve touching cP.
            for (int i = 0; i < curves.Count; i++)
            {
                if (!clockWiseCurves.Any(x => curves[i].IsCurvesEqual(x, 0.0001)))
                {
                    var connectionPoint = curve.GetConnectionPoint(curves[i], 0.001);
                    if (connectionPoint != null && cP.IsTwoPointsEqualByDoubleComparison(connectionPoint, 0.001))
                    {
                        var allPs = new List<Curve>() { curves[i] }.GetPointsOfCurves();
                        cP = allPs.Find(x => !x.IsTwoPointsEqualByDoubleComparison(cP, 0.001));
                        clockWiseCurves.Add(curves[i]);
                        curve = curves[i];
                        i = -1;
                    }
                }
            }

            return clockWiseCurves;
        }

        // Makes each connected curve continue in the direction of the loop
        public static List<Curve> FindContourLoopAndReverse(Curve firstCurve, List<Curve> curves)
        {
            List<Curve> clockWiseCurves = new List<Curve>();
            clockWiseCurves.Add(firstCurve);
            Curve curve = firstCurve;
            XYZ cP = curve.GetEndPoint(1);
            var curvesWithSameP = curves.GetCurvesWithEndPoint(cP);
            if (!curvesWithSameP.IsNullOrEmptyIList())
            {
                curvesWithSameP.RemoveAll(x => x.IsCurvesEqual(firstCurve));
            }
            if (curvesWithSameP.IsNullOrEmptyIList())
            {
                cP = curve.GetEndPoint(0);
            }

            // Unlike FindContourLoop, visited curves are matched in either direction, and default
            // tolerances are used.
            for (int i = 0; i < curves.Count; i++)
            {
                if (!clockWiseCurves.Any(x => curves[i].IsCurvesEqualAnyDirection(x)))
                {
                    var connectionPoint = curve.GetConnectionPoint(curves[i]);
                    if (connectionPoint != null && cP.IsTwoPointsEqualByDoubleComparison(connectionPoint))
                    {
                        var allPs = new List<Curve>() { curves[i] }.GetPointsOfCurves();
                        cP = allPs.Find(x => !x.IsTwoPointsEqualByDoubleComparison(cP));
                        bool isCurveReversed = false;
                        // Each matched curve is turned to run from the shared point toward its far
                        // point. It is written back into the caller's curves list before being
                        // appended.
                        curves[i] = curves[i].MakeCurveGoDirection(curves[i].GetVector(connectionPoint, cP), out isCurveReversed);
                        clockWiseCurves.Add(curves[i]);
                        curve = curves[i];
                        i = -1;
                    }
                }
            }

            return clockWiseCurves;
        }

        /// <summary>
        /// Splits the caller's curves into loops by tracing from curves[0] and removing that loop's
        /// curves before the next pass. Every pass removes at least curves[0], which heads its own
        /// loop, so the list shrinks each time.
        /// </summary>
        public static List<List<Curve>> FindAllPossibleContourLoops(List<Curve> curves)
        {
            List<List<Curve>> contourLoops = new List<List<Curve>>();
            bool stillIn = true;
            while (stillIn && curves.Count > 0)
            {
                List<Curve> newLoop = FindContourLoop(curves[0], curves);
                if (newLoop.IsNullOrEmptyIList())
                {
                    stillIn = false;
                    break;
                }
                contourLoops.Add(newLoop);
                // When a loop uses as many curves as remain, the method stops without removing
                // them. For two separate squares of four lines each, the first loop removes four
                // curves and the second stops with those four still in the list.
                if (curves.Count != newLoop.Count)
                {
                    curves.RemoveAll(x => newLoop.Any(y => x.IsCurvesEqualAnyDirection(y)));
                }
                else
                {
                    stillIn = false;
                    break;
                }
            }
            return contourLoops;
        }
    }
}
