/*
 * Gathers data about structural openings, either from linked models or from windows and doors the
 * user picked, compares it with the opening records kept in the project, and hands the result to a
 * modeless form. The constructor captures the active document. RecheckWithLikedFile picks the
 * linked documents to check, stores them in SelectedLinkedDocumentInformationData, and asks
 * OpeningsManagerWALL for the comparison rows. It also builds a list of the openings and source
 * windows named by the stored records, with no duplicates, then shows a message or opens the form.
 * RecheckWithLikedFileRefresh reruns the same collection from the stored document selection and
 * reloads the existing form's element browser, so its result depends on what the last
 * RecheckWithLikedFile call left in that field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Utilities;
using Ac.Gui.Forms;
using Ac.Mui;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Data manger for the Structural Openings operations
    /// </summary>
    public class StructuralOpeningsFormManger
    {
        /// <summary>
        /// Used to collect link instances and windows or doors, and later passed to the element
        /// browser on refresh.
        /// </summary>
        private UIApplication _uiApp;
        /// <summary>
        /// The active project document, captured once in the constructor; every collector and
        /// persistence call in this class works against it.
        /// </summary>
        public Document _currentDocument;
        private UIDocument _uiDocument;

        /// <summary>
        /// File name passed unchanged to the modeless form on both initial paths.
        /// </summary>
        private string categorySelectedParameterXmlFile = "Openings.xml";
        /// <summary>
        /// State shared between the two methods: set by RecheckWithLikedFile, and read by
        /// RecheckWithLikedFileRefresh to choose its branch. The window/door path sets it to null
        /// when no linked documents are found.
        /// </summary>
        public List<DocumentInfo> SelectedLinkedDocumentInformationData;

        /// <summary>
        /// Reads ActiveUIDocument right away, so an open active document is required when the
        /// manager is created.
        /// </summary>
        public StructuralOpeningsFormManger(UIApplication uiApp)
        {
            this._uiApp = uiApp;
            this._currentDocument = uiApp.ActiveUIDocument.Document;
            this._uiDocument = uiApp.ActiveUIDocument;
        }

        /// <summary>
        /// Основной способ обсчета с связкой. Обсчитываются все элементы линка в выбранном пользователем документе.
        /// Возможность указания модели и типов линков. Общий способ обсчета с связкой
        /// </summary>
        /// <returns></returns>
        public Result RecheckWithLikedFile(ModlessInsertUpdate modless, out HashSet<ElementInfoCS>selectedElements  , bool showOpeningHost = false)
        {
            // An out parameter must be assigned on every path, so the caller gets an empty set
            // whenever a branch returns early or throws before reassigning it.
            selectedElements = new HashSet<ElementInfoCS>();

            List<Element> instanceList;
            List<Element> instanceWindowDoorList;
            //Метод ищет все связи и все окна и двери
            CollectorUtils.GetLinkedFilesAndOrWindowsDoors(this._uiApp, out instanceList, out instanceWindowDoorList);


            List<OpeningInfo> selectedOpeningInfo;
            //description of collumns
            DataTable modifiTables;
            DataTable pTable;

            // Link instances take priority: picked windows and doors are only looked at when the
            // collector found no link instances at all.
            if (instanceList.Count > 0)//Обработка т.н. обычной связки
            {
                //документы линка
                //формирование пресета проверки, по установленным правилам
                SelectedLinkedDocumentInformationData = DocumentInfo.GetLinkedDocumentsInformation(_currentDocument, DocumentUtils.GetLinkedDocumentsFromLinkElements(instanceList, _currentDocument));

                //показывать сообщение о процессе получения информации о ъэлементах
                Progress.Show(Localization.GetString("menuItemProccessTree"),true);
                // Progress stays visible while link data is read and compared, and is hidden on
                // the success path or in the catch.
                Progress.SetStatus(Localization.GetString("globalCaptionRefreshingData"));

                // A null document list skips the whole comparison, and the method falls through to
                // return Succeeded.
                if (SelectedLinkedDocumentInformationData != null)
                {
                    // Any exception in collection or in the modeless call is swallowed by the
                    // catch below, so the caller still receives Succeeded.
                    try
                    {
                        // The manager does the link-versus-project comparison and fills the out
                        // tables and the opening list used by the form.
                        OpeningsManagerWALL openingManger = new OpeningsManagerWALL(_currentDocument);

                        // dataset of the structural Openings
                        selectedOpeningInfo = new List<OpeningInfo>();

                        //description of collumns
                        modifiTables = new DataTable();
                        //description of collumns
                        pTable = new DataTable();

                        //получение информации об элементах линка и совмещение ее с информацией в проекте
                        List<Tuple<ElementInfoCS, DataRow>> modifList = openingManger.CollectInitailDataComareWithReal(SelectedLinkedDocumentInformationData,
                        out selectedOpeningInfo, out modifiTables, out pTable);

                        // All documents reachable from the current one, passed to the form so
                        // elements from any loaded model can be resolved.
                        List<Document> loadedModels = DocumentUtils.GetAllDocuments(_currentDocument);

                        //HostData
                        selectedElements = new HashSet<ElementInfoCS>();

                        // The project's openings and the windows they were formed from, each
                        // listed once. Duplicates are rejected by an Id scan, because several
                        // records can point at the same element.
                        List<ElementInfoCS> modifiedElementsData = new List<ElementInfoCS>();

                        // The persistence layer reads the stored OpeningInfo records for the
                        // current document.
                        OpeningsProjectInfoPersistence openingDataManager = OpeningsProjectInfoPersistence.Init(_currentDocument, true);
                        // This overload receives the selected linked documents, whereas the
                        // window/door branch calls the overload with no arguments.
                        List<OpeningInfo> allOpeningInfos = openingDataManager.GetAllOpeningInfo(SelectedLinkedDocumentInformationData);
                        // For example, two records sharing one window add that window once but
                        // still add each record's own opening.
                        foreach (var info in allOpeningInfos)
                        {
                            Element opening = null;
                            Element window = null;
                            Instance lInstance = null;
                            // Resolves the window, the opening and the link instance named by the
                            // record's UIDs; any of them may come back null, so each is checked on
                            // its own.
                            openingDataManager.GetElements(info, out window, out opening, out lInstance);
                            if ((opening != null) && (!modifiedElementsData.Any(x => x.Id == opening.Id.IntegerValue)))
                            {
                                modifiedElementsData.Add(new ElementInfoCS(opening, true));
                            }

                            if ((window != null) && (!modifiedElementsData.Any(x => x.Id == window.Id.IntegerValue)))
                            {
                                modifiedElementsData.Add(new ElementInfoCS(window, true));
                            }
                        }

                        // Progress is hidden before a message box or the form is shown, so it does
                        // not stay above them.
                        Progress.Hide();

                        ////данных нет, сброс
                        if (modifList.Count == 0)
                        {
                            //Post Message
                            MessageBoxUtilities.ShowMessage1(Localization.GetString("messageStructuralOpeningsNotFound"), System.Windows.Forms.MessageBoxIcon.Information, true);

                        }
                        else
                        {
                            // The modeless call's result becomes this method's result. The
                            // selectedElements passed here is the empty set created above, not a
                            // set filled from a selection.
                            return modless.ModifyElementsModless(modifList, loadedModels, modifiedElementsData, selectedElements, 
                                categorySelectedParameterXmlFile, SelectedLinkedDocumentInformationData, selectedOpeningInfo, 
                                modifiTables, pTable, null, showOpeningHost);
                        }
                    }
                    catch
                    {
                        // Closes the progress window after a failure; the failure is otherwise
                        // dropped.
                        Progress.Hide();
                    }

                }
            }
            else
                if (instanceWindowDoorList.Count > 0)//Обработка прямого указания окон и дверей
                {
                    // Direct path: the user picked windows or doors and there are no link
                    // instances in the selection.
                    try
                    {

                        OpeningsManagerWALL openingManger = new OpeningsManagerWALL(_currentDocument);
                        // Every opening record stored in the project, with no filter by linked
                        // document.
                        List<OpeningInfo> AllCurrentOpenings = openingManger.OpeningsPersistance.GetAllOpeningInfo();
                        List<Element> intsList = new List<Element>();

                        List<OpeningInfo> listToProcessInfo = new List<OpeningInfo>();
                        // Keeps only the records whose openingUID equals the UniqueId of one of
                        // the picked elements, so the pick is matched against the opening side of
                        // each record.
                        foreach (OpeningInfo opInfo in AllCurrentOpenings)
                        {
                            var inst = instanceWindowDoorList.Find(x => x.UniqueId == opInfo.openingUID);
                            if (inst != null)
                            {
                                // Matched elements are collected in the same order as their
                                // records.
                                intsList.Add(inst);
                                listToProcessInfo.Add(opInfo);
                            }
                        }

                        // Groups the link instances of the matched records by the name of their
                        // type. Each list holds an instance at most once, judged by its ElementId.
                        Dictionary<string, List<Instance>> dicDtoperKey = new Dictionary<string, List<Instance>>();

                        foreach (OpeningInfo opInfo in listToProcessInfo)
                        {
                            // The record's link-instance UID is resolved in the current document;
                            // records whose instance is gone or is not an Instance are skipped.
                            Element element = CollectorUtils.GetElement(_currentDocument, opInfo.linkedInstancesUID);
                            if (element != null && element is Instance)
                            {
                                Instance inst = element as Instance;
                                if (inst != null)
                                {
                                    ElementId typeID = inst.GetTypeId();
                                    if (typeID != null)
                                    {

                                        // If the type lookup returns null, reading ty.Name throws
                                        // inside the try below, and that record is skipped
                                        // silently by the empty catch.
                                        ElementType ty = CollectorUtils.GetElement(_currentDocument, typeID) as ElementType;

                                        //типа нет, то создать новый список
                                        //если тип есть, и элемента линка в списке нет, то добавить

                                        try
                                        {
                                            // The first instance of a type name starts a new list.
                                            if (!dicDtoperKey.ContainsKey(ty.Name))
                                            {
                                                dicDtoperKey.Add(ty.Name, new List<Instance>() { inst });
                                            }
                                            else
                                            {
                                                // A later record for an instance already in the list
                                                // adds nothing, so three openings cut from one link
                                                // instance leave one entry.
                                                if(!dicDtoperKey[ty.Name].Any(x=>x.Id==inst.Id))
                                                    dicDtoperKey[ty.Name].Add(inst);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }


                                    }
                                }
                            }
                        }




                        // The linked-document selection is built from the grouped instances
                        // instead of from link elements.
                        SelectedLinkedDocumentInformationData = DocumentInfo.GetLinkedDocumentsInformation(_currentDocument, dicDtoperKey);

                        if (SelectedLinkedDocumentInformationData.Count == 0)
                        {
                            // An empty result is turned into null, which also sends a later
                            // refresh into its branch that uses the unfiltered record list.
                            SelectedLinkedDocumentInformationData = null;
                        }

                        // dataset of the structural Openings
                        List<OpeningInfo> selectedOpeningInfo2 = new List<OpeningInfo>();

                        //description of collumns
                        DataTable modifiTables2 = new DataTable();
                        //description of collumns
                        DataTable pTable2 = new DataTable();

                        //получение информации об элементах линка и совмещение ее с информацией в проекте
                        List<Tuple<ElementInfoCS, DataRow>> modifList2 = openingManger.CollectInitailDataComareWithReal(SelectedLinkedDocumentInformationData,
                        out selectedOpeningInfo2, out modifiTables2, out pTable2);

                        // Same role as in the link path: every document the form may need to
                        // resolve elements from.
                        List<Document> loadedModels2 = DocumentUtils.GetAllDocuments(_currentDocument);

                        //HostData
                        selectedElements = new HashSet<ElementInfoCS>();

                        // The output set holds every picked window or door, not only those matched
                        // to a record.
                        foreach (Element ele in instanceWindowDoorList)
                        {
                            selectedElements.Add(new ElementInfoCS(ele, true));
                        }

                        // A separate set with the same items is passed to the form, so the set the
                        // form receives is a different HashSet object from the caller's out set.
                        HashSet<ElementInfoCS> initialSelectedElements = new HashSet<ElementInfoCS>();

                        foreach (var item in selectedElements)
                        {
                            initialSelectedElements.Add(item);
                        }


                        List<ElementInfoCS> modifiedElementsData2 = new List<ElementInfoCS>();

                        OpeningsProjectInfoPersistence openingDataManager2 = OpeningsProjectInfoPersistence.Init(_currentDocument, true);
                        // Unfiltered overload, matching the unfiltered record list used for the
                        // picked elements.
                        List<OpeningInfo> allOpeningInfos2 = openingDataManager2.GetAllOpeningInfo();
                        foreach (var info in allOpeningInfos2)
                        {
                            Element opening = null;
                            Element window = null;
                            Instance lInstance = null;
                            openingDataManager2.GetElements(info, out window, out opening, out lInstance);
                            // Same deduplication by Id as in the link path.
                            if ((opening != null) && (!modifiedElementsData2.Any(x => x.Id == opening.Id.IntegerValue)))
                            {
                                modifiedElementsData2.Add(new ElementInfoCS(opening, true));
                            }

                            if ((window != null) && (!modifiedElementsData2.Any(x => x.Id == window.Id.IntegerValue)))
                            {
                                modifiedElementsData2.Add(new ElementInfoCS(window, true));
                            }
                        }

                        // Hidden before either the message box or the form is shown.
                        Progress.Hide();
                        ////данных нет, сброс
                        if (modifList2.Count == 0)
                        {
                            //Post Message
                            MessageBoxUtilities.ShowMessage1(Localization.GetString("messageStructuralOpeningsNotFound"), System.Windows.Forms.MessageBoxIcon.Information, true);

                        }
                        else
                        {

                            // Unlike the link path, the picked elements are passed to the form in
                            // place of an empty set.
                            return modless.ModifyElementsModless(
                                modifList2,
                                loadedModels2,
                                modifiedElementsData2,
                                initialSelectedElements,
                                categorySelectedParameterXmlFile,
                                SelectedLinkedDocumentInformationData,
                                selectedOpeningInfo2,
                                modifiTables2,
                                pTable2,
                                null,
                                showOpeningHost);
                        }
                    }
                    catch
                    {
                        // Closes progress on any failure in the direct path; the method then
                        // returns Succeeded.
                        Progress.Hide();
                    }
                }
            // Reached when nothing was found, when an exception was swallowed, or when neither
            // links nor windows or doors were collected.
            return Result.Succeeded;
        }

        /// <summary>
        /// Rebuilds the comparison for an already open form without collecting the selection again,
        /// reusing SelectedLinkedDocumentInformationData as left by RecheckWithLikedFile.
        /// </summary>
        public void RecheckWithLikedFileRefresh(ModlessInsertUpdate modless)
        {
            // A stored selection means the records are read with the overload that receives the
            // linked documents; otherwise every project record is used.
            if (SelectedLinkedDocumentInformationData != null)
            {
                // A new comparison is run on each refresh, so the form shows the current state of
                // the model rather than cached rows.
                OpeningsManagerWALL openingManger = new OpeningsManagerWALL(_currentDocument);

                // dataset of the structural Openings
                List<OpeningInfo> selectedOpeningInfo = new List<OpeningInfo>();

                //description of collumns
                DataTable modifiTables = new DataTable();
                //description of collumns
                DataTable pTable = new DataTable();

                //получение информации об элементах линка и совмещение ее с информацией в проекте
                List<Tuple<ElementInfoCS, DataRow>> modifList = openingManger.CollectInitailDataComareWithReal(SelectedLinkedDocumentInformationData,
                out selectedOpeningInfo, out modifiTables, out pTable);

                // Reloaded on each refresh, so documents loaded since the first run are included.
                List<Document> loadedModels = DocumentUtils.GetAllDocuments(_currentDocument);

                //HostData
                HashSet<ElementInfoCS> selectedElements = new HashSet<ElementInfoCS>();

                // The same Id-based list of openings and source windows as in
                // RecheckWithLikedFile, rebuilt from the stored records.
                List<ElementInfoCS> modifiedElementsData = new List<ElementInfoCS>();

                OpeningsProjectInfoPersistence openingDataManager = OpeningsProjectInfoPersistence.Init(_currentDocument, true);
                // Filtered by the stored linked-document selection.
                List<OpeningInfo> allOpeningInfos = openingDataManager.GetAllOpeningInfo(SelectedLinkedDocumentInformationData);
                foreach (var info in allOpeningInfos)
                {
                    Element opening = null;
                    Element window = null;
                    Instance lInstance = null;
                    // Null outputs are skipped below, so records whose elements were deleted add
                    // nothing.
                    openingDataManager.GetElements(info, out window, out opening, out lInstance);
                    if ((opening != null) && (!modifiedElementsData.Any(x => x.Id == opening.Id.IntegerValue)))
                    {
                        modifiedElementsData.Add(new ElementInfoCS(opening, true));
                    }

                    if ((window != null) && (!modifiedElementsData.Any(x => x.Id == window.Id.IntegerValue)))
                    {
                        modifiedElementsData.Add(new ElementInfoCS(window, true));
                    }
                }


                // Without a form nothing is displayed, though the comparison work above has
                // already run.
                if (modless != null)
                {
                    // Receives text from the browser by reference; it is not read after the call.
                    string info = "";
                    // Reloads the form's element browser with an empty selection set, since a
                    // refresh has no fresh user selection.
                    modless.modifyFormModless.elementBrowser.InitOpenings2(_uiApp, loadedModels, modifiedElementsData, selectedElements, null, modifList,ref info, SelectedLinkedDocumentInformationData, selectedOpeningInfo, modifiTables, pTable, false);

                }
            }
            else
            {


                // Branch taken when no linked-document selection is stored, for example after a
                // window/door run that found no linked documents.
                OpeningsManagerWALL openingManger = new OpeningsManagerWALL(_currentDocument);

                // dataset of the structural Openings
                List<OpeningInfo> selectedOpeningInfo = new List<OpeningInfo>();

                //description of collumns
                DataTable modifiTables = new DataTable();
                //description of collumns
                DataTable pTable = new DataTable();

                //получение информации об элементах линка и совмещение ее с информацией в проекте
                List<Tuple<ElementInfoCS, DataRow>> modifList = openingManger.CollectInitailDataComareWithReal(SelectedLinkedDocumentInformationData,
                out selectedOpeningInfo, out modifiTables, out pTable);

                // All loaded documents, gathered again for this refresh.
                List<Document> loadedModels = DocumentUtils.GetAllDocuments(_currentDocument);

                //HostData
                HashSet<ElementInfoCS> selectedElements = new HashSet<ElementInfoCS>();

                // Built with the same Id deduplication as the other branch.
                List<ElementInfoCS> modifiedElementsData = new List<ElementInfoCS>();

                OpeningsProjectInfoPersistence openingDataManager = OpeningsProjectInfoPersistence.Init(_currentDocument, true);
                // Unfiltered: every opening record in the project feeds the list.
                List<OpeningInfo> allOpeningInfos = openingDataManager.GetAllOpeningInfo();
                foreach (var info in allOpeningInfos)
                {
                    Element opening = null;
                    Element window = null;
                    Instance lInstance = null;
                    // Each of the returned elements may be null and is checked on its own.
                    openingDataManager.GetElements(info, out window, out opening, out lInstance);
                    if ((opening != null) && (!modifiedElementsData.Any(x => x.Id == opening.Id.IntegerValue)))
                    {
                        modifiedElementsData.Add(new ElementInfoCS(opening, true));
                    }

                    if ((window != null) && (!modifiedElementsData.Any(x => x.Id == window.Id.IntegerValue)))
                    {
                        modifiedElementsData.Add(new ElementInfoCS(window, true));
                    }
                }


                // The refresh is skipped when no modeless form is given.
                if (modless != null)
                {
                    string info ="";
                    // A null document selection is passed through to the browser as it is.
                    modless.modifyFormModless.elementBrowser.InitOpenings2(_uiApp, loadedModels, modifiedElementsData, selectedElements, null, modifList, ref info, SelectedLinkedDocumentInformationData, selectedOpeningInfo, modifiTables, pTable, false);

                }
            }
        }
    }
}
