/*
 * Merges neighbouring openings in a Revit model into one larger opening, and splits merged
 * openings back into their members. GroupElementsForJoinByOffset clusters element pairs whose
 * outlines touch within an offset. JoinOpeningsByOffset sends each cluster of two or more to
 * JoinWindowDoorOpenings when every member is a door or window, and to JoinOpenings otherwise.
 * Both join methods collect corner points per member, fit one rectangle, delete the members inside
 * a SubTransaction and place a single new family instance whose pair keeps the old pairs as
 * SubElementPairs. The unjoin methods delete that instance and reinsert the kept sub pairs.
 * Grouping reads OpeningOutlineForJoin, which CalculateElementPairOutlineForJoinery fills from the
 * corner points.
 */
#region Usings
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Ac;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.DataClasses;
using QuadaVan.Geometry.Comparers;
using QuadaVan.ElementUtils.GeometryUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.CutOpening;
using QuadaVan.Revit.Extentions.ExplodeWall;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Utilities.Comparers;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using ModelAnylyzerForElementPair = QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
#endregion

namespace Ac.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// Stateless helper: every member is static and works only on its arguments and the Revit
    /// document reached through the document manager.
    /// </summary>
    public class JoineryUtils
    {
        /// <summary>
        /// Returns true when at least one cluster produced a merged opening. The caller may pass
        /// createdOpenings as null because the list is created on the first success. Any exception
        /// ends the whole loop silently, so the result and createdOpenings reflect only the merges
        /// finished before the failure.
        /// </summary>
        public static bool JoinOpeningsByOffset(CutDocumentManager cutDocumentManager, List<ElementPair> groupPairs, double offset, ref List<ElementPair> createdOpenings, JoineryType joineryType = JoineryType.Auto)
        {
            bool isJoinerySucceeded = false;
            if (cutDocumentManager != null && !CollectionUtils.IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    // Clusters are computed once from the incoming list, before any merge runs, so
                    // openings created in this loop are never grouped again during the same call.
                    var openingsGroups = GroupElementsForJoinByOffset(groupPairs, offset);
                    if (openingsGroups != null && openingsGroups.Count > 0)
                    {
                        foreach (var openings in openingsGroups)
                        {
                            // GroupElementsForJoinByOffset returns an empty list for every seed
                            // that found no partner and lists of two or more otherwise, so this
                            // check drops the empty ones.
                            if (openings != null && openings.Count > 1)
                            {
                                ElementPair newOpening = null;
                                // Because of the null-conditional accesses, a member whose element
                                // or category is null fails both comparisons. Such a member, or
                                // any mix with other categories, sends the whole group to
                                // JoinOpenings.
                                if (openings.All(x => (x.oElement?.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Doors) || (x.oElement?.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)))
                                {
                                    newOpening = JoinWindowDoorOpenings(cutDocumentManager, openings);
                                }
                                else
                                {
                                    newOpening = JoinOpenings(cutDocumentManager, openings);
                                }
                                // A null result means the join failed and its SubTransaction was
                                // rolled back, so nothing is recorded for this group and the loop
                                // goes on to the next one.
                                if (newOpening != null)
                                {
                                    if (createdOpenings == null)
                                        createdOpenings = new List<ElementPair>();
                                    // groupPairs is passed by ref, so this call may replace the
                                    // list the caller holds with one that carries the merged pair.
                                    ModelAnylyzerForElementPair.ModelDataAnalyzer.UpdateElementPairEntries(new List<ElementPair>() { newOpening }, ref groupPairs);
                                    createdOpenings.Add(newOpening);
                                    isJoinerySucceeded = true;
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            return isJoinerySucceeded;
        }
        /// <summary>
        /// check if it possible to join openings (at least group with two and more openings)
        /// </summary>
        /// <param name="groupPairs"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool CheckIfJoinAvailable(List<ElementPair> groupPairs, double offset)
        {
            // Runs the same grouping as JoinOpeningsByOffset without touching the document. It
            // returns true as soon as one group holds two or more pairs. Null or empty input, or
            // an exception during grouping, gives false.
            if (!CollectionUtils.IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    var openingsGroups = GroupElementsForJoinByOffset(groupPairs, offset);
                    if (openingsGroups != null && openingsGroups.Count > 0)
                    {
                        foreach (var openings in openingsGroups)
                        {
                            if (openings != null && openings.Count > 1)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch { }
            }
            return false;
        }


        /// <summary>
        /// Greedy single-pass clustering. Each pair, taken from the end of the list, that is not
        /// yet placed seeds a group, and only pairs at lower indices are scanned as candidates. The
        /// first partner is tested against the seed alone. Later candidates must touch a current
        /// member's OpeningOutlineForJoin within offset. Example with indices A=0, B=1, C=2: C
        /// seeds, B touches C and is added, A touches only B and still joins through B. A candidate
        /// that touches only a member added later in the same scan is not picked up, because each
        /// candidate is checked once.
        /// </summary>
        private static List<List<ElementPair>> GroupElementsForJoinByOffset(List<ElementPair> groupPairs, double offset)
        {
            // Records every pair already placed, as seed or member, compared with
            // ElementPair.IsEqual, so each pair ends up in at most one group.
            List<ElementPair> combined = new List<ElementPair>();
            // groupsProcessing and foundGroupsForJoin receive the same additions in the same
            // order. The last list in each is the group currently being filled.
            List<List<ElementPair>> groupsProcessing = new List<List<ElementPair>>();
            List<List<ElementPair>> foundGroupsForJoin = new List<List<ElementPair>>();
            for (int index = groupPairs.Count - 1; index >= 0; index--)
            {
                // The seed goes into combined at once but joins its group only when the first
                // partner is found. A seed without partners therefore leaves an empty list in the
                // result.
                if (!combined.Any(x => ElementPair.IsEqual(x, groupPairs[index])))
                {
                    combined.Add(groupPairs[index]);
                    groupsProcessing.Add(new List<ElementPair>());
                    foundGroupsForJoin.Add(new List<ElementPair>());
                    var firstTuple = groupPairs[index];
                    for (int index2 = index - 1; index2 >= 0; index2--)
                    {
                        var secondTuple = groupPairs[index2];
                        if (combined.Any(x => ElementPair.IsEqual(x, secondTuple)))
                            continue;
                        // An exception while comparing, for example from an outline that is null,
                        // skips only this candidate, and the scan continues with the next lower
                        // index.
                        try
                        {
                            ElementPair intersectingCut = null;
                            if (groupsProcessing[groupsProcessing.Count - 1].Count == 0)
                            {
                                // With tolerance 0, containment in either direction matches an
                                // outline lying wholly inside the other. The next test then
                                // accepts outlines that intersect within offset, using either the
                                // opening outline or the bounding box.
                                if (firstTuple.BBoxOutline.ContainsOtherOutline(secondTuple.BBoxOutline, 0) ||
                                    secondTuple.BBoxOutline.ContainsOtherOutline(firstTuple.BBoxOutline, 0))
                                {
                                    intersectingCut = firstTuple; // to avoid the case onw of openings empty geometry data
                                }
                                else if (firstTuple.OpeningOutlineForJoin.Intersects(secondTuple.OpeningOutlineForJoin, offset) ||
                                    firstTuple.BBoxOutline.Intersects(secondTuple.BBoxOutline, offset))
                                {
                                    intersectingCut = firstTuple; // to avoid the case onw of openings empty geometry data
                                }
                            }
                            else
                            {
                                // Once the group has members, only OpeningOutlineForJoin is
                                // compared and BBoxOutline is no longer consulted. The member
                                // found is used only as a non-null marker and for the membership
                                // check below.
                                intersectingCut = groupsProcessing[groupsProcessing.Count - 1].Where(x => x.OpeningOutlineForJoin.Intersects(secondTuple.OpeningOutlineForJoin, offset)).Select(x => x).FirstOrDefault();
                            }
                            if (intersectingCut != null)
                            {
                                // The seed itself is added on the first match. On later matches
                                // intersectingCut is already a member, so only secondTuple is
                                // appended.
                                if (!groupsProcessing[groupsProcessing.Count - 1].Any(x => ElementPair.IsEqual(x, intersectingCut)))
                                {
                                    groupsProcessing[groupsProcessing.Count - 1].Add(intersectingCut);
                                    foundGroupsForJoin[foundGroupsForJoin.Count - 1].Add(intersectingCut);
                                    combined.Add(intersectingCut);
                                }
                                groupsProcessing[groupsProcessing.Count - 1].Add(secondTuple);
                                foundGroupsForJoin[foundGroupsForJoin.Count - 1].Add(secondTuple);
                                combined.Add(secondTuple);
                            }
                        }
                        catch { }
                    }
                }
            }
            return foundGroupsForJoin;
        }

        /// <summary>
        /// joint openings for door and window
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static ElementPair JoinWindowDoorOpenings(CutDocumentManager docManager, List<ElementPair> openings)
        {
            // Merges doors and windows. Corners come from
            // GetFourPointsOfOpeningByExtractedDimensions along the first pair's width and height
            // vectors. GetMostDistantPoints gives the extremes along widthV and world Z, from
            // which the width, the height and the bottom-middle insertion point are built. The
            // method returns null whenever any step before the new pair is built throws.
            ElementPair joinedElementPair = null;

            if (docManager != null && !CollectionUtils.IsNullOrEmpty(openings) && openings.Count > 0)
            {
                try
                {
                    // Only the first host found is used, and the new instance is placed on that
                    // single host.
                    var host = openings.Where(x => x.HostElement != null && x.HostElement.oElement != null).Select(x => x.HostElement.oElement).FirstOrDefault();
                    List<ElementPair> subPairs = new List<ElementPair>();
                    List<Element> elementsToRemove = new List<Element>();
                    List<XYZ> mids = new List<XYZ>();
                    List<XYZ> diapasonPoints = new List<XYZ>();
                    List<Level> levels = new List<Level>();
                    // get widht and height vectors
                    var widthV = openings[0].WidthVector?.XYZ;
                    var heightV = openings[0].HeightVector?.XYZ;
                    // When the first pair has no width vector, the direction of its host's
                    // location curve is used instead. If that first pair has no HostElement, the
                    // outer catch ends the method with null.
                    if (widthV == null)
                        widthV = LocationUtils.GetVectorOfElementLocationCurve(openings[0].HostElement.oElement);
                    if (heightV == null)
                        heightV = XYZ.BasisZ;
                    foreach (ElementPair elPair in openings)
                    {
                        if (elPair != null && elPair.oElement != null)
                        {
                            var element = elPair.oElement;
                            var p = LocationUtils.GetLocationPointPoint(element);
                            mids.Add(p);
                            // A member that is itself a merged opening contributes its own sub
                            // pairs instead of itself. Merging merged openings again therefore
                            // keeps the original members in one flat list rather than nesting
                            // them.
                            if (!CollectionUtils.IsNullOrEmpty(elPair.SubElementPairs))
                                subPairs.AddRange(elPair.SubElementPairs);
                            else
                                subPairs.Add(elPair);

                            elementsToRemove.Add(element);
                            var level = element.GetLevel();
                            if (level != null)
                                levels.Add(level);
                            // A non-FamilyInstance element reaches the helper as null. Its
                            // exception is caught there and an empty list comes back, so that
                            // member adds no corners.
                            var fourPoints = GetFourPointsOfOpeningByExtractedDimensions(element as FamilyInstance, widthV, heightV);
                            if (fourPoints.Count > 0)
                            {
                                diapasonPoints.AddRange(fourPoints);
                            }
                        }
                    }
                    var diapasonPointsOutlineprojected = ElementGeometryBoundaryUtils.GetMostDistantPoints(diapasonPoints, widthV, XYZ.BasisZ);
                    // The corners mix the horizontal position of the Left and Right extremes with
                    // the Z of the Bottom and Top extremes. Example: Left (0,0,1), Right (3,0,2),
                    // Bottom z 0, Top z 2.5 give width 3, height 2.5 and an insertion point of
                    // (1.5,0,0).
                    var leftBottomPointJoined = new XYZ(diapasonPointsOutlineprojected.Left.X, diapasonPointsOutlineprojected.Left.Y, diapasonPointsOutlineprojected.Bottom.Z); ;
                    var rightBottomPointJoined = new XYZ(diapasonPointsOutlineprojected.Right.X, diapasonPointsOutlineprojected.Right.Y, diapasonPointsOutlineprojected.Bottom.Z);
                    var leftTopPointJoined = new XYZ(diapasonPointsOutlineprojected.Left.X, diapasonPointsOutlineprojected.Left.Y, diapasonPointsOutlineprojected.Top.Z);
                    docManager.CurrentProjectDocument.Regenerate();
                    var widthJoinedOpening = leftBottomPointJoined.DistanceTo(rightBottomPointJoined);
                    var heightJoinedOpening = leftTopPointJoined.DistanceTo(leftBottomPointJoined);
                    // The insertion point is the middle of the bottom edge, not the centre of the
                    // rectangle.
                    var middleJoinedOpening = PointUtils.GetMiddlePoint(leftBottomPointJoined, rightBottomPointJoined);
                    // Picks the element whose type becomes the template. The order is a door with
                    // a Bottom Offset parameter, then any element with that parameter, then any
                    // door, then the first element. With no usable element the Symbol access
                    // throws and the method returns null.
                    FamilyInstance firstFamiliInstance = elementsToRemove.Find(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors && x.GetMultiLanguageParameter("Bottom Offset") != null) as FamilyInstance;
                    if (firstFamiliInstance == null)
                    {
                        firstFamiliInstance = elementsToRemove.Find(x => x.GetMultiLanguageParameter("Bottom Offset") != null) as FamilyInstance;
                        if (firstFamiliInstance == null)
                            firstFamiliInstance = elementsToRemove.Any(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors) ? elementsToRemove.Find(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors) as FamilyInstance : elementsToRemove.FirstOrDefault() as FamilyInstance;
                    }
                    var familySymbol = firstFamiliInstance.Symbol;
                    // The template symbol and the joined width and height are handed to
                    // GetOpeningSymbol, whose result is the type placed below.
                    var openingSymbol = ElementPair.GetOpeningSymbol(docManager.CurrentProjectDocument, familySymbol, widthJoinedOpening, heightJoinedOpening);
                    FamilyInstance newOpening = null;
         
                    // The members are deleted and the new instance is created inside one
                    // SubTransaction, which is committed only after the move and location
                    // assignment succeed. Otherwise it is rolled back and newOpening is cleared,
                    // so the old openings remain. SubTransaction.Start needs an enclosing open
                    // Transaction; without one it throws, the catch at the end of this block
                    // swallows it, and the method returns null.
                    try
                    {
                        var transaction = new SubTransaction(docManager.CurrentProjectDocument);
                        transaction.Start();
                        try
                        {
                            DocumentUtils.DeleteElements(elementsToRemove, docManager.CurrentProjectDocument);
                            newOpening = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, middleJoinedOpening, openingSymbol, host, LevelUtils.Level(host), StructuralType.NonStructural);
                            try
                            {
                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                (newOpening.Location as LocationPoint).Point = middleJoinedOpening;
                                transaction.Commit();
                            }
                            catch
                            {
                                transaction.RollBack();
                                newOpening = null;
                            }
                        }
                        catch
                        {
                            if (transaction.HasStarted())
                                transaction.RollBack();
                        }
                        transaction.Dispose();
                        // These adjustments run after the SubTransaction has been committed and
                        // disposed. Failures in the move, regeneration or facing steps are
                        // ignored, and the four size parameters are still written. Non-wall hosts
                        // reach FlipFacingIfNeeded as null.
                        if (newOpening != null)
                        {
                            try
                            {
                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                docManager.RegenerateDocument();
                                newOpening.flipFacing();
                                newOpening.flipFacing();
                                CommonOpening.FlipFacingIfNeeded(newOpening, host as Wall);
                            }
                            catch { }
                            // The joined size is written to both the nominal and the rough width
                            // and height, so both pairs of parameters agree.
                            newOpening.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, widthJoinedOpening);
                            newOpening.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, heightJoinedOpening);
                            newOpening.SetParameterValue(BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM, widthJoinedOpening);
                            newOpening.SetParameterValue(BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM, heightJoinedOpening);
                        }
                    }
                    catch { }
                    if (newOpening != null)
                    {
                        ElementTransformUtils.MoveElement(docManager.CurrentProjectDocument, newOpening.Id, XYZ.Zero);
                        // The new pair starts in state None, with its identity fields taken from
                        // the new instance.
                        var joinedPair = new ElementPair(newOpening, host)
                        {
                            PairStateType = ElementChangeType.None,
                            FamilyAndType = newOpening.GetFamilyAndTypeName(),
                            oElement = newOpening,
                            GUID = newOpening.UniqueId,
                            Id = newOpening.Id.IntegerValue
                        };
                        // The original pairs are reset and kept as SubElementPairs. UnjoinOpening
                        // and UnjoinStructuralOpening later reinsert them from this list.
                        subPairs.ForEach(x => x.ResetOpening());
                        joinedPair.SubElementPairs = subPairs;
                        joinedElementPair = joinedPair;
                    }
                }
                catch { }
            }
            return joinedElementPair;
        }

        /// <summary>
        /// joint openings
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static ElementPair JoinOpenings(CutDocumentManager docManager, List<ElementPair> openings)
        {
            // Merges openings that are not all doors and windows into one rectangular opening.
            // Each member contributes corners with its cut offset (mids2D) and without it
            // (hostMids2D). The gap between the two fitted rectangles gives the cut offset, which
            // is subtracted from both sides, so the new b and h hold the bare size while the cut
            // offset parameter carries the margin. The deletion, the creation and the parameter
            // writes share one SubTransaction, which is committed only when a pair was built.
            ElementPair joinedElementPair = null;
            SubTransaction transaction = null;
            if (docManager != null && !CollectionUtils.IsNullOrEmpty(openings) && openings.Count > 0)
            {
                try
                {
                    var host = openings.Where(x => x.HostElement != null && x.HostElement.oElement != null).Select(x => x.HostElement.oElement).FirstOrDefault();
                    List<ElementPair> subPairs = new List<ElementPair>();
                    List<Element> elementsToRemove = new List<Element>();
                    // Revit stores lengths in feet, so 400/304.8 is about 1.312 ft. Each member
                    // whose depth parameter can be read overwrites this value, so the last such
                    // member sets the depth of the merged opening.
                    double extrTorder = 400 / 304.8; //400mm
                    Face hostFace = null;
                    XYZ hostNormal = null;
                    List<XYZ> mids2D = new List<XYZ>();
                    List<XYZ> hostMids2D = new List<XYZ>();
                    List<Level> levels = new List<Level>();
                    Plane inView = null;
                    int cylinderCount = 0;
                    foreach (ElementPair elPair in openings)
                    {
                        if (elPair != null && elPair.oElement != null)
                        {
                            var element = elPair.oElement;
                            var p = LocationUtils.GetLocationPointPoint(element);
                            try
                            {
                                extrTorder = ParameterUtils.GetParameterValueAsDoubleNotNullable(element.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth));
                                // Resolves the member's host face on the host element. When it is
                                // planar, its normal and a face with references are kept, and
                                // later members overwrite them. A member that is not a
                                // FamilyInstance, or a null host, throws here and is caught,
                                // leaving these values unchanged.
                                if (host.GetGeometryObjectFromReference(((FamilyInstance)element).HostFace) is PlanarFace pface)
                                {

                                    hostNormal = pface.FaceNormal;
                                    hostFace = NewWallInformation.GetFacesWithReferences(host, new List<Face>() { pface }, null)[0];
                                    var plane = PlaneUtils.NewPlane(pface.FaceNormal, pface.Origin);
                                }
                            }
                            catch { }
                            // define view for diapason points
                            if (inView == null)
                            {
                                // The view plane is set from the first member that yields a facing
                                // direction. For hosts in HostCategories other than walls, facing
                                // is replaced by world Z, so the plane lies horizontal.
                                var facingOrientation = element.GetFacingOrientation();
                                if (host != null && host.Category != null)
                                {
                                    if (docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue) && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                                    {
                                        if (ElementChecker.IsOpeningRound(element))
                                            cylinderCount++;
                                        facingOrientation = XYZ.BasisZ;
                                    }
                                }
                                if (facingOrientation != null)
                                {
                                    inView = PlaneUtils.NewPlane(facingOrientation, element.GetLocationPointPoint());
                                    var handOrientation = element.GetHandOrientation();
                                    inView = PlaneUtils.NewPlane(facingOrientation, p);
                                    // Plane choice, in order: the pair's own height and width
                                    // vectors when both are set; otherwise an in-wall plane built
                                    // from facing crossed with hand orientation; otherwise the
                                    // plane that was just built with facing as its normal.
                                    if (elPair.WidthVector != null && elPair.HeightVector != null)
                                    {
                                        inView = PlaneUtils.NewPlane(elPair.HeightVector.GetXYZ(), elPair.WidthVector.GetXYZ(), p);
                                    }
                                    else if (handOrientation != null)
                                    {
                                        inView = PlaneUtils.NewPlane(facingOrientation.CrossProduct(handOrientation), handOrientation, p);
                                    }
                                }
                            }
                            else if (host != null && host.Category != null)
                            {
                                // Members after the first only update the round-opening count; the
                                // view plane stays as the first member defined it.
                                if (docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue) && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls && ElementChecker.IsOpeningRound(element))
                                    cylinderCount++;
                            }
                            // ----------------------------------
                            if (!CollectionUtils.IsNullOrEmpty(elPair.SubElementPairs))
                                subPairs.AddRange(elPair.SubElementPairs);
                            else
                                subPairs.Add(elPair);

                            // Every valid member is queued for deletion, while the sub pair list
                            // was flattened just above in the same way as in
                            // JoinWindowDoorOpenings.
                            elementsToRemove.Add(element);
                            var level = element.GetLevel();
                            if (level != null)
                                levels.Add(level);

                            // The corner plane comes from the pair, else from the first sub pair
                            // that yields one. When it stays null, GetFourPointsOfOpening builds a
                            // plane from the element's own orientation.
                            var plen = elPair.GetHostPlane(p, false);
                            if (plen == null && !CollectionUtils.IsNullOrEmpty(elPair.SubElementPairs))
                            {
                                foreach (var sub in elPair.SubElementPairs)
                                {
                                    plen = sub.GetHostPlane(p, false);
                                    if (plen != null) break;
                                }
                            }
                            // Two corner sets per member: with the cut offset added on each side
                            // for the real size, and without it for measuring how large that
                            // offset is.
                            var fourPoints = GetFourPointsOfOpening(element, true, plen);
                            if (fourPoints.Count > 0)
                            {
                                mids2D.AddRange(fourPoints);
                            }
                            var fourPointsWithoutCutOffsets = GetFourPointsOfOpening(element, false, plen);
                            if (fourPointsWithoutCutOffsets.Count > 0)
                            {
                                hostMids2D.AddRange(fourPointsWithoutCutOffsets);
                            }
                        }
                    }
                    double currentWidth = 0;
                    double currentHeight = 0;
                    XYZ min = null;
                    XYZ max = null;
                    // This first fit produces min and max of the bare rectangle. Its width and
                    // height outputs are overwritten by the fit of the cut-offset points below.
                    JoinRectangles(hostMids2D, inView, out currentWidth, out currentHeight, out min, out max);

                    if (host is Wall)
                    {
                        // For walls, the extent is measured along the wall's location curve. The
                        // plain box fit is used again when that measurement fails or returns a
                        // zero width or height.
                        if (JoinRectanglesWall(host, hostMids2D, inView, out currentWidth, out currentHeight, out min, out max) == null || DoubleUtilities.IsDoublesEqual(currentWidth, 0) || DoubleUtilities.IsDoublesEqual(currentHeight, 0))
                        {
                            JoinRectangles(hostMids2D, inView, out currentWidth, out currentHeight, out min, out max); // set standart values
                        }
                    }
                    XYZ realMin = null;
                    XYZ realMax = null;
                    // Fits the rectangle around the cut-offset corners. Its middle is the
                    // insertion point, and realMin and realMax pair with min and max for
                    // GetMinCutOffset.
                    XYZ middleJoinedOpening = JoinRectangles(mids2D, inView, out currentWidth, out currentHeight, out realMin, out realMax);
                    if (host is Wall)
                    {
                        middleJoinedOpening = JoinRectanglesWall(host, mids2D, inView, out currentWidth, out currentHeight, out realMin, out realMax);
                        if (middleJoinedOpening == null || DoubleUtilities.IsDoublesEqual(currentWidth, 0) || DoubleUtilities.IsDoublesEqual(currentHeight, 0))
                        {
                            middleJoinedOpening = JoinRectangles(mids2D, inView, out currentWidth, out currentHeight, out realMin, out realMax); // set standart values
                        }
                    }
                    // Example: a bare rectangle of width 2.0 and cut-offset points 0.1 further out
                    // on each side give a cut offset of 0.1. The width is then 2.2 − 2 × 0.1 =
                    // 2.0. If any point or the plane is null, the offset is 0 and nothing is
                    // subtracted.
                    double cuttOffset = GetMinCutOffset(realMin, realMax, min, max, inView);
                    currentHeight -= cuttOffset * 2;
                    currentWidth -= cuttOffset * 2;
                    // The level is found from the elevation of the insertion point.
                    Level commonLevel = GetGoodLevel(docManager.CurrentProjectDocument, levels, middleJoinedOpening);
                    // The rectangle symbol is used whatever the members' shapes, since the fitted
                    // outline is a rectangle.
                    FamilySymbol openingSymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(docManager.CurrentProjectDocument, OpeningShape.Rectangle);
                    var faceReference = hostFace?.Reference;
                    // The SubTransaction starts only after all measuring is done, so a failure
                    // above leaves the model untouched. Start needs an enclosing open Transaction.
                    transaction = new SubTransaction(docManager.CurrentProjectDocument);
                    transaction.Start();
                    DocumentUtils.DeleteElements(elementsToRemove, docManager.CurrentProjectDocument);
                    FamilyInstance newOpening = null;
                    // Without a host face, a point-based instance is placed on the host and the
                    // level. Its base offset is the insertion Z minus the level elevation, for
                    // example 10.5 − 8.0 = 2.5. A null level throws here, and the outer catch
                    // rolls the join back.
                    if (hostFace == null)
                    {
                        newOpening = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, middleJoinedOpening, openingSymbol, host, commonLevel, StructuralType.NonStructural);
                        if (newOpening != null)
                            newOpening.SetParameterValue(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, middleJoinedOpening.Z - commonLevel.Elevation);
                    }
                    else
                    {
                        if (faceReference != null)
                        {
                            // Face-based placement on the recorded host face, at the insertion
                            // point, with a zero reference direction.
                            newOpening = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, hostFace.Reference, middleJoinedOpening, XYZ.Zero, openingSymbol);
                        }
                        else
                        {
                            newOpening = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, faceReference, middleJoinedOpening, XYZ.Zero, openingSymbol);
                        }
                    }
                    if (newOpening != null)
                    {
                        ElementTransformUtils.MoveElement(docManager.CurrentProjectDocument, newOpening.Id, XYZ.Zero);

                        // h receives the height and b the width. The three parameters fetched next
                        // are used without a null check, so a family lacking any of them throws
                        // and the whole join is rolled back.
                        newOpening.SetParameterValue(GlobalParametersOpenings.h_ParameterName, currentHeight);
                        newOpening.SetParameterValue(GlobalParametersOpenings.b_ParameterName, currentWidth);
                        var cutOffsetParam = newOpening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                        var depthOffsetParam = newOpening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                        var depthParam = newOpening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
                        cutOffsetParam.SetParameterValue(cuttOffset);
                        depthParam.SetParameterValue(extrTorder);
                        // The merged opening takes the largest depth offset among the original
                        // members.
                        var maxDepth = subPairs.Max(x => x.DepthOffset);
                        depthOffsetParam.SetParameterValue(maxDepth);

                        var joinedPair = new ElementPair(newOpening, host);
                        joinedPair.PairStateType = ElementChangeType.None;
                        joinedPair.oElement = newOpening;
                        joinedPair.GUID = newOpening.UniqueId;
                        joinedPair.FamilyAndType = newOpening.GetFamilyAndTypeName();
                        joinedPair.Id = newOpening.Id.IntegerValue;
                        // Dim1 holds the height and Dim2 the width of the merged opening, after
                        // the cut offset has been removed.
                        joinedPair.Dimentions = new DimensionsInfo();
                        joinedPair.Dimentions.Dim1 = currentHeight;
                        joinedPair.Dimentions.Dim2 = currentWidth;
                        joinedPair.InsertedDimentions = joinedPair.Dimentions;
                        joinedPair.CutOffset = cuttOffset;
                        joinedPair.DepthOffset = maxDepth;
                        joinedPair.CalculatedInsertPoint = new XYZPoint(middleJoinedOpening);
                        joinedPair.InsertedPoint = new XYZPoint(newOpening.GetLocationPointPoint());
                        XYZ locPoint = LocationUtils.GetLocationPointPoint(newOpening);
                        // The cutting line starts at the insertion point and runs one unit along
                        // facing crossed with hand orientation, or along world Z for non-wall
                        // hosts. It is then lengthened by 20 at each end and stored as the cutting
                        // element's location line.
                        XYZ handP = locPoint + VectorUtils.GetCrossProduct(newOpening.FacingOrientation, newOpening.HandOrientation).Normalize() * 1;
                        if (host != null && host.Category != null && docManager.HostCategories.Contains(host.Category.Id.IntegerValue) && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                        {
                            handP = locPoint + XYZ.BasisZ * 1;
                        }
                        LineUtils.LengthenLine(ref locPoint, ref handP, 20, 20);
                        joinedPair.CuttingElement.LocationLine = new LinePoints(locPoint, handP);
                        joinedPair.CuttingElement.ExportParameters = ElementPair.GetCommonExportParameters(subPairs);
                        // The cut category and, further down, the config name are copied from the
                        // first original member only.
                        joinedPair.CuttingElement.CutCategoryName = subPairs[0].CuttingElement.CutCategoryName;
                        // The merged marking lists each distinct member marking once, sorted with
                        // the alphanum comparer and separated by commas.
                        List<string> mValues = new List<string>();
                        foreach (var subP in subPairs)
                        {
                            if (!mValues.Any(x => x == subP.MarkingValue))
                            {
                                mValues.Add(subP.MarkingValue);
                            }
                        }
                        if (!CollectionUtils.IsNullOrEmptyIList(mValues))
                        {
                            mValues.Sort(new AlphanumComparatorFast<string>());
                            joinedPair.MarkingValue = string.Join(", ", mValues);
                        }
                        joinedPair.ProcessedByConfigName = subPairs[0].ProcessedByConfigName; ;


                        // System names, types and classifications are combined in the same way as
                        // the marking values.
                        CollectMepSystemsData(subPairs, joinedPair);
                        ElementPair.DefineElevetionCalculationSystemAndTypeBySubPairs(joinedPair, subPairs);


                        joinedPair.CurrentElementForm = OpeningShape.Rectangle;
                        joinedPair.ElementForm = OpeningShape.Rectangle;
                        subPairs.ForEach(x => x.ResetOpening());
                        joinedPair.SubElementPairs = subPairs;
                        // The combined export parameters are written to the new instance before
                        // the assignment steps below.
                        CutDocumentManager.WriteParamsToElement(newOpening, joinedPair.CuttingElement.ExportParameters);

                        // Each assignment step depends on the ones before it in this block. An
                        // exception stops the remaining steps but neither removes the instance nor
                        // prevents the commit.
                        try
                        {
                            joinedPair.AssignShapeValue(docManager.UiApp);
                            joinedPair.AssignMarkingValue(docManager.UiApp);
                            docManager.RegenerateDocument();
                            string elevationData = string.Empty;
                            joinedPair.CalculateElevation(docManager.UiApp, out elevationData);
                            joinedPair.AssignDateCreated(docManager.UiApp);
                            joinedPair.AssignUserName(docManager.UiApp);
                            joinedPair.AssignShapeValue(docManager.UiApp);
                            joinedPair.AssignHostSharedParameter();
                            joinedPair.AssignConfigName(docManager.UiApp);
                            joinedPair.AssignMepSystemDataParameters();
                            joinedPair.CopyHostParameters();
                        }
                        catch
                        {
                        }
                        try
                        {
                            // For non-wall hosts in HostCategories, when a planar host face was
                            // found, the instance is rotated about an axis through the insertion
                            // point along the face normal by the angle between its facing and the
                            // slope vector. The slope and rotate parameters are then written.
                            // Errors here leave the unrotated instance in place.
                            if (host != null && host.Category != null && docManager.HostCategories.Contains(host.Category.Id.IntegerValue) && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                            {
                                List<XYZ> PointsToBBox = new List<XYZ> { realMin, realMax };
                                var lZ = LineUtils.NewLine(realMin, inView.XVec); ;
                                var lX = LineUtils.NewLine(realMin, inView.YVec);
                                var lX2 = LineUtils.NewLine(realMax, inView.XVec);
                                var lZ2 = LineUtils.NewLine(realMax, inView.YVec);
                                var leftTopPointJoinedFixed = IntersectionUtils.GetCurvesIntersectionPoint(lZ, lZ2);
                                var rightBottomPointJoinedFixed = IntersectionUtils.GetCurvesIntersectionPoint(lX, lX2);
                                PointsToBBox.Add(leftTopPointJoinedFixed);
                                PointsToBBox.Add(rightBottomPointJoinedFixed);
                                var faces = new List<Face>();
                                var LookingFace = joinedPair.CuttingElement.LocationLine.GetGeometryLine();
                                var openingVector = newOpening.FacingOrientation;

                                // try to flip opening according to its architecture host plane
                                if (hostFace != null)
                                {
                                    var vecOfSlope = VectorUtils.GetSlopeVector(middleJoinedOpening, hostNormal);
                                    var wallOutlinePlane = LineUtils.NewLineUnbound(middleJoinedOpening, hostNormal);
                                    var angleToRotate = newOpening.FacingOrientation.AngleOnPlaneTo(vecOfSlope, hostNormal);
                                    ElementTransformUtils.RotateElement(docManager.CurrentProjectDocument, newOpening.Id, wallOutlinePlane, angleToRotate);
                                    ElementPair.SetSlope(newOpening, hostNormal);
                                    var familyRotateAngle = CommonForPROandSimple.GetFamilyRotateAngle(inView.YVec, newOpening);
                                    newOpening.SetParameterValue(Constants.ParameterName_Rotate, familyRotateAngle);
                                }
                            }
                        }
                        catch { }
                        joinedElementPair = joinedPair;
                    }
                    // The commit happens only when a pair was built; otherwise the SubTransaction
                    // is rolled back so the deleted members come back.
                    if (joinedElementPair != null)
                        transaction.Commit();
                    else
                        transaction.RollBack();
                }
                catch
                {
                    // Any exception from the start of measuring onward rolls back the
                    // SubTransaction if it had started and leaves the result null.
                    if (transaction != null && transaction.HasStarted())
                        transaction.RollBack();
                }
            }
            return joinedElementPair;
        }



        /// <summary>
        /// Collect Mep System information to one value
        /// </summary>
        /// <param name="openingPairs"></param>
        /// <param name="elPair"></param>
        public static void CollectMepSystemsData(List<ElementPair> openingPairs, ElementPair elPair)
        {
            // system name
            List<string> systemNames = new List<string>();
            // Each of the three fields gathers distinct, non-blank values from the members'
            // cutting elements, sorts them with the alphanum comparer and joins them with a comma
            // and a space. Example: Supply, Return and Supply give two values in one string. When
            // no member has a value, the target field is left as it was. elPair.CuttingElement
            // must exist whenever any value is found.
            foreach (var subP in openingPairs)
            {
                if (subP.CuttingElement != null && !string.IsNullOrWhiteSpace(subP.CuttingElement.SystemName) && !systemNames.Any(x => x == subP.CuttingElement.SystemName))
                {
                    systemNames.Add(subP.CuttingElement.SystemName);
                }
            }
            if (!CollectionUtils.IsNullOrEmptyIList(systemNames))
            {
                systemNames.Sort(new AlphanumComparatorFast<string>());
                elPair.CuttingElement.SystemName = string.Join(", ", systemNames);
            }
            // system type
            List<string> systemTypeNames = new List<string>();
            foreach (var subP in openingPairs)
            {
                if (subP.CuttingElement != null && !string.IsNullOrWhiteSpace(subP.CuttingElement.SystemTypeName) && !systemTypeNames.Any(x => x == subP.CuttingElement.SystemTypeName))
                {
                    systemTypeNames.Add(subP.CuttingElement.SystemTypeName);
                }
            }
            if (!CollectionUtils.IsNullOrEmptyIList(systemTypeNames))
            {
                systemTypeNames.Sort(new AlphanumComparatorFast<string>());
                elPair.CuttingElement.SystemTypeName = string.Join(", ", systemTypeNames);
            }

            // system class
            List<string> systemClasses = new List<string>();
            foreach (var subP in openingPairs)
            {
                if (subP.CuttingElement != null && !string.IsNullOrWhiteSpace(subP.CuttingElement.SystemClassification) && !systemClasses.Any(x => x == subP.CuttingElement.SystemClassification))
                {
                    systemClasses.Add(subP.CuttingElement.SystemClassification);
                }
            }
            if (!CollectionUtils.IsNullOrEmptyIList(systemClasses))
            {
                systemClasses.Sort(new AlphanumComparatorFast<string>());
                elPair.CuttingElement.SystemClassification = string.Join(", ", systemClasses);
            }

        }
        /// <summary>
        /// unjoin openings from list
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static List<ElementPair> UnjoinOpenings(CutDocumentManager docManager, List<ElementPair> openings)
        {
            // Unjoins each pair that has sub pairs, without recalculating insertion data. It
            // concatenates the pairs each call reports: the deleted merged pairs and the members
            // that were reinserted.
            List<ElementPair> deletedElements = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmpty(openings))
            {
                foreach (var oPair in openings)
                {
                    if (oPair != null && !CollectionUtils.IsNullOrEmpty(oPair.SubElementPairs))
                    {
                        var deleted = UnjoinOpening(docManager, oPair, false);
                        if (!CollectionUtils.IsNullOrEmpty(deleted))
                        {
                            deletedElements.AddRange(deleted);
                        }
                    }
                }
            }
            return deletedElements;
        }

        /// <summary>
        /// unjoin one opening
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="joinedPair"></param>
        /// <returns></returns>
        public static List<ElementPair> UnjoinOpening(CutDocumentManager docManager, ElementPair joinedPair, bool recalculateInsertionData)
        {
            // Deletes the merged instance and marks its pair Delete. Sub pairs already marked
            // Delete are reported unchanged, and the others are marked Add and reinserted.
            // Clearing SubElementPairs at the end makes a second call on the same pair return an
            // empty list. An exception after deletion stops the rest and returns what was
            // collected so far.
            List<ElementPair> deletedElements = new List<ElementPair>();
            if (joinedPair != null && !CollectionUtils.IsNullOrEmpty(joinedPair.SubElementPairs))
            {
                try
                {
                    try
                    {
                        if (joinedPair.oElement != null && joinedPair.oElement.Id != ElementId.InvalidElementId)
                        {
                            // The element reference is cleared only when the deletion reports
                            // deleted ids. The document is regenerated in either case before the
                            // members are reinserted.
                            if (!CollectionUtils.IsNullOrEmpty(joinedPair.oElement.DeleteElement()))
                            {
                                joinedPair.oElement = null;
                            }
                            docManager.RegenerateDocument();
                        }
                    }
                    catch { }

                    joinedPair.PairStateType = ElementChangeType.Delete;
                    deletedElements.Add(joinedPair);
                    List<ElementPair> createdElements = new List<ElementPair>();
                    foreach (var subP in joinedPair.SubElementPairs)
                    {
                        if (subP.PairStateType == ElementChangeType.Delete)
                        {
                            deletedElements.Add(subP);
                        }
                        else
                        {
                            subP.PairStateType = ElementChangeType.Add;
                            createdElements.Add(subP);
                        }

                    }
                    if (!CollectionUtils.IsNullOrEmptyIList(createdElements))
                    {
                        if (recalculateInsertionData)
                        {
                            // When requested, the model is analysed again for the members to be
                            // recreated. The list is passed by ref and may come back replaced,
                            // which is why it is checked again.
                            ModelAnylyzerForElementPair.ModelDataAnalyzer mda = new ModelAnylyzerForElementPair.ModelDataAnalyzer(docManager.UiApp, false);
                            mda.GetModelData(ref createdElements);
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(createdElements))
                        {
                            foreach (var pair in createdElements)
                            {
                                ElementChangeTypeResult chType = ElementChangeTypeResult.None;
                                pair.InsertUpdatePair(docManager, false, ref chType, true);
                                // A reinserted member is reported only when it ends with an
                                // element and state None after InsertUpdatePair.
                                if (pair.oElement != null && pair.PairStateType == ElementChangeType.None)
                                {
                                    deletedElements.Add(pair);
                                }
                            }
                        }
                    }

                    joinedPair.SubElementPairs = null;
                }
                catch { }
            }
            return deletedElements;
        }

        /// <summary>
        /// Calculate points for joined pair
        /// </summary>
        /// <param name="pair"></param>
        public static void CalculateElementPairOutlineForJoinery(ElementPair pair)
        {
            // Fills OpeningOutlineForJoin for openings only. The host-plane corners with cut
            // offset are used; if there are none, the FamilyInstance overload is tried with the
            // pair's width and height vectors. There is no try here, so a null vector on that path
            // throws to the caller. Without a host plane, the element's bounding box outline is
            // used instead.
            if (ElementPair.IsOpening(pair.oElement))
            {
                var hostPlane = pair.GetHostPlane(pair.oElement.GetLocationPointPoint(), true);
                if (hostPlane != null)
                {
                    var diapasonPoints = GetFourPointsOfOpening(pair.oElement, true, hostPlane);
                    if (CollectionUtils.IsNullOrEmptyIList(diapasonPoints) && pair.oElement is FamilyInstance)
                        diapasonPoints = GetFourPointsOfOpening(pair.oElement as FamilyInstance, pair.WidthVector.XYZ, pair.HeightVector.XYZ);
                    // The outline is the axis-aligned box around all four corners. When there are
                    // not exactly four points, the previous outline is kept.
                    if (!CollectionUtils.IsNullOrEmptyIList(diapasonPoints) && diapasonPoints.Count == 4)
                    {
                        Outline outline = new Outline(diapasonPoints[0], diapasonPoints[1]);
                        outline.AddPoint(diapasonPoints[2]);
                        outline.AddPoint(diapasonPoints[3]);
                        pair.OpeningOutlineForJoin = outline;
                    }
                }
                else
                {
                    pair.OpeningOutlineForJoin = BoundingBoxUtils.GetOutline(BoundingBoxUtils.GetBoundingBox(pair.oElement, null));
                }
            }
        }

        /// <summary>
        /// Get points of opening
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static List<XYZ> GetFourPointsOfOpening(Element opening, bool useCutOffset = true, Plane hostPlane = null)
        {
            // Builds four corners around the location point from the opening's size parameters.
            // Corners are returned as +X+Y, +X−Y, −X+Y and −X−Y of the chosen plane. Example: XVec
            // (1,0,0), YVec (0,0,1), size 1.2 by 0.7 at the origin gives (0.6,0,0.35),
            // (0.6,0,−0.35), (−0.6,0,0.35) and (−0.6,0,−0.35). A null opening, a size of 0.01 or
            // less, or any exception returns an empty list.
            List<XYZ> points = new List<XYZ>();
            try
            {
                if (opening != null)
                {
                    XYZ locP = opening.GetLocationPointPoint();
                    var H = opening.GetParameter(GlobalParametersOpenings.h_ParameterName);
                    var B = opening.GetParameter(GlobalParametersOpenings.b_ParameterName);
                    var D = opening.GetParameter(GlobalParametersOpenings.D_ParameterName);
                    var cutOffsetParam = opening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                    double currentWidth = 0;
                    double currentHeight = 0;
                    // Both b and h must be present to use them. Otherwise a single D parameter
                    // gives a square of that size on both axes.
                    if (H != null && B != null)
                    {
                        currentWidth = H.AsDouble();
                        currentHeight = B.AsDouble();
                    }
                    else if (D != null)
                    {
                        currentWidth = D.AsDouble();
                        currentHeight = D.AsDouble();
                    }
                    // The cut offset is added on each side. Example: sizes 1.0 and 0.5 with a cut
                    // offset of 0.1 become 1.2 and 0.7.
                    if (useCutOffset && cutOffsetParam != null)
                    {
                        var cutOffset = cutOffsetParam.AsDouble();
                        currentWidth += cutOffset * 2;
                        currentHeight += cutOffset * 2;
                    }
                    var PredefinedHostCategoriesToCut = GlobalParametersOpenings.PredefinedHostCategoriesToCut();
                    if (currentWidth > 0.01 && currentHeight > 0.01 && locP != null)
                    {
                        var facingOrientation = opening.GetFacingOrientation();
                        var handOrientation = opening.GetHandOrientation();
                        Element host = null;
                        try
                        {
                            host = ((FamilyInstance)opening).Host;
                        }
                        catch { }
                        // For hosts in the predefined categories other than walls, facing is
                        // replaced by world Z, so the corners lie in a horizontal plane.
                        if (host != null && host.Category != null)
                        {
                            if (PredefinedHostCategoriesToCut.Any(c => c == host.Category.Id.IntegerValue) && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                            {
                                facingOrientation = XYZ.BasisZ;
                            }
                        }
                        if (facingOrientation != null)
                        {
                            Plane plane = null;
                            // A given host plane wins; otherwise the plane is built from facing
                            // and hand orientation, or from facing alone as the normal.
                            if (hostPlane != null)
                            {
                                plane = hostPlane;
                            }
                            else if (handOrientation != null)
                                plane = PlaneUtils.NewPlane(facingOrientation.CrossProduct(handOrientation), handOrientation, locP);
                            else
                                plane = PlaneUtils.NewPlane(facingOrientation, locP);
                            if (plane != null)
                            {
                                var p2 = locP + plane.XVec * currentWidth / 2;
                                var p4 = locP + plane.XVec.Negate() * currentWidth / 2;
                                points.Add(p2 + plane.YVec * currentHeight / 2);
                                points.Add(p2 + plane.YVec.Negate() * currentHeight / 2);
                                points.Add(p4 + plane.YVec * currentHeight / 2);
                                points.Add(p4 + plane.YVec.Negate() * currentHeight / 2);
                            }
                        }
                        else
                        {
                            // Without any facing, the corners are laid out on world X and Z around
                            // the location point.
                            var p2 = locP + XYZ.BasisX * currentHeight / 2;
                            var p4 = locP + XYZ.BasisX.Negate() * currentHeight / 2;
                            points.Add(p2 + XYZ.BasisZ * currentWidth / 2);
                            points.Add(p2 + XYZ.BasisZ.Negate() * currentWidth / 2);
                            points.Add(p4 + XYZ.BasisZ * currentWidth / 2);
                            points.Add(p4 + XYZ.BasisZ.Negate() * currentWidth / 2);
                        }
                    }
                }
            }
            catch
            {

            }
            return points;
        }

        /// <summary>
        /// Get points of opening
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static List<XYZ> GetFourPointsOfOpening(FamilyInstance opening, XYZ widthV, XYZ heightV, bool useCutOffset = true)
        {
            // Projects the min and max of the opening outline onto the host plane spanned by the
            // height and width vectors. The other two corners are found along heightV. Points are
            // returned as p1, p2 (diagonal), p3, p4. Example: p1 (0,0,0), p2 (2,0,3), heightV Z
            // give p3 (2,0,0) and p4 (0,0,3). Any exception returns an empty list.
            List<XYZ> points = new List<XYZ>();
            try
            {
                Plane plane = ElementPair.GetHostPlane(heightV, widthV, opening.GetLocationPointPoint());
                HostOpening ho = new HostOpening(opening);
                var p1 = ProjectionUtils.PointProjectionOnPlane(plane, ho.OpeningOutline.MinimumPoint);
                var p2 = ProjectionUtils.PointProjectionOnPlane(plane, ho.OpeningOutline.MaximumPoint);
                if (p1 != null && p2 != null)
                {
                    var p3 = ProjectionUtils.GetPointProjected(LineUtils.NewLineUnbound(p2, heightV), p1);
                    var p4 = ProjectionUtils.GetPointProjected(LineUtils.NewLineUnbound(p1, heightV), p2);
                    // Without the cut offset, the two bottom corners p1 and p3 are raised by the
                    // Bottom Offset value along heightV. Example: an offset of 0.5 moves p1 to
                    // (0,0,0.5) and p3 to (2,0,0.5).
                    if (!useCutOffset)
                    {
                        var bottomOffsetParam = opening.GetMultiLanguageParameter("Bottom Offset");
                        if (bottomOffsetParam != null)
                        {
                            var offBottom = bottomOffsetParam.AsDouble();
                            p1 = p1 + heightV * offBottom;
                            p3 = p3 + heightV * offBottom;
                        }
                    }
                    points.Add(p1);
                    points.Add(p2);
                    points.Add(p3);
                    points.Add(p4);
                }
            }
            catch
            {

            }
            return points;
        }


        /// <summary>
        /// Get points of opening
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static List<XYZ> GetFourPointsOfOpeningByExtractedDimensions(FamilyInstance opening, XYZ widthV, XYZ heightV)
        {
            // Rebuilds the opening rectangle around the centre of its projected outline, using
            // dimensions read from the family. The corners are returned as bottom-left, top-left,
            // top-right and bottom-right on the plane through the location point with normal
            // heightV × widthV. Example: centre (1,0,1.5), width 2, height 3, widthV X and heightV
            // Z give (0,0,0), (0,0,3), (2,0,3) and (2,0,0).
            List<XYZ> points = new List<XYZ>();
            try
            {
                Plane plane2 = PlaneUtils.NewPlane((VectorUtils.GetCrossProduct(heightV, widthV).Normalize()), LocationUtils.GetLocationPointPoint(opening));
                HostOpening ho = new HostOpening(opening);
                var p1 = ProjectionUtils.PointProjectionOnPlane(plane2, ho.OpeningOutline.MinimumPoint);
                var p2 = ProjectionUtils.PointProjectionOnPlane(plane2, ho.OpeningOutline.MaximumPoint);
                double openignWidth = 1;
                double openingHeight = 1;
                // Width and height start at 1 and keep that value if GetDimensions does not set
                // them.
                CommonOpening.GetDimensions(opening, ref openignWidth, ref openingHeight, opening.Document);
                XYZ middlePoint = PointUtils.GetMiddlePoint(p1, p2);
                middlePoint = middlePoint + heightV.Negate() * (openingHeight / 2);
                middlePoint = middlePoint + widthV.Negate() * (openignWidth / 2);
                var pMid2 = middlePoint + widthV * openignWidth;
                var pMid1 = middlePoint + heightV * openingHeight;
                var pMid4 = pMid1 + widthV * openignWidth;
                middlePoint = ProjectionUtils.PointProjectionOnPlane(plane2, middlePoint);
                pMid2 = ProjectionUtils.PointProjectionOnPlane(plane2, pMid2);
                pMid1 = ProjectionUtils.PointProjectionOnPlane(plane2, pMid1);
                pMid4 = ProjectionUtils.PointProjectionOnPlane(plane2, pMid4);
                // The list is filled only when both projected outline points exist; any failure
                // before this returns an empty list.
                BoundingBoxUtils.FixBBoxMinMax(ref p1, ref p2);
                if (p1 != null && p2 != null)
                {
                    points.Add(middlePoint);
                    points.Add(pMid1);
                    points.Add(pMid4);
                    points.Add(pMid2);
                }
            }
            catch
            {

            }
            return points;
        }


        /// <summary>
        /// Calculate rectangle from points
        /// </summary>
        /// <param name="points"></param>
        /// <param name="plane"></param>
        /// <param name="width"></param>
        /// <param name="heigth"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static XYZ JoinRectangles(List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            // Fits the world-axis box around all points and returns its centre. Without a plane,
            // the width is the X span and the height the Y span, or the Z span when the Y span is
            // zero. With a plane, the box diagonal is projected onto the plane axes, which gives
            // the true sides when they run along world axes. Example: X 0..2, Y 0, Z 0..3 with
            // XVec Z and YVec X give height 3, width 2 and centre (1,0,1.5). An empty list makes
            // Min throw, and nothing here catches it.
            double minX = points.Min(p => p.X);
            double minY = points.Min(p => p.Y);

            double maxX = points.Max(p => p.X);
            double maxY = points.Max(p => p.Y);

            double minZ = points.Min(p => p.Z);
            double maxZ = points.Max(p => p.Z);

            width = maxX - minX;
            heigth = maxY - minY;
            if (DoubleUtilities.IsDoublesEqual(heigth, 0))
            {
                heigth = maxZ - minZ;
            }
            min = new XYZ(minX, minY, minZ);
            max = new XYZ(maxX, maxY, maxZ);

            if (plane != null)
            {
                var vec = max.Subtract(min);
                heigth = Math.Abs(vec.DotProduct(plane.XVec));
                try
                {
                    if (DoubleUtilities.IsDoublesEqual(heigth, 0))
                    {
                        heigth = Math.Abs(vec.DotProduct(plane.Normal));
                    }
                }
                catch { }
                width = Math.Abs(vec.DotProduct(plane.YVec));
            }
            return PointUtils.GetMiddlePoint(min, max);
        }


        /// <summary>
        /// Calculate rectangle from points
        /// </summary>
        /// <param name="points"></param>
        /// <param name="plane"></param>
        /// <param name="width"></param>
        /// <param name="heigth"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static XYZ JoinRectanglesWall(Element host, List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            // Measures the points along a wall. They are sorted in place by the wall curve's
            // direction, so the caller's list is reordered. The first and last points give the
            // horizontal width at minZ, and the Z span gives the height. Example: a wall along X
            // with points x 0..4 and z 1..3 gives width 4, height 2 and a middle at x 2, z 2. A
            // host without a location curve, or any exception, returns null with zero sizes.
            try
            {
                Curve cur = LocationUtils.GetLocationCurveCurve(host);
                if (cur != null)
                {
                    var comparer = new XYZ_ByDirectionComparer(VectorUtils.GetVectorOfCurve(cur));
                    points.Sort(comparer);
                    var p1 = points.FirstOrDefault();
                    var p2 = points.LastOrDefault();
                    var minZ = points.Min(p => p.Z);
                    var maxZ = points.Max(p => p.Z);
                    width = new XYZ(p1.X, p1.Y, minZ).DistanceTo(new XYZ(p2.X, p2.Y, minZ));
                    heigth = maxZ - minZ;
                    min = new XYZ(p1.X, p1.Y, minZ);
                    max = new XYZ(p2.X, p2.Y, maxZ);
                    return PointUtils.GetMiddlePoint(min, max);
                }
            }
            catch
            {

            }
            min = null;
            max = null;
            heigth = 0;
            width = 0;
            return null;
        }

        /// <summary>
        /// calculate min cuttOffset. Also later can be used for opposote oppeening
        /// </summary>
        /// <param name="minCut"></param>
        /// <param name="maxCut"></param>
        /// <param name="minWoCut"></param>
        /// <param name="maxWoCut"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        private static double GetMinCutOffset(XYZ minCut, XYZ maxCut, XYZ minWoCut, XYZ maxWoCut, Plane plane)
        {
            // Returns the smallest absolute gap, projected on the plane's X and Y axes, between
            // the cut and bare min corners and between the cut and bare max corners. Example: gaps
            // of 0.1, 0.1, 0.1 and 0.1 give 0.1. Any null input or an exception returns 0.
            try
            {
                if (minCut != null && maxCut != null && minWoCut != null && maxWoCut != null && plane != null)
                {
                    var videnceCutX = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.XVec));
                    var videnceCutY = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.YVec));
                    var videnceCutX2 = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.XVec));
                    var videnceCutY2 = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.YVec));
                    return new List<double>() { videnceCutX, videnceCutY, videnceCutX2, videnceCutY2 }.Min();
                }
            }
            catch { }
            return 0;
        }


        /// <summary>
        /// get level for joined opening
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="levels"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private static Level GetGoodLevel(Document doc, List<Level> levels, XYZ point)
        {
            // The level is chosen from the point's elevation through LevelUtils. An exception, for
            // example from a null point, gives null.
            Level level = null;
            try
            {
                level = LevelUtils.GetLevelByElevation(point.Z, false, doc, true);
            }
            catch { }
            return level;
        }


        /// <summary>
        /// unjoin structural openings
        /// </summary>
        /// <param name="mda"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static List<ElementPair> UnjoinStructuralOpenings(ModelAnylyzerForElementPair.ModelDataAnalyzer mda, List<ElementPair> openings)
        {
            // Works like UnjoinOpenings, but reinserts the members as structural openings through
            // the given analyser.
            List<ElementPair> deletedElements = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmpty(openings))
            {
                foreach (var oPair in openings)
                {
                    if (oPair != null && !CollectionUtils.IsNullOrEmpty(oPair.SubElementPairs))
                    {
                        var deleted = UnjoinStructuralOpening(mda, oPair);
                        if (!CollectionUtils.IsNullOrEmpty(deleted))
                        {
                            deletedElements.AddRange(deleted);
                        }
                    }
                }
            }
            return deletedElements;
        }

        /// <summary>
        /// unjoin one opening
        /// </summary>
        /// <param name="mda"></param>
        /// <param name="joinedPair"></param>
        /// <returns></returns>
        public static List<ElementPair> UnjoinStructuralOpening(ModelAnylyzerForElementPair.ModelDataAnalyzer mda, ElementPair joinedPair)
        {
            // Works like UnjoinOpening, but only when the merged element is a FamilyInstance with
            // a symbol. That symbol is kept before deletion and used for any member whose own
            // family and type cannot be found. An exception anywhere, such as a FamilyAndType
            // without a colon, ends the method, leaves SubElementPairs set and returns what was
            // collected.
            List<ElementPair> deletedElements = new List<ElementPair>();
            if (joinedPair != null && !CollectionUtils.IsNullOrEmpty(joinedPair.SubElementPairs))
            {
                try
                {
                    if (((joinedPair.oElement as FamilyInstance)?.Symbol is FamilySymbol parentFamilySymbol))
                    {
                        try
                        {
                            if (joinedPair.oElement != null && joinedPair.oElement.Id != ElementId.InvalidElementId)
                            {
                                if (!CollectionUtils.IsNullOrEmpty(joinedPair.oElement.DeleteElement()))
                                {
                                    joinedPair.oElement = null;
                                }
                                mda.DocManager.RegenerateDocument();
                            }
                        }
                        catch { }

                        joinedPair.PairStateType = ElementChangeType.Delete;
                        deletedElements.Add(joinedPair);
                        List<ElementPair> createdElements = new List<ElementPair>();
                        foreach (var subP in joinedPair.SubElementPairs)
                        {
                            if (subP.PairStateType == ElementChangeType.Delete)
                            {
                                deletedElements.Add(subP);
                            }
                            else
                            {
                                subP.PairStateType = ElementChangeType.Add;
                                createdElements.Add(subP);
                            }

                        }
                        if (!CollectionUtils.IsNullOrEmptyIList(createdElements))
                        {
                            if (!CollectionUtils.IsNullOrEmptyIList(createdElements))
                            {
                                foreach (var pair in createdElements)
                                {
                                    // FamilyAndType is read as family, colon, type. The part
                                    // before the first colon is the family name and the part after
                                    // it the type name, both trimmed.
                                    string[] fam = pair.FamilyAndType.Split(':');
                                    var toCreateFam = CollectorUtils.GetFamilySymbolBySymbolNameAndFamilyName(mda.DocManager.CurrentProjectDocument, fam[1].Trim(), fam[0].Trim());
                                    ElementChangeTypeResult chType = ElementChangeTypeResult.None;
                                    pair.InsertUpdateStructuralOpening(mda, toCreateFam?? parentFamilySymbol, ref chType);
                                    if (pair.oElement != null && pair.PairStateType == ElementChangeType.None)
                                    {
                                        deletedElements.Add(pair);
                                    }
                                }
                            }
                        }

                        // Clearing the list means a repeated unjoin of this pair does nothing and
                        // returns an empty list.
                        joinedPair.SubElementPairs = null;
                    }
                }
                catch { }
            }
            return deletedElements;
        }
    }
}
