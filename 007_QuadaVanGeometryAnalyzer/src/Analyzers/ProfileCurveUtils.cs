/*
 * Builds profile models of planar faces and splits ordered Revit curve lists into closed loops.
 * The GetFaceProfileModel overloads hand a face or curve array to BaseProfileManager. The loop
 * calculators walk an ordered curve list and switch a "taking" state on curves that lie on a cut
 * line. Each collected run of curves is closed with a straight segment by CloseLoop.
 * GetProfileCurveModelByBoundingPlanes sorts a contour's curves into left, right, top and bottom
 * groups against bounding planes. OrderedAndReversedCurves reorders one side so that it starts
 * where it meets a neighbouring side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.CollectionExtensions;
using QuadaVan.Geometry.Comparers;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry.DataClasses;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public static class ProfileCurveUtils
    {
        /// <summary>
        /// Extension wrapper that drops the computed CurveArray and returns only the model, or null
        /// when the face is null.
        /// </summary>
        public static ProfileCurveModel GetFaceProfileModel(this PlanarFace face, XYZ leftDir, XYZ topDir, bool fixTopBottomDirections = true)
        {
            CurveArray faceProfile;
            return GetFaceProfileModel(face, leftDir, topDir, out faceProfile, fixTopBottomDirections);
        }

        /// <summary>
        /// When the face is null, both the result and faceProfile stay null. Otherwise faceProfile
        /// is the array computed from the face, and it is the same array passed on to build the
        /// model.
        /// </summary>
        public static ProfileCurveModel GetFaceProfileModel(PlanarFace face, XYZ leftDir, XYZ topDir, out CurveArray faceProfile, bool fixTopBottomDirections = true)
        {
            faceProfile = null;
            ProfileCurveModel profile = null;
            if (face != null)
            {
                faceProfile = BaseProfileManager.CalculateProfileFromFace(face);
                profile = BaseProfileManager.GetProfileCurveModel(faceProfile, leftDir, topDir, fixTopBottomDirections);
            }

            return profile;
        }

        /// <summary>
        /// A null or empty array gives null. Top and bottom directions are always fixed in this
        /// overload.
        /// </summary>
        public static ProfileCurveModel GetFaceProfileModel(CurveArray profile, XYZ leftDir, XYZ topDir)
        {
            ProfileCurveModel pcm = null;
            if (profile != null && profile.Size > 0)
            {
                pcm = BaseProfileManager.GetProfileCurveModel(profile, leftDir, topDir, true);
            }

            return pcm;
        }

        /// <summary>
        /// Uses the model's BottomCurves as the input. The direction argument is passed on as
        /// cutsInsideDirection, and a null model gives an empty list.
        /// </summary>
        public static List<List<Curve>> CalculateDoorVirtualClosedLoops(this ProfileCurveModel partProfileModel, XYZ bottomToTopDirection = null)
        {
            if (partProfileModel != null)
            {
                return CalculateDoorVirtualClosedLoops(partProfileModel.BottomCurves, bottomToTopDirection);
            }

            return new List<List<Curve>>();
        }

		/// <summary>
		/// The first curve is cast to Line and made unbound to serve as the cut line. Any
		/// exception, such as First() on an empty list, is swallowed and an empty list is returned.
		/// </summary>
		public static List<List<Curve>> CalculateDoorVirtualClosedLoops(List<Curve> sideCurves, XYZ cutsInsideDirection = null)
		{
			try
			{
				Line cutWithLine = sideCurves.First() as Line;
				Curve cutWith = cutWithLine.MakeLineUnbound();

				return CalculateDoorVirtualClosedLoops(sideCurves, cutWith, cutsInsideDirection);
			}
			catch { }

			return new List<List<Curve>>();
		}

		/// <summary>
		/// Collects runs of curves that start and end at a curve which Intersect reports as Overlap
		/// with cutWith. Both bounding cut curves are added to the run. Example: [C0, A, B, C1],
		/// where C0 and C1 overlap the cut: C0 opens the run, A and B join, C1 closes it, and the
		/// four curves are looped.
		/// </summary>
		public static List<List<Curve>> CalculateDoorVirtualClosedLoops(List<Curve> sideCurves, Curve cutWith, XYZ cutsInsideDirection = null)
		{
			List<List<Curve>> sideLoops = new List<List<Curve>>();
			try
			{
				// Lists of three curves or fewer yield no loops.
				if (sideCurves.Count > 3)
				{
					List<Curve> currentCurves = new List<Curve>();
					bool takeCurves = false;

					foreach (Curve curve in sideCurves)
					{
						var curveIntersecResult = curve.Intersect(cutWith);
						if (curveIntersecResult == SetComparisonResult.Overlap)
						{
							currentCurves.Add(curve);
							takeCurves = !takeCurves;

							if (currentCurves.Count > 0 && takeCurves == false)
							{
								// Runs of two curves or fewer, such as two adjacent overlapping
								// curves, are dropped.
								if (currentCurves.Count > 2)
								{
									// A copy is passed because CloseLoop appends to the list it
									// receives.
									var curves = CloseLoop(currentCurves.ToList());
									bool cutsToRight = true;
									// With a direction, a loop is kept only when more than half
									// its curves' midpoints pass IsVectorPointingToSide from the
									// cut line's point at parameter 0.5. The count includes the
									// closing curve. With integer division, 5 curves need at least
									// 3 to pass.
									if (cutsInsideDirection != null)
									{
										XYZ pointInside = cutWith.Evaluate(0.5, false);
										cutsToRight = curves.Count(x => VectorUtils.IsVectorPointingToSide(
											VectorUtils.GetVector(pointInside, CurveUtils.GetMiddlePointOfCurve(x)), cutsInsideDirection)) > curves.Count / 2;
									}

									if (cutsToRight)
									{
										sideLoops.Add(curves);
									}
								}

								// A fresh list is started, so the next overlapping curve opens a
								// new run.
								currentCurves = new List<Curve>();
							}
						}
						else if (takeCurves)
						{
							currentCurves.Add(curve);
						}
					}
				}
			}
			catch { }

			// If an exception is swallowed, the loops found before it are returned.
			return sideLoops;
		}

		public static List<List<Curve>> CalculateSideCutOutLoops(List<Curve> allCurves, List<Curve> allCurvesReversed, Curve cutWithCurve, Plane topPlane, Plane bottomPlane)
        {
            // First calculate in normal direction the side loops (because Revit CurveArray contains some curves not belonging to a valid loop)
            List<List<Curve>> sideLoops, corners;
            // The corner loops from both passes are computed but not returned.
            CalculateCornerCutOutLoopsV2(allCurves, cutWithCurve, topPlane, bottomPlane, out sideLoops, out corners);

            // Then calculate the side loops from the opposite direction, but containing only loops that are missing from the first list of loops
            List<List<Curve>> sideLoops2, corners2;
            CalculateCornerCutOutLoopsV2(allCurves, cutWithCurve, topPlane, bottomPlane, out sideLoops2, out corners2, true);

            if (sideLoops2.Any())
            {
                // A loop from the reversed pass is added only if no loop from the first pass
                // matches it by IsTwoLoopsEqual.
                sideLoops2.Where(x => !sideLoops.Any(existingLoop => IsTwoLoopsEqual(x, existingLoop))).ForEach(x => sideLoops.Add(x));
            }

            return sideLoops;
        }

		/// <summary>
		/// Membership is tested with IsCurvesSubsetOrEqual against the unbounded cut line, and,
		/// unlike the Overlap variant, the cut-line curves themselves are not put into runs.
		/// </summary>
		public static List<List<Curve>> CalculateSideCutOutLoops(List<Curve> allCurves, Curve cutWithCurve, XYZ cutsInsideDirection = null, Curve oppositeSideCurve = null)
		{
			var sideLoops = new List<List<Curve>>();
			try
			{
				if (allCurves.Count > 3)
				{
					// The clone is made unbound, so the caller's curve stays bound.
					Curve cutWith = cutWithCurve.Clone();
					cutWith.MakeUnbound();

					// swap the order of the curves to make this process start from the opposite side curve
					try
					{
						if (oppositeSideCurve != null)
						{
							// The list is rotated to begin at the curve matching
							// oppositeSideCurve. Example: with 6 curves and a match at index 4,
							// the order becomes 4,5,0,1,2,3. If there is no match (-1) or the
							// match is at index 0, the order is kept.
							int primaryStart = allCurves.FindIndex(c => IntersectionUtils.IsCurvesSubsetOrEqual(c, oppositeSideCurve));

							if (primaryStart > 0)
							{
								var newAllCurves = new List<Curve>();
								newAllCurves.AddRange(allCurves.GetRange(primaryStart, allCurves.Count - primaryStart));
								var rangeCurves = allCurves.GetRange(0, primaryStart);
								newAllCurves.AddRange(rangeCurves);

								allCurves = newAllCurves;
							}
						}
					}
					catch
					{
					}

					var currentCurves = new List<Curve>();
					bool takeCurves = false;

					foreach (Curve curve in allCurves)
					{
						if (IntersectionUtils.IsCurvesSubsetOrEqual(curve, cutWith))
						{
							// Current curve is a part-of or equal to cutWith

							takeCurves = !takeCurves;

							// If the run is still empty when a second cut curve is met, takeCurves
							// simply flips back to false and nothing is closed.
							if (currentCurves.Count > 0 && takeCurves == false)
							{
								// curve of set of curves finished

								var curves = CloseLoop(currentCurves.ToList());
								bool cutsToRight = true;
								if (cutsInsideDirection != null)
								{
									XYZ pointInside = cutWith.Evaluate(0.5, false);
									cutsToRight = curves.Count(x => VectorUtils.IsVectorPointingToSide(
										VectorUtils.GetVector(pointInside, CurveUtils.GetMiddlePointOfCurve(x)), cutsInsideDirection)) > curves.Count / 2;
								}

								if (cutsToRight)
								{
									sideLoops.Add(curves);
								}

								currentCurves = new List<Curve>();
								// After closing a run, taking resumes, so the closing cut curve
								// also opens the next run. Consecutive cut curves therefore
								// bracket successive runs.
								takeCurves = true;
							}
						}
						else if (takeCurves)
						{
							currentCurves.Add(curve);
						}
					}
				}
			}
			catch
			{
			}

			return sideLoops;
		}


        private static bool IsTwoLoopsEqual(List<Curve> curves, List<Curve> existingLoop)
        {
            // The comparison ignores order and direction: the counts must match, and every curve
            // must have an equal curve in the other list within 0.0001. Matches are not paired one
            // to one.
            return curves != null && existingLoop != null && curves.Count == existingLoop.Count && curves.All(c => existingLoop.Any(cc => CurveUtils.IsCurvesEqualAnyDirection(c, cc, 0.0001)));
        }

		/// <summary>
		/// Returns at most one corner loop: a run that starts at a cut-line curve and ends at a
		/// curve on topPlane.
		/// </summary>
		public static List<List<Curve>> CalculateCornerCutOutLoops(List<Curve> allCurves, Curve cutWithCurve, Plane topPlane, Plane bottomPlane, XYZ cutsInsideDirection = null)
		{
			var cornerLoops = new List<List<Curve>>();
			try
			{
				if (allCurves.Count > 3)
				{
					Curve cutWith = cutWithCurve.Clone();
					cutWith.MakeUnbound();

					// swap the order of the curves to optimize
					int primaryStart = allCurves.FindIndex(c => IntersectionUtils.IsCurvesSubsetOrEqual(c, cutWith));

					// If no curve lies on the cut line, FindIndex gives -1 and the order is left
					// as is.
					if (primaryStart > 0)
					{
						var newAllCurves = new List<Curve>();
						newAllCurves.AddRange(allCurves.GetRange(primaryStart, allCurves.Count - primaryStart));
						var rangeCurves = allCurves.GetRange(0, primaryStart);
						newAllCurves.AddRange(rangeCurves);

						allCurves = newAllCurves;
					}

					var currentCurves = new List<Curve>();
					bool takeCurves = false;

					foreach (Curve curve in allCurves)
					{
						// startTaking means a cut-line curve while idle. finish means a second
						// cut-line curve while taking, or a top-plane curve that is not itself
						// starting a run.
						bool startTaking = !takeCurves && IntersectionUtils.IsCurvesSubsetOrEqual(curve, cutWith);
						bool stopTaking = PlaneUtils.IsCurveOnPlane(topPlane, curve);

						bool finish = takeCurves && IntersectionUtils.IsCurvesSubsetOrEqual(curve, cutWith) || (stopTaking && !startTaking);

						// Primary Meeting
						if (PlaneUtils.IsCurveOnPlane(bottomPlane, curve))
						{
							// The first curve on the bottom plane ends the search, and any run in
							// progress is discarded.
							return cornerLoops;
						}

						// Secondary Meeting
						if (takeCurves && IntersectionUtils.IsCurvesSubsetOrEqual(curve, cutWith))
						{
							// A second cut-line curve does not close a loop: the current run is
							// thrown away and a new run starts from this curve.
							takeCurves = false;
							currentCurves.Clear();
							startTaking = true;
							finish = false;
						}

						if (startTaking || finish)
						{
							takeCurves = startTaking;

							if (finish)
							{
								takeCurves = false;
							}

							// Only a run that has at least two curves and ends on the top plane
							// becomes a loop. The walk then stops.
							if (finish && currentCurves.Count > 1 && stopTaking)
							{
								var curves = CloseLoop(currentCurves.ToList());
								cornerLoops.Add(curves);

								currentCurves = new List<Curve>();

								if (stopTaking)
								{
									break;
								}
							}
						}
						else if (takeCurves)
						{
							currentCurves.Add(curve);
						}
					}
				}
			}
			catch
			{
			}

			return cornerLoops;
		}

		/// <summary>
		/// Works like CalculateCornerCutOutLoops, but a run ended by another cut-line curve is kept
		/// as a side loop rather than discarded. A run ended on the top plane becomes the single
		/// corner loop.
		/// </summary>
		public static void CalculateCornerCutOutLoopsV2(List<Curve> allCurves, Curve cutWithCurve, Plane topPlane, Plane bottomPlane, out List<List<Curve>> sideLoops, out List<List<Curve>> cornerLoops, bool reverse = false)
		{
			cornerLoops = new List<List<Curve>>();
			sideLoops = new List<List<Curve>>();

			try
			{
				if (allCurves.Count > 3)
				{
					Curve cutWith = cutWithCurve.Clone();
					cutWith.MakeUnbound();

					// swap the order of the curves to optimize
					int primaryStart = allCurves.FindIndex(c => IntersectionUtils.IsCurvesSubsetOrEqual(c, cutWith));

					// Reverse walks the same loop backwards, starting and ending at the first
					// cut-line curve. Example: [a,b,C,d,e] with C at index 2 becomes
					// [C,b,a,e,d,C]. Only the order changes; the curves are not reversed. If no
					// curve is on the cut line, indexing with -1 throws and both lists come back
					// empty.
					if (reverse)
					{
						// The right way to reverse is to reverse the order of this specific curves..
						var reversed = new List<Curve>();
						reversed.Add(allCurves[primaryStart]);
						if (primaryStart > 0)
						{
							var end1 = allCurves.GetRange(0, primaryStart);
							end1.Reverse();
							reversed.AddRange(end1);
						}

						var end2 = allCurves.GetRange(primaryStart, allCurves.Count - primaryStart);
						end2.Reverse();
						reversed.AddRange(end2);

						allCurves = reversed;
					}
					else if (primaryStart > 0)
					{
						var newAllCurves = new List<Curve>();
						newAllCurves.AddRange(allCurves.GetRange(primaryStart, allCurves.Count - primaryStart));
						var rangeCurves = allCurves.GetRange(0, primaryStart);
						newAllCurves.AddRange(rangeCurves);

						allCurves = newAllCurves;
					}

					var sideCurves = new List<Curve>();
					bool takeCurves = false;

					foreach (Curve curve in allCurves)
					{
						bool curveSubsetOrEquals = IntersectionUtils.IsCurvesSubsetOrEqual(curve, cutWith);
						bool primarySubset = !takeCurves && curveSubsetOrEquals;

						bool curveOnTopPlane = PlaneUtils.IsCurveOnPlane(topPlane, curve);
						bool secondarySubset = takeCurves && curveSubsetOrEquals || (curveOnTopPlane && !primarySubset);

						// Primary Meeting (top and bottom)
						bool curveOnBottomPlane = PlaneUtils.IsCurveOnPlane(bottomPlane, curve);
						// A bottom-plane curve ends the walk, and loops already found are kept.
						if (curveOnBottomPlane)
						{
							return;
						}

						// Secondary Meeting
						if (takeCurves && curveSubsetOrEquals)
						{
							takeCurves = false;
							// A run of a single curve between two cut-line curves is dropped.
							if (sideCurves.Count > 1)
							{
								sideLoops.Add(CloseLoop(sideCurves.ToList()));
							}					
							sideCurves.Clear();
							primarySubset = true;
							secondarySubset = false;
						}

						if (primarySubset || secondarySubset)
						{
							takeCurves = primarySubset;

							if (secondarySubset)
							{
								takeCurves = false;
							}

							// Reaching the top plane with at least two collected curves records
							// the corner loop and stops the walk.
							if (secondarySubset && sideCurves.Count > 1 && curveOnTopPlane)
							{
								var curves = CloseLoop(sideCurves.ToList());
								cornerLoops.Add(curves);
	
								sideCurves = new List<Curve>();

								if (curveOnTopPlane)
								{
									break;
								}
							}
						}
						else if (takeCurves)
						{
							sideCurves.Add(curve);
						}
					}
				}
			}
			catch
			{
			}

		}

		/// <summary>
		/// Appends a bound line from the end of the last curve to the start of the first curve. The
		/// list passed in is changed, which is why callers pass copies.
		/// </summary>
		private static List<Curve> CloseLoop(List<Curve> unclosedLoop)
        {
            try
            {
                Curve firstCurve = unclosedLoop.First();
                Curve lastCurve = unclosedLoop.Last();

                Line closingCurve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(lastCurve, 1), CurveUtils.GetEndPoint(firstCurve, 0));
                // For a two-curve run whose first closing line comes back null, the opposite ends
                // are tried instead.
                if (unclosedLoop.Count == 2 && closingCurve == null)
                {
                    closingCurve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(lastCurve, 0), CurveUtils.GetEndPoint(firstCurve, 1));
                }

                unclosedLoop.Add(closingCurve);
            }
            catch
            {
            }

            return unclosedLoop;
        }

        /// <summary>
        /// Returns null for an empty contour or when it yields no points.
        /// </summary>
        public static Line CalculateLeftToRightLineByFaceOriginAndCurves(this List<Curve> contour, PositionVectors pv)
        {
            Line resultLine = null;

            if (!CollectionUtils.IsNullOrEmptyIList(contour))
            {
                List<XYZ> pts = contour.GetPointsOfCurves(false);
                if (!CollectionUtils.IsNullOrEmptyIList(pts))
                {
                    // The points sorted along pv.Right give the two extreme points of the
                    // contour's extent.
                    XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(pv.Right);
                    pts.Sort(comparer);
                    XYZ minPoint = pts.First();
                    XYZ maxPoint = pts.Last();

                    // The first point in the order along pv.Top anchors an unbound line running in
                    // the pv.Right direction.
                    comparer = new XYZ_ByDirectionComparer(pv.Top);
                    pts.Sort(comparer);
                    Line dirLine = LineUtils.NewLine(pts.First(), pv.Right, false);

                    // Projecting both extremes onto that line gives a bound line spanning the
                    // contour's full width along pv.Right.
                    minPoint = ProjectionUtils.GetPointProjectedWith90Deg(dirLine, minPoint);
                    maxPoint = ProjectionUtils.GetPointProjectedWith90Deg(dirLine, maxPoint);

                    resultLine = LineUtils.NewLine(minPoint, maxPoint, true);
                }
            }

            return resultLine;
        }

        /// <summary>
        /// The curves are removed from contourLoop while they are classified, so the caller's list
        /// is changed. Exceptions and empty input give null.
        /// </summary>
        public static ProfileCurveModel GetProfileCurveModelByBoundingPlanes(List<Curve> contourLoop, BoundingPlanes BP)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(contourLoop))
                {
                    if (contourLoop.Count == 3)
                    {
                        return FillProfileSidesByBoundingPlanesFor3SidesLoop(BP, contourLoop);
                    }
                    else
                    {
                        return FillProfileSides(BP, contourLoop);
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// A curve counts as left if it lies on the left plane. Failing that, it counts as left if
        /// it has an end point on the left plane and one on the top or bottom plane, without lying
        /// on either of those planes. Right is found the same way.
        /// </summary>
        private static ProfileCurveModel FillProfileSidesByBoundingPlanesFor3SidesLoop(BoundingPlanes BP, List<Curve> curves)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(curves) && curves.Count == 3)
            {
                ProfileCurveModel pcm = new ProfileCurveModel();

                pcm.LeftSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlane(BP.Left, x));
                if (CollectionUtils.IsNullOrEmptyIList(pcm.LeftSideCurves))
                {
                    pcm.LeftSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Left, x)
                                    && (PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Bottom, x) || PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Top, x))
                                    && !PlaneUtils.IsCurveOnPlane(BP.Bottom, x) && !PlaneUtils.IsCurveOnPlane(BP.Top, x));
                }
                curves.RemoveAll(x => pcm.LeftSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));

                pcm.RightSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlane(BP.Right, x));
                if (CollectionUtils.IsNullOrEmptyIList(pcm.RightSideCurves))
                {
                    pcm.RightSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Right, x)
                                    && (PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Bottom, x) || PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Top, x))
                                    && !PlaneUtils.IsCurveOnPlane(BP.Bottom, x) && !PlaneUtils.IsCurveOnPlane(BP.Top, x));
                }
                curves.RemoveAll(x => pcm.RightSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));

                // The curves that remain all go to bottom if any of them touches the bottom plane
                // with an end point, and otherwise all go to top.
                if (curves.Any(x => PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(BP.Bottom, x)))
                {
                    pcm.BottomCurves = curves.Select(x => x).ToList();
                }
                else
                {
                    pcm.TopCurves = curves.Select(x => x).ToList();
                }

                return pcm;
            }

            return null;
        }

        private static ProfileCurveModel FillProfileSides(BoundingPlanes BP, List<Curve> curves)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(curves))
            {
                ProfileCurveModel pcm = new ProfileCurveModel();

                // If no curve lies on the left plane, CurvesAnalyzer picks one curve using the
                // right and top normals.
                pcm.LeftSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlane(BP.Left, x));
                if (CollectionUtils.IsNullOrEmptyIList(pcm.LeftSideCurves))
                {
                    pcm.LeftSideCurves.Add(CurvesAnalyzer.FindCurveByTwoDirectionsNotParallelToPrimaryDirection(
                        null, curves, BP.Right.Normal, BP.Top.Normal));
                }
                curves.RemoveAll(x => pcm.LeftSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));

                // When there are several left curves, the curves between them are added to the
                // left side and removed from the pool.
                if (pcm.LeftSideCurves.Count > 1)
                {
                    var nextLeftSides = CurvesAnalyzer.FindCurvesBetween(pcm.LeftSideCurves, curves);

                    if (!CollectionUtils.IsNullOrEmptyIList(nextLeftSides))
                    {
                        pcm.LeftSideCurves.AddRange(nextLeftSides);

                        curves.RemoveAll(x => pcm.LeftSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));
                    }
                }

                pcm.RightSideCurves = curves.FindAll(x => PlaneUtils.IsCurveOnPlane(BP.Right, x));
                if (CollectionUtils.IsNullOrEmptyIList(pcm.RightSideCurves))
                {
                    pcm.RightSideCurves.Add(CurvesAnalyzer.FindCurveByTwoDirectionsNotParallelToPrimaryDirection(
                        null, curves, BP.Left.Normal, BP.Top.Normal));
                }
                curves.RemoveAll(x => pcm.RightSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));

                if (pcm.RightSideCurves.Count > 1)
                {
                    var nextRightSides = CurvesAnalyzer.FindCurvesBetween(pcm.RightSideCurves, curves);

                    if (!CollectionUtils.IsNullOrEmptyIList(nextRightSides))
                    {
                        pcm.RightSideCurves.AddRange(nextRightSides);

                        curves.RemoveAll(x => pcm.RightSideCurves.Any(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));
                    }
                }

                // The left-side end points are sorted along the top normal, and the last one is
                // taken as the top corner.
                var topC = pcm.LeftSideCurves.GetPointsOfCurves(false);
                XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(BP.Top.Normal);
                topC.Sort(comparer);
                XYZ minTop = topC.First();
                XYZ maxTop = topC.Last();

                // The remaining curve that ends at that corner starts the contour chain assigned
                // to the top side.
                Curve maxTopC = CurveUtils.GetCurveByEndPointEqualToPoint(curves, maxTop);
                pcm.TopCurves = CurvesAnalyzer.FindContourLoop(maxTopC, curves);
                if (!CollectionUtils.IsNullOrEmptyIList(pcm.TopCurves))
                {
                    pcm.TopCurves.ForEach(x => curves.RemoveAll(c => CurveUtils.IsCurvesEqualAnyDirection(c, x, 0.0001)));
                }

                // Whatever is left, other than unbound curves, becomes the bottom side.
                pcm.BottomCurves = curves.Where(x => x.IsBound).Select(x => x).ToList(); 

                return pcm;
            }

            return null;
        }

        /// <summary>
        /// Returns a copy of the input in its original order unless the reordering fully succeeds.
        /// </summary>
        public static List<Curve> OrderedAndReversedCurves(this List<Curve> sideToReorder, List<Curve> primarySideFrom, List<Curve> secondarySideFrom)
        {
            List<Curve> reorderedSide = sideToReorder.Select(x => x).ToList();

            Curve firstCurve = null, lastCurve = null;
            // The end curves that connect to the primary side are searched for first. The
            // secondary side is used only if neither curve is found.
            CurveUtils.FindConnectedCurves(sideToReorder, primarySideFrom, ref firstCurve, ref lastCurve);
            if (firstCurve == null && lastCurve == null)
            {
                CurveUtils.FindConnectedCurves(sideToReorder, secondarySideFrom, ref firstCurve, ref lastCurve);
            }

            if (firstCurve != null && lastCurve != null)
            {
                XYZ connPoint = CurveUtils.GetConnectionPoint(firstCurve, lastCurve);

                // firstCurve is reversed when its start does not equal the point
                // GetConnectionPoint returns, so the chain is traced from that point.
                if (!PointUtils.IsTwoPointsEqualByDoubleComparison(firstCurve.GetEndPoint(0), connPoint))
                {
                    firstCurve = CurveUtils.ReverseCurve(firstCurve);
                }

                List<Curve> ordered = CurvesAnalyzer.FindContourLoopAndReverse(firstCurve, sideToReorder);
                // The reordered chain is used only if it contains every curve. A partial chain
                // leaves the original order in place.
                if (ordered != null && ordered.Count == reorderedSide.Count)
                {
                    reorderedSide = ordered;
                }
            }

            return reorderedSide;
        }
    }
}
