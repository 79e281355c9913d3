/*
 * Turns a set of planar Revit curves into a profile description: one closed outer contour matched
 * against bounding planes built from position vectors, plus any inner loops. GetProfileByVectors
 * builds the planes, uses FindLoops and the recursive FindInnerLoops to peel closed loops out of
 * the curve set (outer loop first), and wraps the result in a ProfileByVectors. Further entry
 * points take such a profile and either record host openings lying inside it or cut it into
 * several profiles, using openings that cross its contour or arbitrary split curves. The cutting
 * paths divide every curve at its intersections, trim the pieces, and then rebuild closed loops by
 * walking from curve to curve, each rebuilt loop going back through GetProfileByVectors. Most
 * public methods swallow exceptions and fall back to null, an empty list or the unchanged profile,
 * so callers must check results rather than expect throws.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.GeometryAnalyzer.DataClasses;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using System;
using System.Linq;
using System.Collections.Generic;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Stateless holder of static analysis routines; every method works only on its arguments and
    /// on the ProfileByVectors objects it is given.
    /// </summary>
    public class ProfileByVectorsAnalyzer
    {
        /// <summary>
        /// Returns null unless the bounding planes are non-empty, at least one loop is found and
        /// the first loop is closed and maps to a ProfileCurveModel; an exception anywhere also
        /// yields null. The doc argument is not used here.
        /// </summary>
        public static ProfileByVectors GetProfileByVectors(List<Curve> curves, Plane curvesPlane,
            PositionVectors pv, bool joinConnectedCollinearCurves = true, Document doc = null)
        {
            // Any exception from the geometry helpers is swallowed and the method falls through to
            // the final null return.
            try
            {
                // Bounding planes are derived from the same curves and position vectors, so they
                // frame this curve set; FindLoops and the side mapping below both depend on them.
                BoundingPlanes bp = BoundingPlanes.Create(curves, pv);

                if (bp != null && bp.NotEmpty)
                {
                    // Receives curves that FindLoops could not place in a loop; it is collected
                    // but not used afterwards in this method.
                    List<Curve> notDefinedEdges = new List<Curve>();
                    // A shallow copy of the list is passed because FindLoops removes curves from
                    // the list it works on, which would otherwise empty the caller's list.
                    List<List<Curve>> listOfLoops = FindLoops(bp, curves.Select(x => x).ToList(),
                        ref notDefinedEdges, joinConnectedCollinearCurves);
                    if (!CollectionUtils.IsNullOrEmptyIList(listOfLoops))
                    {
                        // Only the first loop is checked for closure, because FindLoops always
                        // adds the outer contour loop first.
                        if (CurveUtils.CheckIfLoopIsClosed(listOfLoops[0]))
                        {
                            // The outer loop alone is split into the profile model by the bounding
                            // planes; inner loops are kept as plain curve lists.
                            ProfileCurveModel pcm = ProfileCurveUtils
                                .GetProfileCurveModelByBoundingPlanes(listOfLoops[0], bp);
                            if (pcm != null)
                            {
                                List<List<Curve>> newLoops = null;
                                // With a single loop InnerLoops stays null rather than becoming an
                                // empty list.
                                if (listOfLoops.Count > 1)
                                {
                                    // Everything after index 0 is an inner loop; for three loops
                                    // this takes indices 1 and 2.
                                    newLoops = listOfLoops.GetRange(1, listOfLoops.Count - 1);
                                }

                                return new ProfileByVectors
                                {
                                    P = curvesPlane,
                                    BP = bp,
                                    PV = pv,
                                    Profile = pcm,
                                    InnerLoops = newLoops
                                };
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when any check above fails or an exception was swallowed.
            return null;
        }

        /// <summary>
        /// Returns the outer contour loop first, then inner loops, then special arc and spline
        /// loops built from edges that were not connected at both ends. Curves taken into loops are
        /// removed from the list passed in, and notDefinedEdges is only replaced when some edges
        /// are found unconnected.
        /// </summary>
        public static List<List<Curve>> FindLoops(BoundingPlanes bp, List<Curve> curves, ref List<Curve> notDefinedEdges,
            bool joinCollinearCurves = true)
        {
            // Returned as it stands, possibly partly filled, when an exception is swallowed below.
            List<List<Curve>> loops = new List<List<Curve>>();

            try
            {
                // When the flag is set the working list is replaced by the result of
                // CurveArrayUtils.ConnectecConnectedParallelCurves, so later removals act on that
                // list.
                if (joinCollinearCurves)
                {
                    curves = CurveArrayUtils.ConnectecConnectedParallelCurves(curves, null);
                }

                // A curve is set aside as unconnected when it is an unbound arc, or when its list
                // of curves connected at its ends is null, empty or holds exactly one entry.
                List<Curve> notConnectedEdges = curves.FindAll(x =>
                    x is Arc && x.IsBound == false
                    || CollectionUtils.IsNullOrEmptyIList(CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, x))
                    || CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, x).Count == 1);

                if (notConnectedEdges.Count() > 0)
                {
                    // Unconnected edges are taken out before the outer search so the contour walk
                    // only runs over connected curves.
                    curves.RemoveAll(x => notConnectedEdges.Contains(x));
                    notDefinedEdges = notConnectedEdges.ToList();
                }

                //Outer Curve is the most far to plane with normal like cameraDirection
                //let's find a line, which is most 
                //far
                Curve farestCurve = bp.FindOuterCurveByPriority(curves);
                // If no outer curve is found the method returns an empty list of loops.
                if (farestCurve != null)
                {
                    //looking for enclosed loop
                    List<Curve> contourLoop = CurvesAnalyzer.FindContourLoop(farestCurve, curves);

                    // Set only when inner loops are searched among the contour's own curves below.
                    List<List<Curve>> additionalLoop = null;
                    if (!CollectionUtils.IsNullOrEmptyIList(contourLoop))
                    {
                        //remove contour loop from profile
                        contourLoop.ForEach(x => { curves.RemoveAll(c => CurveUtils.IsCurvesEqual(c, x, 0.0001)); });
                        if (joinCollinearCurves)
                        {
                            // Joining is done after the removal so that removal compares the
                            // unjoined curves, which are the ones present in the working list.
                            contourLoop = CurveArrayUtils.ConnectecConnectedParallelCurves(contourLoop, null);
                        }

                        // The contour is always the first entry, which GetProfileByVectors relies
                        // on.
                        loops.Add(contourLoop);

                        // Contour curves lying on none of the bounding planes are the ones that
                        // cut into the profile box rather than following its sides.
                        List<Curve> contourLoopCurvesInsideOfProfileCube =
                            contourLoop.FindAll((Curve x) => bp.LiesOnAnyPlane(x) == false);

                        // Inner loops are searched among those curves only when there are more
                        // than two of them and at least one does not lie completely within the
                        // bounding planes.
                        if (contourLoopCurvesInsideOfProfileCube.Count > 2 &&
                            contourLoopCurvesInsideOfProfileCube.Any(c => bp.LiesCompletely(c) == false))
                        {
                            //find inner loops
                            additionalLoop = new List<List<Curve>>();
                            FindInnerLoops(bp, contourLoopCurvesInsideOfProfileCube, ref additionalLoop,
                                joinCollinearCurves);
                            // The additional loops are added only when at least one of them is
                            // non-empty.
                            if (!CollectionUtils.IsNullOrEmptyIList(additionalLoop))
                            {
                                if (additionalLoop.Any(x => !CollectionUtils.IsNullOrEmptyIList(x)))
                                {
                                    loops.AddRange(additionalLoop);
                                }
                            }
                        }

                        // Curves left over after the contour was removed are searched for inner
                        // loops, appended directly to the result list.
                        if (!CollectionUtils.IsNullOrEmptyIList(curves))
                        {
                            FindInnerLoops(bp, curves, ref loops, joinCollinearCurves);
                        }

                        //for a case when there is only arcs, profile may have aplication for revit
                        //length equal to 0 for each arc and in that case in does not enter FindInnerLoops method
                        if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges))
                        {
                            // An unbound arc already forms a closed circle, so each becomes a
                            // one-curve loop of its own.
                            List<Curve> solitaryArcs = notDefinedEdges.FindAll(e => e is Arc && e.IsBound == false);

                            if (!CollectionUtils.IsEmptyIList(solitaryArcs))
                            {
                                foreach (Curve arc in solitaryArcs)
                                {
                                    // Each solitary arc is also taken out of notDefinedEdges, so
                                    // the caller sees only the edges that stayed unplaced.
                                    notDefinedEdges.Remove(arc);
                                    loops.Add(new List<Curve> { arc });
                                }
                            }

                            if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges))
                            {
                                //then we have more than one arc,composing loop
                                //we should split arcs
                                if (notDefinedEdges.FindAll(e => e is Arc).Count > 1)
                                {
                                    // Kept separate from the result so that only qualifying loops
                                    // are copied over.
                                    List<List<Curve>> newArcLoops = new List<List<Curve>>();
                                    FindInnerLoops(bp, notDefinedEdges, ref newArcLoops, joinCollinearCurves);
                                    if (!CollectionUtils.IsNullOrEmptyIList(newArcLoops))
                                    {
                                        foreach (List<Curve> newLoop in newArcLoops)
                                        {
                                            // Only loops made of exactly two arcs are copied into
                                            // the result; any other loop found here is dropped.
                                            if (newLoop.Count == 2)
                                            {
                                                if (newLoop.All(x => x is Arc))
                                                {
                                                    if (!((Arc)newLoop[0]).GetArcAngle().IsDoublesEqual(Math.PI)
                                                        && !((Arc)newLoop[1]).GetArcAngle().IsDoublesEqual(Math.PI))
                                                    {
                                                        loops.Add(newLoop);
                                                    }
                                                    else
                                                    {
                                                        loops.Add(newLoop);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without multiple arcs the remaining edges are kept only if
                                    // there are at least two, they close a loop, and all of them
                                    // are HermiteSpline curves.
                                    if (!CollectionUtils.IsNullOrEmptyIList(notDefinedEdges))
                                    {
                                        if (notDefinedEdges.Count > 1)
                                        {
                                            if (CurveUtils.CheckIfLoopIsClosed(notDefinedEdges))
                                            {
                                                //this is spline case. depends of bound spline we may have closed profile
                                                if (notDefinedEdges.All(x => x is HermiteSpline))
                                                {
                                                    loops.Add(notDefinedEdges);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Loops found before an exception are still returned.
            return loops;
        }

        /// <summary>
        /// Recursively peels closed loops off the curve list and appends them to loops, stopping
        /// when the found loop does not qualify or no curves remain. When joinCollinearCurves is
        /// false, removals act on the caller's list.
        /// </summary>
        public static void FindInnerLoops(BoundingPlanes bp, List<Curve> curves, ref List<List<Curve>> loops,
            bool joinCollinearCurves)
        {
            // The join runs again on every recursive call, on the curves still left.
            if (joinCollinearCurves)
            {
                curves = CurveArrayUtils.ConnectecConnectedParallelCurves(curves, null);
            }

            // Collects the end points of all remaining curves for the search below.
            List<XYZ> points = curves.GetAllPoints();
            //ing order to find point that is on left side and bottom
            //from effective point
            XYZ effectivePoint = PointUtils.FindPoint(points, bp.Right.Normal, bp.Top.Normal);

            //finding the most outer curve of loop
            Curve outerCurve = curves.FirstOrDefault(x => CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, x) != null
                                                          && CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, x)
                                                              .Count == 1);
            if (outerCurve == null)
            {
                // Fallback: the curve with an end point equal to the effective point starts the
                // loop.
                outerCurve = CurveUtils.GetCurveByEndPointEqualToPoint(curves, effectivePoint);
            }

            //in case of two curves found in profile, we do not need to go through loop finding
            //just check if they are arcs and if they are bound
            //then we have a full circle profile
            if (curves.Count == 2)
            {
                // Two curves including an arc that close a loop, such as two half-circle arcs, are
                // taken as the whole loop without running the contour search.
                if (curves.Any(x => x is Arc) && curves.CheckIfLoopIsClosed())
                {
                    loops.Add(curves);
                    // Nothing is left to search once both curves have been taken, so recursion
                    // ends here.
                    return;
                }
            }

            // The contour walk starts from the chosen outer curve over the remaining curves.
            List<Curve> newLoop = CurvesAnalyzer.FindContourLoop(outerCurve, curves);
            // A loop is accepted when it has more than two curves, or when it contains any arc,
            // since arcs can close a loop with fewer curves.
            if ((!CollectionUtils.IsNullOrEmptyIList(newLoop) && newLoop.Count > 2) || newLoop.Any(x => x is Arc))
            {
                loops.Add(newLoop);
                // Accepted loop curves are removed with a 0.0001 tolerance so the recursive call
                // only sees what is left.
                newLoop.ForEach(x => { curves.RemoveAll(c => CurveUtils.IsCurvesEqual(c, x, 0.0001)); });
                if (!CollectionUtils.IsNullOrEmptyIList(curves))
                {
                    // Recursion goes on while curves remain; each call can only shrink the list,
                    // because accepted curves are removed first.
                    FindInnerLoops(bp, curves, ref loops, joinCollinearCurves);
                }
            }
        }

        /// <summary>
        /// Replaces the profile's inner loops with the curve loops of the openings that lie inside
        /// its contour. InnerLoops must already be a list, since it is cleared in place.
        /// </summary>
        public static void AddAnyInsideOpeningLoops(ProfileByVectors profile, List<HostOpening> openings)
        {
            profile.InnerLoops.Clear();
            List<HostOpening> innerOpenings = FindInnerOpenings(profile, openings);
            if (!CollectionUtils.IsNullOrEmptyIList(innerOpenings))
            {
                // Each inside opening contributes its ProfileCurves list as one inner loop.
                profile.InnerLoops.AddRange(innerOpenings.Select(x => x.ProfileCurves).ToList());
            }
        }

        /// <summary>
        /// Keeps the openings whose profile curves lie inside the profile's contour, completely or
        /// by end point; on an exception an empty list is returned instead.
        /// </summary>
        public static List<HostOpening> FindInnerOpenings(ProfileByVectors profile, List<HostOpening> openings)
        {
            try
            {
                return openings.FindAll(x =>
                    CurveArrayUtils.IsLoopInsideLoopByCurveInsideCompletelyOrEndPoint(x.ProfileCurves,
                        profile.ContourLoop));
            }
            catch
            {
            }

            return new List<HostOpening>();
        }

        /// <summary>
        /// Cuts a profile into new profiles along openings that cross its contour. Returns null
        /// when nothing crosses, when the pieces do not form closed loops that use every remaining
        /// curve, when any loop fails to become a profile, or on an exception. doc must not be
        /// null, since its short curve tolerance is read.
        /// </summary>
        public static List<ProfileByVectors> AnalyzeProfileWithRespectToIntersectingOpenings(Document doc,
            ProfileByVectors profile,
            List<HostOpening> openings, bool joinConnectedCollinearCurves = false)
        {
            try
            {
                // Only openings whose curves meet the contour take part in the split.
                List<HostOpening> intersectingHostOpenings = FindIntersectingHostOpenings(profile, openings);

                if (!CollectionUtils.IsNullOrEmptyIList(intersectingHostOpenings))
                {
                    //
                    //4. If has intersections -find them
                    //

                    //collect curves for further divide
                    List<Curve> allCurves = new List<Curve>();

                    // Opening curves and contour curves are pooled so that each is divided where
                    // it meets any other.
                    intersectingHostOpenings.ForEach(x => { allCurves.AddRange(x.ProfileCurves); });
                    allCurves.AddRange(profile.ContourLoop.Select(x => x).ToList());

                    // Divides the pooled curves at their intersections, using Revit's short curve
                    // tolerance for the document.
                    List<Curve> dividedLines =
                        CurveArrayUtils.DivideCurvesByIntersections(allCurves, doc.Application.ShortCurveTolerance,
                            doc);

                    if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                    {
                        // Duplicate pieces are dropped so each edge can be used only once in a
                        // loop walk.
                        dividedLines = CurveArrayUtils.Distinct(dividedLines);

                        if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                        {
                            // An unchanged curve count is taken to mean no curve was split at an
                            // intersection, so nothing is cut and the method returns null.
                            if (dividedLines.Count != allCurves.Count)
                            {
                                //remove curves laying on the profile
                                dividedLines.RemoveAll(c => profile.BP.AllPlanes.Any(p =>
                                    PlaneUtils.IsCurveInFrontOfPlaneByAnyEndPoint(p, c, true)));

                                //remove curves inside openings
                                dividedLines.RemoveAll(c => intersectingHostOpenings.Any(loop =>
                                    CurveArrayUtils.IsCurveInsideLoopCompletelyOrEndPoint(c,
                                        loop.ProfileCurves, doc)));

                                //
                                //4.1 find curves on pofile curves
                                //and does not have equal curves in contour loops
                                //remove them from processing
                                //

                                List<Curve> curvesOnProfile
                                    = CurvesAnalyzer.FindCurvesOnCurves(profile.ContourLoop,
                                        intersectingHostOpenings.Select(x => x.ProfileCurves).ToList());

                                dividedLines = CurveArrayUtils.ConnectecConnectedParallelCurves(dividedLines, curvesOnProfile);

                                //remove inner openings contour curves
                                //that lie on profile curves
                                //and have pair to window contour loops
                                //leave them only in if they are not lying on profile and do not have pairs
                                if (!CollectionUtils.IsNullOrEmptyIList(curvesOnProfile))
                                {
                                    // Each opening is checked on its own, so only curves shared
                                    // with that opening's contour are removed.
                                    foreach (HostOpening o in intersectingHostOpenings)
                                    {
                                        //if window contour is on profile (not fully on any profile plane)
                                        //we need to remove it
                                        List<Curve> listCurves = CurvesAnalyzer
                                            .FindCurvesOnCurves(profile.ContourLoop, o.ProfileCurves);

                                        if (!CollectionUtils.IsNullOrEmptyIList(listCurves))
                                        {
                                            // Shared curves are removed only when none of that
                                            // opening's curves lies on a bounding plane.
                                            if (o.ProfileCurves.All(c =>
                                                !(profile.BP.AllPlanes.Any(p
                                                    => PlaneUtils.IsCurveInFrontOfPlaneByAnyEndPoint(p, c, true)))))
                                            {
                                                //the loop is closed, no need to leave
                                                dividedLines.RemoveAll(c => listCurves.Any(lc =>
                                                    CurveUtils.IsCurvesEqualAnyDirection(c, lc)));
                                            }
                                        }
                                    }
                                }

                                //find loops
                                List<Curve> newLoop = CurvesAnalyzer
                                    .FindContourLoop(dividedLines[0], dividedLines);

                                if (newLoop.CheckIfLoopIsClosed())
                                {
                                    List<List<Curve>> loopsResult = new List<List<Curve>>();
                                    loopsResult.Add(newLoop);

                                    // Curves of the found loop are removed in either direction
                                    // before searching for further loops.
                                    dividedLines.RemoveAll(c => newLoop.Any(lc => CurveUtils.IsCurvesEqualAnyDirection(c, lc)));
                                    ProcessRemainingCurvesForContours(ref dividedLines, ref loopsResult);

                                    // Profiles are built only when every remaining piece was used
                                    // in some closed loop; leftovers mean the split is not trusted
                                    // and null is returned.
                                    if (CollectionUtils.IsNullOrEmptyIList(dividedLines))
                                    {
                                        List<ProfileByVectors> allResults = new List<ProfileByVectors>();
                                        foreach (List<Curve> loop in loopsResult)
                                        {
                                            // Each loop is turned into a profile on the original
                                            // plane and position vectors.
                                            ProfileByVectors newProfile = GetProfileByVectors(loop,
                                                profile.P, profile.PV, joinConnectedCollinearCurves, doc);
                                            if (newProfile != null)
                                            {
                                                allResults.Add(newProfile);
                                            }
                                            else
                                            {
                                                // One failed loop discards all results, so the
                                                // caller never gets a partial split.
                                                return null;
                                            }
                                        }

                                        return allResults;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns openings that have intersection points or curves with any contour curve; an
        /// opening is added once for each contour curve it meets, and on an exception the list
        /// gathered so far is returned.
        /// </summary>
        public static List<HostOpening> FindIntersectingHostOpenings(ProfileByVectors profile, List<HostOpening> openings)
        {
            List<HostOpening> intersectingHostOpenings =
                new List<HostOpening>();
            try
            {
                foreach (HostOpening openingModel in openings)
                {
                    for (int i = 0; i < profile.ContourLoop.Count; i++)
                    {
                        // Every opening is tested against every contour curve, so the cost is
                        // openings times contour curves.
                        if (!CollectionUtils.IsNullOrEmptyIList(openingModel.ProfileCurves.GetIntersectionPointsAndCurvesWithCurve(profile.ContourLoop[i])))
                        {
                            intersectingHostOpenings.Add(openingModel);
                        }
                    }
                }
            }
            catch
            {
            }

            return intersectingHostOpenings;
        }
        /// <summary>
        /// Recursively extracts closed loops from dividedLines into loops, starting each walk from
        /// the first remaining curve. It stops at the first walk that does not close, leaving
        /// curves in dividedLines, which the caller checks to decide whether the split succeeded.
        /// </summary>
        public static void ProcessRemainingCurvesForContours(ref List<Curve> dividedLines,
             ref List<List<Curve>> loops)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                {
                    List<Curve> newLoop = CurvesAnalyzer
                        .FindContourLoop(dividedLines[0], dividedLines);

                    if (newLoop.CheckIfLoopIsClosed())
                    {
                        loops.Add(newLoop);
                        // Loop curves are removed in either direction so the next walk cannot
                        // reuse them.
                        dividedLines.RemoveAll(c
                            => newLoop.Any(lc => CurveUtils.IsCurvesEqualAnyDirection(c, lc)));

                        if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                        {
                            ProcessRemainingCurvesForContours(ref dividedLines, ref loops);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reorders and orients each side's curves of the profile model by calling
        /// ProfileCurveUtils.OrderedAndReversedCurves with two neighbouring sides. The sides are
        /// updated in place one after another, so right is ordered against the left list already
        /// reordered, and top against the bottom list already reordered.
        /// </summary>
        public static void MakeCurvesGoToRightAndTop(ProfileByVectors pbv)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(pbv.Profile.LeftSideCurves))
            {
                // Left is ordered using bottom and right as its neighbours.
                pbv.Profile.LeftSideCurves = ProfileCurveUtils.OrderedAndReversedCurves(pbv.Profile.LeftSideCurves,
                    pbv.Profile.BottomCurves, pbv.Profile.RightSideCurves);
            }

            if (!CollectionUtils.IsNullOrEmptyIList(pbv.Profile.RightSideCurves))
            {
                pbv.Profile.RightSideCurves = ProfileCurveUtils.OrderedAndReversedCurves(pbv.Profile.RightSideCurves,
                    pbv.Profile.BottomCurves, pbv.Profile.LeftSideCurves);
            }

            if (!CollectionUtils.IsNullOrEmptyIList(pbv.Profile.BottomCurves))
            {
                // Bottom is ordered against left and top, with left already reordered.
                pbv.Profile.BottomCurves = ProfileCurveUtils.OrderedAndReversedCurves(pbv.Profile.BottomCurves,
                    pbv.Profile.LeftSideCurves, pbv.Profile.TopCurves);
            }

            if (!CollectionUtils.IsNullOrEmptyIList(pbv.Profile.TopCurves))
            {
                pbv.Profile.TopCurves = ProfileCurveUtils.OrderedAndReversedCurves(pbv.Profile.TopCurves,
                    pbv.Profile.LeftSideCurves, pbv.Profile.BottomCurves);
            }
        }

        /// <summary>
        /// Records the openings lying inside the profile as inner loops, then splits the profile by
        /// the openings that remain. Returns the split profiles, or a single-item list holding the
        /// original profile when there are no openings or the split gives nothing.
        /// </summary>
        public static List<ProfileByVectors> EvaluateOpeningsToIncludeOrRemakeProfileToGoInsideByOpening(ProfileByVectors profile, Document doc, List<HostOpening> openings)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(openings))
            {
                //
                //3. find any loops in profile that is enclosed inside all of openings
                //and further check if openings are inside them
                //
                List<HostOpening> opeinings
                    = openings.Select(x => x).ToList();

                // This also replaces the profile's inner loops, so the original profile is changed
                // even if no split follows.
                AddAnyInsideOpeningLoops(profile, opeinings);

                if (!CollectionUtils.IsNullOrEmptyIList(profile.InnerClosedLoops))
                {
                    // Openings already recorded as inner closed loops are not used for splitting.
                    opeinings.RemoveAll(ho
                        => profile.InnerClosedLoops.Any(il => CurveArrayUtils.AreEqual(ho.ProfileCurves, il)));
                }

                if (!CollectionUtils.IsNullOrEmptyIList(opeinings))
                {
                    // The split runs with the join flag left at its default of false, so the
                    // pieces of each loop are not joined again.
                    List<ProfileByVectors> divededProfiles = AnalyzeProfileWithRespectToIntersectingOpenings(doc,
                        profile, opeinings);

                    if (!CollectionUtils.IsNullOrEmptyIList(divededProfiles))
                    {
                        //find all intersecting openings
                        //to put inner closed loops
                        List<HostOpening> intersecingHosOpenings = openings.Select(x => x).ToList();

                        foreach (ProfileByVectors nextProfile in divededProfiles)
                        {
                            // A parent link is set only when the profile was really split into
                            // several parts.
                            if (divededProfiles.Count > 1)
                            {
                                nextProfile.ParentGuid = profile.GUID;
                            }

                            // Inner loops are refreshed on the new profiles only when the original
                            // profile had inner closed loops.
                            if (!CollectionUtils.IsNullOrEmptyIList(profile.InnerClosedLoops))
                            {
                                AddAnyInsideOpeningLoops(nextProfile, intersecingHosOpenings);
                            }
                        }

                        return divededProfiles;
                    }
                }
            }


            // Also returned when the split returned null or an empty list.
            return new List<ProfileByVectors> { profile };
        }

        /// <summary>
        /// Cuts a profile by arbitrary curves and returns the resulting profiles. Any exception,
        /// unused curves left after rebuilding loops, or nothing to split returns a one-item list
        /// holding the unchanged profile.
        /// </summary>
        public static List<ProfileByVectors> SplitProfileByCurves(ProfileByVectors profile,
            List<Curve> splitCurves, Document doc)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(splitCurves))
                {
                    // Only split curves that meet the contour take part.
                    List<Curve> splitProfileCurves = splitCurves.FindAll((spc)
                            => profile.ContourLoop.GetAllIntersectionPointsAndCurvesWithCurve(spc).Count > 0);

                    if (!CollectionUtils.IsNullOrEmptyIList(splitProfileCurves))
                    {
                        List<Curve> allCurves = new List<Curve>();
                        allCurves.AddRange(splitProfileCurves.Select(l => l).ToList());
                        allCurves.AddRange(profile.ContourLoop.Select(l => l).ToList());
                        //
                        //2. Divide all splitting curves
                        //
                        List<Curve> dividedLines =
                            CurveArrayUtils.DivideCurvesByIntersections(allCurves,
                            doc.Application.ShortCurveTolerance,
                                doc);

                        if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                        {
                            // Duplicate pieces from the division are removed before
                            // classification.
                            dividedLines = CurveArrayUtils.Distinct(dividedLines);

                            if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                            {
                                //
                                //delete divided profile lines
                                //
                                List<Curve> dividedProfileLines =
                                    dividedLines.FindAll(l => profile.ContourLoop.Any(
                                        pc => CurveUtils.IsOnCurve(l, pc, 0.001)));
                                dividedLines.RemoveAll(c => dividedProfileLines.Any(x
                                    => CurveUtils.IsCurvesEqualAnyDirection(c, x)));
                                //
                                //delete all curves by profile planes
                                //
                                if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                                {
                                    //remove curves laying on the profile
                                    dividedLines.RemoveAll(c => profile.BP.AllPlanes.Any(p =>
                                        PlaneUtils.IsCurveInFrontOfPlaneByAnyEndPoint(p, c, true)));

                                    //
                                    //3. Find if there are curves that are inside profile
                                    //and only one endpoint is intersecting line of profile
                                    //contour loop
                                    //we need to extend them to intersection point
                                    // to make them divide profile
                                    //
                                    List<Curve> curvesByOnePoint
                                        = dividedLines.FindAll((c)
                                            => CurveArrayUtils.IsInsideLoopByOneEndPointOnLoop(c,
                                                   profile.ContourLoop) &&
                                               c is Line);

                                    if (!CollectionUtils.IsNullOrEmptyIList(curvesByOnePoint))
                                    {
                                        // The short lines are removed first and their extended
                                        // versions are added back below.
                                        dividedLines.RemoveAll(c => curvesByOnePoint.Any(x
                                            => CurveUtils.IsCurvesEqualAnyDirection(c, x)));

                                        foreach (Curve curve in curvesByOnePoint)
                                        {
                                            XYZ point = null;
                                            // Returns the nearest contour point the line would
                                            // reach, and sets point through the ref argument; both
                                            // must be non-null for the extension.
                                            XYZ endPoint = CurveArrayUtils
                                                .GetNearestIntersectingPointForPointInsideLoopByCurveBeingInsideWithOneEndPointOnLoop(curve,
                                                    profile.ContourLoop, ref point);

                                            if (point != null && endPoint != null)
                                            {
                                                //currently only working if point at middle of profile
                                                XYZ projSplitPoint
                                                    = ProjectionUtils.GetPointProjected(
                                                        profile.LeftToRightLine,
                                                        point);

                                                XYZ projEndSplitPoint
                                                    = ProjectionUtils.GetPointProjected(
                                                        profile.LeftToRightLine,
                                                        endPoint);

                                                if (projSplitPoint != null && projEndSplitPoint != null)
                                                {
                                                    // The line is lengthened only if the projected
                                                    // distance is at most half the left-to-right length;
                                                    // with a length of 10, a distance of 4 is extended
                                                    // and a distance of 6 is not.
                                                    if (DoubleUtilities.IsLessOrEqual(
                                                        projSplitPoint.DistanceTo(projEndSplitPoint),
                                                        profile.LeftToRightLine.ApproximateLength / 2))
                                                    {
                                                        Curve newCurve = LineUtils
                                                                .LengthenLineToPoint(curve as Line, endPoint);
                                                        if (newCurve != null)
                                                        {
                                                            dividedLines.Add(newCurve);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //
                                    //4. Now delete curve outside of profile contour
                                    //
                                    dividedLines.RemoveAll((c) =>
                                          CurveArrayUtils.IsCurveIsInsideLoopByEndPoints(c,
                                              profile.ContourLoop, doc) == false);

                                    if (!CollectionUtils.IsNullOrEmptyIList(dividedLines))
                                    {
                                        //there are some remained splitting curves
                                        //join them with divided profile lines
                                        //and divide them again
                                        List<Curve> tmp = dividedLines.Select(x => x).ToList();
                                        tmp.AddRange(dividedProfileLines);
                                        tmp = CurveArrayUtils.ConnectecConnectedParallelCurves(tmp, null);
                                        tmp = CurveArrayUtils.DivideCurvesByIntersections(tmp,
                                            doc.Application.ShortCurveTolerance,
                                            doc);
                                        tmp = CurveArrayUtils.Distinct(tmp);

                                        List<ProfileByVectors> completeDivideResult = new List<ProfileByVectors>();
                                        // dividedLines is passed as the set of internal split
                                        // lines, which stay available for a second loop after
                                        // being used in the first.
                                        FindAllPosibleProfilesByGoingToMaxAngleInJunctions(ref tmp, dividedLines,
                                            profile.P, profile.PV, ref completeDivideResult, doc);

                                        // Success requires every curve to be used up; otherwise
                                        // the original profile is returned.
                                        if (CollectionUtils.IsNullOrEmptyIList(tmp))
                                        {
                                            return completeDivideResult;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return new List<ProfileByVectors> { profile };
        }
        /// <summary>
        /// Recursively walks closed loops from the topmost remaining curve, turning at each
        /// junction by the largest angle, and adds a profile for each loop that forms. Split lines
        /// are shared by neighbouring loops, so they are kept after use; the recursion ends when
        /// only split lines are left, the list is empty, or a walk does not close.
        /// </summary>
        public static void FindAllPosibleProfilesByGoingToMaxAngleInJunctions(ref List<Curve> allCurvesForAnlyze,
           List<Curve> internalSplitLines, Plane p, PositionVectors pV,
           ref List<ProfileByVectors> newContours, Document doc, Curve startCurve = null)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(allCurvesForAnlyze))
            {
                // When every remaining curve is a split line no new loop can start, which ends the
                // recursion.
                if (!allCurvesForAnlyze.All(x => internalSplitLines.Any(sp
                       => CurveUtils.IsCurvesEqualAnyDirection(x, sp))))
                {
                    // The list is ordered by the top vector and its first curve starts the walk.
                    allCurvesForAnlyze = CurveArrayUtils.OrderCurvesByDirection(allCurvesForAnlyze, pV.Top);
                    Curve mostTopCurve = allCurvesForAnlyze[0];
                    // A given start curve overrides the ordered choice; recursive calls do not
                    // pass one, so it applies only to the first loop.
                    if (startCurve != null)
                    {
                        mostTopCurve = startCurve;
                    }

                    List<Curve> newLoop = new List<Curve> { mostTopCurve };
                    // The walk starts at end 1 of the start curve and finishes when it reaches end
                    // 0, closing the loop.
                    CollectLinesInLoopByGoingToMaxAngle(p.Normal, allCurvesForAnlyze, mostTopCurve,
                        CurveUtils.GetEndPoint(mostTopCurve, 1), newLoop, CurveUtils.GetEndPoint(mostTopCurve, 0), doc);

                    if (newLoop.CheckIfLoopIsClosed())
                    {
                        // A copy of the loop is passed, without joining and without a document, so
                        // the loop list stays as walked.
                        ProfileByVectors loopContour = GetProfileByVectors(
                            newLoop.Select(x => x).ToList(), p, pV, false);
                        if (loopContour != null)
                        {
                            newContours.Add(loopContour);
                        }
                        //delete curves from list
                        allCurvesForAnlyze.RemoveAll(c => newLoop.Any(lc => CurveUtils.IsCurvesEqualAnyDirection(c, lc))
                                                          && !internalSplitLines.Any(lc
                                                              => CurveUtils
                                                                  .IsCurvesEqualAnyDirection(c, lc)));
                        if (!CollectionUtils.IsNullOrEmptyIList(allCurvesForAnlyze))
                        {
                            // A snapshot is used so every curve is tested against the same set
                            // while the list is being trimmed.
                            List<Curve> tmp = allCurvesForAnlyze.Select(y => y).ToList();
                            //if some of them has multiple connection to curves
                            // they should not be used
                            allCurvesForAnlyze.RemoveAll(x =>
                                CollectionUtils
                                    .IsNullOrEmptyIList(
                                        CurveUtils.GetConnectedCurvesOnEndsOfCurve(tmp, x)) ||
                                CurveUtils.GetConnectedCurvesOnEndsOfCurve(tmp, x).Count == 1);

                        }

                        // Called only after a closed loop; an open walk leaves curves in the list,
                        // which the caller reads as failure.
                        FindAllPosibleProfilesByGoingToMaxAngleInJunctions(ref allCurvesForAnlyze, internalSplitLines,
                            p, pV, ref newContours, doc);
                    }
                }
            }
        }

        /// <summary>
        /// Extends profileCurves one curve at a time from analyzePoint until a curve ends at
        /// finishOnPoint. At each junction it chooses among the unused curves touching the point,
        /// and it stops early, leaving an open loop, when none are left.
        /// </summary>
        private static void CollectLinesInLoopByGoingToMaxAngle(XYZ planeNormal,
            List<Curve> allCurves, Curve currentCurve, XYZ analyzePoint,
            List<Curve> profileCurves, XYZ finishOnPoint, Document doc)
        {
            // Candidates are curves with an end point within 0.0001 of the current point.
            List<Curve> connectedCurves
                = allCurves.GetCurvesWithEndPoint(analyzePoint, 0.0001);

            if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves))
            {
                // The current curve and curves already in the loop are removed so the walk cannot
                // go back.
                connectedCurves.RemoveAll(x => CurveUtils.IsCurvesEqual(x, currentCurve, 0.0001));
            }

            if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves))
            {
                connectedCurves.RemoveAll(x => profileCurves.Any(c => CurveUtils.IsCurvesEqual(c, x, 0.0001)));
            }

            if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves))
            {
                // Vector of the current curve taken from the junction point; candidates are
                // measured against it.
                XYZ vectorForComparision = currentCurve.GetVectorFromPoint(analyzePoint);
                Curve maxCurve = null;

                if (connectedCurves.Count > 1)
                {
                    // With several candidates, one whose vector from the point equals the negated
                    // vector of the current curve is removed before angles are compared.
                    connectedCurves.RemoveAll(x => vectorForComparision.Negate()
                        .IsTwoPointsEqualByDoubleComparison(x.GetVectorFromPoint(analyzePoint)));
                    if (connectedCurves.Count > 1)
                    {
                        double maxAngle = double.MinValue;
                        //the angle must be bigger
                        foreach (Curve curve in connectedCurves)
                        {
                            // XYZ.AngleOnPlaneTo returns an angle from 0 to 2π measured about the
                            // plane normal; for candidates at 1.2 and 4.5 radians the one at 4.5
                            // is chosen.
                            double angle = vectorForComparision.AngleOnPlaneTo(
                                curve.GetVectorFromPoint(analyzePoint), planeNormal);

                            // Using more-or-equal lets a later candidate with the same angle
                            // replace an earlier one.
                            if (DoubleUtilities.IsMoreOrEqual(angle, maxAngle))
                            {
                                maxAngle = angle;
                                maxCurve = curve;
                            }
                        }
                    }
                    else
                    {
                        maxCurve = connectedCurves[0];
                    }
                }
                else
                {
                    maxCurve = connectedCurves[0];
                }

                if (maxCurve != null)
                {
                    profileCurves.Add(maxCurve);
                    // The walk continues from whichever end of the chosen curve is not the
                    // junction point.
                    XYZ endPoint = PointUtils.IsTwoPointsEqualByDoubleComparison(maxCurve.GetEndPoint(0), analyzePoint)
                        ? maxCurve.GetEndPoint(1) : maxCurve.GetEndPoint(0);
                    // Reaching the finish point closes the loop and ends the recursion; otherwise
                    // the next junction is analysed.
                    if (!PointUtils.IsTwoPointsEqualByDoubleComparison(finishOnPoint, endPoint))
                    {
                        CollectLinesInLoopByGoingToMaxAngle(planeNormal, allCurves, maxCurve, endPoint,
                            profileCurves, finishOnPoint, doc);
                    }
                }
            }
        }
    }
}
