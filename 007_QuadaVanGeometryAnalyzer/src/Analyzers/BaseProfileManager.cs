/*
 * Derives a host element's boundary profile as a CurveArray and classifies profile curves into
 * top, bottom, left and right groups. CalculateProfile opens a SubTransaction, deletes the host's
 * inserts and its wall sweeps or reveals, and regenerates. It then reads the longest edge loop of
 * the analysis face and rolls the changes back. The collected lines go through ProceedLinesData
 * and JoinProfileLines so that collinear touching segments merge, and the merged loop replaces the
 * raw one. Two static flags, shared by every caller, control sweep removal and whether to
 * regenerate after a rollback.
 */
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Geometry.Comparers;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public static class BaseProfileManager
    {
        /// <summary>
        /// When true, and the sub-transaction was rolled back normally, the profile methods skip
        /// the extra regeneration after the rollback. When false, they regenerate again whenever
        /// they modified the document.
        /// </summary>
        public static bool OPTIMIZATION_REPLACE_REGENERATE_WITH_ROLLBACK = false;

        /// <summary>
        /// Gates RemoveSweepsAndReveals. While this is false, that method returns false and changes
        /// nothing, so the profile methods keep sweeps and reveals in the face. HasSweepsOrReveals
        /// does not read it.
        /// </summary>
        public static bool CheckForWallSeepsAndReveals;

        /// <summary>
        /// The document edits must happen inside the sub-transaction, and the face must be read
        /// before RollBack. After the rollback, the deleted inserts and sweeps come back and the
        /// face geometry changes again. Any exception is swallowed, so the caller receives an empty
        /// or partly filled profile rather than an error.
        /// </summary>
        public static CurveArray CalculateProfile(
          HostObject hostObject,
          Predicate<HostObject> isAdditionalDataCachablePredicate,
          Action<GeometryObject> cacheAdditionalData,
          Plane currentLayerPlane = null)
        {
          CurveArray profile = new CurveArray();
          try
          {
            // The inserts are gathered before the sub-transaction starts, so deleting them inside
            // it does not change this list.
            IList<ElementId> hostObjectInserts = GetHostObjectInserts(hostObject);
            // Evaluated once up front. A null predicate means no caching, and cacheAdditionalData
            // is then never called.
            bool flag1 = isAdditionalDataCachablePredicate != null && isAdditionalDataCachablePredicate(hostObject);
            CurveArray posssibleCurveArray = new CurveArray();
            SubTransaction subTransaction = new SubTransaction(hostObject.Document);
            subTransaction.Start();
            try
            {
              bool flag3 = false;
              using (IEnumerator<ElementId> enumerator = hostObjectInserts.GetEnumerator())
              {
                while (enumerator.MoveNext())
                {
                  Element element = CollectorUtils.GetElement(hostObject.Document, enumerator.Current);
                  // Specialty-equipment inserts stay in place. Every other insert is deleted, so
                  // its opening no longer cuts the face used for the profile.
                  if (!CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_SpecialityEquipment))
                  {
                    DocumentUtils.DeleteElement(element);
                    flag3 = true;
                  }
                }
              }
              bool flag4 = RemoveSweepsAndReveals(hostObject);
              bool flag5 = flag3 || flag4;
              // The geometry read below must reflect the deletions, so the document is regenerated
              // before the face is taken.
              if (flag3 || flag4)
                DocumentRefreshUtils.RegenerateDocument(hostObject.Document);
              GeometryObject faceForOpeningAnalysis = HostObjectUtilities.GetFaceForOpeningAnalysis(hostObject);
              if (currentLayerPlane != null)
              {
                // With a layer plane, the host is cut by that plane and its top face is used
                // instead. A null result keeps the default analysis face.
                Face face = new ReintersectOnLayerByPlane().CutWithPlaneGetTopFace(hostObject, currentLayerPlane);
                if (face != null)
                  faceForOpeningAnalysis = face;
              }
              // Fills both arrays with the same curves. The first is returned as is if joining
              // gives nothing, and the second is fed to the joining step.
              GetProfiles(faceForOpeningAnalysis, profile, posssibleCurveArray);
              if (flag1)
                cacheAdditionalData(faceForOpeningAnalysis);
              bool flag6 = false;
              // The rollback happens only if the sub-transaction is still open. flag6 records
              // whether this code did the rollback.
              if (subTransaction.GetStatus() == TransactionStatus.Started)
              {
                subTransaction.RollBack();
                flag6 = true;
              }
              bool flag7 = flag6 && OPTIMIZATION_REPLACE_REGENERATE_WITH_ROLLBACK;
              // The document is regenerated after the rollback to restore geometry from before the
              // edits, unless the optimization flag allows skipping it.
              if (flag5 && !flag7)
                DocumentRefreshUtils.RegenerateDocument(hostObject.Document);
            }
            catch (Exception)
            {
              // On failure the edits are undone, and whatever curves were gathered before the
              // exception still go through the joining step below.
              subTransaction.RollBack();
              DocumentRefreshUtils.RegenerateDocument(hostObject.Document);
            }
            // If the raw curves are all lines that join into at least one segment, the joined
            // result replaces the raw loop. Otherwise the raw loop from GetProfiles is kept.
            CurveArray profile1 = GetProfile(posssibleCurveArray, profile);
            profile = profile1;
          }
          catch
          {
          }
          return profile;
        }

        public static IList<ElementId> GetHostObjectInserts(
          HostObject hostObject,
          bool includeShadows = true)
        {
          // Passes includeShadows through, with the other three FindInserts options fixed to true.
          return hostObject.FindInserts(true, includeShadows, true, true);
        }

        /// <summary>
        /// Works on a face already in hand and changes no document. Failures while reading the face
        /// are swallowed, and joining still runs on whatever was collected.
        /// </summary>
        public static CurveArray CalculateProfile(GeometryObject faceForAnalysis)
        {
          CurveArray profile = new CurveArray();
          try
          {
            CurveArray posssibleCurveArray = new CurveArray();
            try
            {
              GetProfiles(faceForAnalysis, profile, posssibleCurveArray);
            }
            catch
            {
            }
            CurveArray profile1 = GetProfile(posssibleCurveArray, profile);
            profile = profile1;
          }
          catch
          {
          }
          return profile;
        }

        /// <summary>
        /// The joined array replaces the profile whenever it is non-empty, not only when it has
        /// four sides. For example, six lines that merge into five segments still replace the raw
        /// loop. A loop containing any arc gives an empty joined array, so the raw profile is
        /// returned.
        /// </summary>
        private static CurveArray GetProfile(
          CurveArray posssibleCurveArray,
          CurveArray profile)
        {
          CurveArray rectangularCurveArr = new CurveArray();
          if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangularCurveArr))
            profile = rectangularCurveArr;
          if (rectangularCurveArr.Size > 0)
            profile = rectangularCurveArr;
          return profile;
        }

        /// <summary>
        /// Only planar and cylindrical faces are read. For any other geometry object both arrays
        /// stay empty. Only the longest edge loop is taken, so inner loops such as openings are
        /// left out.
        /// </summary>
        private static void GetProfiles(
          GeometryObject geometryObject,
          CurveArray profile,
          CurveArray posssibleCurveArray)
        {
          if (geometryObject is PlanarFace)
          {
            PlanarFace planarFace = geometryObject as PlanarFace;
            if (planarFace.EdgeLoops != null && !planarFace.EdgeLoops.IsEmpty)
            {
              foreach (Edge edge in planarFace.EdgeLoops.GetLongestEdgeLoop())
              {
                profile.Append((Curve) edge.AsCurve());
                posssibleCurveArray.Append((Curve) edge.AsCurve());
              }
            }
          }
          if (!(geometryObject is CylindricalFace))
            return;
          CylindricalFace cylindricalFace = geometryObject as CylindricalFace;
          if (cylindricalFace.EdgeLoops == null || cylindricalFace.EdgeLoops.IsEmpty)
            return;
          foreach (Edge edge in cylindricalFace.EdgeLoops.GetLongestEdgeLoop())
          {
            profile.Append((Curve) edge.AsCurve());
            posssibleCurveArray.Append((Curve) edge.AsCurve());
          }
        }

        /// <summary>
        /// Unlike CalculateProfile, this does not delete inserts, so the analysis face keeps its
        /// openings. It only strips sweeps and reveals, regenerating with Document.Regenerate
        /// directly. The same rollback and regeneration rules apply, and the joined loop replaces
        /// the raw one whenever it is non-empty.
        /// </summary>
        public static CurveArray CalculateProfileWithOpenings(HostObject hostObject)
        {
          CurveArray profile = new CurveArray();
          try
          {
            CurveArray posssibleCurveArray = new CurveArray();
            SubTransaction subTransaction = new SubTransaction(hostObject.Document);
            subTransaction.Start();
            try
            {
              bool flag2 = RemoveSweepsAndReveals(hostObject);
              if (flag2)
                hostObject.Document.Regenerate();
              GeometryObject faceForOpeningAnalysis = HostObjectUtilities.GetFaceForOpeningAnalysis(hostObject);
              FillProfile(profile, posssibleCurveArray, faceForOpeningAnalysis);
              bool flag3 = false;
              if (subTransaction.GetStatus() == TransactionStatus.Started)
              {
                subTransaction.RollBack();
                flag3 = true;
              }
              bool flag4 = flag3 && OPTIMIZATION_REPLACE_REGENERATE_WITH_ROLLBACK;
              if (flag2 && !flag4)
                hostObject.Document.Regenerate();
            }
            catch (Exception)
            {
              subTransaction.RollBack();
              hostObject.Document.Regenerate();
            }
            CurveArray rectangularCurveArr = new CurveArray();
            if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangularCurveArr))
              profile = rectangularCurveArr;
            if (rectangularCurveArr.Size > 0)
              profile = rectangularCurveArr;
          }
          catch
          {
          }
          return profile;
        }

        /// <summary>
        /// Changes the document, so it needs an open transaction. Callers here wrap it in a
        /// sub-transaction and roll it back. It returns true when any sweep or reveal was found,
        /// whether type-level or placed. An exception stops the work part way and returns the
        /// result reached so far.
        /// </summary>
        public static bool RemoveSweepsAndReveals(HostObject hostObject)
        {
          bool result = false;
          try
          {
            if (CategoryUtils.IsElementOfCategory(hostObject, BuiltInCategory.OST_Walls) && CheckForWallSeepsAndReveals)
            {
              HostObjAttributes objectTypeAsElement = hostObject.GetObjectTypeAsElement(null) as HostObjAttributes;
              CompoundStructure compoundStructure = CompoundStructureLayerUtils.GetCompoundStructure(objectTypeAsElement);
              // Type-level sweeps live in the wall type's compound structure. Clearing them and
              // writing the structure back changes the type, and so every wall of that type, until
              // rollback. The write happens only if something was found.
              if (compoundStructure != null && compoundStructure.IsVerticallyCompound)
              {
                result = compoundStructure.GetWallSweepsInfo(WallSweepType.Sweep).Any<WallSweepInfo>() || compoundStructure.GetWallSweepsInfo(WallSweepType.Reveal).Any<WallSweepInfo>();
                compoundStructure.ClearWallSweeps(WallSweepType.Sweep);
                compoundStructure.ClearWallSweeps(WallSweepType.Reveal);
                if (result)
                  objectTypeAsElement.SetCompoundStructure(compoundStructure);
              }
              if (hostObject is Wall)
              {
                List<Element> sweepsOrRevealsInstances = GetSweepsOrRevealsInstances(hostObject);
                if (sweepsOrRevealsInstances.Any<Element>())
                {
                  result = true;
                  DocumentUtils.DeleteElements(sweepsOrRevealsInstances, hostObject.Document);
                  // After the hosted sweep elements are deleted, the document is regenerated and
                  // queried again. Any sweeps still found are deleted a second time, without
                  // another regeneration.
                  hostObject.Document.Regenerate();
                  sweepsOrRevealsInstances = GetSweepsOrRevealsInstances(hostObject);
                  if (sweepsOrRevealsInstances.Any<Element>())
                    DocumentUtils.DeleteElements(sweepsOrRevealsInstances, hostObject.Document);
                }
              }
            }
          }
          catch
          {
          }
          return result;
        }

        /// <summary>
        /// Read-only counterpart of RemoveSweepsAndReveals, and it ignores
        /// CheckForWallSeepsAndReveals. Type-level sweeps are checked first, and the document is
        /// searched for placed WallSweep elements only when none are found on the type.
        /// </summary>
        public static bool HasSweepsOrReveals(HostObject hostObject)
        {
          bool flag = false;
          if (CategoryUtils.IsElementOfCategory(hostObject, BuiltInCategory.OST_Walls))
          {
            CompoundStructure compoundStructure = CompoundStructureLayerUtils.GetCompoundStructure(hostObject.GetObjectTypeAsElement(null) as HostObjAttributes);
            if (compoundStructure != null && compoundStructure.IsVerticallyCompound)
              flag = compoundStructure.GetWallSweepsInfo(WallSweepType.Sweep).Any<WallSweepInfo>() || compoundStructure.GetWallSweepsInfo(WallSweepType.Reveal).Any<WallSweepInfo>();
            if (!flag && hostObject is Wall)
              flag = GetSweepsOrRevealsInstances(hostObject).Any<Element>();
          }
          return flag;
        }

        /// <summary>
        /// Candidates come from a bounding-box collector around the host and are then kept only if
        /// the host's id is among their host ids. A sweep hosted by several walls is therefore
        /// returned for each of them.
        /// </summary>
        public static List<Element> GetSweepsOrRevealsInstances(HostObject hostObject)
        {
          List<Element> list = new List<Element>();
          foreach (WallSweep element in hostObject.GetFilteredElementCollectorByBoundingBoxXYZ(true).OfClass(typeof (WallSweep)).ToElements())
          {
            if (element.GetHostIds().Contains(hostObject.Id))
              list.Add(element);
          }
          return list;
        }

        /// <summary>
        /// Extension form of CalculateProfile for a face, with no document changes. A face that is
        /// neither planar nor cylindrical gives an empty CurveArray.
        /// </summary>
        public static CurveArray CalculateProfileFromFace(this Face face)
        {
          CurveArray profile = new CurveArray();
          try
          {
            CurveArray posssibleCurveArray = new CurveArray();
            FillProfile(profile, posssibleCurveArray, face);
            CurveArray rectangularCurveArr = new CurveArray();
            if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangularCurveArr))
              profile = rectangularCurveArr;
            if (rectangularCurveArr.Size > 0)
              profile = rectangularCurveArr;
          }
          catch
          {
          }
          return profile;
        }

        /// <summary>
        /// Returns every edge loop except the longest one, which is taken as the outer boundary.
        /// Each remaining loop is replaced by its joined segments when all its edges are lines. For
        /// example, loops of total length 40, 8 and 12 are ordered 8, 12, 40, and the 40 loop is
        /// dropped.
        /// </summary>
        public static List<List<Curve>> CalculateInnerLoopsFromFace(this Face face)
        {
          List<List<Curve>> curveList = new List<List<Curve>>();
          try
          {
            if (face is PlanarFace)
            {
              if (face is PlanarFace planarFace && planarFace.EdgeLoops != null && !planarFace.EdgeLoops.IsEmpty)
              {
                foreach (EdgeArray edgeLoop in planarFace.EdgeLoops)
                {
                  List<Curve> curveList1 = new List<Curve>();
                  foreach (Edge edge in edgeLoop)
                    curveList1.Add(edge.AsCurve());
                  curveList.Add(curveList1);
                }
              }
            }
            else if (face is CylindricalFace && face is CylindricalFace cylindricalFace && cylindricalFace.EdgeLoops != null && !cylindricalFace.EdgeLoops.IsEmpty)
            {
              foreach (EdgeArray edgeLoop in cylindricalFace.EdgeLoops)
              {
                List<Curve> curveList1 = new List<Curve>();
                foreach (Edge edge in edgeLoop)
                  curveList1.Add(edge.AsCurve());
                curveList.Add(curveList1);
              }
            }
            curveList = curveList.OrderBy<List<Curve>, double>((Func<List<Curve>, double>) (x => x.Sum<Curve>((Func<Curve, double>) (curve => curve.ApproximateLength)))).ToList<List<Curve>>();
            // With no loops, RemoveAt(-1) throws and the outer catch returns the empty list.
            curveList.RemoveAt(curveList.Count - 1);
            for (int index = 0; index < curveList.Count; ++index)
            {
              List<Curve> curves = curveList[index];
              CurveArray rectangularCurveArr = new CurveArray();
              try
              {
                // Cast<Line> throws for a loop containing an arc or other non-line curve. The
                // inner catch then keeps that loop's raw edges.
                if (IsCurveArrayRectangleAndJoinSegments(curves.Cast<Line>().ToList<Line>(), out rectangularCurveArr))
                  curveList[index] = rectangularCurveArr.ToList();
                if (rectangularCurveArr.Size > 0)
                  curveList[index] = rectangularCurveArr.ToList();
              }
              catch
              {
              }
            }
          }
          catch
          {
          }
          return curveList;
        }

        /// <summary>
        /// Same loop extraction as GetProfiles. It appends the longest edge loop of a planar or
        /// cylindrical face to both arrays and leaves them untouched for other geometry.
        /// </summary>
        private static void FillProfile(
          CurveArray profile,
          CurveArray posssibleCurveArray,
          GeometryObject go)
        {
          if (go is PlanarFace)
          {
            PlanarFace planarFace = go as PlanarFace;
            if (planarFace.EdgeLoops != null && !planarFace.EdgeLoops.IsEmpty)
            {
              foreach (Edge edge in planarFace.EdgeLoops.GetLongestEdgeLoop())
              {
                profile.Append((Curve) edge.AsCurve());
                posssibleCurveArray.Append((Curve) edge.AsCurve());
              }
            }
          }
          if (!(go is CylindricalFace))
            return;
          CylindricalFace cylindricalFace = go as CylindricalFace;
          if (cylindricalFace.EdgeLoops == null || cylindricalFace.EdgeLoops.IsEmpty)
            return;
          foreach (Edge edge in cylindricalFace.EdgeLoops.GetLongestEdgeLoop())
          {
            profile.Append((Curve) edge.AsCurve());
            posssibleCurveArray.Append((Curve) edge.AsCurve());
          }
        }

        /// <summary>
        /// Needs at least three lines. With fewer, the output stays empty and the result is false.
        /// True means joining left exactly four segments. A count of four is the only shape test
        /// made in these methods.
        /// </summary>
        public static bool IsCurveArrayRectangleAndJoinSegments(
          List<Line> profileLines,
          out CurveArray rectangularCurveArr)
        {
          rectangularCurveArr = new CurveArray();
          if (profileLines != null && profileLines.Count > 2)
            BaseProfileManager.IsCurveArrayRectangleAndJoinSegments(ref rectangularCurveArr, profileLines);
          return rectangularCurveArr.Size == 4;
        }

        /// <summary>
        /// Any null or non-line curve aborts with an empty output and false, so callers fall back
        /// to the unjoined curves. Arrays with two or fewer curves are not joined either.
        /// </summary>
        public static bool IsCurveArrayRectangleAndJoinSegments(
          ref CurveArray posssibleCurveArray,
          out CurveArray rectangularCurveArr)
        {
          rectangularCurveArr = new CurveArray();
          if (posssibleCurveArray != null && posssibleCurveArray.Size > 2)
          {
            List<Line> profileLines = new List<Line>();
            foreach (Curve curve in posssibleCurveArray)
            {
              if (curve != null && curve is Line)
              {
                profileLines.Add(curve as Line);
              }
              else
              {
                rectangularCurveArr = new CurveArray();
                return false;
              }
            }
            BaseProfileManager.IsCurveArrayRectangleAndJoinSegments(ref rectangularCurveArr, profileLines);
          }
          return rectangularCurveArr.Size == 4;
        }

        /// <summary>
        /// ProceedLinesData groups the lines into continuous runs, and each run is then merged
        /// segment by segment into the output array.
        /// </summary>
        private static void IsCurveArrayRectangleAndJoinSegments(
          ref CurveArray rectangularCurveArr,
          List<Line> profileLines)
        {
          List<List<Curve>> linesContinuos = new ProceedLinesData(profileLines).GetLinesContinuos();
          BaseProfileManager.JoinProfileLines(rectangularCurveArr, linesContinuos);
        }

        /// <summary>
        /// Appends the merged segments of every run into the same output array, in run order, so
        /// the final size counts segments across all runs.
        /// </summary>
        public static void JoinProfileLines(CurveArray rectangularCurveArr, List<List<Curve>> sortedCurves)
        {
            foreach (List<Curve> curves in sortedCurves)
            {
                JoinProfileLines(rectangularCurveArr, curves);
            }
        }

        /// <summary>
        /// Walks the curves in order and keeps a running curve. When the running curve's end meets
        /// the next curve's start and GetVectorOfCurve gives almost equal vectors for both, the two
        /// merge into one line from the first start to the second end. Otherwise the running curve
        /// is emitted and the next one takes its place. For example, (0,0,0)-(1,0,0) followed by
        /// (1,0,0)-(2,0,0) becomes (0,0,0)-(2,0,0). An empty list appends nothing.
        /// </summary>
        public static void JoinProfileLines(
          CurveArray rectangularCurveArr,
          List<Curve> listCurve)
        {
          Curve curve1 = (Curve) null;
          foreach (Curve curve2 in listCurve)
          {
            if (curve1 == null)
            {
              curve1 = curve2;
            }
            else
            {
              if (CurveUtils.GetEndPoint(curve1, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve2, 0)))
              {
                XYZ vectorOfCurve1 = curve2.GetVectorOfCurve();
                XYZ vectorOfCurve2 = curve1.GetVectorOfCurve();
                if (vectorOfCurve1 != null && vectorOfCurve2 != null && vectorOfCurve1.IsAlmostEqualTo(vectorOfCurve2))
                {
                  curve1 = LineUtils.NewLine(CurveUtils.GetEndPoint(curve1, 0), CurveUtils.GetEndPoint(curve2, 1), true);
                }
                else
                {
                  rectangularCurveArr.Append(curve1);
                  curve1 = curve2;
                }
              }
              else
              {
                rectangularCurveArr.Append(curve1);
                curve1 = curve2;
              }
            }
          }
          if (!(curve1 != (Curve) null))
            return;
          rectangularCurveArr.Append(curve1);
        }

        /// <summary>
        /// Endpoint order matters: a curve and its reversed copy are not equal here.
        /// </summary>
        public static bool IsCurvesEqual(Curve curve, Curve curve_2)
        {
          return CurveUtils.GetEndPoint(curve, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 0)) && CurveUtils.GetEndPoint(curve, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 1));
        }

        /// <summary>
        /// Returns the mean of the two endpoint heights, for example Z 2 and 6 give 4. A null curve
        /// or a failure returns 0, which looks the same as a curve at height 0.
        /// </summary>
        public static double AverageZOfCurve(Curve c)
        {
          try
          {
            if (c != null)
              return (CurveUtils.GetEndPoint(c, 0).Z + CurveUtils.GetEndPoint(c, 1).Z) / 2.0;
          }
          catch
          {
          }
          return 0.0;
        }

        /// <summary>
        /// Tessellates every curve and keeps the points at the highest Z, after rounding with
        /// RoundOff so that near-equal heights group together. A new dictionary key is added only
        /// when a rounded Z exceeds every earlier one, so the last entry taken below is the group
        /// at the maximum. A null or empty profile returns an empty list.
        /// </summary>
        public static List<XYZ> GetMaxZProfilePoints(CurveArray profile)
        {
          List<XYZ> xyzList = new List<XYZ>();
          try
          {
            double val1 = double.MinValue;
            Dictionary<double, List<XYZ>> dictionary = new Dictionary<double, List<XYZ>>();
            if (profile != null)
            {
              foreach (Curve curve in profile)
              {
                if (curve != null)
                {
                  try
                  {
                    foreach (XYZ xyz in curve.Tessellate())
                    {
                      if (xyz != null)
                      {
                        try
                        {
                          double num = xyz.Z;
                          double d = num.RoundOff(5.0);
                          if (d > val1)
                          {
                            val1 = d;
                            dictionary.Add(d, new List<XYZ>()
                            {
                              xyz
                            });
                          }
                          else if (DoubleUtilities.IsDoublesEqual(d, val1))
                            dictionary[d].Add(xyz);
                        }
                        catch
                        {
                        }
                      }
                    }
                  }
                  catch
                  {
                  }
                }
              }
              if (dictionary.Count > 0)
              {
                KeyValuePair<double, List<XYZ>> keyValuePair = dictionary.Last<KeyValuePair<double, List<XYZ>>>();
                return keyValuePair.Value;
              }
            }
          }
          catch
          {
          }
          return xyzList;
        }

        /// <summary>
        /// Like GetMaxZProfilePoints, but each point is first mapped into the local frame of t
        /// through its inverse. The returned points are in that local frame, not model coordinates.
        /// Ties must match Z exactly, with no rounding.
        /// </summary>
        public static List<XYZ> GetMaxZProfilePointsFloor(CurveArray profile, Transform t)
        {
          List<XYZ> xyzList = new List<XYZ>();
          try
          {
            double val1 = double.MinValue;
            Dictionary<double, List<XYZ>> dictionary = new Dictionary<double, List<XYZ>>();
            if (profile != null)
            {
              foreach (Curve curve in profile)
              {
                if (curve != null)
                {
                  try
                  {
                    foreach (XYZ point in curve.Tessellate())
                    {
                      if (point != null)
                      {
                        XYZ xyz = t.Inverse.OfPoint(point);
                        if (xyz.Z > val1)
                        {
                          val1 = xyz.Z;
                          dictionary.Add(xyz.Z, new List<XYZ>()
                          {
                            xyz
                          });
                        }
                        else if (xyz.Z == val1)
                          dictionary[xyz.Z].Add(xyz);
                      }
                    }
                  }
                  catch
                  {
                  }
                }
              }
              if (dictionary.Count > 0)
              {
                KeyValuePair<double, List<XYZ>> keyValuePair = dictionary.Last<KeyValuePair<double, List<XYZ>>>();
                return keyValuePair.Value;
              }
            }
          }
          catch
          {
          }
          return xyzList;
        }

        /// <summary>
        /// Averages the non-null points, for example (0,0,0) and (2,4,0) give (1,2,0). It returns
        /// null when there are no non-null points, or when the list itself is null and the loop
        /// throws.
        /// </summary>
        public static XYZ GetMiddlePoint(List<XYZ> points)
        {
          XYZ middlePoint1 = (XYZ) null;
          try
          {
            XYZ xyz = (XYZ) null;
            int num = 0;
            foreach (XYZ middlePoint2 in points)
            {
              if (middlePoint2 != null)
              {
                ++num;
                if (xyz == null)
                  xyz = middlePoint2;
                else
                  xyz += middlePoint2;
              }
            }
            if (xyz != null)
              return xyz / (double) num;
          }
          catch
          {
          }
          return middlePoint1;
        }

        /// <summary>
        /// True as soon as any curve in the list matches by ordered endpoints. An exception while
        /// scanning yields false.
        /// </summary>
        public static bool IsCurvesEqual(Curve c, List<Curve> curves)
        {
          try
          {
            foreach (Curve curve in curves)
            {
              if (BaseProfileManager.IsCurvesEqual(c, curve))
                return true;
            }
          }
          catch
          {
          }
          return false;
        }

        /// <summary>
        /// The curves at the extremes along leftDir become the two sides, and the rest are split
        /// into top and bottom by their position in the loop relative to those two indices. Top and
        /// bottom are then swapped if topDir says so, sorted along leftDir, and optionally
        /// reoriented. Any failure returns the model filled up to that point.
        /// </summary>
        public static ProfileCurveModel GetProfileCurveModel(
          CurveArray profile,
          XYZ leftDir,
          XYZ topDir,
          bool fixTopBottomDirections = true)
        {
          ProfileCurveModel profileCurveModel = new ProfileCurveModel();
          try
          {
            CurveByDirectionComparer directionComparer = new CurveByDirectionComparer(leftDir);
            List<Curve> curveList = profile.ToList();
            List<Curve> list2 = profile.ToList();
            list2.Sort((IComparer<Curve>) directionComparer);
            Curve leftSide = list2.First<Curve>();
            Curve rightSide = list2.Last<Curve>();
            int num1 = -1;
            int num2 = -1;
            if (leftSide != null)
            {
              try
              {
                // Indices are looked up in the unsorted loop order, because the top and bottom
                // split below relies on a curve's position in the loop between the two side
                // curves.
                num1 = curveList.FindIndex((Predicate<Curve>) (x => x.IsCurvesEqual(leftSide, 0.0001)));
              }
              catch
              {
              }
            }
            if (rightSide != null)
            {
              try
              {
                num2 = curveList.FindIndex((Predicate<Curve>) (x => x.IsCurvesEqual(rightSide, 0.0001)));
              }
              catch
              {
              }
            }
            // For a triangle, only one side curve is kept. The left one is used unless the
            // rightmost curve is a vertical line, in which case that curve is the side. The other
            // two become top and bottom in loop order, for example side index 1 gives top 0 and
            // bottom 2.
            if (profile.Size == 3)
            {
              bool flag = num1 != -1;
              try
              {
                if (profile[num2] is Line line && (line.Direction.IsAlmostEqualTo(XYZ.BasisZ) || line.Direction.IsAlmostEqualTo(XYZ.BasisZ.Negate())))
                  flag = false;
              }
              catch
              {
              }
              switch (!flag ? num2 : num1)
              {
                case 0:
                  profileCurveModel.TopCurves.Add(curveList[1]);
                  profileCurveModel.BottomCurves.Add(curveList[2]);
                  break;
                case 1:
                  profileCurveModel.TopCurves.Add(curveList[0]);
                  profileCurveModel.BottomCurves.Add(curveList[2]);
                  break;
                case 2:
                  profileCurveModel.TopCurves.Add(curveList[0]);
                  profileCurveModel.BottomCurves.Add(curveList[1]);
                  break;
              }
              if (flag)
                profileCurveModel.LeftSideCurves.Add(curveList[num1]);
              else if (!flag)
                profileCurveModel.RightSideCurves.Add(curveList[num2]);
            }
            else
            {
              // The split is skipped only when both extremes resolve to index 0. Otherwise, with
              // num1=0 and num2=2 in a four-curve loop, index 1 lies between them and goes to
              // bottom, while index 3 lies outside and goes to top.
              if (num1 != 0 || num2 != 0)
              {
                for (int index = 0; index < curveList.Count; ++index)
                {
                  if (index != num1 && index != num2)
                  {
                    if (num2 > num1)
                    {
                      if (index > num2 || index < num1)
                        profileCurveModel.TopCurves.Add(curveList[index]);
                      else if (index > num1 || index < num2)
                        profileCurveModel.BottomCurves.Add(curveList[index]);
                    }
                    else if (index > num1 || index < num2)
                      profileCurveModel.BottomCurves.Add(curveList[index]);
                    else if (index > num2 || index < num1)
                      profileCurveModel.TopCurves.Add(curveList[index]);
                  }
                }
              }
              // Which extreme is left or right is decided by whether the vector from the middle of
              // the first side curve to the middle of the second points to the leftDir side.
              if (CurveUtils.GetMiddlePointOfCurve(curveList[num1]).GetVector(CurveUtils.GetMiddlePointOfCurve(curveList[num2])).IsVectorPointingToSide(leftDir, 0.0))
              {
                profileCurveModel.LeftSideCurves.Add(curveList[num1]);
                profileCurveModel.RightSideCurves.Add(curveList[num2]);
              }
              else
              {
                profileCurveModel.LeftSideCurves.Add(curveList[num2]);
                profileCurveModel.RightSideCurves.Add(curveList[num1]);
              }
            }
            // The top and bottom labels from loop position may be inverted, so they are checked
            // against topDir before sorting.
            SwapTopWithBottomIfNeeded(profileCurveModel, topDir);
            profileCurveModel.TopCurves = SortCurvesByVectorEnsureConectability.Sort(profileCurveModel.TopCurves, leftDir);
            profileCurveModel.BottomCurves = SortCurvesByVectorEnsureConectability.Sort(profileCurveModel.BottomCurves, leftDir);
            // Curves whose direction opposes leftDir, giving a negative dot product, are reversed.
            // A perpendicular curve, with a dot product near 0, is reversed only if an earlier
            // curve in the same list was reversed, so a vertical step keeps following the chain's
            // orientation.
            if (fixTopBottomDirections)
            {
              bool flag = false;
              for (int index = 0; index < profileCurveModel.TopCurves.Count; ++index)
              {
                double num3 = profileCurveModel.TopCurves[index].GetVectorOfCurve().DotProduct(leftDir);
                if (DoubleUtilities.IsDoublesEqual(num3, 0.0))
                {
                  if (flag)
                  {
                    Line line = LineUtils.NewLineBound(CurveUtils.GetEndPoint(profileCurveModel.TopCurves[index], 1), CurveUtils.GetEndPoint(profileCurveModel.TopCurves[index], 0));
                    profileCurveModel.TopCurves[index] = (Curve) line;
                  }
                }
                else if (num3 < 0.0)
                {
                  Line line = LineUtils.NewLineBound(CurveUtils.GetEndPoint(profileCurveModel.TopCurves[index], 1), CurveUtils.GetEndPoint(profileCurveModel.TopCurves[index], 0));
                  profileCurveModel.TopCurves[index] = (Curve) line;
                  flag = true;
                }
              }
              // The flag is reset so the bottom list's perpendicular curves depend only on
              // reversals within the bottom list.
              flag = false;
              for (int index = 0; index < profileCurveModel.BottomCurves.Count; ++index)
              {
                double num3 = profileCurveModel.BottomCurves[index].GetVectorOfCurve().DotProduct(leftDir);
                if (DoubleUtilities.IsDoublesEqual(num3, 0.0))
                {
                  if (flag)
                  {
                    Line line = LineUtils.NewLineBound(CurveUtils.GetEndPoint(profileCurveModel.BottomCurves[index], 1), CurveUtils.GetEndPoint(profileCurveModel.BottomCurves[index], 0));
                    profileCurveModel.BottomCurves[index] = (Curve) line;
                  }
                }
                else if (num3 < 0.0)
                {
                  Line line = LineUtils.NewLineBound(CurveUtils.GetEndPoint(profileCurveModel.BottomCurves[index], 1), CurveUtils.GetEndPoint(profileCurveModel.BottomCurves[index], 0));
                  profileCurveModel.BottomCurves[index] = (Curve) line;
                  flag = true;
                }
              }
            }
          }
          catch
          {
          }
          return profileCurveModel;
        }

        /// <summary>
        /// Sorts each group's points along topDirection and compares the extreme point of each.
        /// When the bottom extreme compares greater (result 1) than the top extreme, the two lists
        /// are exchanged. If either list is null or empty, nothing changes.
        /// </summary>
        public static void SwapTopWithBottomIfNeeded(
          ProfileCurveModel curveModel,
          XYZ topDirection)
        {
          if (curveModel.TopCurves.IsNullOrEmptyIList() || curveModel.BottomCurves.IsNullOrEmptyIList())
            return;
          List<XYZ> allPoints1 = curveModel.TopCurves.GetAllPoints(false, false);
          List<XYZ> allPoints2 = curveModel.BottomCurves.GetAllPoints(false, false);
          XYZ_ByDirectionComparer directionComparer = new XYZ_ByDirectionComparer(topDirection);
          allPoints1.Sort((IComparer<XYZ>) directionComparer);
          allPoints2.Sort((IComparer<XYZ>) directionComparer);
          if (directionComparer.Compare(allPoints2.Last<XYZ>(), allPoints1.Last<XYZ>()) != 1)
            return;
          List<Curve> topCurves = curveModel.TopCurves;
          curveModel.TopCurves = curveModel.BottomCurves;
          curveModel.BottomCurves = topCurves;
        }
    }
}
