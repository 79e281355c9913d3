/*
 * Turns the faces of one solid into a list of cuts. AnalyzeCuts runs the whole path. It links
 * joined faces and has the boundary parser compute bounding planes and faces; BP and BF just
 * forward to that parser. CollectCuts then builds end, along-side and side cuts from the six
 * bounding sides, and finally mixed cuts holding cylindrical faces are split into a separate drill
 * cut. CollectAndSetHostSolidDatCuts takes ready cuts instead, but its fallback to CollectCuts
 * needs BF computed beforehand. Cuts are appended to one shared list, so collecting twice on one
 * instance repeats entries.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser;
using System;
using QuadaVan.Geometry;
using System.Linq;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.Models
{
	/// <summary>
	/// Solid geometric and parameters parser. Using it we can get information about side cuts and drills
	/// </summary>
	public class SolidParser
	{
		#region Fields
		/// <summary>
		/// When this is null or empty, AnalyzeCuts and both bounding analyses do nothing.
		/// </summary>
		private List<FaceInfo> _facesAll;
		private List<CutInfo> _cuts = new List<CutInfo>();
		#endregion

		#region Properties
		public Document Doc { get; set; }
		public List<FaceInfo> FacesAll
		{
			get { return _facesAll; }
			set { _facesAll = value; }
		}
		/// <summary>
		/// Reads and writes go straight to BoundaryParser, so that must be set first, and the value
		/// is whatever the parser currently holds.
		/// </summary>
		public BoundingFaces BF
		{
			get { return BoundaryParser.BF; }
			set { BoundaryParser.BF = value; }
		}
		public BoundingPlanes BP
		{
			get { return BoundaryParser.BP; }
			set { BoundaryParser.BP = value; }
		}
		public PositionVectors PV { get; set; }
		public List<CutInfo> Cuts
		{
			get { return _cuts; }
			set { _cuts = value; }
		}
		public ISolidBoundaryParser BoundaryParser { get; set; }
		public Transform Transformation = Transform.Identity;
		#endregion

		#region Constructors
		public SolidParser(Document doc, PositionVectors pv, List<FaceInfo> faces, ISolidBoundaryParser boundaryParser)
		{
			Doc = doc;
			PV = pv;
			_facesAll = faces;
			BoundaryParser = boundaryParser;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Analyzing and calculating cuts from solid faces
		/// </summary>
		public void AnalyzeCuts()
		{
			// Null or empty faces leave Cuts untouched.
			if (!CollectionUtils.IsNullOrEmptyIList(_facesAll))
			{
				// Must run before CollectCuts, which only reads BF and BP and does not compute
				// them.
				AnalyzeBoundingPlanesAndFaces();

				CollectCuts();

				if (!CollectionUtils.IsNullOrEmptyIList(Cuts))
				{
					// Drill splitting runs only when some cut holds a cylindrical face, and the
					// new list it returns replaces Cuts.
					if (Cuts.Any(x => x.CutFaces.Any(c => c.F is CylindricalFace))) Cuts = ExtractPossibleDrills(Cuts);
				}
			}
		}

		public void CollectAndSetHostSolidDatCuts(List<CutInfo> initialCuts)
		{
			// Ready cuts win. Cuts are collected from BF only when none are given and faces exist,
			// so BF must already hold this solid's bounding faces. With no initial cuts and no
			// faces, Cuts becomes the given null or empty list.
			if (CollectionUtils.IsNullOrEmptyIList(initialCuts) && !CollectionUtils.IsNullOrEmptyIList(_facesAll)) CollectCuts();
			else Cuts = initialCuts;

			if (!CollectionUtils.IsNullOrEmptyIList(Cuts))
			{
				if (Cuts.Any(x => x.CutFaces.Any(c => c.F is CylindricalFace))) Cuts = ExtractPossibleDrills(Cuts);
			}
		}

		/// <summary>
		/// Extracting cut info objects by owns (was analyzed before)
		/// </summary>
		private List<CutInfo> ExtractPossibleDrills(List<CutInfo> cuts)
		{
			// Each input cut is passed through unless it mixes cylindrical and other faces and
			// both a position and a main face are found. In that case it is split into a drill cut
			// and the trimmed original, and both are added.
			List<CutInfo> resultCuts = new List<CutInfo>();
			foreach (CutInfo cut in cuts)
			{
				try
				{
					if (cut.CutFaces.Any(c => c.F is CylindricalFace))
					{
						// Cuts made only of cylindrical faces are passed through whole.
						if (!cut.CutFaces.All(c => c.F is CylindricalFace))
						{
							List<FaceInfo> cutFacesList = cut.CutFaces.Select(x => x).ToList();

							List<FaceInfo> cylindricalFaces = cutFacesList.FindAll(c => c.F is CylindricalFace);

							List<Edge> arcEdges = new List<Edge>();
							cylindricalFaces.ForEach(cF => { arcEdges.AddRange(cF.EdgesAll.FindAll(e => e.AsCurve() is Arc)); });

							// These are the non-cylindrical faces kept for the original cut: those
							// for which IsOnAyEdgeCurve holds for some cylinder arc edge, or those
							// joined to no cylindrical face.
							List<FaceInfo> remainingFaces = cutFacesList.FindAll(x => !cylindricalFaces.Any(cF => cF.GUID == x.GUID) && ((arcEdges.Any(aE => x.IsOnAyEdgeCurve(aE.AsCurve()))) || (!cylindricalFaces.Any(cf => cf.JoinedFaces.Any(jf => jf.JoinedFace.GUID == x.GUID)))));

							if (!CollectionUtils.IsNullOrEmptyIList(remainingFaces))
							{
								// Example: faces C (cylinder), P (IsOnAyEdgeCurve true for C's
								// arc, joined only to C), and S1 and S2 (joined to each other, not
								// to C). Remaining is P, S1 and S2. P joins no other remaining
								// face, so it is a depth face and drops out. The drill faces
								// become C and P, and S1 and S2 stay in the original cut.
								List<FaceInfo> possibleDepthFaces = remainingFaces.FindAll(f => !f.JoinedFaces.Any(jf => remainingFaces.Any(rf => rf.GUID != f.GUID && rf.GUID == jf.JoinedFace.GUID)));

								remainingFaces.RemoveAll(x => possibleDepthFaces.Any(y => x.GUID == y.GUID));

								// Everything not left in remaining, including the cylinders and
								// depth faces, goes to the drill cut.
								List<FaceInfo> possibleDrillFaces = cutFacesList.FindAll(x => !remainingFaces.Any(rf => rf.GUID == x.GUID));

								cutFacesList.RemoveAll(x => possibleDrillFaces.Any(y => y.GUID == x.GUID));

								// Splitting needs at least one face left for the original cut.
								if (!CollectionUtils.IsNullOrEmptyIList(cutFacesList))
								{
									CutPosition cP = CutPosition.None;
									// The position comes from the bounding plane closest in angle
									// to the first cylinder's axis. None or no plane keeps the cut
									// whole.
									Plane pln = BP.FindPlaneBySmallestAngleToDirInRegardsOfRightPlane((cylindricalFaces[0].F as CylindricalFace).Axis, out cP);

									if (cP != CutPosition.None && pln != null)
									{
										// The main face is searched in falling preference: a
										// bounding face containing an arc edge, a bounding face
										// matched by FindFaceByAnyEdge, then the same two tests on
										// the cut's own faces.
										FaceInfo mFace = BF.AllBoundingFaces.Find(bf => arcEdges.Any(e => bf.F.IsOnFace(e.AsCurve())));

										if (mFace == null)
										{
											mFace = FaceInfo.FindFaceByAnyEdge(BF.AllBoundingFaces, arcEdges);

											if (mFace == null)
											{
												mFace = cut.CutFaces.Find(bf => arcEdges.Any(e => bf.F.IsOnFace(e.AsCurve())));

												if (mFace == null)
												{
													mFace = FaceInfo.FindFaceByAnyEdge(cut.CutFaces, arcEdges);
												}
											}
										}

										if (mFace != null)
										{
											CutInfo drillsCut = new CutInfo();
											drillsCut.CutFaces = possibleDrillFaces;
											drillsCut.Type = CutType.Undifiend;
											drillsCut.Position = cP;
											drillsCut.MainFace = mFace;

											resultCuts.Add(drillsCut);

											cut.CutFaces.RemoveAll(x => possibleDrillFaces.Any(y => y.GUID == x.GUID));

											// The original cut keeps its position if its remaining
											// faces still support it; otherwise it takes the
											// opposite position if that is supported, else the
											// first supported one.
											List<CutPosition> availableCutPositions = BF.FindCutPositions(cut.CutFaces);

											if (!availableCutPositions.Any(x => x == cut.Position))
											{
												CutPosition oposite = CutInfo.GetOpositePosition(cut.Position);

												if (availableCutPositions.Any(x => x == oposite))
												{
													cut.Position = oposite;
												}
												else
												{
													cut.Position = availableCutPositions[0];
												}
											}

											resultCuts.Add(cut);

											// Skips the pass-through add below, so the original
											// cut is not added twice.
											continue;
										}
									}
								}
							}
						}
					}
				}
				catch { }

				// Reached for unsplit cuts and after any exception in the try, which is swallowed;
				// the cut is appended as it stands at that point.
				resultCuts.Add(cut);
			}
			return resultCuts;
		}

		public void AnalyzeBoundingPlanes(Line locationLine)
		{
			// Computes bounding planes only, using the given location line. Unlike
			// AnalyzeBoundingPlanesAndFaces, it neither links joined faces nor builds BF.
			if (!CollectionUtils.IsNullOrEmptyIList(_facesAll)) BoundaryParser.CalculateBoundingPlanes(_facesAll, locationLine);
		}

		public void AnalyzeBoundingPlanesAndFaces()
		{
			if (!CollectionUtils.IsNullOrEmptyIList(_facesAll))
			{
				// Links faces to their joined neighbours, which the side-cut walk and the drill
				// split read.
				JoinedFacesInfo.CollectJoinedFaces(_facesAll);
				BoundaryParser.CalculateBoundingPlanes(_facesAll, null);
				BoundaryParser.CalculateBoundingFaces(_facesAll);

			}
		}

		private void CollectCuts()
		{
			// All six bounding sides must be non-empty; otherwise no cuts are collected.
			if (BF != null
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.FrontFaces)
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.BackFaces)
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.BottomFaces)
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.TopFaces)
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.LeftFaces)
				&&
				!CollectionUtils.IsNullOrEmptyIList(BF.RightFaces)
				)
			{
				// End cuts are added first, and each ParseSideCuts call sees the cuts made by
				// earlier calls because it skips joined faces already in any cut. Reordering these
				// calls therefore changes which side claims a shared face.
				AddEndCuts(BF.LeftFaces, CutPosition.Left);
				AddEndCuts(BF.RightFaces, CutPosition.Right);

				ParseSideCuts(BF.BackFaces, CutPosition.TableSide);
				ParseSideCuts(BF.FrontFaces, CutPosition.TopSide);
				ParseSideCuts(BF.TopFaces, CutPosition.FenceSide);
				ParseSideCuts(BF.BottomFaces, CutPosition.FenceOpSide);

				ParseSideCuts(BF.LeftFaces, CutPosition.Left);
				ParseSideCuts(BF.RightFaces, CutPosition.Right);
			}
		}

		private void AddEndCuts(List<FaceInfo> faces, CutPosition cutPosition)
		{
			foreach (FaceInfo fI in faces)
			{
				CutInfo rco = new CutInfo();
				rco.MainFace = fI;
				rco.Position = cutPosition;
				rco.CutFaces = faces.Select(x => x).ToList();
				// One cut is made per end face, each holding a copy of all faces on that end. Left
				// gives StartCut, and any other position gives EndCut.
				rco.Type = cutPosition == CutPosition.Left ? CutType.StartCut : CutType.EndCut;
				Cuts.Add(rco);
			}
		}

		private void ParseSideCuts(List<FaceInfo> faces, CutPosition cutPosition)
		{
			if (!CollectionUtils.IsNullOrEmptyIList(faces))
			{
				// Faces are ordered along PV.Right first, so the cuts for this side are added in
				// that order.
				if (faces.Count > 1) faces = FaceInfo.OrderFacesByDirectionByFaceCenter(faces, XYZ.Zero, PV.Right, null);

				ParseAlongSideCutOfBoundingFaces(faces, cutPosition);

				List<FaceInfo> alreadyAnalyzedFaces = new List<FaceInfo>();

				foreach (FaceInfo fI in faces)
				{
					if (!CollectionUtils.IsNullOrEmptyIList(fI.JoinedFaces))
					{
						List<JoinedFacesInfo> jointFacesList = new List<JoinedFacesInfo>(fI.JoinedFaces);
						// Neighbours that are themselves bounding faces never join a cut group.
						jointFacesList.RemoveAll(x => BF.Contains(x.JoinedFace));

						if (!CollectionUtils.IsNullOrEmptyIList(jointFacesList))
						{
							foreach (JoinedFacesInfo jfi in jointFacesList)
							{
								// A neighbour seeds a new group only if no earlier cut, from this
								// side or a previous one, contains it and this side has not
								// already walked over it.
								if (!_cuts.Any(c => c.CutFaces.Any(cf => cf.GUID == jfi.JoinedFace.GUID)) && !alreadyAnalyzedFaces.Any(x => x.GUID == jfi.JoinedFace.GUID))
								{
									alreadyAnalyzedFaces.Add(jfi.JoinedFace);

									List<FaceInfo> facesInCut = new List<FaceInfo> { jfi.JoinedFace };
									ProceedSearchForJointFaces(jfi, facesInCut, alreadyAnalyzedFaces);

									// Iterates over a copy because clean cut faces are removed
									// from facesInCut inside the loop.
									foreach (FaceInfo fI1 in facesInCut.Select(x => x).ToList())
									{
										// Each face that IsCleanCutFace accepts leaves the group
										// and becomes its own single-face end cut.
										if (CutInfo.IsCleanCutFace(fI1, BP, _facesAll))
										{
											facesInCut.RemoveAll(x => x.GUID == fI1.GUID);

											CutInfo ci = new CutInfo();

											ci.MainFace = fI1;
											ci.CutFaces = new List<FaceInfo> { fI1 };

											XYZ fIC = fI1.F.GetFaceCenter(null);

											XYZ pl_start = ProjectionUtils.PointProjectionOnPlane(BP.Left, fIC);
											XYZ pl_end = ProjectionUtils.PointProjectionOnPlane(BP.Right, fIC);

											double dist2_start = pl_start.DistanceTo(fIC);
											double dist2_end = pl_end.DistanceTo(fIC);

											// The side is chosen by distance from the face center
											// to the Left and Right bounding planes. Distances 2
											// and 5 give StartCut on Left, 5 and 2 give EndCut on
											// Right, and a tie goes to Left.
											if (dist2_start < dist2_end || DoubleUtilities.IsDoublesEqual(dist2_start, dist2_end))
											{
												ci.Type = CutType.StartCut;
												ci.Position = CutPosition.Left;
											}
											else
											{
												ci.Type = CutType.EndCut;
												ci.Position = CutPosition.Right;
											}

											Cuts.Add(ci);

											continue;
										}
									}

									// What is left of the group becomes one cut at this side's
									// position, with the bounding face as its main face. Its Type
									// is not set here.
									if (!CollectionUtils.IsNullOrEmptyIList(facesInCut))
									{
										CutInfo ci = new CutInfo();
										ci.Position = cutPosition;
										ci.MainFace = fI;
										ci.CutFaces = facesInCut;

										_cuts.Add(ci);

										continue;
									}
								}
							}
						}
					}
				}
			}
		}

		private void ParseAlongSideCutOfBoundingFaces(List<FaceInfo> faces, CutPosition cutPosition)
		{
			Plane cutPosPlane = BP.GetBoundingPlaneByPosition(cutPosition);


			// Acts only when some face on this side has a normal that differs from its bounding
			// plane's normal. Each such face yields an AlongSideCut whose CutFaces copies the
			// whole side.
			if (cutPosPlane != null && faces.Any(x => !x.N.IsAlmostEqualTo(cutPosPlane.Normal)))
			{
				foreach (FaceInfo fI in faces)
				{
					if (!fI.N.IsAlmostEqualTo(cutPosPlane.Normal))
					{
						CutInfo rco = new CutInfo();
						rco.MainFace = fI;
						rco.Position = cutPosition;
						rco.CutFaces = faces.Select(x => x).ToList();
						rco.Type = CutType.AlongSideCut;
						Cuts.Add(rco);
					}
				}
			}
		}

		private void ProceedSearchForJointFaces(JoinedFacesInfo jfi, List<FaceInfo> facesInCut, List<FaceInfo> alreadyAnalyzedFaces)
		{
			if (jfi != null)
			{
				// Depth-first walk over joined faces that are not bounding faces.
				// alreadyAnalyzedFaces is shared across the recursion, so each face enters
				// facesInCut once and cycles end.
				List<JoinedFacesInfo> subJointFacesList = new List<JoinedFacesInfo>(jfi.JoinedFace.JoinedFaces);

				subJointFacesList.RemoveAll(x => BF.Contains(x.JoinedFace));
				subJointFacesList.RemoveAll(x => alreadyAnalyzedFaces.Any(a => a.GUID == x.JoinedFace.GUID));

				if (subJointFacesList.Count > 0)
				{
					foreach (JoinedFacesInfo sub in subJointFacesList)
					{
						// Checked again because a deeper call for an earlier sibling may have
						// claimed this face after the list was filtered.
						if (!alreadyAnalyzedFaces.Any(a => a.GUID == sub.JoinedFace.GUID))
						{
							alreadyAnalyzedFaces.Add(sub.JoinedFace);
							facesInCut.Add(sub.JoinedFace);
							ProceedSearchForJointFaces(sub, facesInCut, alreadyAnalyzedFaces);
						}
					}
				}
			}
		}
		#endregion
	}
}
