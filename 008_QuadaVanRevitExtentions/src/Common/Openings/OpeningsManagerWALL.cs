/*
 * Compares recorded wall openings with the windows and doors that cut them, then applies, accepts
 * or reverts the differences. OpeningsManagerWALL keeps one OpeningsProjectInfoPersistence store
 * for the document. Every public method reads OpeningInfo records from that store through
 * GetElements, which resolves each record to its wall, window, opening and optional link instance.
 * CollectInitailDataComareWithReal builds detached DataRows, each tagged with an
 * ElementChangeType, for an element browser. The three Proccess methods then act on a chosen list
 * of OpeningInfo: the first moves, resizes and rehosts openings to follow their windows, the Agree
 * variant keeps the current geometry as the new baseline, and the Undo variant puts openings back
 * to the stored geometry. Each writes the records back with Serialize(false).
 */
using QuadaVan.ElementExtentions;
using System;
using System.Windows;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Openings.Controllers;
using Ac.Mui;
using QuadaVan.Utilities;
using Ac.Gui.Forms;
using QuadaVan.GeometryAnalyzer;
using System.Xml;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using System.Collections.Generic;
using System.Data;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Revit.Extentions.Common.Controls;
using System.Text;
using QuadaVan.GlobalConstants;
using QuadaVan.Revit.Extentions;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Controls;
using Localization = Ac.Mui.Localization;


namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public class OpeningsManagerWALL
    {
        /// <summary>
        /// Store of OpeningInfo records for _currentDocument. The constructor creates it, and every
        /// processing method reads and rewrites it before saving it with Serialize(false).
        /// </summary>
        OpeningsProjectInfoPersistence _openingsPersistance;
        Document _currentDocument;
        public OpeningsProjectInfoPersistence OpeningsPersistance { get { return _openingsPersistance; } set { _openingsPersistance = value; } }

        /// <summary>
        /// Init is called with true, so the store exists as soon as the manager does. The document
        /// kept here is the one searched for walls and used for unit conversion in FixDimension.
        /// The Proccess methods take their own document argument for transactions and element
        /// creation.
        /// </summary>
        public OpeningsManagerWALL(Document currentDocument)
        {
            _openingsPersistance = OpeningsProjectInfoPersistence.Init(currentDocument, true);
            _currentDocument = currentDocument;
        }

        /// <summary>
        /// Builds the change list shown in the browser. Pass null for
        /// SelectedLinkedDocumentInformationData to work with local windows and doors, or pass link
        /// data to use windows from those links. The result pairs an ElementInfoCS with a detached
        /// row. allChangedOpenings receives every record that produced an opening row plus every
        /// new opening found. ElementRelations holds opening-to-wall pairs, and AditionalInfo holds
        /// one row per opening keyed by its unique id.
        /// </summary>
        public List<Tuple<QuadaVan.ElementExtentions.ElementInfoCS, DataRow>> CollectInitailDataComareWithReal(List<DocumentInfo> SelectedLinkedDocumentInformationData, out List<OpeningInfo> allChangedOpenings, out DataTable ElementRelations, out DataTable AditionalInfo)
        {
            // AditionalInfo keeps the change type of each opening, so the Proccess methods can
            // find the row by openingUID and reset it to None after they act.
            AditionalInfo = new DataTable();
            AditionalInfo.Columns.Add("ElementID");
            AditionalInfo.Columns.Add("JoinsToElementID");
            AditionalInfo.Columns.Add("OpeningInfo", typeof(OpeningInfo));
            AditionalInfo.Columns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName, typeof(ElementChangeType));
            AditionalInfo.Columns.Add("UNIQUE_ID", typeof(string));
            AditionalInfo.Columns.Add("IS_VIRTUAL_ROW", typeof(bool));

            ElementRelations = new DataTable();
            ElementRelations.Columns.Add("ElementID");
            ElementRelations.Columns.Add("JoinsToElementID");
            List<OpeningInfo> AllOpeningInfo = new List<OpeningInfo>();
            List<Tuple<QuadaVan.ElementExtentions.ElementInfoCS, DataRow>> changedOpnings = new List<Tuple<QuadaVan.ElementExtentions.ElementInfoCS, DataRow>>();
            // dtChanges only supplies the column schema. Rows come from NewRow and are never added
            // to it, so each row lives only inside its returned tuple.
            System.Data.DataTable dtChanges = new System.Data.DataTable();
            allChangedOpenings = new List<OpeningInfo>();
            try
            {
                dtChanges.Columns.Add("OpeningInfo", typeof(OpeningInfo));
                dtChanges.Columns.Add("ElementUID", typeof(string));
                dtChanges.Columns.Add("WindowUID", typeof(string));
                dtChanges.Columns.Add("OpeningUID", typeof(string));
                dtChanges.Columns.Add("OpeningCutsUID", typeof(string));
                dtChanges.Columns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName, typeof(ElementChangeType));
                dtChanges.Columns.Add("ChangeTypeWindow", typeof(ElementChangeType));
                dtChanges.Columns.Add("UNIQUE_ID", typeof(string));
                dtChanges.Columns.Add("IS_VIRTUAL_ROW", typeof(bool));
                // PelreLiaHasWHParam receives the HasCorrectSizeInfo result for existing openings
                // and opI.HasWHParam for proposed new ones.
                dtChanges.Columns.Add("PelreLiaHasWHParam", typeof(bool));
                // AGARowVisible is true for opening rows and false for the wall rows that only
                // group them.
                dtChanges.Columns.Add("AGARowVisible", typeof(bool));

                QuadaVan.ElementExtentions.ElementInfoCS ci;
                List<string> changedOpningsUIDs = new List<string>();
                List<string> windowOpeningsUIDs = new List<string>();

                List<Element> allWindows = new List<Element>();
                // Collects all window and door instances of the current document, with nested
                // windows filtered out. In local mode this list is used to look up records, and
                // the part of it that no record covers becomes the source of new openings.
                FilteredElementCollector col = new FilteredElementCollector(_currentDocument);
                ElementMulticategoryFilter elFilter = new ElementMulticategoryFilter(new List<BuiltInCategory>() { BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors });
                IList<Element> openings = col.WherePasses(elFilter).WhereElementIsNotElementType().ToList();
                allWindows.AddRange(openings);
                allWindows = CommonOpening.FilterOutNestedWindows(allWindows);

                List<Element> AllWindow = new List<Element>();

                // Linked mode reads records through the link data. Local mode merges the records
                // found for the local windows with those returned as having a local window,
                // keeping the first record per openingUID. Example: if both sources return
                // openingUID X, only the one from GetAllOpeningInfo(allWindows) is kept.
                if (SelectedLinkedDocumentInformationData != null)
                {
                    AllOpeningInfo = _openingsPersistance.GetAllOpeningInfo(SelectedLinkedDocumentInformationData);
                }
                else
                {
                    AllOpeningInfo = _openingsPersistance.GetAllOpeningInfo(allWindows);
                    foreach (OpeningInfo opInfo in _openingsPersistance.GetAllOpeningInfoWithLocalWindow())
                    {
                        if (!(AllOpeningInfo.Any(x => x.openingUID == opInfo.openingUID)))
                        {
                            AllOpeningInfo.Add(opInfo);
                        }
                    }
                }

                foreach (OpeningInfo item in AllOpeningInfo)
                {
                    Element opening = null;
                    Instance instance = null;
                    Element window = null;
                    Element wall = null;
                    // GetElements resolves the record to live elements, and any of the four may
                    // come back null. instance is non-null for a linked window; its transform maps
                    // window coordinates into this document.
                    _openingsPersistance.GetElements(item, out wall, out window, out opening, out instance);
                    DataRow changeElementRow = dtChanges.NewRow();
                    DataRow hostElementRow = dtChanges.NewRow();
                    changeElementRow["OpeningInfo"] = item;
                    changeElementRow["ElementUID"] = item.openingUID;
                    changeElementRow["WindowUID"] = item.formOpeningFromUID;
                    changeElementRow["OpeningUID"] = item.openingUID;
                    changeElementRow["OpeningCutsUID"] = item.openingCutsUID;
                    changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                    changeElementRow["ChangeTypeWindow"] = ElementChangeType.None;
                    hostElementRow["OpeningInfo"] = item;
                    hostElementRow["ElementUID"] = item.formOpeningFromUID;
                    hostElementRow["WindowUID"] = item.formOpeningFromUID;
                    hostElementRow["OpeningUID"] = item.openingUID;
                    hostElementRow["OpeningCutsUID"] = item.openingCutsUID;
                    hostElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                    hostElementRow["ChangeTypeWindow"] = ElementChangeType.None;
                    hostElementRow["AGARowVisible"] = false;

                    ElementChangeType t = ElementChangeType.None;
                    ElementChangeType windowChangeType = ElementChangeType.None;

                    // If the opening is gone, its window (if still present) is queued in AllWindow
                    // so the new-opening search below proposes a fresh opening, and no row is
                    // built. If the window is gone but the opening remains, the opening is marked
                    // Delete and still gets a row.
                    if (window == null || opening == null)
                    {
                        if (opening == null)
                        {
                            if (window != null && opening == null)
                            {
                                AllWindow.Add(window);
                            }
                            changedOpningsUIDs.Add(item.openingUID);
                            continue;
                        }
                        t = ElementChangeType.Delete;
                        windowChangeType = ElementChangeType.None;
                        windowOpeningsUIDs.Add(item.formOpeningFromUID);
                    }

                    // ci wraps the opening and hostChange wraps the stored wall. When wall is
                    // null, the relation and host row further down depend on hostChange.Element
                    // being null.
                    ci = new ElementInfoCS(opening, true);

                    ElementInfoCS hostChange = new ElementInfoCS(wall, true);

                    try
                    {
                        // These fresh rows replace the ones made above. The opening row is visible
                        // and not virtual. The host row uses the cuts UID as ElementUID and stays
                        // hidden. Both start with the Delete or None type chosen above.
                        changeElementRow = dtChanges.NewRow();
                        changeElementRow["OpeningInfo"] = item;
                        changeElementRow["ElementUID"] = item.openingUID;
                        changeElementRow["WindowUID"] = item.formOpeningFromUID;
                        changeElementRow["OpeningUID"] = item.openingUID;
                        changeElementRow["OpeningCutsUID"] = item.openingCutsUID;
                        changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = t;
                        changeElementRow["ChangeTypeWindow"] = windowChangeType;
                        changeElementRow["AGARowVisible"] = true;
                        changeElementRow["IS_VIRTUAL_ROW"] = false;
                    }
                    catch
                    {
                    }

                    try
                    {
                        hostElementRow = dtChanges.NewRow();
                        hostElementRow["OpeningInfo"] = item;
                        hostElementRow["ElementUID"] = item.openingCutsUID;
                        hostElementRow["WindowUID"] = item.formOpeningFromUID;
                        hostElementRow["OpeningUID"] = item.openingUID;
                        hostElementRow["OpeningCutsUID"] = item.openingCutsUID;
                        hostElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = t;
                        hostElementRow["ChangeTypeWindow"] = windowChangeType;
                        hostElementRow["AGARowVisible"] = false;
                    }
                    catch
                    {
                    }

                    try
                    {
                        // The checks run in order and each writes the same column, so the last
                        // match wins: ChangeDimension, then ChangePosition, then ChangeHost.
                        // Example: an opening that is both too small and now in another wall ends
                        // as ChangeHost. When window is null the block is skipped and Delete
                        // stays.
                        if (window != null)
                        {
                            // CheckIfExistsGoodOpening tests the opening against its window. A
                            // failure flags ChangeDimension, which the later checks may overwrite.
                            if (!CommonOpening.CheckIfExistsGoodOpening(window, new List<Element>() { opening }))
                            {
                                changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.ChangeDimension;
                            }
                            // For a linked window, the point and bounding box corners go through
                            // the link transform. FixBBoxMinMax reorders the corners, because a
                            // rotating transform can leave Min greater than Max on some axis.
                            XYZ wOpenOldXYZ = LocationUtils.GetLocationPointPoint(window);
                            XYZ wOpenNewXYZ = wOpenOldXYZ;
                            if (instance != null)
                            {
                                wOpenNewXYZ = instance.GetTransform().OfPoint(wOpenOldXYZ);
                            }

                            BoundingBoxXYZ bbox = window.get_BoundingBox(null);
                            XYZ minXYZ = bbox.Min;
                            XYZ maxXYZ = bbox.Max;
                            XYZ dirFacing = (window as FamilyInstance).FacingOrientation;
                            if (instance != null)
                            {
                                minXYZ = instance.GetTransform().OfPoint(bbox.Min);
                                maxXYZ = instance.GetTransform().OfPoint(bbox.Max);
                                BoundingBoxUtils.FixBBoxMinMax(ref minXYZ, ref maxXYZ);
                            }

                            // Without a stored wall, walls are found with the window box expanded
                            // against its facing direction, then narrowed by the linked or local
                            // validity test. Every candidate where the opening is off the
                            // projected window point flags ChangePosition and points
                            // OpeningCutsUID at that wall, so with several such walls the last one
                            // is kept.
                            if (wall == null)
                            {
                                dirFacing = (window as FamilyInstance).FacingOrientation;
                                Outline outline = new Outline(minXYZ, maxXYZ);
                                BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, dirFacing.Negate(), instance);
                                BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(outline);
                                IList<Wall> nearWalls = new FilteredElementCollector(_currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(bbiFilter).
                                    Cast<Wall>().ToList();

                                if (SelectedLinkedDocumentInformationData != null)
                                {
                                    nearWalls = CommonOpening.GetValidWallsForLinkedWindow(nearWalls, instance, window, 5, false);
                                }
                                else
                                {
                                    nearWalls = CommonOpening.GetValidWallsForLocalWindow(nearWalls, window);
                                }
                                if (!nearWalls.IsNullOrEmpty())
                                {
                                    foreach (Wall wll in nearWalls)
                                    {
                                        XYZ translation;
                                        if (!IsValidPosition(opening, wOpenNewXYZ, wll, out translation))
                                        {
                                            changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.ChangePosition;
                                            changeElementRow["OpeningCutsUID"] = wll.UniqueId;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // With a stored wall, any element that has the opening's id is
                                    // dropped from allWindows, so it does not reach the
                                    // new-opening search. Exceptions here are ignored.
                                    allWindows.RemoveAll(x => x.Id == opening.Id);
                                }
                                catch
                                {
                                }
                                XYZ translation;
                                // The position test uses only the stored wall. A mismatch flags
                                // ChangePosition and records that wall's UniqueId as the cuts UID.
                                if (!IsValidPosition(opening, wOpenNewXYZ, wall as Wall, out translation))
                                {
                                    changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.ChangePosition;
                                    changeElementRow["OpeningCutsUID"] = wall.UniqueId;
                                }
                            }
                            // If the opening's actual host has a different id from the stored
                            // wall, the record no longer matches the model and the row becomes
                            // ChangeHost.
                            ElementInfoCS oldHost = QuadaVan.ElementExtentions.ElementInfoCS.GetHostData(opening);
                            if (oldHost != null)
                            {
                                if (wall != null && oldHost.HostElement != null)
                                {
                                    if (oldHost.HostElement.Id.IntegerValue != wall.Id.IntegerValue)
                                    {
                                        changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.ChangeHost;
                                    }
                                }
                            }
                            // A second wall search runs in every case where the window exists. If
                            // it finds candidates but none of them is the stored wall, the window
                            // has left that wall and the row is set to ChangeHost. With no
                            // candidates, the earlier result stands.
                            dirFacing = (window as FamilyInstance).FacingOrientation;
                            Outline outline1 = new Outline(minXYZ, maxXYZ);
                            BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline1, dirFacing.Negate(), instance);
                            BoundingBoxIntersectsFilter bbiFilter1 = new BoundingBoxIntersectsFilter(outline1);
                            IList<Wall> nearWalls1 = new FilteredElementCollector(_currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(bbiFilter1).
                                Cast<Wall>().ToList();

                            if (SelectedLinkedDocumentInformationData != null)
                            {
                                nearWalls1 = CommonOpening.GetValidWallsForLinkedWindow(nearWalls1, instance, window, 5, false);
                            }
                            else
                            {
                                nearWalls1 = CommonOpening.GetValidWallsForLocalWindow(nearWalls1, window);
                            }
                            if (!nearWalls1.IsNullOrEmpty())
                            {
                                bool hasWall = true;
                                foreach (Wall gg in nearWalls1)
                                {
                                    if (gg != null)
                                    {
                                        if (wall != null && gg.Id == wall.Id)
                                        {
                                            hasWall = false;
                                            break;
                                        }
                                    }
                                }

                                if (hasWall)
                                {
                                    changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.ChangeHost;
                                }
                            }

                        }
                        // Reaching here means the opening exists. Its UniqueId keys both the
                        // change row and the AditionalInfo row, and the AditionalInfo row copies
                        // the final change type.
                        allChangedOpenings.Add(item);
                        changeElementRow["UNIQUE_ID"] = opening.UniqueId;
                        DataRow additionalInfoRow = AditionalInfo.NewRow();
                        additionalInfoRow["ElementID"] = opening.UniqueId;
                        additionalInfoRow["OpeningInfo"] = item;
                        additionalInfoRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName];
                        additionalInfoRow["UNIQUE_ID"] = opening.UniqueId;
                        additionalInfoRow["IS_VIRTUAL_ROW"] = false;
                        AditionalInfo.Rows.Add(additionalInfoRow);
                        // HasCorrectSizeInfo is called with the opening here, while the
                        // new-opening branch uses the value carried on the record.
                        changeElementRow["PelreLiaHasWHParam"] = HasCorrectSizeInfo(opening);

                        changedOpnings.Add(new Tuple<ElementInfoCS, DataRow>(ci, changeElementRow));

                        // Each opening adds one relation to its wall, but each wall gets only one
                        // hidden host row: the Any check looks for the wall's UniqueId among the
                        // entries already added. Example: two openings in wall W give two
                        // relations and one W row.
                        if (hostChange != null && hostChange.Element != null)
                        {
                            ElementRelations.Rows.Add(new object[] { item.openingUID, wall.UniqueId });
                            if (!changedOpnings.Any(x => x.Item1.Element.UniqueId == wall.UniqueId))
                            {
                                hostElementRow["UNIQUE_ID"] = hostChange.Element.UniqueId;
                                changedOpnings.Add(new Tuple<ElementInfoCS, DataRow>(hostChange, hostElementRow));
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Chooses the source elements for proposing new openings. Linked mode takes all
                // windows and doors of the selected links. Local mode takes the local windows that
                // no record covers, plus the windows whose openings were found missing.
                List<Element> allClosingOpeningsFromLinkedFiles = null;


                if (SelectedLinkedDocumentInformationData != null)
                {
                    allClosingOpeningsFromLinkedFiles = CommonOpening.GetAllLinkedWindowsAndDoors(SelectedLinkedDocumentInformationData);
                }
                else
                {
                    allClosingOpeningsFromLinkedFiles = allWindows;
                    allClosingOpeningsFromLinkedFiles = CommonOpening.FilterOutOpeningInfo(allClosingOpeningsFromLinkedFiles, AllOpeningInfo);
                    allClosingOpeningsFromLinkedFiles.AddRange(AllWindow);
                }
                // FindNewNeededOpeningsInCurrentDoc returns records for openings that should exist
                // but do not. They are appended to allChangedOpenings, so
                // ProccessOpeningsAndAddNew can insert them.
                List<OpeningInfo> newCreatedOpenings = OpeningWinodwsSharedFile.FindNewNeededOpeningsInCurrentDoc(AllOpeningInfo, _currentDocument, SelectedLinkedDocumentInformationData, allClosingOpeningsFromLinkedFiles);
                #region New Openings
                foreach (OpeningInfo opI in newCreatedOpenings)
                {
                    // First row: a hidden placeholder for the host wall, keyed by the wall's
                    // UniqueId and holding no OpeningInfo.
                    DataRow changeElementRow = dtChanges.NewRow();
                    changeElementRow["OpeningInfo"] = null;
                    changeElementRow["ElementUID"] = "New Window Opening";
                    changeElementRow["WindowUID"] = opI.formOpeningFromUID;
                    changeElementRow["OpeningUID"] = "New Window Opening";
                    changeElementRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.Add;
                    changeElementRow["ChangeTypeWindow"] = ElementChangeType.None;
                    changeElementRow["OpeningCutsUID"] = opI.openingCutsUID;
                    changeElementRow["AGARowVisible"] = false;

                    Element opening = null;
                    Instance instance = null;
                    Element window = null;
                    Element wall = null;
                    _openingsPersistance.GetElements(opI, out wall, out window, out opening, out instance);

                    if (wall != null)
                    {
                        changeElementRow["UNIQUE_ID"] = wall.UniqueId;
                    }

                    try
                    {
                        // The wall row is added only when no entry already wraps that wall. If
                        // wall is null, reading wall.UniqueId throws, and the catch skips the wall
                        // row while the loop continues with the opening row.
                        bool hasWindow = true;
                        foreach (var item in changedOpnings)
                        {
                            if (item != null)
                            {
                                if (item.Item1 != null && item.Item1.Element != null)
                                {
                                    if (item.Item1.Element.UniqueId == wall.UniqueId)
                                    {
                                        hasWindow = false;
                                    }
                                }
                            }
                        }
                        if (hasWindow)
                        {
                            changedOpnings.Add(new Tuple<ElementInfoCS, DataRow>(new ElementInfoCS(wall, true), changeElementRow));
                        }
                    }
                    catch
                    {
                    }

                    // Second row: the visible virtual row for the proposed opening. It is keyed by
                    // the record's openingUID because no opening element exists yet, and its
                    // OpeningCutsUID prefers the resolved wall over the recorded cuts UID.
                    DataRow changeElementRow1 = dtChanges.NewRow();
                    changeElementRow1["UNIQUE_ID"] = opI.openingUID;
                    changeElementRow1["OpeningInfo"] = opI;
                    changeElementRow1["ElementUID"] = "New Window Opening";
                    changeElementRow1["WindowUID"] = opI.formOpeningFromUID;
                    changeElementRow1["OpeningUID"] = opI.openingUID;
                    changeElementRow1[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.Add;
                    changeElementRow1["ChangeTypeWindow"] = ElementChangeType.None;
                    changeElementRow1["OpeningCutsUID"] = wall != null ? wall.UniqueId : opI.openingCutsUID;
                    changeElementRow1["AGARowVisible"] = true;
                    changeElementRow1["IS_VIRTUAL_ROW"] = true;
                    changeElementRow1["PelreLiaHasWHParam"] = opI.HasWHParam;
                    if (window != null)
                    {
                        ElementInfoCS windowInfo = new ElementInfoCS(window, true);
                        try
                        {
                            // A window whose document path differs from the current one belongs to
                            // another document, so its browser entry is marked read-only. Errors
                            // reading the path leave it editable.
                            if (window.Document.PathName != _currentDocument.PathName)
                            {
                                windowInfo.ReadOnly = true;
                            }
                        }
                        catch
                        {
                        }
                        changedOpnings.Add(new Tuple<ElementInfoCS, DataRow>(windowInfo, changeElementRow1));
                    }
                    else
                    {
                        // Without a window the row is still returned with a null element info, so
                        // code reading Item1 must allow null.
                        changedOpnings.Add(new Tuple<ElementInfoCS, DataRow>(null, changeElementRow1));
                    }

                    // The matching AditionalInfo row is marked virtual and carries Add. It is
                    // followed by a relation row when a wall was resolved.
                    DataRow dtaInfo = AditionalInfo.NewRow();
                    dtaInfo["ElementID"] = opI.openingUID;
                    dtaInfo["OpeningInfo"] = opI;
                    dtaInfo[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.Add;
                    dtaInfo["UNIQUE_ID"] = opI.openingUID;
                    dtaInfo["IS_VIRTUAL_ROW"] = true;
                    AditionalInfo.Rows.Add(dtaInfo);

                    if (wall != null)
                    {
                        ElementRelations.Rows.Add(new object[] { opI.openingUID, wall.UniqueId });
                    }
                }
                #endregion
                allChangedOpenings.AddRange(newCreatedOpenings);
            }
            catch
            {

            }
            // This is returned even after a caught exception, so the list may be partial. The out
            // tables are always assigned before the try, so callers never receive null tables.
            return changedOpnings;
        }

        /// <summary>
        /// Applies the collected changes to the document, record by record. It inserts missing
        /// openings for windows with a usable size, deletes openings whose window is gone, rehosts
        /// openings whose wall changed, resizes openings that no longer fit, and moves openings
        /// onto the projected window point. Each step updates the browser tables and the change
        /// type in AdditionalInfo. It returns how many missing openings were skipped because the
        /// window lacked valid width and height; any other failure skips that record silently.
        /// </summary>
        public int ProccessOpeningsAndAddNew(Document currentDoc, List<OpeningInfo> allOpenings, List<DocumentInfo> selectedLinkedDocumentInformationData, FamilySymbol openingFs, ElementBrowserModify2 elementBrowser)
        {

            int showError = 0;
            Progress.Show(Localization.GetString("menuItemProccessTree"), true);
            Progress.SetStatus(Localization.GetString("messageUpdatingOpenings"));

            // The progress bar advances once per record, before the work is done, so skipped
            // records still count.
            Progress.ProgressInit(allOpenings.Count);
            foreach (OpeningInfo opInfo in allOpenings)
            {
                Progress.ProgressNext();
                try
                {
                    OpeningInfo item = opInfo;
                    Element opening = null;
                    Instance instance1 = null;
                    Element window = null;
                    Element wall = null;

                    _openingsPersistance.GetElements(item, out wall, out window, out opening, out instance1);
                    // An inserted opening replaces the browser entries keyed by item.newOpeningUID
                    // with the real instance, its host and relation, and the record as additional
                    // info.
                    if (window == null || opening == null)
                    {
                        if (opening == null)
                        {
                            if (window != null)
                            {
                                string error = "";
                                if (HasCorrectSizeInfo(window))
                                {
                                    FamilyInstance fi = OpeningWinodwsSharedFile.InsertOpening(currentDoc, selectedLinkedDocumentInformationData, openingFs, null, ref error, _openingsPersistance, window, ref item);
                                    if (fi != null)
                                    {
                                        elementBrowser.bidBrowser.MAIN_DATATABLE_DeleteByID(item.newOpeningUID);
                                        elementBrowser.bidBrowser.RELATED_ELEMENT_DeleteByID(item.newOpeningUID);
                                        elementBrowser.bidBrowser.ADDITIONAL_INFO_DeleteByID(item.newOpeningUID);
                                        elementBrowser.MAIN_DATATABLE_Add(fi);
                                        if (fi.Host != null)
                                        {
                                            elementBrowser.MAIN_DATATABLE_Add(fi.Host);
                                            elementBrowser.bidBrowser.RELATED_ELEMENT_Add(fi.UniqueId, fi.Host.UniqueId);
                                        }
                                        elementBrowser.bidBrowser.ADDITIONAL_INFO_Add(fi.UniqueId, item);
                                    }
                                }
                                else
                                {
                                    // Counted and returned, so the caller can report windows
                                    // without a valid size.
                                    showError = showError + 1;
                                }

                            }
                        }
                        else
                        {
                            // Here the opening exists and the window is missing. The opening is
                            // deleted in its own transaction, then removed from the store through
                            // DeleteElement.
                            if (window == null)
                            {
                                Delete(opening);
                            }
                            List<string> errs = new List<string>();
                            _openingsPersistance.DeleteElement(opening, ref errs);
                        }
                        continue;
                    }

                    // The window point and bounding box are mapped into this document in the same
                    // way as in the collect step.
                    XYZ wOpenOldXYZ = LocationUtils.GetLocationPointPoint(window);
                    XYZ wOpenNewXYZ = wOpenOldXYZ;
                    if (instance1 != null)
                    {
                        wOpenNewXYZ = instance1.GetTransform().OfPoint(wOpenOldXYZ);
                    }

                    BoundingBoxXYZ bbox = window.get_BoundingBox(null);
                    XYZ minXYZ = bbox.Min;
                    XYZ maxXYZ = bbox.Max;
                    if (instance1 != null)
                    {
                        minXYZ = instance1.GetTransform().OfPoint(bbox.Min);
                        maxXYZ = instance1.GetTransform().OfPoint(bbox.Max);
                        BoundingBoxUtils.FixBBoxMinMax(ref minXYZ, ref maxXYZ);
                    }

                    // nearWalls is either the stored wall alone or the validated candidates. The
                    // position loop further down walks this same list.
                    IList<Wall> nearWalls = null;
                    if (wall == null)
                    {
                        Outline outline = new Outline(minXYZ, maxXYZ);
                        BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, (window as FamilyInstance).FacingOrientation.Negate(), instance1);

                        BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(outline);
                        nearWalls = new FilteredElementCollector(_currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(bbiFilter).Cast<Wall>().ToList();
                        if (selectedLinkedDocumentInformationData != null)
                        {
                            nearWalls = CommonOpening.GetValidWallsForLinkedWindow(nearWalls, instance1, window, 5, false);
                        }
                        else
                        {
                            nearWalls = CommonOpening.GetValidWallsForLocalWindow(nearWalls, window);
                        }
                    }
                    else
                    {
                        nearWalls = new List<Wall> { wall as Wall };
                    }

                    // Rehosting is tried only when exactly one wall is in play, which is always
                    // the case when a wall is stored. Changehost is set when the opening's current
                    // host id differs from that wall, or when a fresh search finds walls and none
                    // of them is the stored wall.
                    if (nearWalls.Count == 1)
                    {
                        try
                        {
                            bool Changehost = false;
                            Element newHost = nearWalls[0];
                            ElementInfoCS oldHost = QuadaVan.ElementExtentions.ElementInfoCS.GetHostData(opening);
                            if (oldHost != null)
                            {
                                if (oldHost.HostElement != null)
                                {
                                    if (oldHost.HostElement.Id.IntegerValue != nearWalls[0].Id.IntegerValue)
                                    {
                                        Changehost = true;
                                    }
                                    XYZ aneuraDirection = (window as FamilyInstance).FacingOrientation;
                                    Outline outline = new Outline(minXYZ, maxXYZ);
                                    BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, aneuraDirection.Negate(), instance1);

                                    BoundingBoxIntersectsFilter bbiFilter = new BoundingBoxIntersectsFilter(outline);
                                    IList<Wall> nearWalls1 = new FilteredElementCollector(_currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(bbiFilter).
                                        Cast<Wall>().ToList();

                                    // This search reassigns nearWalls, so the later position loop
                                    // uses these candidates rather than the single wall.
                                    if (selectedLinkedDocumentInformationData != null)
                                    {
                                        nearWalls = CommonOpening.GetValidWallsForLinkedWindow(nearWalls1, instance1, window, 5, false);
                                    }
                                    else
                                    {
                                        nearWalls = CommonOpening.GetValidWallsForLocalWindow(nearWalls1, window);
                                    }
                                    // newHost becomes each non-matching candidate in turn until
                                    // the stored wall is met. Example: candidates [A, C] with
                                    // stored wall B give newHost = C and Changehost. Candidates
                                    // [A, B] give newHost = A, but hasWall is false.
                                    bool hasWall = true;
                                    foreach (Wall gg in nearWalls)
                                    {
                                        if (gg != null)
                                        {
                                            if (wall != null && gg.Id == wall.Id)
                                            {
                                                hasWall = false;
                                                break;
                                            }
                                            else
                                            {
                                                newHost = gg;
                                            }
                                        }
                                    }

                                    if (hasWall)
                                    {
                                        Changehost = true;
                                    }
                                }
                            }
                            // Rehosting deletes the opening and creates a new instance of the same
                            // type in newHost, inside a transaction.
                            if (Changehost)
                            {
                                FamilySymbol fs = (opening as FamilyInstance).Symbol;
                                if (newHost != null)
                                {
                                    Transaction tr = new Transaction(currentDoc, "a");
                                    tr.Start();
                                    try
                                    {
                                        DocumentUtils.DeleteElement(opening);
                                        // The position falls back to the stored extendedInfo
                                        // position. If the wall's location curve can project the
                                        // window point, that point's XY is used with the window's
                                        // Z. Example: a wall along X at y = 0 and a window at (5,
                                        // 0.3, 3) give (5, 0, 3).
                                        XYZ position = item.extendedInfo.Position.GetXYZ();
                                        try
                                        {
                                            IntersectionResult projection = QuadaVan.Geometry.LocationUtils.GetLocationCurve(newHost).Curve.Project(wOpenNewXYZ);
                                            if (projection != null && projection.XYZPoint != null)
                                            {
                                                position = new XYZ(projection.XYZPoint.X, projection.XYZPoint.Y, wOpenNewXYZ.Z);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        FamilyInstance fi = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.
                                            NewFamilyInstance(currentDoc, position, fs, newHost, QuadaVan.ElementUtils.LevelUtils.Level(newHost), Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                        if (fi != null)
                                        {
                                            try
                                            {
                                                // The two flips leave the facing as created.
                                                // FlipFacingIfNeeded then orients it against the new
                                                // wall, and any error is ignored.
                                                fi.flipFacing();
                                                fi.flipFacing();
                                                CommonOpening.FlipFacingIfNeeded(fi, newHost as Wall);
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                // A zero move with true is applied to the new
                                                // instance, and errors are ignored.
                                                TransformationUtils.MoveElement(fi, XYZ.Zero, true);
                                            }
                                            catch
                                            {
                                            }
                                            {
                                                // The record is re-keyed. It is removed under its
                                                // old UID, given the new instance's UniqueId, the
                                                // wall UniqueId and the instance id, then stored
                                                // under the new UID. Browser rows for the old UID
                                                // are replaced by the new instance, its host and the
                                                // relation.
                                                _openingsPersistance.RemoveOpeningInfo(item);
                                                string oldGUID = item.openingUID;
                                                item.openingUID = fi.UniqueId;
                                                item.openingCutsUID = newHost.UniqueId;
                                                item.openingID = fi.Id.IntegerValue;
                                                _openingsPersistance.SetOpeningInfo(fi.UniqueId, item);
                                                opening = fi;
                                                try
                                                {
                                                    elementBrowser.bidBrowser.MAIN_DATATABLE_DeleteByID(oldGUID);
                                                    elementBrowser.bidBrowser.RELATED_ELEMENT_DeleteByID(oldGUID);
                                                    elementBrowser.bidBrowser.ADDITIONAL_INFO_DeleteByID(oldGUID);
                                                    elementBrowser.MAIN_DATATABLE_Add(fi);
                                                    if (fi.Host != null)
                                                    {
                                                        elementBrowser.MAIN_DATATABLE_Add(fi.Host);
                                                        elementBrowser.bidBrowser.RELATED_ELEMENT_Add(fi.UniqueId, fi.Host.UniqueId);
                                                    }
                                                    elementBrowser.bidBrowser.ADDITIONAL_INFO_Add(fi.UniqueId, item);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // On failure the transaction is rolled back. The Commit in
                                        // finally is tried on every path, and its exception is
                                        // ignored.
                                        tr.RollBack();
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            tr.Commit();
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Resizing and moving share one transaction. A failed fit check resizes
                    // through FixDimension and clears the change type.
                    bool IsOk = CommonOpening.CheckIfExistsGoodOpening(window, new List<Element>() { opening });
                    Transaction trans = new Transaction(currentDoc, "a");
                    trans.Start();
                    try
                    {
                        if (!IsOk)
                        {
                            {
                                FixDimension(opening, window);
                                elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(elementBrowser.bidBrowser.AdditionalInfo, item.openingUID)[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                            }
                        }


                        // Each wall in nearWalls is tested. A mismatch moves the opening by the
                        // translation to the projected window point and clears the change type. A
                        // match only clears a pending ChangePosition and leaves other types as
                        // they are.
                        foreach (Wall wll in nearWalls)
                        {
                            XYZ translation;
                            if (!IsValidPosition(opening, wOpenNewXYZ, wll, out translation))
                            {
                                TransformationUtils.MoveElement(opening, translation, true);
                                elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(elementBrowser.bidBrowser.AdditionalInfo, item.openingUID)[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                            }
                            else
                            {
                                try
                                {
                                    DataRow row = elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(elementBrowser.bidBrowser.AdditionalInfo, item.openingUID);
                                    if ((ElementChangeType)row[GlobalParametersOpenings.ChangeTypeOpeningFiledName] == ElementChangeType.ChangePosition)
                                    {
                                        row[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // The record is refreshed from the opening's final state and saved under
                        // its openingUID, which was updated if the opening was recreated. opInfo
                        // and item refer to the same record.
                        opInfo.FillOpeningInfo(opening);
                        _openingsPersistance.SetOpeningInfo(opInfo.openingUID, opInfo);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            trans.Commit();
                        }
                        catch { }
                    }
                }
                catch
                {
                }
            }



            // After the loop the store is written once. When the browser's controller is a
            // MenuCommandsController with a RefreshChanges handler, the view is refreshed with
            // true.
            Progress.Hide();
            try
            {
                _openingsPersistance.Serialize(false);
                if (elementBrowser.controler is MenuCommandsController)
                {
                    if (((MenuCommandsController)elementBrowser.controler).RefreshChanges != null)
                    {
                        ((MenuCommandsController)elementBrowser.controler).RefreshChanges(true);
                    }
                }
            }
            catch
            {

            }
            return showError;
        }

        /// <summary>
        /// Returns true only when the element has valid built-in width and height parameters and
        /// both read dimensions exceed 0.01. Example: width 0.9 and height 0.005 give false. Null
        /// input or any exception gives false.
        /// </summary>
        private bool HasCorrectSizeInfo(Element window)
        {
            try
            {
                if (window != null)
                {
                    if (CommonOpening.HasValidBuiltinWidthAndHeigthParameters(window))
                    {
                        double w = 0;
                        double h = 0;
                        CommonOpening.GetDimensions(window, ref w, ref h, window.Document, false);
                        if (w > 0.01 && h > 0.01)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Accepts the current state as the new baseline. Missing openings are inserted without the
        /// size check used in ProccessOpeningsAndAddNew, and orphaned openings are deleted. Every
        /// other record that has extendedInfo is refilled from its opening and has its change type
        /// cleared. Each record is saved in the loop, and the store is serialized once at the end.
        /// </summary>
        public void ProccessOpeningsAndAddNewAgree(Document currentDoc, List<OpeningInfo> allOpenings, List<DocumentInfo> selectedLinkedDocumentInformationData, FamilySymbol openingFs, ElementBrowserModify2 elementBrowser)
        {
            foreach (OpeningInfo opInfo in allOpenings)
            {
                OpeningInfo item = opInfo;
                Element opening = null;
                Instance instance1 = null;
                Element window = null;

                // This GetElements overload returns no wall, so nothing here depends on the stored
                // wall.
                _openingsPersistance.GetElements(item, out window, out opening, out instance1);
                if (window == null || opening == null)
                {
                    if (opening == null)
                    {
                        if (window != null)
                        {
                            string error = "";
                            FamilyInstance fi = OpeningWinodwsSharedFile.InsertOpening(currentDoc, selectedLinkedDocumentInformationData, openingFs, null, ref error, _openingsPersistance, window, ref item);
                            if (fi != null)
                            {
                                elementBrowser.bidBrowser.MAIN_DATATABLE_DeleteByID(item.newOpeningUID);
                                elementBrowser.bidBrowser.RELATED_ELEMENT_DeleteByID(item.newOpeningUID);
                                elementBrowser.bidBrowser.ADDITIONAL_INFO_DeleteByID(item.newOpeningUID);

                                elementBrowser.MAIN_DATATABLE_Add(fi);
                                if (fi.Host != null)
                                {
                                    elementBrowser.MAIN_DATATABLE_Add(fi.Host);
                                    elementBrowser.bidBrowser.RELATED_ELEMENT_Add(fi.UniqueId, fi.Host.UniqueId);
                                }
                                elementBrowser.bidBrowser.ADDITIONAL_INFO_Add(fi.UniqueId, item);
                            }
                        }
                    }
                    else
                    {
                        if (window == null)
                        {
                            Delete(opening);
                        }
                        List<string> errs = new List<string>();
                        _openingsPersistance.DeleteElement(opening, ref errs);
                    }
                    continue;
                }

                // Without extendedInfo, the record is stored unchanged and its browser row keeps
                // its change type.
                if (opInfo.extendedInfo != null)
                {
                    opInfo.FillOpeningInfo(opening);

                    elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(elementBrowser.bidBrowser.AdditionalInfo, item.openingUID)[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                }

                _openingsPersistance.SetOpeningInfo(opInfo.openingUID, opInfo);
            }
            _openingsPersistance.Serialize(false);
        }

        /// <summary>
        /// Reverts openings to the geometry held in extendedInfo. Missing openings and orphans are
        /// handled as in the other two methods. Otherwise, if the opening's host id differs from
        /// extendedInfo.HostId, the opening is recreated in that element at the stored position.
        /// Its width, height and location are then reset from the record and its change type
        /// cleared. The store is serialized after every record rather than once at the end.
        /// </summary>
        public void ProccessOpeningsAndAddNewUndo(Document currentDoc, List<OpeningInfo> allOpenings, List<DocumentInfo> selectedLinkedDocumentInformationData, FamilySymbol openingFs, ElementBrowserModify2 elementBrowser)
        {
            foreach (OpeningInfo opInfo in allOpenings)
            {
                OpeningInfo item = opInfo;
                Element opening = null;
                Instance instance1 = null;
                Element window = null;

                _openingsPersistance.GetElements(item, out window, out opening, out instance1);
                if (window == null || opening == null)
                {
                    if (opening == null)
                    {
                        if (window != null)
                        {
                            string error = "";
                            FamilyInstance fi = OpeningWinodwsSharedFile.InsertOpening(currentDoc, selectedLinkedDocumentInformationData, openingFs, null, ref error, _openingsPersistance, window, ref item);
                            if (fi != null)
                            {
                                elementBrowser.bidBrowser.MAIN_DATATABLE_DeleteByID(item.newOpeningUID);
                                elementBrowser.bidBrowser.RELATED_ELEMENT_DeleteByID(item.newOpeningUID);
                                elementBrowser.bidBrowser.ADDITIONAL_INFO_DeleteByID(item.newOpeningUID);
                                elementBrowser.MAIN_DATATABLE_Add(fi);
                                if (fi.Host != null)
                                {
                                    elementBrowser.MAIN_DATATABLE_Add(fi.Host);
                                    elementBrowser.bidBrowser.RELATED_ELEMENT_Add(fi.UniqueId, fi.Host.UniqueId);
                                }
                                elementBrowser.bidBrowser.ADDITIONAL_INFO_Add(fi.UniqueId, item);
                            }
                        }
                    }
                    else
                    {
                        if (window == null)
                        {
                            Delete(opening);
                        }
                        List<string> errs = new List<string>();
                        _openingsPersistance.DeleteElement(opening, ref errs);
                    }
                    continue;
                }

                if (opening != null && opInfo.extendedInfo != null)
                {
                    #region change host
                    bool Changehost = false;
                    ElementInfoCS oldHost = QuadaVan.ElementExtentions.ElementInfoCS.GetHostData(opening);
                    if (oldHost != null)
                    {
                        if (oldHost.HostElement != null)
                        {
                            // HostId is compared as an integer element id, so it must refer to an
                            // element of this document.
                            if (oldHost.HostElement.Id.IntegerValue != opInfo.extendedInfo.HostId)
                            {
                                Changehost = true;
                            }
                        }
                    }

                    if (Changehost)
                    {
                        FamilySymbol fs = (opening as FamilyInstance).Symbol;
                        // The stored host is fetched by id. If it no longer exists, no rehost
                        // happens and the opening keeps its current host, while size and position
                        // are still restored.
                        Element newHost = CollectorUtils.GetElement(currentDoc, opInfo.extendedInfo.HostId);
                        if (newHost != null)
                        {

                            DocumentUtils.DeleteElement(opening);
                            FamilyInstance fi = QuadaVan.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(currentDoc, opInfo.extendedInfo.Position.GetXYZ(), fs, newHost, LevelUtils.Level(newHost), Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                            if (fi != null)
                            {
                                try
                                {
                                    fi.flipFacing();
                                    fi.flipFacing();
                                    CommonOpening.FlipFacingIfNeeded(fi, newHost as Wall);
                                }
                                catch
                                {
                                }
                                // The record is re-keyed the same way as in
                                // ProccessOpeningsAndAddNew, so later lookups by item.openingUID
                                // find the new instance.
                                _openingsPersistance.RemoveOpeningInfo(item);
                                string oldGUID = item.openingUID;
                                item.openingUID = fi.UniqueId;
                                item.openingCutsUID = newHost.UniqueId;
                                item.openingID = fi.Id.IntegerValue;
                                _openingsPersistance.SetOpeningInfo(fi.UniqueId, item);

                                opening = fi;

                                try
                                {
                                    elementBrowser.bidBrowser.MAIN_DATATABLE_DeleteByID(oldGUID);
                                    elementBrowser.bidBrowser.RELATED_ELEMENT_DeleteByID(oldGUID);
                                    elementBrowser.bidBrowser.ADDITIONAL_INFO_DeleteByID(oldGUID);

                                    elementBrowser.MAIN_DATATABLE_Add(fi);
                                    if (fi.Host != null)
                                    {
                                        elementBrowser.MAIN_DATATABLE_Add(fi.Host);

                                        elementBrowser.bidBrowser.RELATED_ELEMENT_Add(fi.UniqueId, fi.Host.UniqueId);
                                    }
                                    elementBrowser.bidBrowser.ADDITIONAL_INFO_Add(fi.UniqueId, item);
                                }
                                catch
                                {
                                }
                            }
                        }

                    }
                    #endregion

                    // Width and height are restored before the location point is set.
                    CommonOpening.SetDimensions(opening, opInfo.extendedInfo.Width, opInfo.extendedInfo.Heigth);


                    // The location point is assigned directly to the stored position, between two
                    // zero moves with true.
                    TransformationUtils.MoveElement(opening, XYZ.Zero, true);
                    (opening.Location as LocationPoint).Point = opInfo.extendedInfo.Position.GetXYZ();

                    TransformationUtils.MoveElement(opening, XYZ.Zero, true);

                    // If writing the change type fails, the exception is ignored and the geometry
                    // changes stand.
                    DataRow dtRow = elementBrowser.bidBrowser.GetAditionalInfoDataRowUniqueID(elementBrowser.bidBrowser.AdditionalInfo, item.openingUID);
                    try
                    {
                        dtRow[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
                    }
                    catch
                    {
                    }
                }

                _openingsPersistance.Serialize(false);
            }
        }

        /// <summary>
        /// Checks whether the opening sits where the window point falls on the wall. The window
        /// point is projected onto the wall's location curve, keeping the window's Z, and compared
        /// with the opening's location point. Almost equal returns true. A distance over 0.001
        /// returns false with translation set. An invalid wall, a missing projection, or a gap
        /// between those two tolerances returns true with translation zero.
        /// </summary>
        public static bool IsValidPosition(Element opening, XYZ lpWindow, Wall wall, out XYZ translation)
        {
            translation = XYZ.Zero;
            if (CommonOpening.IsWallValid(wall))
            {
                IntersectionResult tempResult = QuadaVan.Geometry.LocationUtils.GetLocationCurve(wall).Curve.Project(lpWindow);
                if (tempResult != null)
                {
                    if (tempResult.XYZPoint != null)
                    {
                        XYZ wallOld = new XYZ(tempResult.XYZPoint.X, tempResult.XYZPoint.Y, lpWindow.Z);
                        XYZ wOpenOldXYZ = LocationUtils.GetLocationPointPoint(opening);
                        if (wallOld.IsAlmostEqualTo(wOpenOldXYZ))
                        {
                            return true;
                        }
                        else if (wallOld.DistanceTo(wOpenOldXYZ) > 0.001)
                        {
                            // The translation points from the opening to the target, so
                            // MoveElement can apply it directly. Example: target (5, 0, 3) and
                            // opening at (4, 0, 3) give (1, 0, 0).
                            translation = wallOld - wOpenOldXYZ;
                            return false;
                        }
                        IsHostValid(opening as FamilyInstance, wall);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the instance has a host whose id equals the given host's id. A
        /// null argument or any exception gives false.
        /// </summary>
        private static bool IsHostValid(FamilyInstance element, Element host)
        {
            try
            {

                if (element.Host != null)
                {
                    if (element.Host.Id == host.Id)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Runs its own transaction on the opening's document and commits only when Start reports
        /// Started. Any exception is ignored, so a failed delete leaves the opening in place
        /// without notice.
        /// </summary>
        private static void Delete(Element opening)
        {
            try
            {
                using (Transaction transaction = new Transaction(opening.Document))
                {
                    TransactionStatus result = transaction.Start("Delete opening");
                    if (result == TransactionStatus.Started)
                    {
                        DocumentUtils.DeleteElement(opening.Document, opening);
                        transaction.Commit();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes the opening match the window's size; both are read with GetDimensions in the
        /// current document. If the opening's size is not type-driven, the window values are
        /// converted with CovertToAPI and written to its WINDOW_HEIGHT and WINDOW_WIDTH. Otherwise
        /// nothing changes when both values already match. If they differ, a type with the window's
        /// size is found in the opening's family or created. The caller must have a transaction
        /// open.
        /// </summary>
        private void FixDimension(Element opening, Element window)
        {
            double diameter = 0;
            double height = 0;
            CommonOpening.GetDimensions(window, ref diameter, ref height, _currentDocument, false);

            double diameter1 = 0;
            double height1 = 0;
            CommonOpening.GetDimensions(opening, ref diameter1, ref height1, _currentDocument, false);

            FamilySymbol fs = null;
            // Instance-driven sizing edits only this opening, so no type lookup is needed.
            if (!CommonOpening.IsDimensionsTypeParam((opening as FamilyInstance).Symbol))
            {
                fs = (opening as FamilyInstance).Symbol;

                double diameterNew = QuadaVan.Revit.UnitUtilities.MyUnit.CovertToAPI(diameter, _currentDocument, Autodesk.Revit.DB.UnitType.UT_Length);
                double heightNew = QuadaVan.Revit.UnitUtilities.MyUnit.CovertToAPI(height, _currentDocument, Autodesk.Revit.DB.UnitType.UT_Length);

                ParameterUtils.SetParameterValue(opening, BuiltInParameter.WINDOW_HEIGHT, heightNew);
                ParameterUtils.SetParameterValue(opening, BuiltInParameter.WINDOW_WIDTH, diameterNew);
                return;
            }

            // IsDoublesEqual decides the match. Only a difference in either value leads to a type
            // swap.
            if (diameter.IsDoublesEqual(diameter1) && height.IsDoublesEqual(height1))
            {
                return;
            }

            fs = CommonOpening.FindFamilySymbolInFamily((opening as FamilyInstance).Symbol.Family, diameter, height, _currentDocument);
            // CreateNewType receives the window and both sizes and fills fs by ref. If it produces
            // nothing, fs stays null and the opening keeps its type.
            if (fs == null)
            {
                string err = "";
                CommonOpening.CreateNewType(_currentDocument, (opening as FamilyInstance).Symbol, null, ref err, window, diameter, height, ref fs);
            }

            if (fs != null)
            {
                try
                {
                    // The document is regenerated before the type swap. An error in either step is
                    // ignored.
                    opening.Document.Regenerate();
                    opening.ChangeTypeId(fs.Id);
                }
                catch
                {
                }
            }
        }
    }
}
