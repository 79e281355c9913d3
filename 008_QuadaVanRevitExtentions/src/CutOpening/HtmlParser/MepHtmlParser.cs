/*
 * Reads an HTML interference report and turns its table rows into element pairs for cutting
 * openings. ReadHtml loads the file into a WinForms WebBrowser, first copying files without an
 * .htm or .html extension to an .html temp file. It pumps messages until the page is complete,
 * then runs CheckForHTMLFormat over all tr rows to decide whether hosts sit in column 1 or column
 * 2. CollectRelatedElementPairs resolves each row's two cells to Revit elements through
 * CutDocuments and sorts rows into related, not-supported and not-found pairs. Finally, related
 * pairs whose cutting element is in a cutting category get a level name and elevation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.HelperClasses;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.CutOpening.HtmlParser
{
    public class MepHtmlParser
    {
        /// <summary>
        /// Supplies the document set, the host and cutting category ids and every element lookup
        /// used below; ReadHtml returns false when it or its AllDocuments is null.
        /// </summary>
        public CutDocumentManager CutDocuments;

        /// <summary>
        /// Set by each successful format check in ReadHtml: true when hosts are read from column 1
        /// and cutting elements from column 2, false for the opposite layout.
        /// </summary>
        public bool isLinkedInverseDoc;

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="docManager"></param>
        public MepHtmlParser(CutDocumentManager docManager)
        {
            CutDocuments = docManager;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="uiApp"></param>
        public MepHtmlParser(UIApplication uiApp)
        {
            CutDocuments = new CutDocumentManager(uiApp);
        }

        /// <summary>
        /// ReadHtml reloads this through LoadHtml for any non-blank path, replacing a browser that
        /// was passed to SetWebBrowser.
        /// </summary>
        private WebBrowser wbData;

        /// <summary>
        /// Load web browser 
        /// </summary>
        /// <param name="fullFilePath"></param>
        public void LoadHtml(string fullFilePath)
        {
            // Navigation finishes asynchronously; the document is usable only after ReadHtml's
            // wait loop sees ReadyState Complete.
            wbData = new WebBrowser { Url = new Uri(fullFilePath) };
        }

        /// <summary>
        /// setter for WebBrowser
        /// </summary>
        /// <param name="wbData"></param>
        public void SetWebBrowser(WebBrowser wbData)
        {
            this.wbData = wbData;
        }

        /// <summary>
        /// open html file for parsing
        /// </summary>
        /// <param name="fullFilePath"></param>
        private bool OpenHtmlDocument(ref string fullFilePath)
        {
            // Files without an .htm or .html extension (case-insensitive) are copied to isolated
            // storage as tmp.html, and fullFilePath is redirected to that copy so the browser
            // loads it as HTML; the method fails only when that copy does not exist.
            string ext = Path.GetExtension(fullFilePath);
            if (ext.ToLower() != ".htm" && ext.ToLower() != ".html")
            {
                fullFilePath = AppDomainUtils.ApplicationData.CopyFile2IsolatedStorage(fullFilePath, "tmp.html");

                if (!fullFilePath.FileExists())
                {
                   return false;
                }
            }

            // A blank path skips loading but still reports success.
            if (!string.IsNullOrWhiteSpace(fullFilePath)) LoadHtml(fullFilePath);

            return true;
        }


        /// <summary>
        /// Reads pairs based on provided html course
        /// </summary>
        /// <param name="relatedPairs">all valid element pairs</param>
        /// <param name="fullFilePath">path where html is located</param>
        /// <param name="notFoundElements">elements that where not found in rvt model(but have html source)</param>
        public bool ReadHtml(ref List<ElementPair> relatedPairs, string fullFilePath,
            ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            // The conditions short-circuit, so the file is copied and loaded only after the source
            // file and the document set have been checked.
            if (fullFilePath.FileExists() && CutDocuments != null && CutDocuments.AllDocuments != null &&
                OpenHtmlDocument(ref fullFilePath))
            {
                try
                {
                    // Pumps the WinForms message loop so the browser can finish loading on this
                    // thread; any exception while waiting is ignored and parsing goes on.
                    while (wbData.ReadyState != WebBrowserReadyState.Complete)
                        Application.DoEvents();
                }
                catch
                {
                    // ignored
                }

                HtmlDocument hDoc = wbData.Document;
                // Every table row is taken; rows whose cells do not parse are filtered out later
                // by the per-cell format checks.
                HtmlElementCollection elementCollection=  hDoc.GetElementsByTagName("tr");

                bool isLinkedHtmlReversed = false;
                bool htmlChecked = false;
                // htmlChecked stays false when no row shows which column holds the host; the read
                // then stops with a message.
                isLinkedHtmlReversed = CheckForHTMLFormat(elementCollection, ref htmlChecked);

                if (!htmlChecked)
                {
                    MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageInterferenceCheckDataHasInvalidElementsPro"), MessageBoxIcon.Asterisk, true, false);
                    return false;
                }

                this.isLinkedInverseDoc = isLinkedHtmlReversed;

                // Column 0 is never read; by default cutting elements are in column 1 and hosts in
                // column 2, and the reversed layout swaps them.
                int colIndexPipe = 1;
                int colIndexHost = 2;
                if (isLinkedHtmlReversed)
                {
                    colIndexPipe = 2;
                    colIndexHost = 1;
                }

                // The ref lists are filled as a side effect, so they can hold entries even when no
                // related pair is found and ReadHtml returns false.
                relatedPairs = CollectRelatedElementPairs(elementCollection, colIndexPipe, colIndexHost, ref notFoundElements, ref notSupportedElements);

                if (!relatedPairs.IsNullOrEmpty())
                {
                    foreach (var elementPair in relatedPairs)
                    {
                        if (elementPair == null || elementPair.CuttingElement == null) continue;

                        try
                        {
                            Element pipe = CutDocuments.GetPipe(elementPair);

                            // Level data is filled only when the cutting element resolves and its
                            // category id is a cutting category; an error on one pair is ignored
                            // so the rest still get levels.
                            if (pipe != null && pipe.Category != null && pipe.Category.Id != null && CutDocuments.CuttingCategories.Contains(pipe.Category.Id.IntegerValue))
                            {
                                Level lvl = pipe.GetLevel();
                                if (lvl != null)
                                {
                                    elementPair.LevelName = lvl.Name;
                                    elementPair.LevelElementElevetion = lvl.Elevation;
                                }
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // True is returned only when at least one related pair was collected.
                    return true;
                }

                return false;

            }

            return false;
        }

        /// <summary>
        /// Walks every row and gives it one of four outcomes: skipped when the cutting cell has no
        /// parsable id, rejected under the free-version rules, related when both elements resolve
        /// and pass their checks, or otherwise recorded as not supported or not found. A cell is
        /// split on ':'; the first segment names the document and the last must be two
        /// space-separated words ending in an integer id. For example, "Doc:Cat:Fam:Type:Id 42"
        /// gives document "Doc" and id 42.
        /// </summary>
        private List<ElementPair> CollectRelatedElementPairs(HtmlElementCollection htmlTableRowElems, int pipeColumnIndex, int hostColumnIndex, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            List<ElementPair> relatedPairs = new List<ElementPair>();

            foreach (HtmlElement row in htmlTableRowElems)
            {
                HtmlElement elemRowCellPipe = row.Children[pipeColumnIndex];
                if (elemRowCellPipe.InnerText == null) continue;

                string[] pipeCellStringElems = elemRowCellPipe.InnerText.Split(':');

                // A cutting cell with no ':' makes the row skipped entirely, so it appears in no
                // output list.
                if (pipeCellStringElems.Length <= 1) continue;

                string[] pipeIdParts = pipeCellStringElems[pipeCellStringElems.Length - 1].Trim().Split(' ');

                // The id must be the second of exactly two words, as in "Id 42"; anything else
                // skips the row.
                if (pipeIdParts.Length != 2 || !int.TryParse(pipeIdParts[1], out int intPipeId)) continue;

                ElementId pipeId = new ElementId(intPipeId);

                string[] hostCell = row.Children[hostColumnIndex].InnerText.Split(':');

                string[] pipeColumn = row.Children[pipeColumnIndex].InnerText.Split(':');
                // Each cell's first segment, untrimmed, selects the document used for that
                // element's lookup.
                DocumentInfo docInfoPipe = CutDocuments.GetDocumentInfoByTitleOrDefault(pipeColumn[0]);
                DocumentInfo docInfoHost = CutDocuments.GetDocumentInfoByTitleOrDefault(hostCell[0]);

                bool checkPipe = true;
                // The lookup may clear checkPipe; a cleared flag on a found element is treated
                // below as an unsupported cutting element rather than a missing one.
                Element pipe = CutDocuments.GetPipeFromPipeDocumentOrFallback(pipeId, docInfoPipe.Doc, ref checkPipe);

                bool checkHost = true;
                // GetHostId gives null when the host cell's last segment does not parse; checkHost
                // works the same way as checkPipe.
                ElementId hostId = GetHostId(hostCell);
                Element host = CutDocuments.GetHostFromHostDocumentOrFallback(hostId, docInfoHost.Doc, ref checkHost);

                ExcludeReason excludeReason = ExcludeReason.NotExcluded;
                ExcludeCategory excludeCategory = ExcludeCategory.None;

                // In free (non-PRO) mode, fully resolved pairs that fail
                // ValidateFreeVersionElements go to notSupportedElements with the reason it set,
                // so they never reach relatedPairs.
                if (!GlobalParametersOpenings.PRO && pipe != null && checkPipe && host != null && checkHost && !ValidateFreeVersionElements(pipe, host, ref excludeCategory, ref excludeReason) )
                {
                    ElementPair unsupportedElementsElementPair = AddElementPair(pipe, docInfoPipe, host, docInfoHost, hostCell);

                    if (unsupportedElementsElementPair != null)
                    {
                        // Excluded pairs get dimensions, form and insulation thickness filled for
                        // reporting; their category is derived only while it is still None.
                        ModelDataAnalyzer.FillDimmensionsAndElementForm(unsupportedElementsElementPair);
                        ModelDataAnalyzer.FillInsulationThicness(unsupportedElementsElementPair, pipe);

                        if (unsupportedElementsElementPair.CuttingElement.ElementCategory == ElementCategory.None)
                        {
                            unsupportedElementsElementPair.CuttingElement.ElementCategory = Constants.GetElementCategoryEnumByPelreLiaCutElement(unsupportedElementsElementPair);
                        }

                        unsupportedElementsElementPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                        unsupportedElementsElementPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                        unsupportedElementsElementPair.ExcludeCategory = excludeCategory;
                        unsupportedElementsElementPair.ExcludeReason = excludeReason;

                        notSupportedElements.Add(unsupportedElementsElementPair);
                    }


                } else
                if (pipe != null && checkPipe && host != null && checkHost)
                {
                    // Both elements resolved and passed their checks; AddElementPair can still
                    // return null for a malformed host cell, which drops the row.
                    ElementPair pair = AddElementPair(pipe, docInfoPipe , host, docInfoHost, hostCell);

                    if (pair != null)
                    {
                        pair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                        pair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                        // Related pairs always have their category recomputed, unlike free-mode
                        // exclusions, which keep a category that is already set.
                        pair.CuttingElement.ElementCategory = Constants.GetElementCategoryEnumByPelreLiaCutElement(pair);

                        relatedPairs.Add(pair);
                    }
                }
                else
                {

                    // Reached when either element is missing or one of the check flags was
                    // cleared.
                    if (notSupportedElements != null )
                    {

                        // A found-but-unchecked element takes precedence over a missing one: the
                        // row is recorded once as not supported, and the continue skips the
                        // not-found handling.
                        if (!checkPipe && pipe != null || !checkHost && host != null)
                        {
                            ElementPair elemDataNotSupported = new ElementPair();
                            CuttingElement cuttingElement = new CuttingElement();
                            cuttingElement.ElementCategory = ElementCategory.None;

                            // When only the host failed its check, the cutting element is built
                            // from the pipe; otherwise it stays blank with category None.
                            if (checkPipe && pipe != null)
                            {
                                cuttingElement = new CuttingElement(pipe, docInfoPipe);

                                ModelDataAnalyzer.FillInsulationThicness(elemDataNotSupported, pipe);
                            }

                            elemDataNotSupported.CuttingElement = cuttingElement;

                            // The category name is taken from the cell text: for
                            // "Doc:Cat:Fam:Type:Id 42" (5 segments) Length-4 is 1, giving "Cat";
                            // with 4 or fewer segments segment 0 is used.
                            elemDataNotSupported.CuttingElementCategoryName = pipeColumn.Length-4 > 0 ? pipeColumn[pipeColumn.Length-4].Trim() : pipeColumn[0];

                            elemDataNotSupported.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                            elemDataNotSupported.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                            elemDataNotSupported.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                            // When both checks failed the later assignment wins, so the reason
                            // names the cutting element.
                            if (!checkHost) elemDataNotSupported.ExcludeReason = ExcludeReason.HostElementNotSupportedInHtmlRead;
                            if (!checkPipe) elemDataNotSupported.ExcludeReason = ExcludeReason.CuttingElementNotSupportedInHtmlRead;


                            notSupportedElements.Add(elemDataNotSupported);

                            continue;
                        }

                    }

                    // Not-found rows are deduplicated by their cutting-cell text, so one missing
                    // cutting element listed against several hosts is reported once.
                    if (notFoundElements != null && notFoundElements.Any(x => x.HtmlCutElementReportString == row.Children[pipeColumnIndex].InnerText) == false )
                    {
                        ElementPair elemDataNotFound = new ElementPair();

                        if (pipe != null)
                        {
                            // A found pipe with a missing host is described from the pipe; with no
                            // pipe, only the category name parsed from the cell is kept.
                            elemDataNotFound = new ElementPair(pipe);
                            ModelDataAnalyzer.FillInsulationThicness(elemDataNotFound, pipe);
                            elemDataNotFound.CuttingElement.ElementCategory =Constants.GetElementCategoryEnumByPelreLiaCutElement(elemDataNotFound);
                        }
                        else
                        {
                            CuttingElement cuttingElement2 = new CuttingElement();
                            cuttingElement2.ElementCategory = ElementCategory.None;
                            elemDataNotFound.CuttingElement = cuttingElement2;
                            elemDataNotFound.CuttingElementCategoryName = pipeColumn.Length-4 > 0 ? pipeColumn[pipeColumn.Length-4].Trim() : pipeColumn[0];
                        }

                        elemDataNotFound.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                        elemDataNotFound.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                        elemDataNotFound.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                        // If both are missing, the cutting-element reason overwrites the host
                        // reason.
                        if (host == null) elemDataNotFound.ExcludeReason = ExcludeReason.HostElementNotFound;
                        if (pipe == null) elemDataNotFound.ExcludeReason = ExcludeReason.CuttingElementNotFound;

                        notFoundElements.Add(elemDataNotFound);
                    }


                }
            }


            return relatedPairs;
        }

        /// <summary>
        /// Applies the free-version limits and reports why a pair is rejected through the ref
        /// arguments. Checks run in order: linked elements, then an IFC cutting element, then
        /// structural categories. The first failing check sets the reason, and true is returned
        /// when none applies.
        /// </summary>
        bool ValidateFreeVersionElements(Element pipe, Element host, ref ExcludeCategory excludeCategory, ref ExcludeReason excludeReason)
        {
            if (pipe.IsElementLinked(CutDocuments.ActiveUiDocument) || host.IsElementLinked(CutDocuments.ActiveUiDocument))
            {
                // When both elements are linked, the cutting element's reason is reported.
                if (pipe.IsElementLinked(CutDocuments.ActiveUiDocument))
                {
                    excludeCategory = ExcludeCategory.NotSupportedLinkedCuttingElementFree;
                    excludeReason = ExcludeReason.LinkedCuttingElementNotSupported;
                }
                else
                {
                    excludeCategory = ExcludeCategory.NotSupportedLinkedHostElementFree;
                    excludeReason = ExcludeReason.LinkedHostElementNotSupported;
                }


                return false;
            }

            if (ElementChecker.IsElementIFCElement(pipe))
            {
                excludeCategory = ExcludeCategory.NotSupportedIfcCuttingElementFree;
                excludeReason = ExcludeReason.NotSupportedIfcCuttingElementFree;
                return false;
            }

            // Structural framing counts only as a FamilyInstance on either side, while structural
            // foundation and column hosts are rejected whatever their element class.
            if (pipe is FamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming || host is FamilyInstance && host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming || host.Category.Id.IntegerValue == (int) BuiltInCategory.OST_StructuralFoundation || host.Category.Id.IntegerValue == (int) BuiltInCategory.OST_StructuralColumns)
            {
                // A framing cutting element sets the reason even when the host would also fail.
                if (pipe is FamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    excludeCategory = ExcludeCategory.NotSupportedCuttingElementFree;
                    excludeReason = ExcludeReason.NotSupportedCuttingElementFree;
                }
                else
                {
                    excludeCategory = ExcludeCategory.NotSupportedHostElementFree;
                    excludeReason = ExcludeReason.NotSupportedHostFree;
                }
                return false;
            }
            

            return true;
        }

        /// <summary>
        /// Decides the column layout: true when hosts are in column 1, false when they are in
        /// column 2. htmlWasChecked is set only when a decision is made; otherwise the true result
        /// carries no meaning and ReadHtml stops. The first row whose left or right element is in
        /// the predefined host list decides at once, with left checked first. Failing that, the
        /// category pairs of all resolved rows are matched against the manager's host and cutting
        /// categories.
        /// </summary>
        bool CheckForHTMLFormat(HtmlElementCollection htmlElems, ref bool htmlWasChecked)
        {
            bool isLinkedHtmlReversed = true;
            List<Tuple<int, int>> categoryIdsHost = new List<Tuple<int, int>>();

            bool valid = false;

            foreach (HtmlElement elem in htmlElems)
            {

                // At least three cells are needed because columns 1 and 2 are read; an exception
                // on one row is swallowed so the scan goes on.
                if (elem != null && elem.Children != null && elem.Children.Count > 2)
                {

                    try
                    {
                        Element elemLeft = GetElementFromHtmlColumn(elem.Children[1]);
                        Element elemRight = GetElementFromHtmlColumn(elem.Children[2]);

                        if (elemLeft != null && elemRight != null)
                        {
                            if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any( x => x == elemLeft.Category.Id.IntegerValue))
                            {
                                valid = true;
                                isLinkedHtmlReversed = true;
                                htmlWasChecked = true;
                                break;
                            }

                            if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any(x => x == elemRight.Category.Id.IntegerValue))
                            {
                                valid = true;
                                isLinkedHtmlReversed = false;
                                htmlWasChecked = true;
                                break;
                            }

                            // Rows where neither side is a predefined host are kept as (left
                            // category, right category) for the fallback below.
                            categoryIdsHost.Add(Tuple.Create(elemLeft.Category.Id.IntegerValue, elemRight.Category.Id.IntegerValue));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (! valid)
            {

                // Fallback: any row with a host category on the right and a cutting category on
                // the left gives the normal layout; only if none exists is the reversed layout
                // tried.
                if (categoryIdsHost.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item2) && CutDocuments.CuttingCategories.Any(c => c == x.Item1)))
                {
                    isLinkedHtmlReversed = false;
                    htmlWasChecked = true;
                }
                else if (categoryIdsHost.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item1) && CutDocuments.CuttingCategories.Any(c => c == x.Item2)))
                {
                    isLinkedHtmlReversed = true;
                    htmlWasChecked = true;
                }

            }

            return isLinkedHtmlReversed;

        }

        /// <summary>
        /// Resolves a report cell to an element that is a valid cutting element or host, or returns
        /// null. When the first segment names a known document, CutDocuments.GetElement is tried
        /// with the id. Otherwise, or if that fails, every document is searched; because the loop
        /// does not stop, a match in a later document replaces an earlier one.
        /// </summary>
        Element GetElementFromHtmlColumn(HtmlElement column)
        {
            Element elem = null;

            if (column.InnerText != null)
            {

                string[] splitStrings = column.InnerText.Split(':');
                if (splitStrings.Length > 1)
                {
                    string[] partsOfId = splitStrings[splitStrings.Length - 1].Trim().Split(' ');
                    int outInt;
                    if (partsOfId.Length == 2 && int.TryParse(partsOfId[1], out outInt))
                    {
                        bool foundElem = false;

                        Element element = null;
                        Document findDoc = CutDocuments.GetDocumentByTitleOrDefault(splitStrings[0]);
                        if (findDoc != null)
                        {
                            element = CutDocuments.GetElement(outInt);
                            foundElem = element != null && (CutDocuments.IsValidCuttingElement(element) || CutDocuments.IsValidHost(element));
                        }

                        if (foundElem)
                        {
                            elem = element;
                        }
                        else
                        {
                            foreach (Document doc in CutDocuments.AllDocuments)
                            {
                                element = CollectorUtils.GetElement(doc, outInt);

                                if (element != null && element.Category != null && element.Category.Id != null)
                                {
                                    if (CutDocuments.IsValidCuttingElement(element) ||
                                        CutDocuments.IsValidHost(element))
                                    {
                                        elem = element;
                                    }
                                }
                            }
                        }
 
                    }
                }
            }

            return elem;
        }

        /// <summary>
        /// Reads the host element id from the last part of the host cell
        /// </summary>
        /// <param name="hostCell"></param>
        private static ElementId GetHostId(string[] hostCell)
        {
            // Returns null when the last segment is not two words ending in an integer: "Id 7"
            // gives 7, while "Id" or "Id x" gives null; an exception also gives null.
            ElementId hostId = null;

            try
            {
                string[] partsOfHostId = hostCell[hostCell.Length - 1].Trim().Split(' ');
                if (partsOfHostId.Length == 2 && int.TryParse(partsOfHostId[1], out int intHostId))
                {
                    hostId = new ElementId(intHostId);
                }
            }
            catch
            {
            }

            return hostId;
        }

        /// <summary>
        /// Builds a pair from two resolved elements and fills file and category names from the host
        /// cell. Returns null when either element is null, or when the host cell's last segment is
        /// not exactly two words; in that case a wrong-format message box is shown for the row.
        /// </summary>
        private ElementPair AddElementPair(Element pipe, DocumentInfo pipeDocument, Element host, DocumentInfo hostDocument,
            string[] hostCell)
        {
            if (pipe != null && host != null)
            {
                string[] partsOfHostId = hostCell[hostCell.Length - 1].Trim().Split(' ');
                int hostIndex = 0;
                if (partsOfHostId.Length != 2)
                {
                    MessageBox.Show(Ac.Mui.Localization.GetString("messageWrongFormat"), AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }

                ElementPair pair = new ElementPair(pipe, pipeDocument, host, hostDocument);

                pair.CuttingElement.RvtFileName = pipe.Document.Title;

                // index2 points four segments from the end: 5 segments give 1, so the name comes
                // from segment 1; 4 or fewer leave it at segment 0.
                int index2 = hostCell.Length - 1 - 3;

                pair.CuttingElement.CutCategoryName = hostCell[hostIndex].Trim();
                if (index2 > 0)
                {
                    pair.CuttingElement.CutCategoryName = hostCell[index2].Trim();
                }

                // The host file name is stored only when the first segment contains ".rvt", and it
                // is kept untrimmed.
                if (hostCell[0].Contains(".rvt"))
                {
                    pair.HostElement.RvtFileName = hostCell[0];
                }

                return pair;
            }

            return null;
        }

        /// <summary>
        /// Check if file is in HTML format
        /// </summary>
        bool CheckForHTMLFormatInitial(HtmlElementCollection htmlElems, ref bool htmlWasChecked)
        {
            // Looks only at column 2 of each row. A host-category element there means hosts are in
            // column 2 and returns false, while a cutting-category element keeps the true default.
            // The first row that resolves decides and sets htmlWasChecked; with no decision, true
            // is returned and the flag is left unchanged.
            var isLinkedHtmlReversed = true;

            List<Tuple<int, int>> categoryIdsHost = new List<Tuple<int, int>>();

            foreach (HtmlElement htmlElem in htmlElems)
            {
              

                if (htmlElem != null && htmlElem.Children != null && htmlElem.Children.Count > 2)
                {
                    try
                    {
                        HtmlElement column = htmlElem.Children[2];
                        bool foundElem = false;

                        if (column.InnerText != null)
                        {
                            string[] splitStrings = column.InnerText.Split(':');
                            if (splitStrings.Length > 1)
                            {
                                string[] partsOfId = splitStrings[splitStrings.Length - 1].Trim().Split(' ');
                                int outInt;
                                if (partsOfId.Length == 2 && int.TryParse(partsOfId[1], out outInt))
                                {
                                    Element element = null;

                                    Document findDoc = CutDocuments.GetDocumentByTitleOrDefault(splitStrings[0]);
                                    bool foundInDoc = false;
                                    if (findDoc != null)
                                    {
                                        element = CutDocuments.GetElement(outInt);
                                        foundInDoc = element != null && (CutDocuments.IsValidCuttingElement(element) ||
                                                                  CutDocuments.IsValidHost(element));
                                    }

                                    if (foundInDoc)
                                    {

                                        if (element != null && element.Category != null && element.Category.Id != null)
                                        {
                                            if (CutDocuments.HostCategories.Contains(element.Category.Id.IntegerValue))
                                            {
                                                isLinkedHtmlReversed = false;
                                                foundElem = true;
                                                htmlWasChecked = true;
                                                break;
                                            }
                                            else if (CutDocuments.CuttingCategories.Contains(element.Category.Id.IntegerValue))
                                            {
                                                foundElem = true;
                                                htmlWasChecked = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // If the named document gives no valid element, each
                                        // document is searched, and the first one whose element
                                        // has a host or cutting category decides.
                                        foreach (Document doc in CutDocuments.AllDocuments)
                                        {
                                            element = CollectorUtils.GetElement(doc, outInt);

                                            if (element != null && element.Category != null && element.Category.Id != null)
                                            {
                                                if (CutDocuments.HostCategories.Contains(element.Category.Id.IntegerValue))
                                                {
                                                    isLinkedHtmlReversed = false;
                                                    foundElem = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                                else if (CutDocuments.CuttingCategories.Contains(element.Category.Id.IntegerValue))
                                                {
                                                    foundElem = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // The breaks inside the document loop leave only that loop, so this stops
                        // the row scan once a decision has been made.
                        if (foundElem) break;
                    }
                    catch 
                    {
                    }
                }
            }

            return isLinkedHtmlReversed;
        }
    }
}
