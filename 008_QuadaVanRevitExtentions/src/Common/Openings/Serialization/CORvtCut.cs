/*
 * Resolves a list of element pairs against the open Revit model so openings can be built from
 * them. In each pair, Main is the element that passes through and Linked is its host. GetModelData
 * and GetModelDataForElements look up each pair's element through CutDocumentsManager and record
 * its location line, mapped through link transforms. They then run intersection checks against the
 * host, fill in dimensions and element form, and drop pairs that are unsupported or fail the
 * checks. CalculateInsertionPoints later derives insertion points from the stored lines, and the
 * Filter methods prune the list further. Stored cut-out sets are read through GetCurentCutOuts
 * and, in check4Delete mode, merged back by CheckOpeninhsOnClose; only Elements is written to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.MepUtils;
using QuadaVan.Repository;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.InsertElements;
using QuadaVan.Revit.Extentions.MEP.Common;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.CutOpening;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class CORvtCut
    {
        [XmlIgnore] public bool isLinkedInverseDoc;

        /// <summary>
        /// Reset at the start of GetModelData and GetModelDataForElements. It collects pairs whose
        /// element could not be found by id or IFC GUID. These pairs are only reported here; they
        /// are not removed from Elements.
        /// </summary>
        [XmlIgnore] public List<PelreLiaElementPair> _itemsNotInModel;
        /// <summary>
        /// Supplies the Revit application, the documents and the element lookups used by nearly
        /// every method. It must be assigned before the model, insertion-point or filter methods
        /// run.
        /// </summary>
        [XmlIgnore] public CutOpeningDocumentManager CutDocumentsManager;
        /// <summary>
        /// Holds the last cut-out set read by GetCurentCutOuts. SetCutOuts writes this field back
        /// to the project.
        /// </summary>
        [XmlIgnore] public PelreLia_CutOuts ProjectCutOuts;
        /// <summary>
        /// Session copy of the cut-outs used while check4Delete is set. GetCurentCutOuts returns
        /// it, and CheckOpeninhsOnClose merges it into the stored set.
        /// </summary>
        [XmlIgnore] public PelreLia_CutOuts check4DeletedCutOuts;

        /// <summary>
        /// When true, GetCurentCutOuts serves the session copy, SetCutOuts does not write, and
        /// CheckOpeninhsOnClose performs the merge and write.
        /// </summary>
        [XmlIgnore] public bool check4Delete;

        /// <summary>
        /// Passed by reference to the local-or-linked read and then handed to the matching write in
        /// CheckOpeninhsOnClose, so the write uses the value that read left.
        /// </summary>
        [XmlIgnore] public bool check4DeleteIsLinkedProjectInfo;

        /// <summary>
        /// The only member serialized to XML. The lookup methods return empty lists when it is
        /// null. GetModelData, GetModelDataForElements, RemoveElements and the filter methods
        /// iterate or modify it directly, so it must be non-null before they run.
        /// </summary>
        public List<PelreLiaElementPair> Elements;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer. It leaves every field at its
        /// default, so Elements starts out null.
        /// </summary>
        public CORvtCut()
        {
        }


        /// <summary>
        /// Returns the pairs whose main category id equals categoryId. A pair that List.Contains
        /// already finds in the result is not added again, so a pair listed twice appears once.
        /// Returns an empty list when Elements is null.
        /// </summary>
        public List<PelreLiaElementPair> GetByMainCategoryId(int categoryId)
        {
            var lRet = new List<PelreLiaElementPair>();
            if (Elements != null)
            {
                foreach (var el in Elements)
                {
                    if (el.Main.Category.Id == categoryId)
                    {
                        if (!lRet.Contains(el))
                        {
                            lRet.Add(el);
                        }
                    }
                }
            }

            return lRet;
        }

        /// <summary>
        /// Adds an exact, case-sensitive match on the main element's CutCategoryName to the
        /// category filter. Unlike the one-argument overload, it does not skip duplicates.
        /// </summary>
        public List<PelreLiaElementPair> GetByMainCategoryId(int categoryId, string cutCategoryName)
        {
            var lRet = new List<PelreLiaElementPair>();
            if (Elements != null)
            {
                foreach (var el in Elements)
                {
                    if (el.Main.Category.Id == categoryId && el.Main.CutCategoryName == cutCategoryName)
                    {
                        lRet.Add(el);
                    }
                }
            }

            return lRet;
        }

        /// <summary>
        /// Narrows the search to one pairing: category id, cut category name, host id (Linked.Id)
        /// and main element id must all match. For example, with arguments 5, "A", 10, 20 only
        /// pairs with exactly those four values are returned; a pair with host 11 is skipped.
        /// </summary>
        public List<PelreLiaElementPair> GetByMainCategoryIdNew(int categoryId, string cutCategoryName,
            int cutObejectId, int elementID)
        {
            var lRet = new List<PelreLiaElementPair>();
            if (Elements != null)
            {
                foreach (var el in Elements)
                {
                    if (el.Main.Category.Id == categoryId && el.Main.CutCategoryName == cutCategoryName &&
                        el.Linked.Id == cutObejectId && el.Main.Id == elementID)
                    {
                        lRet.Add(el);
                    }
                }
            }

            return lRet;
        }

        /// <summary>
        /// Finds the pairs matching all four keys in this instance and adds them to cut.Elements.
        /// Before adding, it stamps each pair with the given offset, insulation thickness and type,
        /// selected parameters and current form. cut.Elements must already be non-null.
        /// </summary>
        public void AddReadElementsByMainCategoryId(ref CORvtCut cut, int categoryId, string cutCategoryName,
            double mainElementOffset, double insulationThickness, string insulationType, int objectID, int elementId,
            List<CORvtSelectedGroupParameters> parameters, CORvtCutElementForm currentElementForm)
        {
            var lElements = this.GetByMainCategoryIdNew(categoryId, cutCategoryName, objectID, elementId);
            if (lElements != null)
            {
                foreach (var cutPair in lElements)
                {
                    if (cutPair != null)
                    {
                        cutPair.Main.InsulationThickness = insulationThickness;
                        cutPair.Main.InsulationType = insulationType;
                        cutPair.Main.Offset = mainElementOffset;
                        cutPair.Main.InitSelectedParameters(parameters);
                        cutPair.Main.CurrentElementForm = currentElementForm;
                        cut.Elements.Add(cutPair);
                    }
                }
            }
        }

        /// <summary>
        /// Like AddReadElementsByMainCategoryId, but it does not touch the selected parameters.
        /// Nothing is added when no pair matches all four keys.
        /// </summary>
        public void AddElementsByMainCategoryIdNew(ref CORvtCut cut, int categoryId, string cutCategoryName,
            double mainElementOffset, double insulationThickness, string insulationType, int objectID, int elementId,
            CORvtCutElementForm currentElementForm)
        {
            var lElements = this.GetByMainCategoryIdNew(categoryId, cutCategoryName, objectID, elementId);
            if (lElements != null && lElements.Count > 0)
            {
                foreach (var cutPair in lElements)
                {
                    if (cutPair != null)
                    {
                        cutPair.Main.InsulationThickness = insulationThickness;
                        cutPair.Main.InsulationType = insulationType;
                        cutPair.Main.Offset = mainElementOffset;
                        cutPair.Main.CurrentElementForm = currentElementForm;
                        cut.Elements.Add(cutPair);
                    }
                }
            }
        }

        /// <summary>
        /// Overload that sets only the offset, the current form and the insulation thickness,
        /// leaving InsulationType as it was. The thickness is the last argument here, not the
        /// fourth.
        /// </summary>
        public void AddElementsByMainCategoryIdNew(ref CORvtCut cut, int categoryId, string cutCategoryName,
            double mainElementOffset, int objectID, int elementId, CORvtCutElementForm currentElementForm,double insullationThickness)
        {
            var lElements = this.GetByMainCategoryIdNew(categoryId, cutCategoryName, objectID, elementId);
            if (lElements != null && lElements.Count > 0)
            {
                foreach (var cutPair in lElements)
                {
                    if (cutPair != null)
                    {
                        cutPair.Main.Offset = mainElementOffset;
                        cutPair.Main.CurrentElementForm = currentElementForm;
                        cutPair.Main.InsulationThickness = insullationThickness;
                        cut.Elements.Add(cutPair);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every pair that matches elPair. When elPair has a GUID, a pair matches by
        /// case-insensitive GUID equality or by CutOutComparer.IsEqual. Without a GUID, a pair
        /// matches only by main element id.
        /// </summary>
        public void RemoveElementsByMainId(PelreLiaElementPair elPair)
        {
            List<PelreLiaElementPair> lDel = new List<PelreLiaElementPair>();
            if (Elements != null)
            {
                foreach (var el in Elements)
                {
                    if (!string.IsNullOrWhiteSpace(elPair.Main.GUID))
                    {
                        if (!string.IsNullOrWhiteSpace(el.Main.GUID))
                        {
                            // Both sides are lowered, so "AB12" and "ab12" count as the same GUID.
                            if (el.Main.GUID.ToLower() == elPair.Main.GUID.ToLower())
                            {
                                lDel.Add(el);
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(el.Main.uId))
                        {
                        }

                        // This runs whatever the GUID comparison found, so a pair with a blank
                        // GUID can still be matched through the comparer.
                        if (CutOutComparer.IsEqual(el, elPair))
                        {
                            lDel.Add(el);
                        }
                    }
                    else
                    {
                        // Fallback used when elPair carries no usable GUID: only the main element
                        // ids are compared.
                        if (el.Main.Id == elPair.Main.Id)
                        {
                            lDel.Add(el);
                        }
                    }
                }

                // Matches are removed after the scan. Calling Remove inside the foreach over
                // Elements would invalidate its enumerator.
                foreach (var el in lDel)
                {
                    Elements.Remove(el);
                }
            }
        }

        /// <summary>
        /// Adds the pairs whose PseudoUID equals pseudoUID to cut.Elements. Each one is first given
        /// the offset, the current form and the export parameter list.
        /// </summary>
        public void AddReadElementsByPseudoId(ref CORvtCut cut, string pseudoUID,
            List<ElementExtentions.ParameterInfo> parametersNew, double mainElementOffset,
            CORvtCutElementForm currentElementForm)
        {
            List<PelreLiaElementPair> lElements = this.GetByPseudoID(pseudoUID);
            if (lElements != null)
            {
                foreach (var cutPair in lElements)
                {
                    if (cutPair != null)
                    {
                        cutPair.Main.Offset = mainElementOffset;
                        cutPair.Main.CurrentElementForm = currentElementForm;
                        cutPair.Main.ExportParameters = parametersNew;
                        cut.Elements.Add(cutPair);
                    }
                }
            }
        }

        /// <summary>
        /// Uses an exact string comparison, so a null pseudoUID matches pairs whose PseudoUID is
        /// also null. Returns an empty list when Elements is null.
        /// </summary>
        private List<PelreLiaElementPair> GetByPseudoID(string pseudoUID)
        {
            var lRet = new List<PelreLiaElementPair>();
            if (Elements != null)
            {
                foreach (var el in Elements)
                {
                    if (el.PseudoUID == pseudoUID)
                    {
                        lRet.Add(el);
                    }
                }
            }

            return lRet;
        }

        /// <summary>
        /// Resolves every pair and fills in its geometry. Pairs not found go to _itemsNotInModel
        /// and stay in Elements. Unsupported types, and elements that
        /// ElementChecker.IsElementIFCElement flags, go to lItems. Pairs whose line checks fail go
        /// to lItems2. Both lists are removed at the end. With fromReadHTML, the stored cut-outs
        /// are loaded first so that openings already recorded are spared some intersection
        /// rejections.
        /// </summary>
        public void GetModelData(bool fromReadHTML = true, bool check4Joined = false, bool overideElementForm = false)
        {
            // Rebuilt on every call, so it lists only the misses from this run.
            _itemsNotInModel = new List<PelreLiaElementPair>();
            var lItems = new List<PelreLiaElementPair>();
            var lItems2 = new List<PelreLiaElementPair>();
            // Loaded lazily: the IFC element list is fetched once, for the first IFC pair that
            // GetPipe cannot resolve, and then reused for later pairs.
            List<Element> lIFCElements = null;
            PelreLia_CutOuts RvtCutOuts = null;
            if (fromReadHTML)
            {
                // A failure to read the stored cut-outs is swallowed. RvtCutOuts then stays null
                // and the checks run without the already-added exemption.
                try
                {
                    RvtCutOuts = GetCurentCutOuts(false);
                }
                catch
                {
                }
            }

            // Elements is not changed inside this loop; removals wait until RemoveElements at the
            // end, so the enumeration stays valid.
            foreach (var elPair in Elements)
            {
                bool b = true;
                if (elPair != null)
                {
                    List<PelreLiaElementPair> lElementsToWork = new List<PelreLiaElementPair>();
                    lElementsToWork.Add(elPair);
                    // A joined opening is replaced by its lowest-level openings. If that list is
                    // empty, the original pair is processed instead.
                    if (check4Joined)
                    {
                        if (CutOutComparer.IsOpeningJoined(elPair))
                        {
                            List<PelreLiaElementPair> lLowestElements = CutOutComparer.GetLowestLevelOpenings(elPair);
                            if (lLowestElements.Count > 0)
                            {
                                lElementsToWork = lLowestElements;
                            }
                        }
                    }

                    foreach (var oElementPair in lElementsToWork)
                    {
                        var IO = oElementPair;


                        // GetPipe resolves the main element first. An IFC pair it cannot find
                        // falls back to the first IFC element whose IFC_GUID parameter string
                        // equals the pair's IFC_GUID.
                        Element oElement = this.CutDocumentsManager.GetPipe(IO);
                        if (oElement == null)
                        {
                            if (IO.IsIFCElement)
                            {
                                if (lIFCElements == null)
                                {
                                    lIFCElements = this.CutDocumentsManager.GetIfcElements();
                                }
                                try
                                {
                                    // First throws when nothing matches, and the empty catch turns
                                    // that into "not found", leaving oElement null.
                                    oElement = lIFCElements.First(x =>
                                        ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) ==
                                        oElementPair.IFC_GUID);
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Each resolved pair ends up in exactly one place: not in the model,
                        // unsupported, or processed below.
                        if (oElement == null)
                        {
                            _itemsNotInModel.Add(IO);
                        }
                        else if (!ElementChecker.IsTypeSupported(oElement))
                        {
                            lItems.Add(IO);
                        }
                        else
                        {
                            // The element and its UniqueId are cached on the pair first.
                            // AddData4LocationCurveLine reads Main.oElement for document lookups
                            // and dimensions, so this assignment must come before that call.
                            IO.Main.oElement = oElement;
                            IO.Main.uId = oElement.UniqueId;
                            if (ElementChecker.IsElementIFCElement(oElement, IO))
                            {
                                lItems.Add(IO);
                            }
                            else
                            {
                                try
                                {
                                    // The thickness is read in API units. If the read throws,
                                    // InsulationThickness keeps whatever value the pair already
                                    // had.
                                    double dValue = 0;
                                    CommonOpening.GetInsullationThicknessApiUnits(oElement, out dValue);
                                    IO.Main.InsulationThickness = dValue;
                                }
                                catch
                                {
                                }

                                // Starts as NotExcluded. AddData4LocationCurveLine sets a specific
                                // reason only when it rejects the pair.
                                ExcludeReason excludeReason = ExcludeReason.NotExcluded;

                                // Revit elements are handled only when they have a straight-line
                                // or Hermite-spline location curve. Point-located elements and
                                // other curve types leave b true, so they stay in Elements without
                                // a new location line.
                                if (!IO.IsIFCElement)
                                {
                                    if (oElement.Location != null && oElement.Location is LocationCurve)
                                    {
                                        var locCurve = (LocationCurve) oElement.Location;
                                        if (locCurve.Curve != null)
                                        {
                                            if (locCurve.Curve is Line)
                                            {
                                                b = AddData4LocationCurveLine((Line) locCurve.Curve, ref IO,
                                                    ref excludeReason, overideElementForm, fromReadHTML,
                                                    RvtCutOuts);
                                                // Logs the exclusion reason against the element when
                                                // one was set.
                                                CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, oElement);
                                            }
                                            else if (locCurve.Curve is HermiteSpline)
                                            {
                                                // Splines get dimensions and form only. No
                                                // intersection check runs, and b is never set to
                                                // false on this path.
                                                var oHermiteSpline = (HermiteSpline) locCurve.Curve;
                                                AddData4LocationCurveHermiteSpline(oHermiteSpline, ref IO,
                                                    overideElementForm);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // IFC pairs build their line from the stored location points
                                    // in the current project document. If no line can be built, b
                                    // stays true and the pair is kept.
                                    var oLine = IO.IFCElementData.LocationPoints.ToLinePositiveZ(this.CutDocumentsManager.CurrentProjectDocument);
                                    if (oLine != null)
                                    {
                                        b = AddData4LocationCurveLine(oLine, ref IO, ref excludeReason, overideElementForm,
                                            fromReadHTML,
                                            RvtCutOuts);
                                        CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, oElement);
                                    }
                                }

                                // A false result from the line processing puts the pair in the
                                // second removal list.
                                if (!b)
                                {
                                    lItems2.Add(IO);
                                }
                            }
                        }
                    }
                }
                else
                {
                    b = false;
                    lItems2.Add(elPair);
                }
            }

            // lItems2 holds failed checks and lItems holds unsupported or IFC-flagged elements.
            // Neither contains the _itemsNotInModel entries.
            RemoveElements(lItems2);
            RemoveElements(lItems);
        }

        /// <summary>
        /// Single-pass variant of GetModelData. It has no joined-opening expansion, no stored
        /// cut-outs, no form override and no insulation lookup. Each line is checked with
        /// fromReadHTML true but without stored cut-outs. Exclusion reasons are gathered in
        /// excludedElements rather than written to the log.
        /// </summary>
        public void GetModelDataForElements()
        {
            var excludedElements = new List<Tuple<Element, ExcludeReason>>();
            _itemsNotInModel = new List<PelreLiaElementPair>();
            var lItems = new List<PelreLiaElementPair>();
            var lItems2 = new List<PelreLiaElementPair>();
            List<Element> lIFCElements = null;
            foreach (var elPair in Elements)
            {
                bool b = true;
                if (elPair != null)
                {
                    var oElementPair = elPair;
                    // Resolves the element the same way as GetModelData: GetPipe first, then the
                    // IFC_GUID fallback for IFC pairs.
                    Element oElement = this.CutDocumentsManager.GetPipe(oElementPair);
                    if (oElement == null)
                    {
                        if (oElementPair.IsIFCElement)
                        {
                            if (lIFCElements == null)
                            {
                                lIFCElements = this.CutDocumentsManager.GetIfcElements();
                            }

                            try
                            {
                                oElement = lIFCElements.First(x =>
                                    ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) ==
                                    oElementPair.IFC_GUID);
                            }
                            catch
                            {
                            }
                        }
                    }

                    if (oElement == null)
                    {
                        _itemsNotInModel.Add(oElementPair);
                        // continue keeps a missing pair in Elements; it is only reported through
                        // _itemsNotInModel.
                        continue;
                    }

                    if (!ElementChecker.IsTypeSupported(oElement))
                    {
                        lItems.Add(oElementPair);
                        continue;
                    }

                    // UniqueId is recorded even for elements that the IFC check then removes.
                    // Main.oElement is set only after that check.
                    oElementPair.Main.uId = oElement.UniqueId;
                    if (ElementChecker.IsElementIFCElement(oElement,
                        oElementPair))
                    {
                        lItems.Add(oElementPair);
                        continue;
                    }

                    // Must come before AddData4LocationCurveLine, which reads Main.oElement.
                    oElementPair.Main.oElement = oElement;
                    ExcludeReason excludeReason = ExcludeReason.NotExcluded;
                    if (!oElementPair.IsIFCElement)
                    {
                        if (oElement.Location != null && oElement.Location is LocationCurve)
                        {
                            var locCurve = (LocationCurve)oElement.Location;
                            if (locCurve.Curve != null)
                            {
                                if (locCurve.Curve is Line)
                                {
                                    // fromReadHTML is true and rvtOpenings is left null.
                                    // CheckIntersections therefore never finds the pair already
                                    // added, so a wall hit that yields other than two faces fails.
                                    b = AddData4LocationCurveLine((Line)locCurve.Curve, ref oElementPair,
                                        ref excludeReason,
                                        false, true);
                                    if (excludeReason != ExcludeReason.NotExcluded)
                                    {
                                        excludedElements.Add(
                                            new Tuple<Element, ExcludeReason>(oElement, excludeReason));
                                    }
                                }
                                else if (locCurve.Curve is HermiteSpline)
                                {
                                    var oHermiteSpline = (HermiteSpline)locCurve.Curve;
                                    if (excludeReason == ExcludeReason.NotExcluded)
                                    {
                                        AddData4LocationCurveHermiteSpline(oHermiteSpline, ref oElementPair,
                                            false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The IFC line is checked with the same arguments as the Revit branch. Its
                        // reason is recorded whether or not it excluded the pair.
                        var oLine = oElementPair.IFCElementData.LocationPoints.ToLinePositiveZ(this.CutDocumentsManager.CurrentProjectDocument);
                        if (oLine != null)
                        {
                            b = AddData4LocationCurveLine(oLine, ref oElementPair, ref excludeReason, false, true);
                            excludedElements.Add(new Tuple<Element, ExcludeReason>(oElement, excludeReason));
                        }
                    }

                    if (!b)
                    {
                        lItems2.Add(oElementPair);
                    }
                }
                else
                {
                    b = false;
                    lItems2.Add(elPair);
                }
            }

            // Removal happens only after the scan so the foreach over Elements is not disturbed.
            // Null entries are skipped.
            foreach (var el in lItems2)
            {
                if (el != null)
                {
                    Elements.Remove(el);
                }
            }

            foreach (var el in lItems)
            {
                if (el != null)
                {
                    Elements.Remove(el);
                }
            }
        }

        /// <summary>
        /// Stores HangersManager.GetShape for each pair's element as an int in Main.ProfileShape. A
        /// failure in the lookup or in the shape call is swallowed and leaves the earlier value.
        /// </summary>
        public void GetProfileShapesForElements()
        {
            if (Elements != null && Elements.Count > 0)
            {
                foreach (var iEl in Elements)
                {
                    if (iEl != null && iEl.Main != null)
                    {
                        try
                        {
                            Element oEl = this.CutDocumentsManager.GetPipe(iEl);
                            iEl.Main.ProfileShape =
                                (int) (HangersManager.GetShape(oEl));
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With check4Delete off, reads the project schema into ProjectCutOuts and returns it, or
        /// null if the read throws. With check4Delete on, returns the session copy
        /// check4DeletedCutOuts. The exception is when requestFirstTime is true and no session copy
        /// exists yet: then the local-or-linked storage is read into ProjectCutOuts and returned.
        /// For example, check4Delete true, requestFirstTime false and no session copy returns null.
        /// </summary>
        public PelreLia_CutOuts GetCurentCutOuts(bool requestFirstTime = false)
        {
            if (check4Delete)
            {
                if (requestFirstTime)
                {
                    if (check4DeletedCutOuts == null)
                    {
                        this.ProjectCutOuts =
                            PelreLia_CutOuts.DeserializeSchemaLocalOrLinked(this.CutDocumentsManager.uiApp,
                                ref check4DeleteIsLinkedProjectInfo);
                        return this.ProjectCutOuts;
                    }
                    else
                    {
                        return check4DeletedCutOuts;
                    }
                }
                else
                {
                    return check4DeletedCutOuts;
                }
            }

            try
            {
                this.ProjectCutOuts = PelreLia_CutOuts.DeserializeSchema(this.CutDocumentsManager.uiApp);
                return this.ProjectCutOuts;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes ProjectCutOuts to the project schema unless check4Delete is set. In that mode
        /// only CheckOpeninhsOnClose writes. Any error from the write, including a null
        /// ProjectCutOuts, is swallowed.
        /// </summary>
        public void SetCutOuts(PelreLia_CutOuts cutOuts)
        {
            try
            {
                if (!check4Delete)
                {
                    ProjectCutOuts.SerializeShema(this.CutDocumentsManager.uiApp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts a straight location line into the pair's stored location line and maps it
        /// through the link transforms. Next it fills in width and height vectors for MEP curves
        /// and the category, and runs CheckIntersections. Dimensions and form are filled in only
        /// when that check passes. Returns false when the pair is rejected, with excludeReason set
        /// by the check.
        /// </summary>
        private bool AddData4LocationCurveLine(Line oLine, ref PelreLiaElementPair oElementPair,
            ref ExcludeReason excludeReason, bool overideElementForm = false, bool fromReadHTML = false,
            PelreLia_CutOuts rvtOpenings = null)
        {
            bool bRet = true;
            Transform oLinkTransform = null;
            Transform inverseDocTransform = null;
            
            // Endpoints 0 and 1 of the line become the start and end of the stored location line.
            XYZ ptX = LineUtils.GetEndPoint(oLine, 0);
            XYZ ptY = LineUtils.GetEndPoint(oLine, 1);

            // Transforms are looked up only when the application, the UI document and the current
            // project document are all available. Otherwise the raw endpoints are stored.
            if (this.CutDocumentsManager.uiApp != null && this.CutDocumentsManager.UIDocument != null &&
                this.CutDocumentsManager.CurrentProjectDocument != null)
            {
                Instance inverseDoc = null;
                // Main.oElement must already be set, because its document title is read here and
                // in the loop.
                if (this.CutDocumentsManager.AllDocumentsInfo != null && oElementPair.Main.oElement.Document != null &&
                    !string.IsNullOrWhiteSpace(oElementPair.Main.oElement.Document.Title))
                {
                    // For a pair with a linked file name, the first document containing an element
                    // with the host id supplies oLinkTransform. The document whose title matches
                    // the main element's document, compared case-insensitively, supplies
                    // inverseDoc and ends the loop.
                    foreach (var documentInfo in this.CutDocumentsManager.AllDocumentsInfo)
                    {
                        if (oElementPair.Linked != null && !string.IsNullOrEmpty(oElementPair.Linked.LinkedFileName) &&
                            documentInfo.Doc != null && oLinkTransform == null)
                        {
                            Element el = CollectorUtils.GetElement(documentInfo.Doc, oElementPair.Linked.Id);
                            if (el != null)
                            {
                                oLinkTransform = documentInfo.LinkDocInst.GetTransform();
                            }
                        }

                        if (documentInfo.LinkDocInst != null &&
                            oElementPair.Main.oElement.Document.Title.ToLower() == documentInfo.DocTitle.ToLower())
                        {
                            inverseDoc = documentInfo.LinkDocInst;
                            break;
                        }
                    }
                }

                if (inverseDoc != null)
                {
                    // Only a non-null transform with an origin is used.
                    Transform t = inverseDoc.GetTransform();
                    if (t != null)
                    {
                        if (t.Origin != null)
                        {
                            inverseDocTransform = t;
                        }
                    }
                }
            }

            // The inverse of the host's link transform is applied before the main element's link
            // transform. For example, with only a host link translated by (10,0,0), the endpoint
            // (12,0,0) becomes (2,0,0). With no transforms found, the points pass through
            // unchanged.
            if (oLinkTransform != null)
            {
                ptX = oLinkTransform.Inverse.OfPoint(ptX);
                ptY = oLinkTransform.Inverse.OfPoint(ptY);
            }

            if (inverseDocTransform != null)
            {
                ptX = inverseDocTransform.OfPoint(ptX);
                ptY = inverseDocTransform.OfPoint(ptY);
            }

            // Replaces any earlier location line. X0, Y0, Z0 hold the start point and X1, Y1, Z1
            // hold the end point.
            oElementPair.Main.LocationLine = new CORvtCutLine();
            oElementPair.Main.LocationLine.X0 = ptX.X;
            oElementPair.Main.LocationLine.Y0 = ptX.Y;
            oElementPair.Main.LocationLine.Z0 = ptX.Z;
            oElementPair.Main.LocationLine.X1 = ptY.X;
            oElementPair.Main.LocationLine.Y1 = ptY.Y;
            oElementPair.Main.LocationLine.Z1 = ptY.Z;

            if (oElementPair.Main.oElement != null)
            {
                // Width and height vectors are computed only for MEP curves. They pass through the
                // same two transforms via OfVector, which applies rotation but not translation.
                if (oElementPair.Main.oElement is MEPCurve)
                {
                    InsertElements.InsertElements.MepCurveWHVectors vectors =
                        InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(oElementPair.Main.oElement);
                    if (vectors != null)
                    {
                        if (vectors.WidthVector != null && vectors.HeigthVector != null)
                        {
                            if (oLinkTransform != null)
                            {
                                vectors.WidthVector = oLinkTransform.Inverse.OfVector(vectors.WidthVector);
                                vectors.HeigthVector = oLinkTransform.Inverse.OfVector(vectors.HeigthVector);
                            }

                            if (inverseDocTransform != null)
                            {
                                vectors.WidthVector = inverseDocTransform.OfVector(vectors.WidthVector);
                                vectors.HeigthVector = inverseDocTransform.OfVector(vectors.HeigthVector);
                            }


                            oElementPair.Main.WidthVector = new PelreLiaCutPoint(vectors.WidthVector);
                            oElementPair.Main.HeightVector = new PelreLiaCutPoint(vectors.HeigthVector);
                        }
                    }
                }
            }

            // Records the category id and name from the main element. This runs whether or not the
            // line later passes the checks.
            if (oElementPair.Main.oElement.Category != null)
            {
                oElementPair.Main.InitCategory(oElementPair.Main.oElement.Category.Id.IntegerValue,
                    oElementPair.Main.oElement.Category.Name);
            }

            // Stored cut-outs are handed to the check only when reading from HTML. Otherwise null
            // is passed, so no pair counts as already added.
            if (fromReadHTML)
            {
                bRet = CheckIntersections(ref oElementPair, ref excludeReason, fromReadHTML, rvtOpenings);
            }
            else
            {
                bRet = CheckIntersections(ref oElementPair, ref excludeReason, fromReadHTML, null);
            }

            // Dimensions and form are filled only for pairs that passed the intersection checks.
            if (bRet)
            {
                FillDimmensionsAndElementForm(oElementPair, overideElementForm);
            }

            return bRet;
        }

        /// <summary>
        /// Sets the section dimensions and, when the form is Undefined or overideElementForm is
        /// set, the element form. With the override, CurrentElementForm follows the new form. Revit
        /// elements try pipe diameters first, then conduit diameters, then cable tray height and
        /// width. IFC pairs take both the shape and the dimensions from IFCElementData.
        /// </summary>
        private void FillDimmensionsAndElementForm(PelreLiaElementPair oElementPair, bool overideElementForm)
        {
            if (!oElementPair.IsIFCElement)
            {
                double? oOD = null;
                double? oID = null;

                double? oH = null;
                // Outer and inner diameters come from the pipe helpers. A missing outer diameter
                // sends the element down the conduit and cable tray path.
                oOD = CutDocumentManager.GetPipeOuterDiameter(oElementPair.Main.oElement, false);
                oID = CutDocumentManager.GetPipeInnerDiameter(oElementPair.Main.oElement);

                if (!oOD.HasValue)
                {
                    oOD = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM);
                    oID = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM);
                    // Cable tray height and width are read only when neither conduit diameter
                    // exists. Here height stands in for the first dimension and width for the
                    // second.
                    if (!oOD.HasValue & !oID.HasValue && oElementPair.Main.oElement is CableTray)
                    {
                        oOD = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                            BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
                        oID = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                            BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
                    }

                    // The element length becomes the third dimension. With all three values
                    // present, the form becomes Rectangle, even when the values came from conduit
                    // diameters.
                    oH = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.CURVE_ELEM_LENGTH);
                    if (oOD != null && oID != null && oH != null)
                    {
                        if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                        {
                            oElementPair.Main.ElementForm = CORvtCutElementForm.Rectangle;
                            if (overideElementForm)
                            {
                                oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                            }
                        }

                        oElementPair.Main.InitDimentions(oOD, oID, oH);
                    }
                    else if (oOD != null && oID != null && oElementPair.Main.oElement is CableTray)
                    {
                        if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                        {
                            oElementPair.Main.ElementForm = CORvtCutElementForm.Rectangle;
                            if (overideElementForm)
                            {
                                oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                            }
                        }

                        oElementPair.Main.InitDimentions(oOD, oID, 0);
                    }
                }
                else
                {
                    // Pipe path: the form becomes Cylinder.
                    if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                    {
                        oElementPair.Main.ElementForm = CORvtCutElementForm.Cylinder;
                        if (overideElementForm)
                        {
                            oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                        }
                    }

                    double thicknessValue = 0;
                    // The third dimension is the wall thickness, (OD - ID) / 2. For example, OD
                    // 0.5 and ID 0.4 give 0.05. With no inner diameter, ID becomes 0 and the
                    // thickness stays 0.
                    if (oID.HasValue)
                    {
                        thicknessValue = (double) (oOD - oID) / 2;
                    }
                    else
                    {
                        oID = 0;
                    }

                    // With ShapeLock set, an inner diameter within ±0.0001 of zero is replaced by
                    // the outer one. So OD 0.3 with no ID gives dimensions (0.3, 0.3, 0), because
                    // the thickness was computed before this swap.
                    if (oElementPair.Main.ShapeLock && oID < 0.0001 && oID > -0.0001)
                    {
                        oID = oOD;
                    }

                    oElementPair.Main.InitDimentions(oOD, oID, thicknessValue);
                }
            }
            else
            {
                if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                {
                    // The IFC shape value is cast directly to CORvtCutElementForm, so both must
                    // use the same numbering.
                    oElementPair.Main.ElementForm = (CORvtCutElementForm) oElementPair.IFCElementData.Shape;
                    if (overideElementForm)
                    {
                        oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                    }
                }

                oElementPair.Main.InitDimentions(oElementPair.IFCElementData);
            }
        }

        /// <summary>
        /// Acts only on elements whose category id equals -2008020; other categories get no data.
        /// It stores the spline and the category. A pipe outer diameter gives Cylinder with
        /// dimensions (OD, 0, 0). Otherwise the conduit diameters plus length give Rectangle, and
        /// nothing is set if any of those three is missing. No transforms or intersection checks
        /// are applied.
        /// </summary>
        private void AddData4LocationCurveHermiteSpline(HermiteSpline oHermiteSpline,
            ref PelreLiaElementPair oElementPair,
            bool overideElementForm = false)
        {
            if (oElementPair.Main.oElement.Category.Id.IntegerValue == -2008020)
            {
                oElementPair.Main.HermiteSpline = new PelreLiaHermiteSpline(oHermiteSpline);

                if (oElementPair.Main.oElement.Category != null)
                {
                    oElementPair.Main.InitCategory(oElementPair.Main.oElement.Category.Id.IntegerValue,
                        oElementPair.Main.oElement.Category.Name);
                }

                double? oOD = null;
                oOD = CutDocumentManager.GetPipeOuterDiameter(oElementPair.Main.oElement, false);

                if (!oOD.HasValue)
                {
                    oOD = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM);
                    var oID = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM);
                    var oH = ParameterUtils.GetParameterValueAsDoubleNullable(oElementPair.Main.oElement,
                        BuiltInParameter.CURVE_ELEM_LENGTH);
                    if (oOD != null && oID != null && oH != null)
                    {
                        if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                        {
                            oElementPair.Main.ElementForm = CORvtCutElementForm.Rectangle;
                            if (overideElementForm)
                            {
                                oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                            }
                        }

                        oElementPair.Main.InitDimentions(oOD, oID, oH);
                    }
                }
                else
                {
                    if (oElementPair.Main.ElementForm == CORvtCutElementForm.Undefined || overideElementForm)
                    {
                        oElementPair.Main.ElementForm = CORvtCutElementForm.Cylinder;
                        if (overideElementForm)
                        {
                            oElementPair.Main.CurrentElementForm = oElementPair.Main.ElementForm;
                        }
                    }

                    oElementPair.Main.InitDimentions(oOD, 0, 0);
                }
            }
        }

        /// <summary>
        /// Decides whether the pair's stored line can form an opening in its host and may lengthen
        /// that line in place. Each rejection sets excludeReason and returns false. The checks
        /// cover a horizontal host with a non-vertical line, collinearity with the host, face
        /// walls, missing or partial intersections, non-planar faces and, in PRO mode,
        /// beam-specific geometry.
        /// </summary>
        private bool CheckIntersections(ref PelreLiaElementPair oElementPair, ref ExcludeReason excludeReason,
            bool fromReadHTML = false, PelreLia_CutOuts rvtOpenings = null)
        {
            bool bRet = true;
            List<Face> faces = null;

            XYZ ptX = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                oElementPair.Main.LocationLine.Z0);
            XYZ ptY = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                oElementPair.Main.LocationLine.Z1);
            // The line is rebuilt from the stored location line, which AddData4LocationCurveLine
            // has just written.
            Line oLine = LineUtils.NewLine(ptX, ptY, true);

            Element oHost = CutDocumentsManager.GetHost(oElementPair);
            var firstTry = true;
            if (oHost != null)
            {
                if (ElementChecker.IsHostHorizontalCategory(oHost))
                {
                    // A host in a horizontal category requires a vertical line. A sloped pipe
                    // through a floor-type host is rejected before any intersection work is done.
                    if (!oLine.GetVectorOfCurve().IsVertical())
                    {
                        excludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;
                        return false;
                    }
                }

                // Collinearity with the host's location curve is computed here, but the face-wall
                // test is reported first. A face wall is therefore always excluded as
                // HostIsFaceWall, even when the line is also collinear.
                bRet = !oLine.IsCollinearCurves(oHost.GetLocationCurveCurve());

                if (oHost is FaceWall)
                {
                    excludeReason = ExcludeReason.HostIsFaceWall;
                    return false;
                }

                if (!bRet)
                {
                    excludeReason = ExcludeReason.ParallelToLocationLine;
                    return false;
                }

                var isAlreadyAdded = false;
                // Finds the points where the line hits the host. The faces that were hit come back
                // through the ref list, which later checks read.
                List<XYZ> points = IntersectionUtils.FindIntersectionsMethod(oLine, oHost, ref faces,
                    this.CutDocumentsManager.uiApp);
                // Hosts outside the predefined column-cut categories need exactly two hits. When
                // the hits differ, the line is lengthened by 100, 100 and intersected again.
                if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(oHost.Category.Id.IntegerValue))
                {
                    if ((points == null) || (points != null && points.Count != 2))
                    {
                        if (firstTry)
                        {
                            LineUtils.LengthenLine(ref ptX, ref ptY, 100, 100);
                            oLine = LineUtils.NewLine(ptX, ptY, true);
                            points = IntersectionUtils.FindIntersectionsMethod(oLine, oHost, ref faces,
                                this.CutDocumentsManager.uiApp);
                            if (points != null && points.Count == 2)
                            {
                                XYZ ptOne = points[0];
                                XYZ ptTwo = points[1];
                                // On a two-point retry, the extension is the distance between the
                                // hits plus 2. For example, hits 0.8 apart give 2.8, which is
                                // applied to both ends of the original stored line.
                                var difference = ptOne.DistanceTo(ptTwo) + 2;

                                // Lengthening starts from the stored line, not from the line
                                // already extended by 100.
                                ptX = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                                    oElementPair.Main.LocationLine.Z0);
                                ptY = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                                    oElementPair.Main.LocationLine.Z1);

                                LineUtils.LengthenLine(ref ptX, ref ptY, difference, difference);

                                oElementPair.Main.LocationLine.X0 = ptX.X;
                                oElementPair.Main.LocationLine.Y0 = ptX.Y;
                                oElementPair.Main.LocationLine.Z0 = ptX.Z;
                                oElementPair.Main.LocationLine.X1 = ptY.X;
                                oElementPair.Main.LocationLine.Y1 = ptY.Y;
                                oElementPair.Main.LocationLine.Z1 = ptY.Z;
                                // FullIntersect is cleared because the original line did not reach
                                // through the host. If the retry also misses, the method carries
                                // on and the later checks decide.
                                oElementPair.Main.FullIntersect = false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                PelreLiaElementPair elPAirr = oElementPair;
                // A pair counts as already added when any stored cut-out is equal to it or is a
                // sub-opening of it. This exempts it from some of the rejections below.
                if (rvtOpenings != null && rvtOpenings.CutOuts != null)
                {
                    if (rvtOpenings.CutOuts.Any(x => CutOutComparer.IsEqualOrSubOpening(elPAirr, x.ElementPair)))
                    {
                        isAlreadyAdded = true;
                    }
                }

                try
                {
                    // The final line includes any lengthening done above.
                    XYZ ptXF = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                        oElementPair.Main.LocationLine.Z0);
                    XYZ ptYF = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                        oElementPair.Main.LocationLine.Z1);
                    Line oLineF = LineUtils.NewLine(ptXF, ptYF, true);

                    // In PRO mode, hosts in the column-cut categories are checked against the
                    // beam: collinearity with the beam's location line rejects the pair. The outer
                    // intersection must then give two points and two faces, all of them planar.
                    if (GlobalParametersOpenings.PRO && GlobalParametersOpenings.predefinedColumnCategoriesToCut()
                            .Contains(oHost.Category.Id.IntegerValue))
                    {
                        if (oLineF.CheckLocationLineColinearityWithBeamLocationLine(oHost))
                        {
                            excludeReason = ExcludeReason.ParallelToLocationLine;
                            return false;
                        }

                        var points2 = new List<XYZ>();
                        var faceTrans2 = new List<Tuple<Face, Transform>>();
                        List<PointAndFace> pointAndFaces = null;
                        CommonForPROandSimple.GetOuterIntersectionDataFromBeamByColumn(this.CutDocumentsManager.uiApp,
                            oHost, oLineF, ref points2,
                            ref faceTrans2, ref pointAndFaces);
                        if (points2 != null && points2.Count == 2 && faceTrans2 != null && faceTrans2.Count == 2)
                        {
                            foreach (var t in faceTrans2)
                            {
                                if (t.Item1 != null)
                                {
                                    if (!(t.Item1 is PlanarFace))
                                    {
                                        excludeReason = ExcludeReason.IntersectingCylindrical;
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Missing beam intersections are tolerated only for openings already
                            // recorded.
                            if (!isAlreadyAdded)
                            {
                                excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                                return false;
                            }
                        }
                    }
                    else if (oHost is Wall)
                    {
                        bRet = !oLine.IsCollinearCurves(oHost.GetLocationCurveCurve());

                        if (!bRet)
                        {
                            excludeReason = ExcludeReason.ParallelToLocationLine;
                            return false;
                        }

                        // Wall intersections are recomputed. Unless LIGHT is set, zero or one hit
                        // falls back to intersecting the face planes.
                        List<XYZ> points2 = IntersectionUtils.FindIntersectionsMethod(oLine, oHost, ref faces,
                            this.CutDocumentsManager.uiApp);
                        if (!GlobalParametersOpenings.LIGHT)
                        {
                            if (points2 == null || (points2 != null && (points2.Count == 0 || points2.Count == 1)))
                            {
                                CommonForPROandSimple.FindIntersectionDataByPlanes(oHost, ref faces,
                                    LineUtils.NewLine(ptX, ptY, true),
                                    ref points2);
                            }
                        }

                        if (points2 != null && points2.Count == 2)
                        {
                            Wall oWall = oHost as Wall;
                            double wallWidth = 0.0;
                            foreach (var item in oWall.WallType.GetCompoundStructure().GetLayers())
                            {
                                if (item != null)
                                {
                                    wallWidth += item.Width;
                                }
                            }
                        }
                        else
                        {
                            bRet = !oLine.IsCollinearCurves(oHost.GetLocationCurveCurve());

                            if (!bRet)
                            {
                                excludeReason = ExcludeReason.ParallelToLocationLine;
                                return false;
                            }
                        }

                        // When reading from HTML, a wall hit that did not produce exactly two
                        // faces fails. The exception is a stored cut-out equal to the pair under
                        // either comparison.
                        if (!(faces.Count == 2) & fromReadHTML)
                        {
                            if (!isAlreadyAdded)
                            {
                                try
                                {
                                    PelreLiaElementPair elPAirr2 = oElementPair;
                                    if (rvtOpenings != null && rvtOpenings.CutOuts != null)
                                    {
                                        if (rvtOpenings.CutOuts.Any(x => CutOutComparer.IsEqual(x.ElementPair, elPAirr2)))
                                        {
                                            isAlreadyAdded = true;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }

                            if (!isAlreadyAdded)
                            {
                                bRet = false;
                            }
                        }
                    }

                    try
                    {
                        // For hosts outside the column-cut categories, any non-planar face among
                        // those that were hit rejects the pair as IntersectingRuledFace.
                        if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut()
                                .Contains(oHost.Category.Id.IntegerValue))
                        {
                            if (faces != null && faces.Count > 0)
                            {
                                if (faces.Any(x => !(x is PlanarFace)))
                                {
                                    excludeReason = ExcludeReason.IntersectingRuledFace;
                                    return false;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Reached when the manager finds no host for the pair.
                excludeReason = ExcludeReason.NotSupportedHost;
            }

            return bRet;
        }

        /// <summary>
        /// Computes an insertion point for each pair from its stored location line. The host is
        /// looked up by Linked.Id. Walls are checked first, then CeilingAndFloor or Floor types,
        /// then category ids -2000038 and -2000035 for the floor routine, and -2001320 and -2001330
        /// for the framing routine. Other hosts are left unchanged.
        /// </summary>
        public void CalculateInsertionPoints(bool calculateMiddlePointForFloorsCeilingRoofs = false)
        {
            if (Elements != null && Elements.Count > 0)
            {
                foreach (var elementPair in Elements)
                {
                    Element oHostElement =
                        CollectorUtils.GetElement(this.CutDocumentsManager.uiApp, elementPair.Linked.Id);
                    if (oHostElement != null)
                    {
                        if (oHostElement is Wall)
                        {
                            CalculateInsertionPointForWall(elementPair, oHostElement);
                        }
                        else if (oHostElement is CeilingAndFloor || oHostElement is Floor)
                        {
                            CalculateInsertionPointInFloorCeilingRoof(elementPair, oHostElement,
                                calculateMiddlePointForFloorsCeilingRoofs);
                        }

                        else if (oHostElement.Category != null && oHostElement.Category.Id != ElementId.InvalidElementId)
                        {
                            if (oHostElement.Category.Id.IntegerValue == -2000038 ||
                                oHostElement.Category.Id.IntegerValue == -2000035)
                            {
                                CalculateInsertionPointInFloorCeilingRoof(elementPair, oHostElement,
                                    calculateMiddlePointForFloorsCeilingRoofs);
                            }
                            else if (oHostElement.Category.Id.IntegerValue == -2001320 ||
                                     oHostElement.Category.Id.IntegerValue == -2001330)
                            {
                                CalculateInsertionPointForStructuralFraming(elementPair, oHostElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the insertion point to the midpoint of the two wall hits. For example, hits (0,0,0)
        /// and (0,1,0) give (0,0.5,0). Unless LIGHT is set, zero or one hit falls back to plane
        /// intersection. Any count other than two leaves the point unchanged.
        /// </summary>
        private void CalculateInsertionPointForWall(PelreLiaElementPair oElementPair, Element oHostElement)
        {
            XYZ ptX = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                oElementPair.Main.LocationLine.Z0);
            XYZ ptY = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                oElementPair.Main.LocationLine.Z1);
            Line oLineF = LineUtils.NewLine(ptX, ptY, true);
            List<Face> oFaces = null;
            var points = IntersectionUtils.FindIntersectionsMethod(oLineF, oHostElement, ref oFaces,
                this.CutDocumentsManager.uiApp);

            if (!GlobalParametersOpenings.LIGHT)
            {
                if (points == null || (points != null && (points.Count == 0 || points.Count == 1)))
                {
                    CommonForPROandSimple.FindIntersectionDataByPlanes(oHostElement, ref oFaces,
                        oLineF,
                        ref points);
                }
            }

            if (points != null && points.Count == 2)
            {
                XYZ centerPoint = (points[0] + points[1]) / 2;
                oElementPair.Main.CalculatedInsertPoint = new PelreLiaCutPoint(centerPoint);
            }
        }

        /// <summary>
        /// Starts from the midpoint of the two hits. Unless
        /// calculateMiddlePointForFloorsCeilingRoofs is set, it projects that point onto the first
        /// hit face and lets GetPointAndFaceForRoofFloor move it through the ref argument. With the
        /// flag set, the plain midpoint is stored.
        /// </summary>
        private void CalculateInsertionPointInFloorCeilingRoof(PelreLiaElementPair oElementPair, Element oHostElement,
            bool calculateMiddlePointForFloorsCeilingRoofs)
        {
            List<Face> oFaces = null;
            XYZ ptX = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                oElementPair.Main.LocationLine.Z0);
            XYZ ptY = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                oElementPair.Main.LocationLine.Z1);
            Line oLine = LineUtils.NewLine(ptX, ptY, true);
            var points = IntersectionUtils.FindIntersectionsMethod(oLine, oHostElement, ref oFaces,
                this.CutDocumentsManager.uiApp);
            if (!GlobalParametersOpenings.LIGHT)
            {
                if (points == null || (points != null && (points.Count == 0 || points.Count == 1)))
                {
                    CommonForPROandSimple.FindIntersectionDataByPlanes(oHostElement, ref oFaces, oLine, ref points);
                }
            }

            if (points != null && points.Count == 2)
            {
                PlanarFace pFace = oFaces[0] as PlanarFace;
                XYZ normal = new XYZ(0, 0, 0);
                CylindricalFace cFace = null;
                if (pFace == null)
                {
                    cFace = oFaces[0] as CylindricalFace;
                    if (cFace != null)
                    {
                        cFace.ComputeNormal(new UV());
                    }
                }

                if (pFace != null)
                {
                    normal = pFace.FaceNormal;
                }

                XYZ centerPoint = (points[0] + points[1]) / 2;
                if (!calculateMiddlePointForFloorsCeilingRoofs)
                {
                    XYZ p2 = ProjectionUtils.GetPointProjected(oFaces[0], centerPoint);
                    if (p2 != null)
                    {
                        centerPoint = p2;
                    }

                    Face face = CommonForPROandSimple.GetPointAndFaceForRoofFloor(oFaces, points, ref centerPoint);
                    if (face != null)
                    {
                        if (face is PlanarFace)
                        {
                            var planarFace = face as PlanarFace;
                            normal = planarFace.FaceNormal;
                        }
                    }
                }

                oElementPair.Main.CalculatedInsertPoint = new PelreLiaCutPoint(centerPoint);
            }
        }

        /// <summary>
        /// Skips lines collinear with the beam's location line and otherwise gathers the beam's
        /// outer intersection points and faces.
        /// </summary>
        private void CalculateInsertionPointForStructuralFraming(PelreLiaElementPair oElementPair, Element oHostElement)
        {
            XYZ ptX = new XYZ(oElementPair.Main.LocationLine.X0, oElementPair.Main.LocationLine.Y0,
                oElementPair.Main.LocationLine.Z0);
            XYZ ptY = new XYZ(oElementPair.Main.LocationLine.X1, oElementPair.Main.LocationLine.Y1,
                oElementPair.Main.LocationLine.Z1);
            Line oLineF = LineUtils.NewLine(ptX, ptY, true);
            if (!oLineF.CheckLocationLineColinearityWithBeamLocationLine(oHostElement))
            {
                var points2 = new List<XYZ>();
                var faceTrans2 = new List<Tuple<Face, Transform>>();
                BeamUtils.GetOuterIntersectionDataFromBeam(this.CutDocumentsManager.uiApp,
                    oHostElement, oLineF, ref points2,
                    ref faceTrans2);
                if (points2 != null && points2.Count == 2 && faceTrans2 != null && faceTrans2.Count == 2)
                {
                    var firstPoint = points2[0];
                }
            }
        }

        /// <summary>
        /// Keeps a pair only when its element's category is in cuttingCategories or its main
        /// category id is in categoriesToCut. All other pairs are removed, including pairs whose
        /// element cannot be found or whose category is missing or invalid. A null list matches
        /// nothing, so two null lists remove every pair.
        /// </summary>
        public void FilterCuttingElements(List<int> cuttingCategories, List<int> categoriesToCut)
        {
            var lDel = new List<PelreLiaElementPair>();
            foreach (var sPair in Elements)
            {
                if (sPair != null)
                {
                    Element cuttingElement = this.CutDocumentsManager.GetPipe(sPair);
                    var filterThrough = true;
                    // The stored main category id is an int, so it is compared with the integer
                    // value of InvalidElementId.
                    if (sPair.Main.Category != null &&
                        sPair.Main.Category.Id != ElementId.InvalidElementId.IntegerValue)
                    {
                        if (cuttingElement != null && cuttingElement.Category != null &&
                            cuttingElement.Category.Id != ElementId.InvalidElementId)
                        {
                            if (cuttingCategories != null)
                            {
                                if (cuttingCategories.Contains(cuttingElement.Category.Id.IntegerValue))
                                {
                                    filterThrough = false;
                                }
                            }

                            if (categoriesToCut != null)
                            {
                                if (categoriesToCut.Contains(sPair.Main.Category.Id))
                                {
                                    filterThrough = false;
                                }
                            }
                        }
                    }

                    if (filterThrough)
                    {
                        lDel.Add(sPair);
                    }
                }
            }

            foreach (var del in lDel)
            {
                if (del != null)
                {
                    Elements.Remove(del);
                }
            }
        }

        /// <summary>
        /// Removes the pairs whose resolved element CutDocumentsManager reports as linked. Removal
        /// happens after the scan so the enumeration stays valid.
        /// </summary>
        public void FilterOutLinkedElements()
        {
            var lDel = new List<PelreLiaElementPair>();
            foreach (var sPair in Elements)
            {
                if (sPair != null)
                {
                    Element cuttingElement = this.CutDocumentsManager.GetPipe(sPair);
                    if (CutDocumentsManager.IsElementLinked(cuttingElement))
                    {
                        lDel.Add(sPair);
                    }
                }
            }

            foreach (var del in lDel)
            {
                if (del != null)
                {
                    Elements.Remove(del);
                }
            }
        }

        /// <summary>
        /// Looks up each pair's host by Linked.Id and removes the pair when the host's family and
        /// type name is not in supportedTypeNames. The comparison is an exact, case-sensitive
        /// Contains. Pairs whose host cannot be found are kept.
        /// </summary>
        public void FilterOutElementTypesByFamilyAndTypeName(List<string> supportedTypeNames)
        {
            var lDel = new List<PelreLiaElementPair>();
            foreach (var sPair in Elements)
            {
                if (sPair != null)
                {
                    Element cuttingElement =
                        CollectorUtils.GetElement(this.CutDocumentsManager.uiApp, sPair.Linked.Id);
                    if (cuttingElement != null)
                    {
                        string sFamTypeName =
                            ElementInfoUtils.GetFamilyAndTypeName(cuttingElement, false);
                        if (!supportedTypeNames.Contains(sFamTypeName))
                        {
                            lDel.Add(sPair);
                        }
                    }
                }
            }

            foreach (var del in lDel)
            {
                if (del != null)
                {
                    Elements.Remove(del);
                }
            }
        }

        /// <summary>
        /// Merges the session copy into freshly read storage when check4Delete is set. Stored
        /// entries whose Id is missing from the session are dropped, session entries missing from
        /// storage are added, and entries marked changedInSession replace their stored version. The
        /// result is then written back to the same local or linked location. For example, stored
        /// {1,2,3} and session {2,3,4} with 3 changed give {2, session 3, 4}.
        /// </summary>
        public void CheckOpeninhsOnClose()
        {
            if (check4Delete)
            {
                if (check4DeletedCutOuts != null)
                {
                    PelreLia_CutOuts cutOuts =
                        PelreLia_CutOuts.DeserializeSchemaLocalOrLinked(this.CutDocumentsManager.uiApp,
                            ref check4DeleteIsLinkedProjectInfo);
                    if (cutOuts != null)
                    {
                        // The loop runs backwards so that RemoveAt does not shift the entries
                        // still to be visited.
                        for (var i = cutOuts.CutOuts.Count - 1; i >= 0; i--)
                        {
                            var cutOutPI = cutOuts.CutOuts[i];
                            if (cutOutPI != null)
                            {
                                if (!check4DeletedCutOuts.CutOuts.Any(x => x.Id == cutOutPI.Id))
                                {
                                    cutOuts.CutOuts.RemoveAt(i);
                                }
                            }
                        }

                        foreach (var cutOut in check4DeletedCutOuts.CutOuts)
                        {
                            if (cutOut != null)
                            {
                                if (!cutOuts.CutOuts.Any(x => x.Id == cutOut.Id))
                                {
                                    cutOuts.CutOuts.Add(cutOut);
                                }
                            }
                        }

                        foreach (var cutOut in check4DeletedCutOuts.CutOuts)
                        {
                            try
                            {
                                if (cutOut.changedInSession)
                                {
                                    // After the add step, every non-null session entry has a
                                    // stored match, so FindIndex finds it. A failure for one entry
                                    // is swallowed and the rest still get replaced.
                                    int cutOutIndex = cutOuts.CutOuts.FindIndex(x => x.Id == cutOut.Id);
                                    cutOuts.CutOuts[cutOutIndex] = cutOut;
                                }
                            }
                            catch
                            {
                            }
                        }

                        cutOuts.SerializeShemaLocalOrLinked(this.CutDocumentsManager.CurrentProjectDocument,
                            check4DeleteIsLinkedProjectInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Removes each non-null entry from Elements. List.Remove removes only the first equal
        /// occurrence, and entries not present are ignored.
        /// </summary>
        public void RemoveElements(List<PelreLiaElementPair> lDelete)
        {
            foreach (var el in lDelete)
            {
                if (el != null)
                {
                    Elements.Remove(el);
                }
            }
        }
    }
}
