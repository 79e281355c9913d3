/*
 * Creates wall-hosted opening family instances in the current document for windows or doors that
 * come either from linked models or from the current model, and works out which such openings are
 * still missing. FindNewNeededOpeningsInCurrentDoc builds one OpeningInfo candidate per window and
 * host wall that has no live opening yet. InsertOpening places the actual instances for one window
 * inside a single transaction and records them through OpeningsProjectInfoPersistence. Both
 * methods follow the same path: take the window's bounding box, moving it into host coordinates
 * through each link instance's transform when link data is given, collect the walls and windows
 * that intersect it, filter the walls through CommonOpening checks, and project the window
 * location onto each wall's location curve. The linked branch runs whenever the link data list is
 * non-null, and a null list means the window belongs to the current document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementExtentions;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.Revit.Extentions.Forms;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; persisted opening data lives in the
    /// OpeningsProjectInfoPersistence object that the caller passes in, or that is initialised on
    /// currentDocument.
    /// </summary>
    public class OpeningWinodwsSharedFile
    {
        /// <summary>
        /// Places an opening for linkedWindow in each qualifying wall, swaps the caller's
        /// OpeningInfo record in openingsPersistance for one that describes the new instance, and
        /// writes the store out. When the window and openingFs categories differ it returns null
        /// without starting a transaction. Otherwise it returns the instance from the last creation
        /// attempt, which is null if that attempt failed or if nothing was placed. lastSymbol is
        /// passed through to CreateNewType. On return, openingInfo holds the record of the last
        /// opening placed, or the caller's record if none was placed.
        /// </summary>
        public static FamilyInstance InsertOpening(Document currentDocument,
            List<DocumentInfo> LinkedDocumentInformationData, FamilySymbol openingFs,
            NewTypeNaming ntn, ref string lastSymbol,
            OpeningsProjectInfoPersistence openingsPersistance, Element linkedWindow, ref OpeningInfo openingInfo)
        {
            FamilyInstance newOpening = null;
            // The incoming record is saved here because openingInfo is reassigned after each
            // placement. RemoveOpeningInfo therefore always targets the caller's original entry,
            // and its newOpeningUID is carried forward into every replacement record.
            OpeningInfo replacedOpeningInfo = openingInfo;

            try
            {
                // A category mismatch, for example a door passed with a window family symbol, ends
                // the call before any transaction starts. If either Category is null, the
                // resulting exception is swallowed and processing continues.
                if (linkedWindow.Category.Id != openingFs.Category.Id)
                {
                    return newOpening;
                }
            }
            catch
            {
                
            }



            // One transaction wraps all placements for this window. It is committed at the end
            // even when an exception was caught inside, so any openings already created stay in
            // the model.
            Transaction transaction = new Transaction(currentDocument, "Insert Opening");
            transaction.Start();
            try
            {
                // With a null view this is the element's model box in its own document. A window
                // without a box gets no opening, and the transaction is committed with no changes.
                BoundingBoxXYZ bb = linkedWindow.get_BoundingBox(null);
                if (bb != null)
                {
                    if (LinkedDocumentInformationData != null)
                    {
                        // GetLinkedDocumentEPP yields the link entries that match this window, and
                        // the whole placement is repeated for each entry using that entry's link
                        // instance transform.
                        foreach (var info in DocumentInfo.GetLinkedDocumentEPP(LinkedDocumentInformationData, linkedWindow))
                        {
                            var locPoint = LocationUtils.GetLocationPointPoint(linkedWindow);
                            // The location and box corners are mapped through the link instance
                            // transform into host coordinates, because the walls are searched for
                            // in currentDocument.
                            var newLocPoint = info.LinkDocInst.GetTransform().OfPoint(locPoint);

                            var bblocPoint = info.LinkDocInst.GetTransform().OfPoint(bb.Min);
                            var bblocPoint2 = info.LinkDocInst.GetTransform().OfPoint(bb.Max);
                            // A rotated link can leave the transformed Min above Max on some axis,
                            // so the corners are re-sorted before the Outline is built. For
                            // example, a 180-degree turn about Z maps Max (2,1,3) to (-2,-1,3),
                            // which lies below the transformed Min (0,0,0) in X and Y.
                            BoundingBoxUtils.FixBBoxMinMax(ref bblocPoint, ref bblocPoint2);
                            var fi = linkedWindow as FamilyInstance;

                            // The cast assumes a FamilyInstance. The reversed FacingOrientation,
                            // which is still in link coordinates, is passed to ExpandBBoxTwoTimes
                            // together with the link instance.
                            XYZ vctNormal3 = fi.FacingOrientation;

                            Outline otln = new Outline(bblocPoint, bblocPoint2);
                            BoundingBoxUtils.ExpandBBoxTwoTimes(ref otln, vctNormal3.Negate(),
                                info.LinkDocInst);
                            // The same box filter serves both collectors below, so walls and
                            // existing windows are looked up in one and the same region.
                            BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(otln);
                            var wallsInCurDoc =
                                new FilteredElementCollector(currentDocument)
                                    .OfCategory(BuiltInCategory.OST_Walls)
                                    .WhereElementIsNotElementType()
                                    .WherePasses(bbiFilter)
                                    .Cast<Wall>().ToList();
                            /*
                             * List to keep the walls in current doc
                             */
                            
                            var walls = wallsInCurDoc.ToList();

                            // The raw box hits are narrowed by
                            // CommonOpening.GetValidWallsForLinkedWindow using the link instance
                            // and the window. FindNewNeededOpeningsInCurrentDoc calls it with the
                            // same arguments, so both methods agree on which walls a linked window
                            // lands in.
                            walls = CommonOpening.GetValidWallsForLinkedWindow(walls, info.LinkDocInst, linkedWindow, 5d, false);


                            // A null or empty wall list skips placement for this link entry; the
                            // store is still serialized after the loop.
                            if (!CollectionUtils.IsNullOrEmpty(walls))
                            {
                                // Elements of the Windows category inside the search box are
                                // gathered once per link entry. CheckIfExistsGoodOpening uses them
                                // to skip walls that already hold a matching opening.
                                var existingOpenings =
                                    new FilteredElementCollector(currentDocument).OfCategory(
                                        BuiltInCategory.OST_Windows).WherePasses(bbiFilter).ToList();


                                //From here begin handling the already existing opennings

                                /*
                                 * Assumption made:.
                                 * Assume every window that is linked has the same dimensions in its types as the parameters material space dims, but in reality it might be the opposite, so in material space there might be different dims, but in the types there are the ones that show up in the dw report FI.Width/Height
                                 * 
                                 * Size parameters of the current window:.
                                 */
                                double widthOfWindowInMetric = 1;
                                double heightOfWindowInMetric = 1;
                                    // Width and height start at 1 and are filled from the window
                                    // in its own document. These values drive the type lookup, the
                                    // type creation and the instance parameters set after
                                    // placement.
                                    CommonOpening.GetDimensions(linkedWindow, ref widthOfWindowInMetric,
                                        ref heightOfWindowInMetric, linkedWindow.Document, false);
                                var hasGoodFamilyInstanceHeightWidth =
                                    CommonOpening.HasValidBuiltinWidthAndHeigthParameters(linkedWindow);
                                // Each wall is handled on its own. Invalid walls, walls that
                                // already have a good opening, and walls for which no family
                                // symbol can be found or made are passed over.
                                foreach (Wall w in walls)
                                {
                                    if (!CommonOpening.IsWallValid(w))
                                    {
                                        continue;
                                    }

                                    if (CommonOpening.CheckIfExistsGoodOpening(linkedWindow, w, existingOpenings))
                                    {
                                        continue;
                                    }

                                    FamilySymbol fsselected = null;
                                    // If openingFs does not keep its size in type parameters, it
                                    // is used as is and the size is set per instance later. If it
                                    // does and already matches the window, it is also used.
                                    // Otherwise a matching type is searched for in the same
                                    // family.
                                    if (!CommonOpening.IsDimensionsTypeParam(openingFs))
                                    {
                                        fsselected = openingFs;
                                    }
                                    else
                                    {
                                        if (CommonOpening.IsDimensionsEqual(openingFs, linkedWindow))
                                        {
                                            fsselected = openingFs;

                                        }
                                        else
                                        {
                                            fsselected = CommonOpening.FindFamilySymbolInFamily(openingFs.Family,
                                                widthOfWindowInMetric, heightOfWindowInMetric, currentDocument);
                                            
                                        }
                                    }

                                    // If no existing type matched, CreateNewType tries to make one
                                    // and fills fsselected by reference. If that also yields
                                    // nothing, the wall is skipped by the check below.
                                    if (fsselected == null)
                                    {
                                        CommonOpening.CreateNewType(currentDocument, openingFs, ntn, ref lastSymbol,
                                            linkedWindow, widthOfWindowInMetric, heightOfWindowInMetric,
                                            ref fsselected);
                                    }



                                    if (fsselected != null)
                                    {
                                        // The window location, in host coordinates, is projected
                                        // onto the wall's location curve to find where along the
                                        // wall the opening belongs.
                                        IntersectionResult intres =
                                            LocationUtils.GetLocationCurve(w).Curve
                                                .Project(newLocPoint);
                                        // A null result or a null point leaves this wall without
                                        // an opening.
                                        if (intres != null &&
                                            intres.XYZPoint != null)
                                        {

                                            // X and Y come from the projection and Z from the
                                            // window location. For example, a window at (10, 2, 3)
                                            // and a wall line along the X axis at Y 0 give (10, 0,
                                            // 3).
                                            var xyzPoint = new XYZ(intres.XYZPoint.X, intres.XYZPoint.Y,
                                                newLocPoint.Z);
                                            try
                                            {
                                                // Creation runs in a sub-transaction that is
                                                // committed whether or not creation succeeded. A
                                                // failure leaves newOpening null, so the sizing and
                                                // bookkeeping below are skipped.
                                                SubTransaction st = new SubTransaction(currentDocument);
                                                st.Start();

                                                // The instance is hosted on this wall, at the level
                                                // LevelUtils.Level returns for the wall, as a
                                                // non-structural element.
                                                XYZ finalxyzPoint = xyzPoint;
                                                Wall finalw = w;
                                                FamilySymbol finalfsselected = fsselected;
                                                try
                                                {
                                                    // Resetting before each attempt keeps a failed
                                                    // creation on this wall from being mistaken for the
                                                    // instance placed on an earlier wall.
                                                    newOpening = null;
                                                    newOpening = CreateFamilyInstanceUtils.NewFamilyInstance(
                                                   currentDocument, finalxyzPoint,
                                                   finalfsselected, finalw,
                                                   LevelUtils.Level(finalw),StructuralType.NonStructural);
                                                    try
                                                    {
                                                        // After a zero-vector move, the location point is
                                                        // set to the computed point again. A failure here is
                                                        // ignored and the created instance is kept.
                                                        TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                        (newOpening.Location as LocationPoint).Point =
                                                            finalxyzPoint;
                                                    }
                                                    catch (Exception ex)
                                                    {

                                                    }
                                                }
                                                catch (Exception ex)
                                                {

                                                }
                                                // The commit comes before the flip and sizing steps,
                                                // which therefore run directly in the outer
                                                // transaction.
                                                st.Commit();

                                                // Sizing and persistence happen only for an instance
                                                // that was actually created.
                                                if (newOpening != null)
                                                {
                                                    /*
                                                     * We flip the window if we have to
                                                     */

                                                    try
                                                    {
                                                        // The document is regenerated so that the new
                                                        // instance is up to date before its facing is
                                                        // examined. The two flipFacing calls cancel each
                                                        // other out, and FlipFacingIfNeeded then settles the
                                                        // final facing against the wall.
                                                        TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                        currentDocument.Regenerate();
                                                        newOpening.flipFacing();
                                                        newOpening.flipFacing();

                                                        CommonOpening.FlipFacingIfNeeded(newOpening, w);
                                                    }
                                                    catch (Exception ex1)
                                                    {

                                                    }

                                                    // The size read from the window is converted by
                                                    // CovertToAPI into the document's internal length
                                                    // units before it is written to the instance's
                                                    // built-in height and width parameters.
                                                    var widthInAPI = UnitUtilities.MyUnit.CovertToAPI(
                                                        widthOfWindowInMetric,
                                                        currentDocument,
                                                        UnitType.UT_Length);
                                                    var heightInAPI =
                                                        UnitUtilities.MyUnit.CovertToAPI(heightOfWindowInMetric,
                                                            currentDocument,
                                                            UnitType.UT_Length);

                                                    ParameterUtils.SetParameterValue(
                                                        newOpening,
                                                        BuiltInParameter.FAMILY_HEIGHT_PARAM,
                                                        heightInAPI);
                                                    
                                                    // Both sizes are written even when a matching type
                                                    // was chosen, so the instance carries the window's
                                                    // dimensions either way.
                                                    ParameterUtils.SetParameterValue( newOpening, 
                                                        BuiltInParameter.FAMILY_WIDTH_PARAM,
                                                        widthInAPI);

                                                    try
                                                    {
                                                        TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);

                                                    }
                                                    catch (Exception ex)
                                                    {

                                                    }
                                                    // The caller's record is dropped and a new one is
                                                    // stored under the new instance's UniqueId. For a
                                                    // window that crosses several walls, each later
                                                    // placement overwrites openingInfo, so the caller
                                                    // sees the last one.
                                                    openingsPersistance.RemoveOpeningInfo(replacedOpeningInfo);

                                                    // The record ties together the new instance, the
                                                    // window, the link instance, the host wall, the
                                                    // carried-forward newOpeningUID and the new element
                                                    // id, with the last field set to true.
                                                    // FillOpeningInfo then reads further data from the
                                                    // instance.
                                                    openingInfo =  new OpeningInfo(newOpening.UniqueId,
                                                        linkedWindow.UniqueId,
                                                        info.LinkDocInst.UniqueId, w.UniqueId,
                                                        openingInfo.newOpeningUID, newOpening.Id.IntegerValue, true);
                                                    openingInfo.FillOpeningInfo(newOpening);
                                                    openingsPersistance.SetOpeningInfo(newOpening.UniqueId,
                                                        openingInfo);


                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }

                                    }
                                }
                            }
                        }

                        // The store is written once, after all link entries are processed, while
                        // the transaction is still open.
                        openingsPersistance.Serialize(false);
                    }
                    else
                    {
                        // For a window in the current document, the location and box are used
                        // directly with no transform, and null replaces the link instance passed
                        // to ExpandBBoxTwoTimes.
                        XYZ locPoint = LocationUtils.GetLocationPointPoint(linkedWindow);

                        //bounding box
                        XYZ bBoxMin = bb.Min;
                        XYZ bBoxMax = bb.Max;

                        Outline otln = new Outline(bBoxMin, bBoxMax);
                        // The reversed facing comes straight from the cast. An element that is not
                        // a FamilyInstance fails here, and the outer catch ends the work for this
                        // window.
                        BoundingBoxUtils.ExpandBBoxTwoTimes(ref otln,
                            (linkedWindow as FamilyInstance).FacingOrientation.Negate(), null);
                        BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(otln);

                        //List to keep the walls in current doc
                        var wallsInCurDoc =
                            new FilteredElementCollector(currentDocument).OfCategory(BuiltInCategory.OST_Walls).
                                WhereElementIsNotElementType().WherePasses(bbiFilter).
                                Cast<Wall>().ToList();
                        // Walls pass through GetValidWallsForLocalWindow instead, and there is no
                        // separate emptiness check in this branch.
                        var walls = CommonOpening.GetValidWallsForLocalWindow(wallsInCurDoc.ToList(), linkedWindow);
                        var existingOpenings =
                            new FilteredElementCollector(currentDocument).
                                OfCategory(BuiltInCategory.OST_Windows).WherePasses(bbiFilter).ToList();

                        /*
                         * handling the already existing opennings
                         */
                        var posDir = LineUtils.NewLineUnbound(BoundingBoxUtils.GetBoundingBoxMidPoint(bb),
                            (linkedWindow as FamilyInstance).FacingOrientation);

                        /*
                         * Assumption made:.
                         * Assume every window that is linked has the same dimensions in its types as the parameters material space dims, but in reality it might be the opposite, so in material space there might be different dims, but in the types there are the ones that show up in the dw report FI.Width/Height
                         * 
                         * Size parameters of the current window
                         */
                        double widthOfWindowInMetric = 1;
                        double heightOfWindowInMetric = 1;

                        // The same default of 1 and the same GetDimensions call as the linked
                        // branch supply the size.
                        CommonOpening.GetDimensions(linkedWindow, ref widthOfWindowInMetric,
                            ref heightOfWindowInMetric, linkedWindow.Document, false);

                        // The per-wall steps repeat the linked branch. The differences are that
                        // the window's own location is projected and that the record stores "-1"
                        // where the link instance UniqueId would go.
                        foreach (Wall w in walls)
                        {
                            if (!CommonOpening.IsWallValid(w))
                            {
                                continue;
                            }

                            if (CommonOpening.CheckIfExistsGoodOpening(linkedWindow, w, existingOpenings))
                            {
                                continue;
                            }

                            FamilySymbol fsselected = null;
                            if (!CommonOpening.IsDimensionsTypeParam(openingFs))
                            {
                                fsselected = openingFs;
                            }
                            else
                            {

                                if (CommonOpening.IsDimensionsEqual(openingFs, linkedWindow))
                                {
                                    fsselected = openingFs;

                                }
                                else
                                {
                                    fsselected = CommonOpening.FindFamilySymbolInFamily(openingFs.Family,
                                        widthOfWindowInMetric, heightOfWindowInMetric, currentDocument);

                                }
                            }

                            if (fsselected == null)
                            {
                                CommonOpening.CreateNewType(currentDocument, openingFs, ntn, ref lastSymbol,
                                    linkedWindow, widthOfWindowInMetric, heightOfWindowInMetric,
                                    ref fsselected);
                            }
                            

                            if (fsselected != null)
                            {
                                IntersectionResult intres =
                                    LocationUtils.GetLocationCurve(w).Curve
                                        .Project(locPoint);
                                if (intres != null &&
                                    intres.XYZPoint != null)
                                {

                                    // As in the linked branch, X and Y come from the wall
                                    // projection and Z from the window location.
                                    var xyzPoint = new XYZ(intres.XYZPoint.X, intres.XYZPoint.Y,
                                        locPoint.Z);
                                    try
                                    {
                                        SubTransaction st = new SubTransaction(currentDocument);
                                        st.Start();

                                        XYZ finalxyzPoint = xyzPoint;
                                        Wall finalw = w;
                                        FamilySymbol finalfsselected = fsselected;
                                        try
                                        {
                                            newOpening = null;
                                            newOpening = CreateFamilyInstanceUtils.NewFamilyInstance(
                                                currentDocument, finalxyzPoint,
                                                finalfsselected, finalw,
                                                LevelUtils.Level(finalw), StructuralType.NonStructural);
                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                (newOpening.Location as LocationPoint).Point =
                                                    finalxyzPoint;
                                            }
                                            catch (Exception ex)
                                            {

                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        // As in the linked branch, the flip and sizing steps after
                                        // this commit run directly in the outer transaction.
                                        st.Commit();
                                        if (newOpening != null)
                                        {

                                            /*
                                             * We flip the window if we have to
                                             */
                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);
                                                currentDocument.Regenerate();
                                                newOpening.flipFacing();
                                                newOpening.flipFacing();
                                                CommonOpening.FlipFacingIfNeeded(newOpening, w);
                                            }
                                            catch (Exception ex1)
                                            {

                                            }
                                            var widthInAPI = UnitUtilities.MyUnit.CovertToAPI(
                                                widthOfWindowInMetric,
                                                currentDocument,
                                                UnitType.UT_Length);
                                            var heightInAPI =
                                                UnitUtilities.MyUnit.CovertToAPI(heightOfWindowInMetric,
                                                    currentDocument,
                                                    UnitType.UT_Length);

                                            ParameterUtils.SetParameterValue(newOpening,
                                                BuiltInParameter.FAMILY_HEIGHT_PARAM,
                                                heightInAPI);

                                            ParameterUtils.SetParameterValue(newOpening,
                                                BuiltInParameter.FAMILY_WIDTH_PARAM,
                                                widthInAPI);

                                            try
                                            {
                                                TransformationUtils.MoveElement(newOpening, XYZ.Zero, true);

                                            }
                                            catch (Exception ex)
                                            {

                                            }
                                            openingsPersistance.RemoveOpeningInfo(replacedOpeningInfo);

                                            // "-1" in the link slot matches the value
                                            // FindNewNeededOpeningsInCurrentDoc stores for windows
                                            // of the current document.
                                            openingInfo = new OpeningInfo(newOpening.UniqueId,
                                                linkedWindow.UniqueId,
                                                "-1", w.UniqueId,
                                                openingInfo.newOpeningUID, newOpening.Id.IntegerValue, true);
                                            openingInfo.FillOpeningInfo(newOpening);
                                            openingsPersistance.SetOpeningInfo(newOpening.UniqueId,
                                                openingInfo);
                                        }




                                    }
                                    catch
                                    {

                                    }
                                }

                            }
                        }
                        // The document is regenerated before serializing, bringing it up to date
                        // after the parameter changes and flips. The linked branch serializes
                        // without this step.
                        DocumentRefreshUtils.RegenerateDocument(currentDocument);
                        openingsPersistance.Serialize(false);
                    }


                }

            }
            catch (Exception e)
            {


            }


            // The commit happens even when the outer catch ran, so partial results persist. The
            // returned instance may be null even though other openings were created.
            transaction.Commit();
            return newOpening;
        }


        /// <summary>
        /// This finds the element doorwinow openings that are needed to be created 
        /// from the linked windows in the document.
        /// If document is a RevitLink, it gets all the choosen Revit Links doc instances, to get the linked windows,
        /// so it can find which ones it needs
        /// from the local doc windows and walls it finds which ones are need to be created, and it checks
        /// if it already exists
        /// </summary>
        public static List<OpeningInfo> FindNewNeededOpeningsInCurrentDoc(List<OpeningInfo> existingOpenings,
            Document currentDocument, List<DocumentInfo> LinkedDocumentInformationData,
            List<Element> allLinkedWindows)
        {
            // Only candidate records are built here; the model itself is not edited, apart from
            // whatever OpeningsProjectInfoPersistence.Init does. Each record pairs one window with
            // one wall. It gets a fresh GUID as its opening id, -1 as its element id, and a flag
            // from HasValidBuiltinWidthAndHeigthParameters.
            List<OpeningInfo> neededOpeningInfosInCurDoc = new List<OpeningInfo>();

            

            // Each window is wrapped in its own try, so an exception for one window drops only
            // that window's candidates and the loop moves on to the next.
            foreach (Element linkedWindow in allLinkedWindows)
            {
                try
                {
                    BoundingBoxXYZ bb = linkedWindow.get_BoundingBox(null);
                    if (bb != null)
                    {
                        
                        if (LinkedDocumentInformationData != null)
                        {
                            // Init is called once per window, before its link entries or walls are
                            // scanned, in both branches.
                            OpeningsProjectInfoPersistence.Init(currentDocument, true);
                            foreach (var info in DocumentInfo.GetLinkedDocumentEPP(LinkedDocumentInformationData,
                                linkedWindow))
                            {
                                // The window's own location in link coordinates, which is
                                // transformed into newLocPoint just below.
                                var locPoint = LocationUtils.GetLocationPointPoint(linkedWindow);

                                var bbMin = info.LinkDocInst.GetTransform().OfPoint(bb.Min);
                                var bbMax = info.LinkDocInst.GetTransform().OfPoint(bb.Max);
                                BoundingBoxUtils.FixBBoxMinMax(ref bbMin, ref bbMax);
                                var newLocPoint = info.LinkDocInst.GetTransform().OfPoint(locPoint);
                                var fi = linkedWindow as FamilyInstance;

                                XYZ vctNormal3 = fi.FacingOrientation;

                                Outline otln = new Outline(bbMin, bbMax);
                                // Doors keep the transformed box as it is, and only other
                                // categories get the box widened. InsertOpening widens the box for
                                // every category.
                                if (linkedWindow.Category.Id.IntegerValue!=(int) BuiltInCategory.OST_Doors)
                                {
                                    BoundingBoxUtils.ExpandBBoxTwoTimes(ref otln, vctNormal3.Negate(),
                                        info.LinkDocInst);
                                }
                                
                                BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(otln);

                                //List to keep the walls in current doc

                                var wallsInCurDoc =
                                    new FilteredElementCollector(currentDocument)
                                        .OfCategory(BuiltInCategory.OST_Walls)
                                        .WhereElementIsNotElementType()
                                        .WherePasses(bbiFilter)
                                        .Cast<Wall>().ToList();

                                var walls = wallsInCurDoc.ToList();
                                
                                // The same wall filter and arguments as in InsertOpening's linked
                                // branch.
                                walls = CommonOpening.GetValidWallsForLinkedWindow(walls, info.LinkDocInst,
                                    linkedWindow, 5d, false);


                                var existingOpeningWindows =
                                    new FilteredElementCollector(currentDocument).OfCategory(
                                        BuiltInCategory.OST_Windows).WherePasses(bbiFilter).ToList();


                                //From here begin handling the already existing opennings
                                double widthOfWindowInMetric = 1;
                                double heightOfWindowInMetric = 1;

                                    CommonOpening.GetDimensions(linkedWindow, ref widthOfWindowInMetric,
                                        ref heightOfWindowInMetric, linkedWindow.Document, false);


                                foreach (Wall w in walls)
                                {
                                    if (!CommonOpening.IsWallValid(w))
                                    {
                                        continue;
                                    }

                                    // Walls that already hold a good opening in the model are
                                    // skipped before the stored records are consulted.
                                    if (CommonOpening.CheckIfExistsGoodOpening(linkedWindow, w, existingOpeningWindows))
                                    {
                                        continue;
                                    }

                                    // The projection only acts as a gate here: walls onto which
                                    // the window location cannot be projected yield no record.
                                    IntersectionResult intres =
                                        LocationUtils.GetLocationCurve(w).Curve.Project(newLocPoint);
                                    if (intres != null && intres.XYZPoint != null)
                                    {
                                        try
                                        {
                                        
                                            bool thereIsNotExistingOpeningForThisLinkedWindow = true;

                                            //Filtering the windows that dont have any additionalContainerElementsInfomation While lookink for opening
                                            //The windows that dont respect this condition are new thus dont need any further additional information to worked by 
                                            if (existingOpenings.Any(x => x.formOpeningFromUID == linkedWindow.UniqueId))
                                            {
                                                foreach (var openingInfo in existingOpenings.FindAll(
                                                    x => x.formOpeningFromUID == linkedWindow.UniqueId))
                                                {
                                                    if (CollectorUtils.GetElement(currentDocument,
                                                            openingInfo.openingUID) != null)
                                                    {
                                                        thereIsNotExistingOpeningForThisLinkedWindow = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                thereIsNotExistingOpeningForThisLinkedWindow = true;
                                            }


                                            // The same GUID fills both the opening id and the
                                            // fifth constructor argument, which InsertOpening
                                            // later carries forward as newOpeningUID.
                                            if (thereIsNotExistingOpeningForThisLinkedWindow)
                                            {
                                                //Asign values to the new openings
                                                var uid = System.Guid.NewGuid().ToString();

                                                var hasGoodBuiltinParamsWin = CommonOpening.HasValidBuiltinWidthAndHeigthParameters(linkedWindow);


                                                // hasGoodBuiltinParamsWin goes into the record's
                                                // last field, the same slot that InsertOpening fills
                                                // with true.
                                                neededOpeningInfosInCurDoc.Add(new OpeningInfo(uid,
                                                    linkedWindow.UniqueId,
                                                    info.LinkDocInst.UniqueId, w.UniqueId,
                                                    uid, -1, hasGoodBuiltinParamsWin));
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            
                        }
                        }
                        else
                        {
                            // For a window in the current document, no transform is applied, the
                            // box is widened whatever the category, and walls come from
                            // GetValidWallsForLocalWindow.
                            OpeningsProjectInfoPersistence.Init(currentDocument, true);
                            XYZ locPoint = LocationUtils.GetLocationPointPoint(linkedWindow);


                            //bounding box
                            XYZ bBoxMin = bb.Min;
                            XYZ bBoxMax = bb.Max;
                            var fi = linkedWindow as FamilyInstance;

                            XYZ vctNormal3 = fi.FacingOrientation;

                            Outline otln = new Outline(bBoxMin, bBoxMax);
                            BoundingBoxUtils.ExpandBBoxTwoTimes(ref otln,
                                vctNormal3.Negate(), null);
                            BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(otln);

                            //List to keep the walls in current doc
                            var wallsInCurDoc =
                                new FilteredElementCollector(currentDocument).OfCategory(BuiltInCategory.OST_Walls).
                                    WhereElementIsNotElementType().WherePasses(bbiFilter).
                                    Cast<Wall>().ToList();
                            // The same wall filter as InsertOpening's local branch, although this
                            // branch adds the facing-line test below.
                            var walls = CommonOpening.GetValidWallsForLocalWindow(wallsInCurDoc.ToList(), linkedWindow);
                            var existingOpeningWindows =
                                new FilteredElementCollector(currentDocument).
                                    OfCategory(BuiltInCategory.OST_Windows).WherePasses(bbiFilter).ToList();

                            //handling the already existing opennings


                            XYZ midPointBBox = BoundingBoxUtils.GetBoundingBoxMidPoint(bb);

                            // An unbounded line through the box centre along the facing direction.
                            // A wall is kept only if FindIntersectionsMethod reports at least one
                            // hit with it, a test the linked branch does not apply.
                            var posDir = LineUtils.NewLineUnbound(midPointBBox,
                                fi.FacingOrientation);


                            /*
                             * Assumption made:.
                             * Assume every window that is linked has the same dimensions in its types as the parameters material space dims, but in reality it might be the opposite, so in material space there might be different dims, but in the types there are the ones that show up in the dw report FI.Width/Height
                             * 
                             * Size parameters of the current window
                             */
                            double widthOfWindowInMetric = 1;
                            double heightOfWindowInMetric = 1;

                                CommonOpening.GetDimensions(linkedWindow, ref widthOfWindowInMetric,
                                    ref heightOfWindowInMetric, linkedWindow.Document, false);


                            foreach (Wall w in walls)
                            {
                                if (!CommonOpening.IsWallValid(w))
                                {
                                    continue;
                                }

                                // The intersection test runs only when a box midpoint was
                                // obtained.
                                if (midPointBBox != null)
                                {

                                    var temp = posDir;
                                    if (!IntersectionUtils.FindIntersectionsMethod(temp, w).Any())
                                    {
                                        continue;
                                    }
                                }

                                if (CommonOpening.CheckIfExistsGoodOpening(linkedWindow, w, existingOpeningWindows))
                                {
                                    continue;
                                }

                                // Here the window's own location is projected, because no link
                                // transform applies.
                                IntersectionResult intres =
                                    LocationUtils.GetLocationCurve(w).Curve.Project(locPoint);
                                if (intres != null && intres.XYZPoint != null)
                                {
                                    try
                                    {
                                        bool thereIsNotExistingOpeningForThisLinkedWindow = true;

                                        //Filtering the windows that dont have any additionalContainerElementsInfomation While lookink for opening
                                        //The windows that dont respect this condition are new thus dont need any further additional information to worked by 
                                        if (existingOpenings.Any(x => x.formOpeningFromUID == linkedWindow.UniqueId))
                                        {
                                            foreach (var openingInfo in existingOpenings.FindAll(
                                                x => x.formOpeningFromUID == linkedWindow.UniqueId))
                                            {
                                                if (CollectorUtils.GetElement(currentDocument,
                                                        openingInfo.openingUID) != null)
                                                {
                                                    thereIsNotExistingOpeningForThisLinkedWindow = false;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            thereIsNotExistingOpeningForThisLinkedWindow = true;
                                        }


                                        if (thereIsNotExistingOpeningForThisLinkedWindow)
                                        {
                                            //Asign values to the new openings
                                            var uid = System.Guid.NewGuid().ToString();
                                            var hasGoodBuiltinParamsWin = CommonOpening.HasValidBuiltinWidthAndHeigthParameters(linkedWindow);
                                            // "-1" replaces the link instance UniqueId for windows
                                            // of the current document, the same marker
                                            // InsertOpening writes for local windows.
                                            neededOpeningInfosInCurDoc.Add(new OpeningInfo(uid,
                                                linkedWindow.UniqueId,
                                                "-1", w.UniqueId,
                                                uid, -1, hasGoodBuiltinParamsWin));
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                        }


                    }
                }
                catch (Exception e)
                {


                }
            }
            // The list may be empty. Windows with no bounding box, no valid wall, or a live
            // opening from a stored record contribute nothing.
            return neededOpeningInfosInCurDoc;
        }


    }
}
