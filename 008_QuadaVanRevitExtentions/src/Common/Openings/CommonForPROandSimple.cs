/*
 * Supports placing opening family instances in Revit hosts along a straight line. It finds where
 * the line meets a host's faces, prunes cut element pairs, derives a rotation angle and writes the
 * opening's size parameters. For walls, floors and ceilings, FindIntersectionDataByPlanes hands
 * off to a side-specific helper: the helper gathers planar faces per side, tests each face's plane
 * through GetPlanarFaceIfLineIntersectsItsPlane and returns two points with two faces; framing and
 * columns go through BeamUtils and ExtractTopBottomFacesForPlaneCreation instead.
 * GetOuterIntersectionDataFromBeamByColumn picks the widest pair of parallel beam faces from
 * CollectIntersectionDataForFacesByTheirPlanes, and SetOpeningDimmensionsAndParametersPro sizes
 * with the same slope formula as GetWHRecalculated. The class keeps no state: results travel
 * through return values and ref or out parameters, and many methods swallow exceptions, which can
 * leave those outputs partly written.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public static class CommonForPROandSimple
    {
        /// <summary>
        /// Функция пытается найти ближайшие грани к концам фигуры построенной по прямой і одной гранью.
        /// Это нужно для балок для определения ориентации семейства проема
        /// </summary>
        public static List<Tuple<Face, XYZ>> FindNearestFacesToLineEndPoints(Line oLine, List<Tuple<Face, XYZ>> intersectingFaces)
        {
            // The result stays empty unless both ends resolve to faces, so callers get either no
            // entries or exactly two, with the start end first.
            List<Tuple<Face, XYZ>> resFaces = new List<Tuple<Autodesk.Revit.DB.Face, Autodesk.Revit.DB.XYZ>>();

            // Nearness is measured from the line end to each entry's stored intersection point,
            // not to the face surface itself.
            Tuple<Face, XYZ> faceAndPointFirst = GetFaceNearestToPoint(CurveUtils.GetEndPoint(oLine, 0), intersectingFaces);
            if (faceAndPointFirst != null)
            {
                // Passing the first face as the one to skip keeps both ends from resolving to the
                // same face; with only one candidate face this lookup returns null and the result
                // stays empty.
                Tuple<Face, XYZ> faceAndPointSecond = GetFaceNearestToPoint(CurveUtils.GetEndPoint(oLine, 1), intersectingFaces, faceAndPointFirst.Item1);
                if (faceAndPointSecond != null)
                {
                    resFaces.Add(faceAndPointFirst);
                    resFaces.Add(faceAndPointSecond);
                }
            }
            return resFaces;
        }

        /// <summary>
        /// Linear scan over the entries; an empty list, or one whose only entries match the skipped
        /// face, returns null.
        /// </summary>
        public static Tuple<Face, XYZ> GetFaceNearestToPoint(XYZ point, List<Tuple<Face, XYZ>> facesWithIntersectionPoints, Face ommitFace = null)
        {
            Tuple<Face, XYZ> nearestFace = null;

            // Starting at Double.MaxValue lets the first eligible entry win, and the strict
            // comparison keeps the earliest entry when distances are equal.
            double minDist = Double.MaxValue;
            foreach (Tuple<Face, XYZ> faceData in facesWithIntersectionPoints)
            {
                double distance = faceData.Item2.DistanceTo(point);
                if (distance < minDist)
                {
                    // The skip test runs only after a closer distance is found, so a skipped face
                    // never lowers minDist and cannot hide a farther eligible face.
                    if (ommitFace != null && FaceUtils.IsFacesEqual(ommitFace, faceData.Item1))
                    {
                        // ничего не делаем
                    }
                    else
                    {
                        nearestFace = faceData;
                        minDist = distance;
                    }
                }
            }

            return nearestFace;
        }

        public static List<Tuple<Face, XYZ>> GetIntersectingFaces(Line oLine, List<Face> beamFaces)
        {
            List<Tuple<Face, XYZ>> intersectingFaces = new List<Tuple<Face, XYZ>>();
            foreach (Face face in beamFaces)
            {
                // Only faces met at exactly one point are kept; a null result, no hit or several
                // hits drop the face, and the output order follows beamFaces.
                List<XYZ> intersections = IntersectionUtils.GetIntersections(oLine, face);
                if (intersections != null &&
                    intersections.Count == 1)
                {
                    intersectingFaces.Add(new Tuple<Face, XYZ>(face, intersections[0]));
                }
            }
            return intersectingFaces;
        }

        /// <summary>
        /// Runs two passes over cut.Elements: duplicate pairs are removed first, then pairs whose
        /// host is an unsupported foundation; notSupportedHostElements is only ever set to true
        /// here.
        /// </summary>
        public static void CleanCutElementsFromDublicatesAndNotSupportedElements(CORvtCut cut, List<Document> allDocuments, ref bool notSupportedHostElements)
        {
            // Maps each Main id to the Linked ids already seen, so a pair counts as a duplicate
            // only when both ids match an earlier pair; for pairs (5,7), (5,8), (5,7) only the
            // third is marked.
            Dictionary<int, List<int>> mainAndLinkedPairs = new Dictionary<int, List<int>>();
            List<PelreLiaElementPair> elementsForRemoving = new List<PelreLiaElementPair>();

            foreach (PelreLiaElementPair elementPair in cut.Elements)
            {
                if (!mainAndLinkedPairs.ContainsKey(elementPair.Main.Id))
                {
                    mainAndLinkedPairs.Add(elementPair.Main.Id, new List<int>() { elementPair.Linked.Id });
                }
                else
                {
                    bool pairIsNew = true;
                    foreach (int linkedKey in mainAndLinkedPairs[elementPair.Main.Id])
                    {
                        if (linkedKey == elementPair.Linked.Id)
                        {
                            // The first occurrence stays in the collection and every later match
                            // is marked for removal.
                            elementsForRemoving.Add(elementPair);
                            pairIsNew = false;
                            break;
                        }
                    }
                    if (pairIsNew)
                    {
                        // если пары с тем же основным элементом не найдено, то добавляем его к списку
                        mainAndLinkedPairs[elementPair.Main.Id].Add(elementPair.Linked.Id);
                    }
                }
            }
            // Removal waits until the loop ends because cut.Elements is being enumerated above; a
            // failing Remove is ignored.
            foreach (PelreLiaElementPair elementPair in elementsForRemoving)
            {
                try
                {
                    cut.Elements.Remove(elementPair);
                }
                catch { }
            }

            // дополнительно проверяются хосты на допустимые типоразмеры для вырезания.
            // удаляются неподдерживаемые типы хостов
            elementsForRemoving = new List<PelreLiaElementPair>();
            // The host check runs only when documents are supplied; with null allDocuments only
            // duplicates are removed.
            if (allDocuments != null)
            {
                foreach (PelreLiaElementPair elementPair in cut.Elements)
                {
                    // GetHost sits outside the try, so an exception from it reaches the caller,
                    // while a host whose Category is null throws inside the try and its pair is
                    // kept.
                    Element hostElement = CommonCutOpening.GetHost(elementPair, allDocuments);
                    try
                    {
                        if (hostElement != null)
                        {
                            // Hosts outside these five categories, and null hosts, are kept;
                            // within them only a structural foundation that is not a Floor is
                            // marked for removal.
                            if (hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls ||
                         hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors ||
                         hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings ||
                         hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation ||
                         hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                            {
                                if (hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation &&
                                    !(hostElement is Floor))
                                {
                                    elementsForRemoving.Add(elementPair);
                                }
                                continue;
                            }
                        }
                    }
                    catch { }
                }
            }
            // The flag is raised only when every remaining pair is unsupported; a partial removal
            // leaves it untouched.
            if (elementsForRemoving.Count != 0 && cut.Elements.Count != 0 && elementsForRemoving.Count == cut.Elements.Count)
            {
                // если все элементы кат для удаления, то ставится признак, 
                // что неподдерживаемые типоразмеры найдены
                notSupportedHostElements = true;
            }
            foreach (PelreLiaElementPair elementPair in elementsForRemoving)
            {
                try
                {
                    cut.Elements.Remove(elementPair);
                }
                catch { }
            }
        }

        /// <summary>
        /// Non-HostObject elements and hosts that are not walls, floors or ceilings leave lFace and
        /// l as they came in; the planes filled by the helpers are locals and are dropped here.
        /// </summary>
        public static void FindIntersectionDataByPlanes(
            Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l)
        {
            HostObject ho = oHostElement as HostObject;
            if (ho != null)
            {
                Plane topPlane = null;
                Plane bottomPlane = null;

                // - Если Wall
                if (oHostElement is Wall)
                {
                    FindOpeningInsertionDataForWall(
                        oHostElement, ref lFace, oLine, ref l, ho, ref topPlane, ref bottomPlane);
                }
                else if (oHostElement is CeilingAndFloor ||
                    oHostElement is Floor)
                {
                    FindOpeningInsertionDataForCeilingOrFloor(
                        oHostElement, ref lFace, oLine, ref l, ho, ref topPlane, ref bottomPlane);
                }
            }
        }
        /// <summary>
        /// Works like the wall helper but with layer faces and no retry with a longer line.
        /// </summary>
        private static void FindOpeningInsertionDataForCeilingOrFloor(
            Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l,
            HostObject ho,
            ref Plane topPlane,
            ref Plane bottomPlane)
        {
            #region POINTS&FACES
            // Faces returned for LayerType.Substrate serve as the top side and faces for
            // LayerType.Structure as the bottom side.
            List<PlanarFace> topFaces = ho.GetPlanarFaces(LayerType.Substrate);
            List<PlanarFace> bottomFaces = ho.GetPlanarFaces(LayerType.Structure);

            PlanarFace topFace = null;
            topPlane = null;
            PlanarFace bottomFace = null;
            bottomPlane = null;
            XYZ topIntersection = null;
            XYZ bottomIntersection = null;
            if (topFaces != null && topFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, oLine, topFaces, ref topFace, ref topIntersection, ref topPlane);
            }
            if (bottomFaces != null && bottomFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, oLine, bottomFaces, ref bottomFace, ref bottomIntersection, ref bottomPlane);
            }
            #endregion

            // The outputs are replaced only when both sides were found, so a one-sided hit leaves
            // the caller's lists unchanged; points go top then bottom, matching the face order
            // passed to GetFacesWithReferences.
            if (topFace != null && bottomFace != null)
            {
                l = new List<XYZ>();
                l.Add(topIntersection);
                l.Add(bottomIntersection);
                lFace = new List<Face>();
                lFace.Add(topFace);
                lFace.Add(bottomFace);
                lFace = QuadaVan.Revit.Extentions.ExplodeWall.NewWallInformation.GetFacesWithReferences(oHostElement, lFace);
            }
        }
        /// <summary>
        /// Searches interior and exterior side faces, then retries the missing side with a longer
        /// line when only one side was hit.
        /// </summary>
        private static void FindOpeningInsertionDataForWall(
            Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l,
            HostObject ho,
            ref Plane interiorPlane,
            ref Plane exteriorPlane)
        {
            #region POINTS&FACES
            // Interior faces are searched first, but the output lists put the exterior side first.
            List<PlanarFace> interiorFaces = ho.GetWallSidePlanarFaces(ShellLayerType.Interior);
            List<PlanarFace> exteriorFaces = ho.GetWallSidePlanarFaces(ShellLayerType.Exterior);

            PlanarFace interiorFace = null;
            interiorPlane = null;
            PlanarFace exteriorFace = null;
            exteriorPlane = null;
            XYZ interiorIntersection = null;
            XYZ exteriorIntersection = null;
            if (interiorFaces != null && interiorFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, oLine, interiorFaces, ref interiorFace, ref interiorIntersection, ref interiorPlane);
            }
            if (exteriorFaces != null && exteriorFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, oLine, exteriorFaces, ref exteriorFace, ref exteriorIntersection, ref exteriorPlane);
            }
            // если пересечений одного типа нет, то их нужно расчитать с полученной линей смешённой на толщину стены
            // решая проблему маленьких промежутков между точками и плоскостями, где нет пересечений
            // используем множитель 2, чтобы гарантировать выводимость оконечных точек за пределы текущей стены
            double wallThickness = ((oHostElement as Wall) as HostObject).GetThickness();
            // The retry runs only when exactly one side was hit; with no hit on either side
            // nothing is retried and the outputs stay unchanged. For a wall 0.5 thick,
            // LengthenLine receives 1.0 for both arguments; a null face list for the missing side
            // throws inside the search loop and is swallowed there.
            if (interiorIntersection != null &&
                exteriorIntersection == null)
            {
                Line baseToExterior = oLine.LengthenLine(wallThickness * 2, wallThickness * 2);
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, baseToExterior, exteriorFaces, ref exteriorFace, ref exteriorIntersection, ref exteriorPlane);
            }
            else if (interiorIntersection == null &&
                exteriorIntersection != null)
            {
                Line baseToInterior = oLine.LengthenLine(wallThickness * 2, wallThickness * 2);
                GetPlanarFaceIfLineIntersectsItsPlane(
                    oHostElement.Document, baseToInterior, interiorFaces, ref interiorFace, ref interiorIntersection, ref interiorPlane);
            }
            #endregion

            // Points and faces are stored exterior first, then interior, so index 0 of l pairs
            // with index 0 of lFace before GetFacesWithReferences rebuilds the face list.
            if (interiorFace != null && exteriorFace != null)
            {
                l = new List<XYZ>();
                l.Add(exteriorIntersection);
                l.Add(interiorIntersection);
                lFace = new List<Face>();
                lFace.Add(exteriorFace);
                lFace.Add(interiorFace);
                lFace = QuadaVan.Revit.Extentions.ExplodeWall.NewWallInformation.GetFacesWithReferences(oHostElement, lFace);
            }
        }
        /// <summary>
        /// Tests the faces in list order and stops at the first whose plane the line crosses. With
        /// no hit, face and intersectingPlane stay as passed in and intersection ends null, or
        /// unchanged for an empty list; an exception ends the search silently with whatever the
        /// failing face left.
        /// </summary>
        private static void GetPlanarFaceIfLineIntersectsItsPlane(
            Document doc,
            Line oLine,
            List<PlanarFace> sideFaces,
            ref PlanarFace face,
            ref XYZ intersection,
            ref Plane intersectingPlane)
        {
            try
            {
                foreach (PlanarFace planarFace in sideFaces)
                {
                    GetPlanarFaceIfLineIntersectsItsPlane(doc, oLine, ref face, ref intersection, planarFace, ref intersectingPlane);
                    if (face != null)
                    {
                        // break grani
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The plane comes from the face's normal and origin and is unbounded, so the returned
        /// point need not lie inside the face's edges. A miss sets intersection to null but leaves
        /// face and intersectingPlane untouched, which is why the caller checks face rather than
        /// intersection to stop.
        /// </summary>
        private static void GetPlanarFaceIfLineIntersectsItsPlane(
            Document doc,
            Line oLine,
            ref PlanarFace face,
            ref XYZ intersection,
            PlanarFace planarFace,
            ref Plane intersectingPlane)
        {
            Plane plane = null;
            plane = PlaneUtils.NewPlane(doc.Application.Create, planarFace.FaceNormal, planarFace.Origin);
            intersection = IntersectionUtils.LinePlaneIntersectionRealNotProjection(plane, oLine);
            if (intersection == null)
            {
                plane = null;
            }
            else
            {
                intersectingPlane = plane;
                face = planarFace;
            }
        }


        /// <summary>
        /// This overload also handles structural framing and columns and requires a category with a
        /// valid id; lFace and the planes are locals, so only intersectionPoints reaches the
        /// caller. For walls, floors and ceilings it changes only when both sides are found, while
        /// for framing and columns it is always replaced.
        /// </summary>
        public static void FindIntersectionDataByPlanes(UIApplication uiApp,
            Element oHostElement,
            Line oLine,
            ref List<XYZ> intersectionPoints)
        {
            Plane topPlane = null, bottomPlane = null;
            if (oHostElement != null && oHostElement.Category != null && oHostElement.Category.Id != ElementId.InvalidElementId)
            {
                List<Face> lFace = null; HostObject ho;
                // - Если Wall
                if (oHostElement is Wall)
                {
                    ho = oHostElement as HostObject;
                    FindOpeningInsertionDataForWall(
                        oHostElement, ref lFace, oLine, ref intersectionPoints, ho, ref topPlane, ref bottomPlane);
                }
                else if (oHostElement is CeilingAndFloor ||
                    oHostElement is Floor)
                {
                    ho = oHostElement as HostObject;
                    FindOpeningInsertionDataForCeilingOrFloor(
                        oHostElement, ref lFace, oLine, ref intersectionPoints, ho, ref topPlane, ref bottomPlane);
                }
                else if (oHostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming ||
                       oHostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                {
                    CalculateIntersectionsAndPlanesForStructuralFramingElementByLine(
                        uiApp, oHostElement, oLine, ref intersectionPoints, ref topPlane, ref bottomPlane);
                }
            }
        }
        /// <summary>
        /// The planes are written only on full success; otherwise they keep the values passed in.
        /// </summary>
        public static void CalculateIntersectionsAndPlanesForStructuralFramingElementByLine(UIApplication uiApp,
            Element structuralElement,
            Line oLine,
            ref List<XYZ> intersectionPoints,
            ref Plane topPlane,
            ref Plane bottomPlane)
        {
            // Reset first, so on any failure the caller gets an empty list or whatever BeamUtils
            // managed to fill, never its earlier points.
            intersectionPoints = new List<XYZ>();
            try
            {
                List<Tuple<Face, Transform>> beamFaces = new List<Tuple<Face, Transform>>();
                BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, structuralElement, oLine, ref intersectionPoints, ref beamFaces);
                // Planes are made only for exactly two points and two faces; both share the first
                // face's normal and differ only in origin, so they are parallel.
                if (intersectionPoints != null &&
                    intersectionPoints.Count == 2 &&
                    beamFaces != null &&
                    beamFaces.Count == 2)
                {
                    XYZ insertionFaceNormal = null;
                    XYZ topPlaneOrigin = null;
                    XYZ bottomPlaneOrigin = null;
                    ExtractTopBottomFacesForPlaneCreation(beamFaces, ref topPlaneOrigin, ref bottomPlaneOrigin, ref insertionFaceNormal);
                    if (bottomPlaneOrigin != null && insertionFaceNormal != null)
                    {
                        topPlane = PlaneUtils.NewPlane(insertionFaceNormal, topPlaneOrigin);
                        bottomPlane = PlaneUtils.NewPlane(insertionFaceNormal, bottomPlaneOrigin);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads only the first two tuples: the first supplies the normal and top origin, the
        /// second the bottom origin. Faces that are neither planar nor cylindrical leave their
        /// outputs unchanged, and a list with fewer than two tuples throws at the second lookup
        /// before anything is set, which is swallowed.
        /// </summary>
        public static void ExtractTopBottomFacesForPlaneCreation(
            List<Tuple<Face, Transform>> lFace,
            ref XYZ originTop,
            ref XYZ originBottom,
            ref XYZ insertionFaceNormal)
        {
            try
            {
                PlanarFace planarFace0 = lFace[0].Item1 as PlanarFace;
                PlanarFace planarFace1 = lFace[1].Item1 as PlanarFace;

                CylindricalFace cylindricalFace0 = lFace[0].Item1 as CylindricalFace;
                CylindricalFace cylindricalFace1 = lFace[1].Item1 as CylindricalFace;

                if (planarFace0 != null || cylindricalFace0 != null)
                {
                    // For a cylindrical face the normal is taken at UV (0,0).
                    insertionFaceNormal = planarFace0 != null ?
                        planarFace0.FaceNormal :
                        cylindricalFace0.ComputeNormal(new UV());
                    if (lFace[0].Item2 != null)
                    {
                        // The normal is mapped with OfVector, which ignores translation, while the
                        // origins go through OfPoint.
                        insertionFaceNormal = lFace[0].Item2.OfVector(insertionFaceNormal);
                    }
                    originTop = planarFace0 != null ? planarFace0.Origin : cylindricalFace0.Origin;
                    originTop = lFace[0].Item2 != null ? lFace[0].Item2.OfPoint(originTop) : originTop;
                }
                if (planarFace1 != null || cylindricalFace1 != null)
                {
                    originBottom = planarFace1 != null ? planarFace1.Origin : cylindricalFace1.Origin;
                    // The bottom origin is mapped with the first tuple's transform, the same one
                    // applied to the top origin.
                    originBottom = lFace[0].Item2 != null ? lFace[0].Item2.OfPoint(originBottom) : originBottom;
                }
            }
            catch { }
        }

        public static double GetFamilyRotateAngle(MepCurveWHVectors mepWH, FamilyInstance oFamilyInstance)
        {
            double familyRotationAngle = 0;
            try
            {
                // Passes mepWH.WidthVector as the reference direction; any exception, including a
                // null mepWH, yields 0.
                return GetFamilyRotateAngle(mepWH.WidthVector, oFamilyInstance);
            }
            catch { }
            return familyRotationAngle;
        }
        /// <summary>
        /// Measures the rotation in the GetXYZWithZ(0) forms of the instance axes against the
        /// reference vector; any exception returns the value reached so far, 0 if the first step
        /// fails.
        /// </summary>
        public static double GetFamilyRotateAngle(XYZ heightVector, FamilyInstance oFamilyInstance)
        {
            double familyRotationAngle = 0;

            try
            {
                // AngleTo gives a value from 0 to π between the hand orientation and the
                // reference.
                familyRotationAngle = oFamilyInstance.HandOrientation.GetXYZWithZ(0).AngleTo(heightVector.GetXYZWithZ(0));
                // When the facing orientation is within 90° of the reference, the angle is
                // mirrored to 2π − θ. Example: hand aligned with the reference (θ = 0) and facing
                // at exactly 90° gives 2π, which the next step turns into π and the last step into
                // 0.
                if (oFamilyInstance.FacingOrientation.GetXYZWithZ(0).AngleTo(heightVector.GetXYZWithZ(0)) <= Math.PI / 2)
                {
                    familyRotationAngle = 2 * Math.PI - familyRotationAngle;
                }
                // Angles above π/2 are shifted by −π, so before the last check the value lies in
                // (−π/2, π]. Example: hand at 120° with facing at 150° keeps θ = 2π/3 from the
                // mirror step, then becomes −π/3.
                if (familyRotationAngle > Math.PI / 2)
                {
                    familyRotationAngle = -(Math.PI - familyRotationAngle);
                }
                // Values equal to π or 2π within tolerance count as no rotation.
                if (DoubleUtilities.IsDoublesEqual(2 * Math.PI, familyRotationAngle) ||
                    DoubleUtilities.IsDoublesEqual(Math.PI, familyRotationAngle))
                {
                    familyRotationAngle = 0;
                }
            }
            catch { }
            return familyRotationAngle;
        }

        /// <summary>
        /// Getting the face of the closest by the z coordinate of the obtained points for placing the opening on the roof and floor
        /// </summary>
        public static Face GetPointAndFaceForRoofFloor(List<Face> lFace, List<XYZ> l, ref XYZ pTmp)
        {
            // Picks the higher point, and the first one when Z is equal. The face index follows
            // the point index, so lFace must be in the same order as l. Example: l[0].Z = 3 and
            // l[1].Z = 5 give pTmp = l[1] with lFace[1], or lFace[0] if only one face exists.
            // Fewer than two points or an empty lFace throws, since nothing here catches.
            Face wallFace = lFace[0];
            if (l[0].Z >= l[1].Z)
            {
                pTmp = l[0];
            }
            else
            {
                pTmp = l[1];
                if (lFace.Count > 1)
                {
                    wallFace = lFace[1];
                }
            }
            return wallFace;
        }

        /// <summary>
        /// The branch is chosen by CurrentElementForm, while ElementForm only adjusts the inputs.
        /// All parameter writes share one try, so a failure keeps earlier writes; forms other than
        /// Rectangle and Cylinder change nothing.
        /// </summary>
        public static void SetOpeningDimmensionsAndParametersPro(
            PelreLiaCutElement Main,
            FamilyInstance oFamilyInstance,
            double _object_width,
            double _object_height,
            double _horizontal_delta,
            double _vertical_d,
            double _wallThickness)
        {
            try
            {
                CORvtCutElementForm form = Main.CurrentElementForm;
                switch (form)
                {
                    case CORvtCutElementForm.Rectangle:
                        if (Main.ElementForm == CORvtCutElementForm.Cylinder)
                        {
                            // A cylindrical source placed as a rectangle uses its height for both
                            // sides.
                            _object_width = _object_height;
                        }

                        //Length of the additional section of the belt
                        double _a = (_object_width * _horizontal_delta) / _wallThickness;
                        // Example: width 1, _horizontal_delta 0.5 and thickness 1 give _a = 0.5
                        // and _b_hypotenuse ≈ 1.118, so b below becomes about 2.736. A zero
                        // _wallThickness gives infinite or NaN values rather than an exception.
                        double _b_hypotenuse;
                        _b_hypotenuse = System.Math.Sqrt(Math.Pow(_object_width, 2) + Math.Pow(_a, 2));
                        //    Length of the additional section of the high strip
                        double _c_hypotenuse = 0;
                        double _d = (_object_height * _vertical_d) / _wallThickness;

                        // Below 0.01 the vertical slope is ignored and the plain height is used,
                        // though _vertical_d is still added to c below.
                        if (_vertical_d > 0.01)
                        {
                            _c_hypotenuse = System.Math.Sqrt(Math.Pow(_object_height, 2) + Math.Pow(_d, 2));
                        }
                        else
                        {
                            _c_hypotenuse = _object_height;
                        }
                        // select filter opening
                        Parameter pDeltaCutOffset = oFamilyInstance.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                        // Parameters are written only when found with Double storage; the depth
                        // parameters skip that storage check.
                        if (pDeltaCutOffset != null && pDeltaCutOffset.StorageType == StorageType.Double)
                        {
                            pDeltaCutOffset.Set(Main.Offset);
                        }
                        // width
                        Parameter p11 = oFamilyInstance.GetParameter(GlobalParametersOpenings.b_ParameterName);
                        if (p11 != null && p11.StorageType == StorageType.Double)
                        {
                            double b = 0;
                            b = _b_hypotenuse * 2 + _horizontal_delta;
                            p11.Set(b);
                            if (Main.InsertedDimentions == null)
                            {
                                Main.InsertedDimentions = new PelreLiaOpeningDimentions();
                            }
                            // Rectangles record width in Dim2 and height in Dim1, the same slots
                            // IsDimensionsValid reads from Dimentions.
                            Main.InsertedDimentions.Dim2 = b;
                        }
                        // h
                        Parameter p43 = oFamilyInstance.GetParameter(GlobalParametersOpenings.h_ParameterName);
                        if (p43 != null)
                        {
                            double c = 0;
                            if (p43.StorageType == StorageType.Double)
                            {
                                c = _c_hypotenuse * 2 + _vertical_d;
                                p43.Set(c);
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim1 = c;
                            }
                        }
                        // d
                        Parameter p83 = oFamilyInstance.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
                        if (p83 != null)
                        {
                            p83.Set(_wallThickness);
                        }
                        break;

                    case CORvtCutElementForm.Cylinder:

                        // select filter opening
                        Parameter p21 = oFamilyInstance.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                        if (p21 != null && p21.StorageType == StorageType.Double)
                        {
                            p21.Set(Main.Offset);
                        }
                        // diametr
                        Parameter p12 = oFamilyInstance.GetParameter(GlobalParametersOpenings.D_ParameterName);
                        if (p12 != null && p12.StorageType == StorageType.Double)
                        {
                            double _newWidthTmp, _newHeightTmp;
                            // Slope-enlarged width and height, from the same formula as the
                            // rectangle branch.
                            CommonForPROandSimple.GetWHRecalculated(_object_width, _object_height, _horizontal_delta, _vertical_d, _wallThickness, out _newWidthTmp, out _newHeightTmp);

                            if (Main.ElementForm == CORvtCutElementForm.Rectangle)
                            {
                                // The diagonal of the rectangle grown by Offset on every side,
                                // minus twice Offset. Example: 3 by 4 with Offset 0.5 gives
                                // sqrt(16 + 25) ≈ 6.403, then 5.403; with Offset 0 it is 5.
                                double h = System.Math.Sqrt(Math.Pow(_newWidthTmp + Main.Offset * 2, 2) + Math.Pow(_newHeightTmp + Main.Offset * 2, 2));
                                h = h - Main.Offset * 2;
                                p12.Set(h);
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim1 = h;
                            }
                            else
                            {
                                double h = Main.Dimentions.Dim1;
                                // A cylindrical source takes the larger recalculated side as its
                                // diameter.
                                h = System.Math.Max(_newWidthTmp, _newHeightTmp);
                                p12.Set(h);
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim1 = h;
                            }
                        }
                        // d
                        Parameter p31 = oFamilyInstance.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
                        if (p31 != null)
                        {
                            p31.Set(_wallThickness);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch { }
        }
        /// <summary>
        /// Repeats the rectangle sizing without touching any parameter. Example: width 1, height
        /// 0.5, no deltas and thickness 0.2 give width 2 and height 1; with _vertical_d 0.3, height
        /// 0.5 and thickness 1, _d = 0.15, _c_hypotenuse ≈ 0.522 and height ≈ 1.344.
        /// </summary>
        public static void GetWHRecalculated(double _object_width, double _object_height, double _horizontal_delta, double _vertical_d, double _wallThickness,
            out double width, out double height)
        {
            //Length of the additional section of the belt
            double _a = (_object_width * _horizontal_delta) / _wallThickness;
            double _b_hypotenuse;
            _b_hypotenuse = System.Math.Sqrt(Math.Pow(_object_width, 2) + Math.Pow(_a, 2));
            //Length of the additional section of the high strip
            double _c_hypotenuse = 0;
            double _d = (_object_height * _vertical_d) / _wallThickness;

            if (_vertical_d > 0.01)
            {
                _c_hypotenuse = System.Math.Sqrt(Math.Pow(_object_height, 2) + Math.Pow(_d, 2));
            }
            else
            {
                _c_hypotenuse = _object_height;
            }
            // h
            height = _c_hypotenuse * 2 + _vertical_d;
            width = _b_hypotenuse * 2 + _horizontal_delta;
        }
        /// <summary>
        /// Checking the dimension for falling within the values specified in the settings
        /// </summary>
        static internal bool IsDimensionsValid(PelreLiaElementPair oElementPair, double MinWidth, double MinHeight, double MinDiameter)
        {
            // A minimum of 0 switches its check off, and a dimension equal to its minimum passes.
            // Rectangles compare Dim2 with MinWidth and Dim1 with MinHeight; every other form
            // compares Dim1 with MinDiameter. Any exception, such as missing Dimentions, counts as
            // valid.
            try
            {
                if (oElementPair.Main.ElementForm == CORvtCutElementForm.Rectangle)
                {
                    if (!DoubleUtilities.IsDoublesEqual(MinWidth, 0))
                    {
                        if (oElementPair.Main.Dimentions.Dim2 < MinWidth)
                        {
                            return false;
                        }
                    }
                    if (!DoubleUtilities.IsDoublesEqual(MinHeight, 0))
                    {
                        if (oElementPair.Main.Dimentions.Dim1 < MinHeight)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (!DoubleUtilities.IsDoublesEqual(MinDiameter, 0))
                    {
                        if (oElementPair.Main.Dimentions.Dim1 < MinDiameter)
                        {
                            return false;
                        }
                    }
                }
            }
            catch { }
            return true;
        }
        #region [GetOuterIntersectionDataFromBeamByColumn]
        /// <summary>
        /// outerIntersectionPoints and outerFaces change only when a pair of faces is found, but
        /// precalculatedFacesWithPlanes is reset immediately, so a failed search still leaves it
        /// empty.
        /// </summary>
        public static void GetOuterIntersectionDataFromBeamByColumn(UIApplication uiApp,
           Element beam,
           Line oLine,
           ref List<XYZ> outerIntersectionPoints,
           ref List<Tuple<Face, Transform>> outerFaces,
           ref List<PointAndFace> precalculatedFacesWithPlanes)
        {
            try
            {
                precalculatedFacesWithPlanes = new List<PointAndFace>(2);
                XYZ beamVerticalSideVector_0 = null;
                XYZ beamVerticalSideVector_1 = null;
                BeamUtils.GetSideVectors(beam, ref beamVerticalSideVector_0, ref beamVerticalSideVector_1);

                if (beamVerticalSideVector_0 != null && beamVerticalSideVector_1 != null)
                {
                    XYZ vectorFromBaseLine = oLine.GetVectorOfCurveByToPositiveDirection();

                    // узнать, какой из вертикальных боков является нужным надо выбрать тот, который под меньшим углом к базовой линии
                    XYZ desiredFaceVector = null;
                    desiredFaceVector = FindDesiredFaceVector(beam, beamVerticalSideVector_0, beamVerticalSideVector_1, vectorFromBaseLine);

                    if (desiredFaceVector != null)
                    {
                        // получить нужную пару граней балки без учета торцевых граней по вертикальным бокам
                        List<Face> beamFaces = new List<Face>();
                        beamFaces = beam.GetFacesAll();
                        if (!beamFaces.IsNullOrEmptyIList())
                        {
                            // Zero-area and non-planar faces are dropped, which keeps the
                            // PlanarFace casts below valid.
                            beamFaces.RemoveAll(x => DoubleUtilities.IsDoublesEqual(x.Area, 0) || !(x is PlanarFace));
                            if (!beamFaces.IsNullOrEmptyIList())
                            {
                                // Keeps faces whose normals are parallel or antiparallel to the
                                // chosen side direction.
                                List<Face> acceptedFaces = beamFaces.FindAll(x => (x as PlanarFace).FaceNormal.AreParallel(desiredFaceVector));
                                if (acceptedFaces.IsNullOrEmptyIList())
                                {
                                    // если плоских граней нет, то используем все найденные грани для пересечения,
                                    // чтобы избежать проблем с поиском пересечений в случае проблем с отсечением торцевых граней по вертикали
                                    acceptedFaces = beamFaces;
                                }

                                if (!acceptedFaces.IsNullOrEmptyIList() && acceptedFaces.Count > 0)
                                {
                                    // Both outer faces are later paired with this single element
                                    // transform.
                                    Transform transformOfBeam = GeometryObjectUtils.GetTransformFromElementGeometry(uiApp.Application, beam);
                                    List<PointAndFace> pointAndPlanes = CollectIntersectionDataForFacesByTheirPlanes(
                                        uiApp, acceptedFaces, oLine, transformOfBeam);

                                    if (!pointAndPlanes.IsNullOrEmptyIList())
                                    {
                                        // Starting at Double.MinValue lets the first parallel pair
                                        // found be accepted.
                                        double maxDistance = Double.MinValue;
                                        Face outerFirst = null;
                                        XYZ outerIntersectionFirst = null;
                                        Face outerSecond = null;
                                        XYZ outerIntersectionSecond = null;                                        
                                        List<int> foundParallelPlanes = new List<int>();
                                        for (int j = 0; j < pointAndPlanes.Count; j++)
                                        {
                                            try
                                            {
                                                // Index j is marked before the inner loop so it is
                                                // never paired with itself. A k is marked only when
                                                // its pair becomes the widest so far, so a narrower
                                                // parallel face stays available as a later j.
                                                if (!foundParallelPlanes.Any(x => x == j))
                                                {
                                                    foundParallelPlanes.Add(j);
                                                    for (int k = 0; k < pointAndPlanes.Count; k++)
                                                    {
                                                        try
                                                        {
                                                            if (!foundParallelPlanes.Any(x => x == k))
                                                            {
                                                                if ((pointAndPlanes[j].Normal).AreParallel(pointAndPlanes[k].Normal))
                                                                {
                                                                    // рассчитать, расстояние пересечения обнаруженной пары параллельных плоскостей с линией
                                                                    XYZ intersectionBySecond = ProjectionUtils.PointProjectionOnPlane(pointAndPlanes[k].Plane, pointAndPlanes[j].Point);
                                                                    // Projecting j's point onto k's plane measures the
                                                                    // perpendicular gap between the two parallel planes,
                                                                    // whatever the line's angle; faces 0.3 apart give
                                                                    // 0.3.
                                                                    if (intersectionBySecond != null &&
                                                                        intersectionBySecond.DistanceTo(pointAndPlanes[j].Point) > maxDistance)
                                                                    {
                                                                        foundParallelPlanes.Add(k);
                                                                        // Each wider pair is inserted at the front, so
                                                                        // indices 0 and 1 always hold the widest pair and
                                                                        // earlier, narrower pairs follow behind it.
                                                                        precalculatedFacesWithPlanes.Insert(0, pointAndPlanes[j]);
                                                                        precalculatedFacesWithPlanes.Insert(1, pointAndPlanes[k]);

                                                                        maxDistance = intersectionBySecond.DistanceTo(pointAndPlanes[j].Point);
                                                                        outerFirst = pointAndPlanes[j].Face;
                                                                        outerIntersectionFirst = pointAndPlanes[j].Point;
                                                                        outerSecond = pointAndPlanes[k].Face;
                                                                        outerIntersectionSecond = pointAndPlanes[k].Point;                                                                        
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                        }
                                        if (outerFirst != null && outerIntersectionFirst != null &&
                                            outerSecond != null && outerIntersectionSecond != null)
                                        {
                                            // Point order matches face order, with j's face and
                                            // point first.
                                            outerIntersectionPoints = new List<XYZ>() { outerIntersectionFirst, outerIntersectionSecond };
                                            outerFaces = new List<Tuple<Face, Transform>>
                                            ();
                                            outerFaces.Add(new Tuple<Face, Transform>(outerFirst, transformOfBeam));
                                            outerFaces.Add(new Tuple<Face, Transform>(outerSecond, transformOfBeam));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// An exactly parallel side wins first. Otherwise |a × b| = |a||b|·sin θ, so for vectors of
        /// equal length the shorter cross product marks the side closer to parallel or antiparallel
        /// with the line. Equal lengths go to sideVector1, and any exception returns null.
        /// </summary>
        internal static XYZ FindDesiredFaceVector(Element beam, XYZ sideVector0, XYZ sideVector1, XYZ lineVector)
        {
            XYZ desiredFaceVector = null;
            try
            {
                if (lineVector.AreParallel(sideVector0))
                {
                    desiredFaceVector = sideVector0;
                }
                else if (lineVector.AreParallel(sideVector1))
                {
                    desiredFaceVector = sideVector1;
                }
                else
                {
                    XYZ crossFirst = lineVector.GetCrossProduct(sideVector0);
                    XYZ crossSecond = lineVector.GetCrossProduct(sideVector1);
                    if (crossFirst.GetLength() < crossSecond.GetLength())
                    {
                        // если САПР не может самостоятельно определить, какую из указанных сторон использовать,
                        // то в качестве desiredFaceVector указывается vectorFirst
                        desiredFaceVector = sideVector0;
                    }
                    else
                    {
                        desiredFaceVector = sideVector1;
                    }
                }
            }
            catch { }

            return desiredFaceVector;
        }
        /// <summary>
        /// Each planar face's own normal and origin define an unbounded plane, and the hit must lie
        /// within 0.001 of the line returned by LengthenLine(100, 100). A point beyond that line is
        /// rejected, while one outside the face's edges is still accepted. Non-planar faces and
        /// faces whose processing throws are skipped, and the output follows the order of
        /// beamFaces.
        /// </summary>
        public static List<PointAndFace> CollectIntersectionDataForFacesByTheirPlanes(UIApplication uiApp,
            List<Face> beamFaces,
            Line oLine,
            Transform beamTransform)
        {
            List<PointAndFace> pointAndPlanes = new List<PointAndFace>();
            try
            {
                for (int i = 0; i < beamFaces.Count; i++)
                {
                    try
                    {
                        PlanarFace planarFace = beamFaces[i] as PlanarFace;
                        if (planarFace != null)
                        {
                            var newLine = oLine.LengthenLine(100, 100);
                            XYZ normal = planarFace.FaceNormal;
                            XYZ firstPoint = planarFace.Origin;
                            Plane plane = PlaneUtils.NewPlane(uiApp.Application.Create, normal, firstPoint);
                            if (plane != null)
                            {
                                XYZ intersection = IntersectionUtils.LinePlaneIntersection(plane, newLine);
                                if (intersection != null && newLine.IsOnCurve(intersection, 0.001))
                                {
                                    pointAndPlanes.Add(new PointAndFace()
                                    {
                                        Face = planarFace,
                                        Point = intersection,
                                        Normal = normal,
                                        Origin = firstPoint,
                                        Plane = plane
                                    });
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return pointAndPlanes;
        }
        #endregion
    }
}
