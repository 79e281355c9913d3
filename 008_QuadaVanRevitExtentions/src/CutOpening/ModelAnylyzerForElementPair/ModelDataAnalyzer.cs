/*
 * Matches pairs of a cutting element (pipe, duct, beam, IFC element, window or door) and a host
 * (wall, floor, column, and so on) against the open Revit model, and prepares them for inserting
 * openings or dampers. Pairs persisted in the project go into InsertedPairs, and pairs read from
 * an HTML or XML report go into _readPairs (ReadPairs). The analysis methods then resolve each
 * cutting element, store its location line and width/height vectors in project coordinates, test
 * how it crosses the host, and fill in dimensions and shape. Rejected pairs are either removed
 * from the list or sorted into report lists owned by the caller, with an exclusion category and
 * reason. Every instance method goes through DocManager, which the constructor creates, so pairs
 * must be read before AnalyzeHtmlData or the filter methods are called. Structural openings follow
 * a separate path: windows and doors from every document are matched to nearby walls of the
 * current project through bounding-box searches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ac.Mui;
using QuadaVan.Revit.Extentions.Common;
using QuadaVan.Revit.Extentions.CutOpening.HelperClasses;
using QuadaVan.Revit.Extentions.CutOpening.HtmlParser;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData.StructuralOpeningsConfig;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.Extentions.InsertElements;
using QuadaVan.Geometry;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.MepUtils;
using QuadaVan.Utilities;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Line = Autodesk.Revit.DB.Line;
using QuadaVan.Utilities.AppDomainUtils;
using Instance = Autodesk.Revit.DB.Instance;
using Document = Autodesk.Revit.DB.Document;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;

namespace QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair
{
  /// <summary>
  /// Holds the pair lists for one session and runs every check against the document manager it
  /// creates in its constructor.
  /// </summary>
  public class ModelDataAnalyzer
  {
    public List<DocumentInfo> SelectedLinkedDocumentInformationData;

    public WorkMode Mode;

    /// <summary>
    /// Backing field of DocManager; the structural-opening and insertion-point methods use it
    /// directly, while the other methods go through the property.
    /// </summary>
    CutDocumentManager _docManager;

		/// <summary>
		/// GetModelData adds to this list, and never clears it, each pair whose cutting element
		/// cannot be found in the model. AnalyzeHtmlData reports these pairs, removes them from
		/// _readPairs and then replaces the list with a new empty one.
		/// </summary>
		public List<ElementPair> _itemsNotInModel = new List<ElementPair>();

		#region damper

		/// <summary>
		/// Loads the damper pairs stored in the project and keeps only those whose damper
		/// DocManager can still resolve. When any pair is dropped, the pruned list is written back
		/// through the modeless task executor. InsertedPairs is replaced only when at least one
		/// pair survives, so if every stored damper is gone the previous InsertedPairs stays in
		/// place.
		/// </summary>
		public void ExtractExistingDampersFromDocument()
    {
      List<ElementPair> exisitingPairs = DampersCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);

      if (!exisitingPairs.IsNullOrEmpty())
      {
        // Remove pairs with inexistent "Host Element"
        if (exisitingPairs.RemoveAll(x => DocManager.GetDamper(x) == null) > 0)
        {
          // Persistence is rewritten only when RemoveAll reports at least one removal, which
          // avoids a transaction when nothing changed.
          TaskExecutor.ExecuteTaskModalOrModless(() => UpdateDampersPersistance(exisitingPairs), ModelessDomainName);
        }

        if (!exisitingPairs.IsNullOrEmpty())
        {
          InsertedPairs = exisitingPairs;
        }
      }
    }

    /// <summary>
    /// Saves the given damper pairs inside one transaction. Any exception is swallowed, and if the
    /// start or the save throws, the commit is skipped.
    /// </summary>
    public void UpdateDampersPersistance(List<ElementPair> pairs)
    {
      try
      {
        DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
        DampersCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
        DocManager.CommitTransaction();
      }
      catch { }
    }

    /// <summary>
    /// Thin wrapper over DocManager that resolves the Revit elements of damper pairs. Exceptions
    /// are swallowed, so some pairs may be left only partly resolved.
    /// </summary>
    public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
    {
      try
      {
        DocManager.CollectElementsForDamperElementPairs(elementPairs);
      }
      catch { }
    }

    /// <summary>
    /// Rebuilds the list of cutting elements for each inserted damper from the MEP curves attached
    /// to its two connectors. First it removes every entry whose GUID differs from the pair's
    /// original cutting element, then it appends one CuttingElement per connected curve with its
    /// location line extracted. Calling it again therefore replaces the connector entries instead
    /// of adding more. Pairs without a placed damper (null oElement) are skipped.
    /// </summary>
    public void CollectCuttingElementsForInsertedDampers(List<ElementPair> elementPairs)
    {
      if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
      {
        foreach (ElementPair pair in elementPairs)
        {
          if (pair != null && pair.oElement != null)
          {
            List<MEPCurve> startEndCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(pair.oElement);

            // When the damper has no connected curves, the existing CuttingElements list is left
            // unchanged.
            if (!CollectionUtils.IsNullOrEmptyIList(startEndCurves))
            {
              pair.CuttingElements.RemoveAll(x => x.GUID != pair.CuttingElement.OriginalGUID);

              foreach (MEPCurve mepCurve in startEndCurves)
              {
                CuttingElement cuttingElement = new CuttingElement(mepCurve);
                cuttingElement.ExtractLocationLine();
                pair.CuttingElements.Add(cuttingElement);
              }
            }
          }
        }
      }
    }

    #endregion

    #region opening

    /// <summary>
    /// Opening counterpart of ExtractExistingDampersFromDocument: it reads stored opening pairs,
    /// drops those whose opening DocManager can no longer find, writes the pruned list back when
    /// anything was dropped, and replaces InsertedPairs only when something remains.
    /// </summary>
    public void ExtractExistingPairsFromDocument()
    {
      List<ElementPair> exisitingPairs = ElementPairCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);

      if (!exisitingPairs.IsNullOrEmpty())
      {
        // Remove pairs with inexistent "Host Element"
        if (exisitingPairs.RemoveAll(x => DocManager.GetOpening(x) == null) > 0)
        {
          TaskExecutor.ExecuteTaskModalOrModless(() => UpdateOpeningPersistance(exisitingPairs), ModelessDomainName);
        }

        if (!exisitingPairs.IsNullOrEmpty())
        {
          InsertedPairs = exisitingPairs;
        }
      }
    }

    /// <summary>
    /// Saves opening pairs inside a single transaction. Exceptions are swallowed, and the commit is
    /// skipped when the start or the save throws.
    /// </summary>
    public void UpdateOpeningPersistance(List<ElementPair> pairs)
    {
      try
      {
        DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
        ElementPairCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
        DocManager.CommitTransaction();
      }
      catch { }
    }

    /// <summary>
    /// Convenience overload that passes null lists by reference, for callers that need only the
    /// success flag.
    /// </summary>
    public bool ReadHtmlAndExtractElementPairs(string filePath)
    {
      List<ElementPair> notFoundElements = null;
      List<ElementPair> notSuportedElements = null;

      return ReadHtmlAndExtractElementPairs(filePath, ref notFoundElements, ref notSuportedElements);
    }

    /// <summary>
    /// The parser writes the pairs it reads straight into _readPairs through the ref argument, so
    /// ReadPairs shows the result as soon as this returns. The return value is the parser's own
    /// result.
    /// </summary>
    public bool ReadHtmlAndExtractElementPairs(string filePath, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
    {
      MepHtmlParser htmlParser = new MepHtmlParser(DocManager);

      if (htmlParser.ReadHtml(ref _readPairs, filePath, ref notFoundElements, ref notSupportedElements))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Reconciles the two lists after an HTML read. First, inserted pairs that no read pair equals
    /// or contains as a sub-opening are removed. Then every read pair already covered by a
    /// remaining inserted pair is removed. Both calls pass the read pair first. The result:
    /// InsertedPairs keeps only openings still present in the report, and ReadPairs keeps only new
    /// ones. If either list is empty, nothing changes, so an empty report leaves InsertedPairs
    /// whole.
    /// </summary>
    public void FilterReadPairsByAlreadyInsertedForHtmRead()
    {
      if (!InsertedPairs.IsNullOrEmpty() && !ReadPairs.IsNullOrEmpty())
      {
        InsertedPairs.RemoveAll(x => !ReadPairs.Any(i => ElementPair.IsEqualOrSubOpening(i, x)));

        if (!InsertedPairs.IsNullOrEmpty())
        {
          ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPair.IsEqualOrSubOpening(x, i)));
        }
      }
    }

    /// <summary>
    /// XML variant of the reconciliation. It marks inserted pairs instead of deleting them.
    /// </summary>
    public void FilterReadPairsByAlreadyInsertedForXMLRead()
    {
      if (!InsertedPairs.IsNullOrEmpty() && !ReadPairs.IsNullOrEmpty())
      {
        // Every inserted pair's session state is reset first, so a NotFoundInReadFile mark from an
        // earlier read does not carry over. The reset runs only when both lists are non-empty.
        InsertedPairs.ForEach(x => x.PairStateTypeInSession = ElementChangeType.None);

        InsertedPairs.ForEach(x => 
        {
          if (!ReadPairs.Any(i => ElementPair.IsEqualOrSubOpening(i, x)))
          {
            x.PairStateTypeInSession = ElementChangeType.NotFoundInReadFile;
          }
        });

        if (!InsertedPairs.IsNullOrEmpty())
        {
          // Read pairs already covered by an inserted pair are dropped, so only new pairs remain
          // to be analyzed.
          ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPair.IsEqualOrSubOpening(x, i)));
        }
      }
    }

    /// <summary>
    /// Runs the full HTML pipeline on _readPairs: resolve and check each pair against the model,
    /// remove duplicates and foundation hosts, show the summary logger, report missing elements,
    /// and show the exclusion log. It returns false when nothing was read, when every pair was
    /// removed by GetModelData, or when the summary logger returns false. Otherwise it returns
    /// true, even if some pairs were dropped along the way.
    /// </summary>
    public bool AnalyzeHtmlData()
    {
      if (!CollectionUtils.IsNullOrEmpty(_readPairs))
      {
        // GetModelData may remove pairs from _readPairs, which is why the list is checked for
        // emptiness again right after.
        GetModelData(ref _readPairs);

        if (CollectionUtils.IsNullOrEmpty(_readPairs))
        {
          return false;
        }

        bool notSupportedHostElements = false;

        // The flag is set only when every remaining pair has an unsupported foundation host; the
        // logger uses it to choose its message.
        CleanCutElementsFromDublicatesAndNotSupportedElements(_readPairs, ref notSupportedHostElements);

        if (!CutOpeningLogUtility.ShowLoggerFromReadHTML(null, _readPairs.Count, notSupportedHostElements, ConfigAppDomain.GetComponentName()))
        {
          return false;
        }

        if(!CollectionUtils.IsNullOrEmpty(_itemsNotInModel))
        {
          // Missing pairs are still in _readPairs here, so equal counts are treated as meaning
          // none of the read pairs was found. For example, 10 read and 3 missing gives the "some
          // missing" message with 3; 10 read and 10 missing gives the "all missing" message.
          if (_itemsNotInModel.Count == _readPairs.Count)
          {
            MessageBox.Show(Localization.GetString("messageAllHtmlElementsMissing"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
          else
          {
            MessageBox.Show(string.Format(Localization.GetString("messageSomeElementsMissing"), _itemsNotInModel.Count), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }

          RemoveElements(_readPairs, _itemsNotInModel);

          // Cleared so that the next analysis does not report these pairs again.
          _itemsNotInModel = new List<ElementPair>();
        }

        // The Logger holds the lines written by WriteLineIfNeeded during GetModelData. The
        // exclusion report is shown only if something was written.
        if (Logger.HasEntries())
        {
          CutOpeningLogUtility.ShowLogger(null, Localization.GetString("messageExcludedElemenetsFoundReport"), ConfigAppDomain.GetComponentName());
        }

        return true;
      }
      return false;
    }

    /// <summary>
    /// Resolves and checks each pair against the model, then removes rejected pairs from the list
    /// passed in. A joined opening is checked through its lowest-level sub-openings. The cutting
    /// element is found from the cached oElement, then through DocManager.GetPipe, then, for IFC
    /// elements, by matching the IFC_GUID parameter. Missing elements go to _itemsNotInModel and
    /// stay in the list. Unsupported or IFC-typed elements and null entries are collected in
    /// filteredElementPairs. Pairs that fail CheckIntersections are collected in
    /// elementPairsToDelete. Both groups are removed only after the loop, because changing a
    /// List&lt;T&gt; while enumerating it throws.
    /// </summary>
    public void GetModelData(ref List<ElementPair> elementPairsToAnalyze)
    {
      List<ElementPair> filteredElementPairs = new List<ElementPair>();
      List<ElementPair> elementPairsToDelete = new List<ElementPair>();
      // The IFC elements are fetched lazily, at most once per call, and only when an IFC cutting
      // element cannot be resolved another way.
      List<Element> IFCElements = null;

      foreach (ElementPair oElementPair in elementPairsToAnalyze)
      {
        // True means keep the pair. Only a failed intersection check sets it to false.
        bool checkForPairDeletion = true;

        if (oElementPair != null)
        {
          List<ElementPair> checkedElementPairList = new List<ElementPair> { oElementPair };

          // For a joined opening, each lowest-level sub-opening is checked on its own; if that
          // list comes back empty, the joined pair itself is checked.
          if (ElementPair.IsOpeningJoined(oElementPair))
          {
            List<ElementPair> tempList = ElementPair.GetLowestLevelOpenings(oElementPair);

            if (!CollectionUtils.IsNullOrEmpty(tempList))
            {
              checkedElementPairList = tempList;
            }
          }

          foreach (ElementPair elementPair in checkedElementPairList)
          {
            Element oCuttingElement = null;

            if (elementPair.CuttingElement.oElement != null)
            {
              oCuttingElement = elementPair.CuttingElement.oElement;
            }
            else
            {
              oCuttingElement = DocManager.GetPipe(elementPair);
            }

            if (oCuttingElement == null && elementPair.CuttingElement.IsIFCElement)
            {
              if (IFCElements == null)
              {
                IFCElements = DocManager.GetIfcElements();
              }

              // First throws when no IFC element has a matching GUID, and it also throws on a null
              // list. The empty catch leaves oCuttingElement null, so the pair is then treated as
              // not in the model.
              try
              {
                oCuttingElement = IFCElements.First(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPair.CuttingElement.IFC_GUID);
              }
              catch { }
            }

            if (oCuttingElement == null)
            {
              _itemsNotInModel.Add(elementPair);
              continue;
            }

            // Unsupported cutting elements are logged and silently dropped from the list instead
            // of being reported as missing.
            if (!ElementChecker.IsTypeSupported(oCuttingElement))
            {
              filteredElementPairs.Add(elementPair);

              CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, oCuttingElement);

              continue;
            }

            // An oElement that was already assigned is kept; only elements found by lookup are
            // stored on the pair.
            if (elementPair.CuttingElement.oElement == null)
            {
              elementPair.CuttingElement.oElement = oCuttingElement;
            }

            // The stored GUID is overwritten with the resolved element's UniqueId, so later
            // lookups refer to the element actually found in this model.
            elementPair.CuttingElement.GUID = oCuttingElement.UniqueId;

            if (ElementPair.IsElementIFCElement(oCuttingElement, elementPair))
            {
              CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, oCuttingElement);
              filteredElementPairs.Add(elementPair);

              continue;
            }

            // If reading the insulation thickness fails, the exception is swallowed and the pair
            // keeps its previous InsulationThickness.
            try
            {
              double ThickessInApiUnits = 0;

              CommonOpening.GetInsullationThicknessApiUnits(oCuttingElement, out ThickessInApiUnits);
              elementPair.CuttingElement.InsulationThickness = ThickessInApiUnits;
            }
            catch { }

            ExcludeReason excludeReason = ExcludeReason.NotExcluded;

            // Model elements use their own location curve. A straight line gets location data, an
            // intersection check and, if kept, dimensions. A Hermite spline (flex curve) gets
            // spline data only, with no intersection check, so the pair is kept. Any other curve,
            // or none, leaves the pair unchanged and kept.
            if (!elementPair.CuttingElement.IsIFCElement)
            {
              Curve locatinCurve = CutDocumentManager.GetLocationCurveCurve(oCuttingElement);

              if (locatinCurve is Line)
              {
                AddData4LocationCurveLine(locatinCurve as Line, elementPair);

                checkForPairDeletion = CheckIntersections(elementPair, ref excludeReason);

                if (checkForPairDeletion)
                {
                  FillDimmensionsAndElementForm(elementPair);
                }

                CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, oCuttingElement);
              }
              else if (locatinCurve is HermiteSpline)
              {
                HermiteSpline locaionCurveHermiteSpline = locatinCurve as HermiteSpline;

                AddData4LocationCurveHermiteSpline(locaionCurveHermiteSpline, elementPair);
              }
            }
            else
            {
              // IFC elements have no usable model location, so the line is rebuilt from the
              // location points stored with the pair. If no line can be built, the pair is kept
              // without location data.
              Line line = elementPair.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ(DocManager.CurrentProjectDocument);

              if (line != null)
              {
                AddData4LocationCurveLine(line, elementPair);

                checkForPairDeletion = CheckIntersections(elementPair, ref excludeReason);

                if (checkForPairDeletion)
                {
                  FillDimmensionsAndElementForm(elementPair);
                }

                CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, oCuttingElement);
              }
            }

            if (!checkForPairDeletion)
            {
              elementPairsToDelete.Add(elementPair);
            }
          }
        }
        else
        {
          filteredElementPairs.Add(oElementPair);
        }
      }

      // Rejected pairs are removed before filtered ones. RemoveElements skips null entries in the
      // delete list, so null pairs are left in the list.
      RemoveElements(elementPairsToAnalyze, elementPairsToDelete);
      RemoveElements(elementPairsToAnalyze, filteredElementPairs);
    }

    /// <summary>
    /// Report variant of AnalyzeHtmlData. Rejected pairs are not dropped silently; they get an
    /// exclusion category and reason and are added to the caller's lists. Those lists must be
    /// non-null, because entries are added to them without a check. Duplicates are removed from
    /// _readPairs at the end.
    /// </summary>
    public void AnalyzeHtmlDataForReport(ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements, ref List<ElementPair> notSupportedIntersection,
                                         ref List<ElementPair> intersectionNotFound)
    {
      if (!CollectionUtils.IsNullOrEmpty(_readPairs))
      {
        GetModelDataForReport(ref _readPairs, ref notFoundElements, ref notSupportedElements, ref notSupportedIntersection, ref intersectionNotFound);

        CleanDublicates(_readPairs);
      }
    }

    /// <summary>
    /// Checks each pair like GetModelData but sorts failures into report lists. Pairs missing in
    /// the model go to notFoundElements, unsupported elements or hosts go to notSupportedElements,
    /// and intersection failures go to the two intersection lists through
    /// CheckIntersectionForElementPair. Unlike GetModelData, it also validates the host and never
    /// removes rejected pairs from elementPairsToAnalyze; only null entries are removed. Each
    /// rejected pair therefore stays in the analyzed list and also appears in one report list.
    /// </summary>
    public void GetModelDataForReport(ref List<ElementPair> elementPairsToAnalyze, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements, 
                                      ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
    {
      if (!CollectionUtils.IsNullOrEmptyIList(elementPairsToAnalyze))
      {
        List<ElementPair> filteredElementPairs = new List<ElementPair>();
        List<Element> IFCElements = null;

        foreach (ElementPair oElementPair in elementPairsToAnalyze)
        {
          if (oElementPair != null)
          {
            List<ElementPair> checkedElementPairList = new List<ElementPair> { oElementPair };

            if (ElementPair.IsOpeningJoined(oElementPair))
            {
              List<ElementPair> tempList = ElementPair.GetLowestLevelOpenings(oElementPair);

              if (!CollectionUtils.IsNullOrEmpty(tempList))
              {
                checkedElementPairList = tempList;
              }
            }

            foreach (ElementPair elementPair in checkedElementPairList)
            {
              Element oCuttingElement = null;

              if (elementPair.CuttingElement.oElement != null)
              {
                oCuttingElement = elementPair.CuttingElement.oElement;
              }
              else
              {
                oCuttingElement = DocManager.GetPipe(elementPair);
              }

              if (oCuttingElement == null && elementPair.CuttingElement.IsIFCElement)
              {
                // The cache is refetched whenever it is empty, not only when it is null, so a
                // model with no IFC elements is queried again for each IFC pair.
                if (CollectionUtils.IsNullOrEmptyIList(IFCElements))
                {
                  IFCElements = DocManager.GetIfcElements();
                }

                try
                {
                  // FirstOrDefault returns null when nothing matches, so an unmatched IFC GUID
                  // leads to CuttingElementNotFound without relying on the catch.
                  if (!CollectionUtils.IsNullOrEmptyIList(IFCElements))
                  {
                    oCuttingElement = IFCElements.FirstOrDefault(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPair.CuttingElement.IFC_GUID);
                  }
                }
                catch { }
              }

              if (oCuttingElement == null)
              {
                elementPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                elementPair.ExcludeReason = ExcludeReason.CuttingElementNotFound;

                notFoundElements.Add(elementPair);

                continue;
              }

              if (!ElementChecker.IsTypeSupported(oCuttingElement))
              {
                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;

                notSupportedElements.Add(elementPair);

                continue;
              }

              if (elementPair.CuttingElement.oElement == null)
              {
                elementPair.CuttingElement.oElement = oCuttingElement;
              }

              elementPair.CuttingElement.GUID = oCuttingElement.UniqueId;

              if (ElementPair.IsElementIFCElement(oCuttingElement, elementPair))
              {
                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;

                notSupportedElements.Add(elementPair);

                continue;
              }

              // The host is resolved only after the cutting element has passed, so a pair missing
              // both elements is reported as a missing cutting element.
              Element oHostElement = DocManager.GetHost(elementPair);

              if (oHostElement == null)
              {
                // Insulation thickness is filled even for pairs rejected because of their host, so
                // the report can still show it.
                FillInsulationThicness(elementPair, oCuttingElement);

                elementPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                elementPair.ExcludeReason = ExcludeReason.HostElementNotFound;

                notFoundElements.Add(elementPair);

                continue;
              }
              if (oHostElement is FaceWall)
              {
                FillInsulationThicness(elementPair, oCuttingElement);

                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                elementPair.ExcludeReason = ExcludeReason.HostIsFaceWall;

                notSupportedElements.Add(elementPair);

                continue;
              }
              // Structural foundations are rejected unless they are Floor elements (foundation
              // slabs), which continue through the checks.
              if (oHostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && !(oHostElement is Floor))
              {
                FillInsulationThicness(elementPair, oCuttingElement);

                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                elementPair.ExcludeReason = ExcludeReason.NotSupportedHost;

                notSupportedElements.Add(elementPair);

                continue;
              }

              try
              {
                double ThickessInApiUnits = 0;

                CommonOpening.GetInsullationThicknessApiUnits(oCuttingElement, out ThickessInApiUnits);
                elementPair.CuttingElement.InsulationThickness = ThickessInApiUnits;
              }
              catch { }

              if (!elementPair.CuttingElement.IsIFCElement)
              {
                Curve locatinCurve = CutDocumentManager.GetLocationCurveCurve(oCuttingElement);

                if (locatinCurve is Line)
                {
                  AddData4LocationCurveLine(locatinCurve as Line, elementPair);

                  // When the check fails, it has already set the exclusion fields and added the
                  // pair to one of the intersection lists, so only the success path needs handling
                  // here.
                  if (CheckIntersectionForElementPair(elementPair, oHostElement, ref notSupportedIntersection, ref intersectionNotFound))
                  {
                    FillDimmensionsAndElementForm(elementPair);
                  }
                }
                else if (locatinCurve is HermiteSpline)
                {
                  // Only flexible ducts are supported along a spline; any other element with a
                  // spline location is reported as an unsupported cutting element.
                  if (elementPair.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
                  {
                    HermiteSpline locaionCurveHermiteSpline = locatinCurve as HermiteSpline;
                    AddData4LocationCurveHermiteSpline(locaionCurveHermiteSpline, elementPair);
                  }
                  else
                  {
                    elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                    elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;

                    notSupportedElements.Add(elementPair);
                  }
                }

                // Without the PRO flag, a pair that passed every other check but is not fully
                // crossed is still rejected. FullIntersect is cleared by
                // CheckIntersectionForElementPair, for example when fewer than two crossings were
                // found along the line itself. Checking ExcludeCategory == None keeps a pair that
                // is already rejected from being added a second time. The rule applies only to
                // model elements, not to IFC elements.
                if (!GlobalParametersOpenings.PRO && elementPair.ExcludeCategory == ExcludeCategory.None && !elementPair.FullIntersect)
                {
                  elementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersectionFree;
                  elementPair.ExcludeReason = ExcludeReason.NotFullIntersection;

                  notSupportedElements.Add(elementPair);
                }
              }
              else
              {
                Line line = elementPair.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ(DocManager.CurrentProjectDocument);

                if (line != null)
                {
                  AddData4LocationCurveLine(line, elementPair);

                  if (CheckIntersectionForElementPair(elementPair, oHostElement, ref notSupportedIntersection, ref intersectionNotFound))
                  {
                    FillDimmensionsAndElementForm(elementPair);
                  }
                }
              }
            }
          }
          else
          {
            filteredElementPairs.Add(oElementPair);
          }
        }

        RemoveElements(elementPairsToAnalyze, filteredElementPairs);
      }
    }

    /// <summary>
    /// Static form of the insulation lookup used by the report path; a failure is swallowed and
    /// leaves the previous thickness.
    /// </summary>
    internal static void FillInsulationThicness(ElementPair elementPair, Element oElement)
    {
      try
      {
        double ThickessInApiUnits = 0;

        CommonOpening.GetInsullationThicknessApiUnits(oElement, out ThickessInApiUnits);
        elementPair.CuttingElement.InsulationThickness = ThickessInApiUnits;
      }
      catch { }
    }

    /// <summary>
    /// Removes the given pairs from ReadPairs.
    /// </summary>
    public void RemoveElementsFromReadPairs(List<ElementPair> deletePairs)
    {
      RemoveElements(ReadPairs, deletePairs);
    }

    /// <summary>
    /// Removes each non-null pair in deletePairs from elementPairs. List.Remove drops only the
    /// first equal entry, so a pair listed twice in elementPairs but once in deletePairs leaves one
    /// copy. If either list is null or empty, nothing happens, and exceptions are swallowed.
    /// </summary>
    public void RemoveElements(List<ElementPair> elementPairs, List<ElementPair> deletePairs)
    {
      try
      {
        if (!CollectionUtils.IsNullOrEmptyIList(elementPairs) && !CollectionUtils.IsNullOrEmptyIList(deletePairs))
        {
          foreach (ElementPair elementPair in deletePairs)
          {
            if (elementPair != null)
            {
              elementPairs.Remove(elementPair);
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Stores the cutting element's line as the pair's location line, and its width/height
    /// directions, after applying up to two link transforms. The first transform belongs to the
    /// link instance whose document contains an element with the host's id; it is used only when
    /// the host carries an RVT file name, and its inverse is applied first. The second belongs to
    /// the link instance whose document title matches the cutting element's document, compared
    /// without regard to case, and is applied forward afterwards. Points and vectors go through the
    /// same order.
    /// </summary>
    public void AddData4LocationCurveLine(Line oLine, ElementPair oElementPair)
    {
      Transform oTransformation4CuttingElement = null;
      Transform oTransformation = null;
      XYZ start = LineUtils.GetEndPoint(oLine, 0);
      XYZ end = LineUtils.GetEndPoint(oLine, 1);

      if (DocManager.CurrentProjectDocument != null)
      {
        Instance oInstance = null;

        if (DocManager.AllDocumentsInfo != null && oElementPair.CuttingElement.oElement.Document != null && !string.IsNullOrWhiteSpace(oElementPair.CuttingElement.oElement.Document.Title))
        {
          // The loop stops at the first document whose title matches the cutting element's, so
          // link documents listed after it are never searched for the host.
          foreach (DocumentInfo docInfo in DocManager.AllDocumentsInfo)
          {
            if (oElementPair.HostElement != null && !string.IsNullOrEmpty(oElementPair.HostElement.RvtFileName) && docInfo.Doc != null && oTransformation4CuttingElement == null)
            {
              // The first link document that has an element with the host's numeric id provides
              // the host transform; later matches are ignored through the null check above.
              if (docInfo.Doc.GetElement(new ElementId(oElementPair.HostElement.Id)) != null)
              {
                oTransformation4CuttingElement = docInfo.LinkDocInst.GetTransform();
              }
            }

            if (docInfo.LinkDocInst != null && (oElementPair.CuttingElement.oElement.Document.Title.ToLower() == docInfo.DocTitle.ToLower()))
            {
              oInstance = docInfo.LinkDocInst;
              break;
            }
          }
        }

        if (oInstance != null)
        {
          Transform temp = oInstance.GetTransform();

          // A transform is used only when it and its origin are non-null; otherwise the points
          // stay in the cutting element's own coordinates.
          if (temp != null && temp.Origin != null)
          {
            oTransformation = temp;
          }
        }

      }

      if (oTransformation4CuttingElement != null)
      {
        start = oTransformation4CuttingElement.Inverse.OfPoint(start);
        end = oTransformation4CuttingElement.Inverse.OfPoint(end);
      }

      if (oTransformation != null)
      {
        start = oTransformation.OfPoint(start);
        end = oTransformation.OfPoint(end);
      }

      oElementPair.CuttingElement.LocationLine = new LinePoints(start, end);

      MepCurveWHVectors oMepCurveWHVectors = null;

      // For MEP curves, the default width/height vectors follow the positive direction of the
      // curve. For horizontal hosts (floors, ceilings, roofs), the vectors taken at the start
      // connector are used instead, when both are present. An exception here, such as a host
      // without a resolved element, is swallowed and the default is kept.
      if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.oElement is MEPCurve)
      {
        oMepCurveWHVectors = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(oElementPair.CuttingElement.oElement);
        try
        {

          if (oElementPair.HostElement.oElement is CeilingAndFloor || oElementPair.HostElement.oElement is Floor || oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings || oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
          {
            MepCurveWHVectors temp = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByConnectorOnStartPoint(oElementPair.CuttingElement.oElement as MEPCurve);

            if (temp != null && temp.WidthVector != null && temp.HeigthVector != null)
            {
              oMepCurveWHVectors = temp;
            }
          }
        }
        catch { }
      }
      else if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.ElementCategory == ElementCategory.Beams)
      {
        // For beams, the height vector is the element's Z vector, and the width vector is its
        // normalized cross product with the line direction, perpendicular to both. For example, a
        // beam along X with an upward Z vector gets a width vector along ±Y.
        XYZ vectorZ = oElementPair.CuttingElement.oElement.GetVectorByZ();

        oMepCurveWHVectors = new MepCurveWHVectors(VectorUtils.GetCrossProduct(vectorZ, oLine.Direction).Normalize(), vectorZ);
      }

      // Vectors go through OfVector, which rotates without translating, in the same order as the
      // points; the pair's vectors are set only when both are available.
      if (oMepCurveWHVectors != null && oMepCurveWHVectors.WidthVector != null && oMepCurveWHVectors.HeigthVector != null)
      {
        if (oTransformation4CuttingElement != null)
        {
          oMepCurveWHVectors.WidthVector = oTransformation4CuttingElement.Inverse.OfVector(oMepCurveWHVectors.WidthVector);
          oMepCurveWHVectors.HeigthVector = oTransformation4CuttingElement.Inverse.OfVector(oMepCurveWHVectors.HeigthVector);
        }

        if (oTransformation != null)
        {
          oMepCurveWHVectors.WidthVector = oTransformation.OfVector(oMepCurveWHVectors.WidthVector);
          oMepCurveWHVectors.HeigthVector = oTransformation.OfVector(oMepCurveWHVectors.HeigthVector);
        }

        oElementPair.WidthVector = new XYZPoint(oMepCurveWHVectors.WidthVector);
        oElementPair.HeightVector = new XYZPoint(oMepCurveWHVectors.HeigthVector);
      }
    }

    /// <summary>
    /// Model elements take their dimensions from the cutting element and their shape from the MEP
    /// curve. IFC elements take both from the stored IFC data: a rectangular IFC shape maps to
    /// Rectangle, and any other shape maps to Round. In both cases CurrentElementForm starts equal
    /// to ElementForm.
    /// </summary>
    public static void FillDimmensionsAndElementForm(ElementPair oElementPair)
    {
      if (!oElementPair.CuttingElement.IsIFCElement)
      {
        oElementPair.Dimentions = DimensionsInfo.GetDimmensions(oElementPair.CuttingElement);
        oElementPair.ElementForm = Constants.GetMepCurveOpeningShape(oElementPair.CuttingElement.oElement);
        oElementPair.CurrentElementForm = oElementPair.ElementForm;
      }
      else
      {
        oElementPair.ElementForm = oElementPair.CuttingElement.IFCElementData.Shape == QuadaVan.Revit.Extentions.Common.StorageClasses.Shape.Rectangular ? OpeningShape.Rectangle : OpeningShape.Round;
        oElementPair.CurrentElementForm = oElementPair.ElementForm;

        oElementPair.Dimentions = DimensionsInfo.InitDimentions(oElementPair.CuttingElement.IFCElementData);
      }
    }

    /// <summary>
    /// Handles flexible ducts only; for other categories the method does nothing. A round duct
    /// (outer diameter found) becomes Round with the diameter as its only dimension. Without a
    /// diameter, the width, height and length parameters must all be present; the duct then becomes
    /// Rectangle with those dimensions. If any of the three is missing, only the spline and
    /// category are stored. Forms other than Round and Rectangle are never changed.
    /// </summary>
    void AddData4LocationCurveHermiteSpline(HermiteSpline oHermiteSpline, ElementPair oElementPair)
    {
      if (oElementPair.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
      {
        oElementPair.CuttingElement.HermiteSpline = new HermiteSplineLine(oHermiteSpline);

        if (oElementPair.CuttingElement.oElement.Category != null)
        {
          oElementPair.CuttingElement.Category = new CategoryInfo(oElementPair.CuttingElement.oElement);
        }

        double? diameter = CutDocumentManager.GetPipeOuterDiameter(oElementPair.CuttingElement.oElement, false);

        if (!diameter.HasValue)
        {
          double? width = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_CURVE_WIDTH_PARAM) as double?;
          double? height = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM) as double?;
          double? length = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_PIPE_LENGTH_PARAM) as double?;

          if (width.HasValue && height.HasValue && length.HasValue)
          {
            if (oElementPair.ElementForm == OpeningShape.Round)
            {
              oElementPair.ElementForm = OpeningShape.Rectangle;
            }

            oElementPair.Dimentions = new DimensionsInfo(width, height, length);

            return;
          }
        }
        else
        {
          if (oElementPair.ElementForm == OpeningShape.Rectangle)
          {
            oElementPair.ElementForm = OpeningShape.Round;
          }

          oElementPair.Dimentions = new DimensionsInfo(diameter, 0, 0);
        }
      }
    }

    /// <summary>
    /// Returns true to keep the pair and false to reject it, with excludeReason saying why. The
    /// order of rejections is: horizontal host crossed by a non-vertical line, face wall host, line
    /// parallel to the host's location curve. Column hosts then need two planar outer crossings;
    /// walls need the line not parallel to them. For other hosts, any non-planar face found by the
    /// search rejects the pair. Exceptions inside the geometry checks are swallowed, and the
    /// current result is returned.
    /// </summary>
    bool CheckIntersections(ElementPair oElementPair, ref ExcludeReason excludeReason)
    {
      bool checkForPairDeletion = true;

      List<Face> cylindricFaces = null;

      XYZ startPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
      XYZ endPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;

      Line cuttingElementLine = LineUtils.NewLine(startPoint, endPoint, true);

      Element hostElement = DocManager.GetHost(oElementPair);

      bool locationLineExceeded = true;

      if (hostElement != null)
      {
        // Floors and similar horizontal hosts accept only vertical cutting lines.
        if (ElementChecker.IsHostHorizontalCategory(hostElement) && !cuttingElementLine.GetVectorOfCurve().IsVertical())
        {
          excludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;

          return false;
        }

        // The parallel test runs before the face wall test, but a face wall host is rejected
        // first, with its own reason.
        checkForPairDeletion = !hostElement.GetLocationCurveCurve().AreParallel(cuttingElementLine);

        if (hostElement is FaceWall)
        {
          excludeReason = ExcludeReason.HostIsFaceWall;

          return false;
        }

        if (!checkForPairDeletion)
        {
          excludeReason = ExcludeReason.ParallelToLocationLine;

          return false;
        }

        bool checkedLocationLine = false;

        // The search also fills cylindricFaces through the ref argument, and the non-planar face
        // check near the end reads that list.
        List<XYZ> intersectionList = IntersectionUtils.FindIntersectionsMethod(cuttingElementLine, hostElement, ref cylindricFaces, DocManager.UiApp);

        // A single crossing on a non-column host means the line stops inside the host. The line is
        // extended by 100 at both ends and searched again. With two crossings, the stored location
        // line is lengthened at both ends by their distance plus 2. For example, crossings 0.8
        // apart extend it by 2.8 on each side. FullIntersect is then cleared. If the extended
        // search still does not find two crossings, startPoint and endPoint stay extended by 100
        // for the later checks.
        if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(hostElement.Category.Id.IntegerValue) && intersectionList != null && intersectionList.Count == 1)
        {
          if (locationLineExceeded)
          {
            LineUtils.LengthenLine(ref startPoint, ref endPoint, 100, 100);
            cuttingElementLine = LineUtils.NewLine(startPoint, endPoint, true);

            intersectionList = IntersectionUtils.FindIntersectionsMethod(cuttingElementLine, hostElement, ref cylindricFaces, DocManager.UiApp);

            if (intersectionList != null && intersectionList.Count == 2)
            {
              XYZ oFirstIntersection = intersectionList[0];
              XYZ oSecondIntersection = intersectionList[1];

              double length = oFirstIntersection.DistanceTo(oSecondIntersection) + 2;

              startPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
              endPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;

              LineUtils.LengthenLine(ref startPoint, ref endPoint, length, length);

              oElementPair.CuttingElement.LocationLine.P0 = new XYZPoint(startPoint);
              oElementPair.CuttingElement.LocationLine.P1 = new XYZPoint(endPoint);

              oElementPair.FullIntersect = false;
            }
          }
          else
          {
            return false;
          }
        }

        try
        {
          XYZ P0 = oElementPair.CuttingElement.LocationLine.P0.XYZ;
          XYZ P1 = oElementPair.CuttingElement.LocationLine.P1.XYZ;

          Line line = LineUtils.NewLine(startPoint, endPoint, true);

          // For column-category hosts, a line colinear with the host's location line is rejected
          // as parallel. The outer crossings must then be exactly two points on two faces, and a
          // non-planar face among them rejects the pair as cylindrical.
          if (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(hostElement.Category.Id.IntegerValue))
          {
            if (ElementUtils.BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(line, hostElement))
            {
              excludeReason = ExcludeReason.ParallelToLocationLine;
              return false;
            }

            if (!locationLineExceeded)
            {
              Transform locationLineExceededTransform = null;
              List<Face> cylindricColumntFaces = null;

              if (CollectionUtils.IsNullOrEmptyIList(IntersectionUtils.FindIntersectionsMethodEPP(line, hostElement, ref cylindricColumntFaces, DocManager.UiApp.Application, ref locationLineExceededTransform)))
              {
                List<Face> cylindricColumntFacesOld = FaceUtils.GetFacesAll(hostElement);

                if (cylindricColumntFacesOld != null && cylindricColumntFacesOld.Count > 1)
                {
                  List<Tuple<Face, XYZ>> resultsOld = CommonForPROandSimple.GetIntersectingFaces(line, cylindricColumntFacesOld);

                  if (resultsOld.IsNullOrEmptyIList() || resultsOld.Count == 1)
                  {
                    excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;

                    return false;
                  }
                }
              }
            }

            List<XYZ> intersectionPoints = new List<XYZ>();
            List<Tuple<Face, Transform>> faceTransformTuplist = new List<Tuple<Face, Transform>>();
            List<PointAndFace> oPointAndFaces = null;

            CommonForPROandSimple.GetOuterIntersectionDataFromBeamByColumn(DocManager.UiApp, hostElement, line, ref intersectionPoints, ref faceTransformTuplist, ref oPointAndFaces);

            if (intersectionPoints != null && intersectionPoints.Count == 2 && faceTransformTuplist != null && faceTransformTuplist.Count == 2)
            {
              foreach (Tuple<Face, Transform> transform in faceTransformTuplist)
              {
                if (transform.Item1 != null && !(transform.Item1 is PlanarFace))
                {
                  excludeReason = ExcludeReason.IntersectingCylindrical;
                  return false;
                }
              }
            }
            else
            {
              if (!checkedLocationLine)
              {
                excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                return false;
              }
            }
          }
          else if (hostElement is Wall)
          {
            // Walls repeat the parallel test, then search for crossings along cuttingElementLine.
            // If fewer than two are found, a plane-based search along the current start and end
            // points is used instead.
            checkForPairDeletion = !hostElement.GetLocationCurveCurve().AreParallel(cuttingElementLine);

            if (!checkForPairDeletion)
            {
              excludeReason = ExcludeReason.ParallelToLocationLine;
              return false;
            }

            List<XYZ> currentIntersectionList = IntersectionUtils.FindIntersectionsMethod(cuttingElementLine, hostElement, ref cylindricFaces, DocManager.UiApp);

            if (currentIntersectionList == null || (currentIntersectionList != null && (currentIntersectionList.Count == 0 || currentIntersectionList.Count == 1)))
            {
              CommonForPROandSimple.FindIntersectionDataByPlanes(hostElement, ref cylindricFaces, LineUtils.NewLine(startPoint, endPoint, true), ref currentIntersectionList);
            }

            if (currentIntersectionList != null && currentIntersectionList.Count == 2)
            {
              Wall hostWall = hostElement as Wall;

              double hostWallThickness = 0;

              // A wall type without a compound structure makes this throw; the outer catch
              // swallows the exception and the pair is kept, because the result is still true at
              // that point.
              foreach (CompoundStructureLayer csl in hostWall.WallType.GetCompoundStructure().GetLayers())
              {
                if (csl != null)
                {
                  hostWallThickness += csl.Width;
                }
              }

              XYZ interSectionPoint1NoZ = new XYZ(currentIntersectionList[0].X, currentIntersectionList[0].Y, 0);
              XYZ interSectionPoint2NoZ = new XYZ(currentIntersectionList[1].X, currentIntersectionList[1].Y, 0);

              double distanceNoZ = interSectionPoint1NoZ.DistanceTo(interSectionPoint2NoZ);

              XYZ interSectionPoint1OnlyZ = new XYZ(0, 0, currentIntersectionList[0].Z);
              XYZ interSectionPoint2OnlyZ = new XYZ(0, 0, currentIntersectionList[1].Z);

              double distanceOnlyZ = interSectionPoint1OnlyZ.DistanceTo(interSectionPoint2OnlyZ);

              if ((distanceNoZ - hostWallThickness) > 0.01) // Sqrt(x^2+y^2) - Thickness has to be ~0 for straight intersection
              {
                double zLineLength = Math.Sqrt(Math.Pow(distanceNoZ, 2) - Math.Pow(hostWallThickness, 2));
              }
            }
            else
            {
              // If even the plane search finds fewer than two crossings, the wall pair is rejected
              // only when the line is parallel to the wall; otherwise it is kept.
              checkForPairDeletion = !cuttingElementLine.AreParallel(hostElement.GetLocationCurveCurve());

              if (!checkForPairDeletion)
              {
                excludeReason = ExcludeReason.ParallelToLocationLine;
                return false;
              }
            }
          }

          try
          {
            // For non-column hosts, any non-planar face collected by the intersection searches
            // rejects the pair.
            if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(hostElement.Category.Id.IntegerValue) && cylindricFaces != null && cylindricFaces.Count > 0)
            {
              if (cylindricFaces.Any(x => !(x is PlanarFace)))
              {
                excludeReason = ExcludeReason.IntersectingRuledFace;
                return false;
              }
            }
          }
          catch { }
        }
        catch { }
      }
      else
      {
        // A missing host records NotSupportedHost but leaves the result true, so GetModelData
        // keeps the pair and logs the reason.
        excludeReason = ExcludeReason.NotSupportedHost;
      }

      return checkForPairDeletion;
    }

    /// <summary>
    /// Report variant of the intersection check. On rejection, it sets ExcludeCategory and
    /// ExcludeReason and adds the pair to notSupportedIntersection (bad geometry) or
    /// intersectionNotFound (no two crossings), then returns false. It may clear FullIntersect
    /// without rejecting the pair. If the pair, its cutting element or the host is null, it returns
    /// false without touching either list.
    /// </summary>
    bool CheckIntersectionForElementPair(ElementPair oElementPair, Element host, ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
    {
      if (oElementPair != null && oElementPair.CuttingElement != null && host != null)
      {
        List<Face> cylindricFaces = new List<Face>();
        List<XYZ> intersectionPoints = new List<XYZ>();

        XYZ locationStart = oElementPair.CuttingElement.LocationLine.P0.XYZ;
        XYZ locationEnd = oElementPair.CuttingElement.LocationLine.P1.XYZ;

        Line cuttingElementLine = LineUtils.NewLine(locationStart, locationEnd, true);

        if (ElementChecker.IsHostHorizontalCategory(host) && !cuttingElementLine.GetVectorOfCurve().IsVertical())
        {
          oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
          oElementPair.ExcludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;

          notSupportedIntersection.Add(oElementPair);

          return false;
        }

        // Parallel to the host's location curve, or colinear with a column-category host's
        // location line, counts as an unsupported parallel intersection.
        if (host.GetLocationCurveCurve().AreParallel(cuttingElementLine) || (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue) && cuttingElementLine.CheckLocationLineColinearityWithBeamLocationLine(host)))
        {
          oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
          oElementPair.ExcludeReason = ExcludeReason.ParallelToLocationLine;

          notSupportedIntersection.Add(oElementPair);

          return false;
        }

        if (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue))
        {
          List<Tuple<Face, Transform>> faceTransformTuplist = new List<Tuple<Face, Transform>>();

          List<PointAndFace> oPointAndFaces = null;

          CommonForPROandSimple.GetOuterIntersectionDataFromBeamByColumn(DocManager.UiApp, host, cuttingElementLine, ref intersectionPoints, ref faceTransformTuplist, ref oPointAndFaces);

          if (intersectionPoints != null && intersectionPoints.Count == 2 && faceTransformTuplist != null && faceTransformTuplist.Count == 2)
          {
            foreach (Tuple<Face, Transform> transform in faceTransformTuplist)
            {
              cylindricFaces.Add(transform.Item1);
            }

            // The outer crossings are found on the host, not limited to the cutting line; if
            // either crossing lies off the bound line, the element does not fully pass through.
            if(!cuttingElementLine.IsOnCurve(intersectionPoints[0]) || !cuttingElementLine.IsOnCurve(intersectionPoints[1]))
            {
              oElementPair.FullIntersect = false;
            }
          }
        }
        else
        {
          intersectionPoints = IntersectionUtils.FindIntersectionsMethod(cuttingElementLine, host, ref cylindricFaces, DocManager.UiApp);

          if (intersectionPoints == null || (intersectionPoints != null && (intersectionPoints.Count == 0 || intersectionPoints.Count == 1)))
          {
            // The fallback search extends the line at both ends by twice the host thickness, or by
            // 1 when the thickness is zero. For example, a 0.5 thick host extends it by 1.0 each
            // way. Needing the fallback always clears FullIntersect.
            double searchLength = oElementPair.GetHostThickness(DocManager.UiApp) * 2;

            if (DoubleUtilities.IsDoublesEqual(0, searchLength))
            {
              searchLength = 1;
            }

            CommonForPROandSimple.FindIntersectionDataByPlanes(host, ref cylindricFaces, LineUtils.NewLine(locationStart, locationEnd, true).LengthenLine(searchLength, searchLength), ref intersectionPoints);

            oElementPair.FullIntersect = false;
          }
        }

        if (intersectionPoints == null || (intersectionPoints != null && (intersectionPoints.Count == 0 || intersectionPoints.Count == 1)))
        {
          oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
          oElementPair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;

          intersectionNotFound.Add(oElementPair);

          return false;
        }

        if (!CollectionUtils.IsNullOrEmptyIList(cylindricFaces))
        {
          foreach (Face face in cylindricFaces)
          {
            if (face != null && !(face is PlanarFace))
            {
              // Any non-planar face rejects the pair. Cylindrical and ruled faces get their
              // specific reason; other surface types keep whatever reason the pair already had.
              oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;

              if (face is CylindricalFace)
              {
                oElementPair.ExcludeReason = ExcludeReason.IntersectingCylindrical;
              }
              else if (face is RuledFace)
              {
                oElementPair.ExcludeReason = ExcludeReason.IntersectingRuledFace;
              }

              notSupportedIntersection.Add(oElementPair);

              return false;
            }
          }
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Removes duplicates, then removes pairs whose host is a structural foundation that is not a
    /// Floor. The flag is set to true only when such hosts made up every remaining pair. For
    /// example, 3 of 3 sets it, while 2 of 3 removes two pairs and leaves the flag unchanged. The
    /// method never resets the flag to false.
    /// </summary>
    public void CleanCutElementsFromDublicatesAndNotSupportedElements(List<ElementPair> elementPairsForCheck, ref bool notSupportedHostElements)
    {
      CleanDublicates(elementPairsForCheck);

      List<ElementPair> toBeRemoved = new List<ElementPair>();

      foreach (ElementPair elementPair in elementPairsForCheck)
      {
        Element hostElement = DocManager.GetHost(elementPair);

        // A host without a category throws here; the catch keeps the pair.
        try
        {
          if (hostElement != null && hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && !(hostElement is Floor))
          {
            toBeRemoved.Add(elementPair);
          }
        }
        catch { }
      }

      if (toBeRemoved.Count != 0 && elementPairsForCheck.Count != 0 && toBeRemoved.Count == elementPairsForCheck.Count)
      {
        notSupportedHostElements = true;
      }

      RemoveElements(elementPairsForCheck, toBeRemoved);
    }

    /// <summary>
    /// Keeps the first pair for each combination of cutting element id and host id and removes
    /// later repeats. For example, (5,10), (5,11), (5,10) loses the third pair. Removal happens
    /// after the loop, so an exception, such as from a null pair, means nothing at all is removed.
    /// </summary>
    void CleanDublicates(List<ElementPair> elementPairsForCheck)
    {
      try
      {
        Dictionary<int, List<int>> matrix = new Dictionary<int, List<int>>();

        List<ElementPair> toBeRemoved = new List<ElementPair>();

        foreach (ElementPair elementPair in elementPairsForCheck)
        {
          if (!matrix.ContainsKey(elementPair.CuttingElement.Id))
          {
            matrix.Add(elementPair.CuttingElement.Id, new List<int> { elementPair.HostElement.Id });
          }
          else
          {
            bool addToList = true;

            foreach (int hostId in matrix[elementPair.CuttingElement.Id])
            {
              if (hostId == elementPair.HostElement.Id)
              {
                toBeRemoved.Add(elementPair);
                addToList = false;
                break;
              }
            }

            if (addToList)
            {
              matrix[elementPair.CuttingElement.Id].Add(elementPair.HostElement.Id);
            }
          }
        }

        RemoveElements(elementPairsForCheck, toBeRemoved);
      }
      catch { }
    }

    /// <summary>
    /// Resolves the elements of the read XML pairs, then produces two display entries per pair,
    /// cutting element first and host second. Both link back to the pair through AdditionalData.
    /// Pairs without a resolved host are skipped. If the cutting element is not in the model, an
    /// empty entry is built from the stored grouping parameters, and its export parameters are
    /// merged into exportedParameters, skipping any already there according to IsEqual. An
    /// exception returns whatever entries were built so far.
    /// </summary>
    public List<ElementInfoCS> AnalyzeReadPairsFromXML(ref List<ParameterInfo> exportedParameters)
    {
      List<ElementInfoCS> elementList = new List<ElementInfoCS>();

      try
      {
        if (!ReadPairs.IsNullOrEmpty())
        {
          CollectElementsForElementPairs(ReadPairs);

          foreach (ElementPair elementPair in ReadPairs)
          {
            if (elementPair.HostElement != null && elementPair.HostElement.oElement != null)
            {
              ElementInfoCS hostInfo = new ElementInfoCS(elementPair.HostElement.oElement, true);
              hostInfo.AdditionalData = elementPair;
              hostInfo.AdditionalElement = elementPair.HostElement;

              ElementInfoCS cuttingElementInfo = elementPair.CuttingElement.oElement != null ? new ElementInfoCS(elementPair.CuttingElement.oElement, true) : new ElementInfoCS();

              if (elementPair.CuttingElement.oElement == null)
              {
                elementPair.CuttingElement.AssignBidGroupingParametersForElementInfoCS(cuttingElementInfo);

                if (!elementPair.CuttingElement.ExportParameters.IsNullOrEmpty())
                {
                  foreach (ParameterInfo exportedPI in elementPair.CuttingElement.ExportParameters)
                  {
                    if (!exportedParameters.Any(pI => pI.IsEqual(exportedPI)))
                    {
                      exportedParameters.Add(exportedPI);
                    }
                  }
                }
              }

              cuttingElementInfo.AdditionalData = elementPair;
              cuttingElementInfo.AdditionalElement = elementPair.CuttingElement;

              elementList.Add(cuttingElementInfo);
              elementList.Add(hostInfo);
            }
          }
        }
      }
      catch { }

      return elementList;
    }

    /// <summary>
    /// Thin wrapper over DocManager that resolves opening pairs to Revit elements; exceptions are
    /// swallowed.
    /// </summary>
    public void CollectElementsForElementPairs(List<ElementPair> elementPairs)
    {
      try
      {
        DocManager.CollectElementsForOpeningElementPairs(elementPairs);
      }
      catch { }
    }

    /// <summary>
    /// Each pair compares itself with the current model through FindChanges; the revision flag is
    /// passed through unchanged.
    /// </summary>
    public void DefineElementChanges(List<ElementPair> elementPairs, bool revision = false)
    {
      if (!elementPairs.IsNullOrEmpty())
      {
        elementPairs.ForEach(x => x.FindChanges(DocManager, revision));
      }
    }

    /// <summary>
    /// A property cannot be passed by ref, so InsertedPairs is copied to a local, merged and then
    /// assigned back. On an exception the assignment is skipped.
    /// </summary>
    public void UpdateInsertedElementPairs(List<ElementPair> updatedPairs)
    {
      try
      {
        List<ElementPair> insertedPairs = InsertedPairs;

        UpdateElementPairEntries(updatedPairs, ref insertedPairs);

        InsertedPairs = insertedPairs;
      }
      catch { }
    }

    #endregion

    #region structural openings

    /// <summary>
    /// Asks the user to pick a family type from the Windows category, using a category browser;
    /// returns null when the prompt throws.
    /// </summary>
    public static FamilySymbol PromptToSelectFamilySymbolForStructuralOpening(UIApplication uiApp)
    {
      try
      {
        CategoryBrowserController categoryBrowserController = new CategoryBrowserController();

        return FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbolOpening(uiApp, BuiltInCategory.OST_Windows, Localization.GetString("globalCaptionSelectOpeningType"), categoryBrowserController);
      }
      catch { }

      return null;
    }

    public StructuralOpeningsSettings StructuralOpeningsInsertionConfig { get ; set ; }

    /// <summary>
    /// Builds the structural-opening list in two parts. Stored pairs are resolved first; those
    /// without a placed opening are dropped and persistence is rewritten. Next, every window and
    /// door that is not nested and not already covered by a stored pair gets one new pair per valid
    /// wall found. InsertedPairs is replaced and true returned only when the combined list is
    /// non-empty; otherwise, or on any exception, InsertedPairs is left as it was.
    /// </summary>
    public bool ExtractStructuralPairs()
    {
      try
      {
        List<ElementPair> allOpenings = ExtractExistingStructuralPairsFromDocument();

        // Replaces a null result with an empty list so that AddRange below has a target.
        if (CollectionUtils.IsNullOrEmptyIList(allOpenings))
        {
          allOpenings = new List<ElementPair>();
        }

        if (!CollectionUtils.IsNullOrEmptyIList(allOpenings))
        {
          _docManager.CollectElementsForStructuralOpeningElementPairs(allOpenings);

          if (allOpenings.RemoveAll(x => x.oElement == null) > 0)
          {
            TaskExecutor.ExecuteTaskModalOrModless(() => UpdateStructuralOpeningPersistance(allOpenings), ModelessDomainName);
          }
        }

        List<ElementAndDocumentInformation> localFileWindowsDoors = CutDocumentManager.GetAllProjectNotNestedWindowsAndDoors(_docManager.AllDocumentsInfo);

        if (!CollectionUtils.IsNullOrEmptyIList(localFileWindowsDoors))
        {
          if (!CollectionUtils.IsNullOrEmptyIList(localFileWindowsDoors) && !CollectionUtils.IsNullOrEmptyIList(allOpenings))
          {
            localFileWindowsDoors = FilterOutExistingOpeningInfo(localFileWindowsDoors, allOpenings);
          }

          if (!CollectionUtils.IsNullOrEmptyIList(localFileWindowsDoors))
          {
            List<ElementPair> nonExistingPair = ExtractNonExistingStructuralOpeningPairs(localFileWindowsDoors);

            if (!CollectionUtils.IsNullOrEmptyIList(nonExistingPair))
            {
              allOpenings.AddRange(nonExistingPair);
            }
          }
        }

        if (!CollectionUtils.IsNullOrEmptyIList(allOpenings))
        {
          InsertedPairs = allOpenings;
          return true;
        }
      }
      catch { }

      return false;
    }

    /// <summary>
    /// Reads the stored structural pairs. With updatePersistance set, pairs whose window or door
    /// DocManager cannot resolve are dropped and, if any were dropped, the pruned list is saved.
    /// Without it, the stored list comes back unchanged.
    /// </summary>
    public List<ElementPair> ExtractExistingStructuralPairsFromDocument(bool updatePersistance = true)
    {
      List<ElementPair> existingOpenings = StructuralElementPairCollection.ReadElementPairCollectionForDocument(_docManager.CurrentProjectDocument);

      if (updatePersistance && !CollectionUtils.IsNullOrEmpty(existingOpenings))
      {
        // Remove pairs with inexistent "Host Element"
        if (existingOpenings.RemoveAll(x => DocManager.GetWindowDoor(x) == null) > 0)
        {
          TaskExecutor.ExecuteTaskModalOrModless(() => UpdateStructuralOpeningPersistance(existingOpenings), ModelessDomainName);
        }
      }

      return existingOpenings;
    }


    /// <summary>
    /// Saves structural-opening pairs in one transaction; exceptions are swallowed and leave the
    /// commit skipped.
    /// </summary>
    public void UpdateStructuralOpeningPersistance(List<ElementPair> pairs)
    {
      try
      {
        DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
        StructuralElementPairCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
        DocManager.CommitTransaction();
      }
      catch { }
    }

    /// <summary>
    /// Creates a pair for each window or door that has valid built-in width and height values, with
    /// one pair per wall returned by the wall search. For a window from a linked file, the link
    /// instance's UniqueId is stored on the cutting element so the pair can be traced back to that
    /// instance. A failure for one wall or one window skips only that item.
    /// </summary>
    public List<ElementPair> ExtractNonExistingStructuralOpeningPairs(List<ElementAndDocumentInformation> doorsWindows)
    {
      List<ElementPair> elementPairs = new List<ElementPair>();

      if (!CollectionUtils.IsNullOrEmptyIList(doorsWindows))
      {
        foreach (ElementAndDocumentInformation windowDoor in doorsWindows)
        {
          try
          {
            if (windowDoor != null && windowDoor.oElement != null && windowDoor.DocInfo != null && CommonOpening.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(windowDoor.oElement))
            {
              List<PointAndElement> validWallsForWindowsDoors = FindValidWallsForCuttingWindow(_docManager.CurrentProjectDocument, windowDoor.oElement, windowDoor.DocInfo.LinkDocInst, StructuralOpeningsInsertionConfig?.InsertionSettings);

              if (!CollectionUtils.IsNullOrEmptyIList(validWallsForWindowsDoors))
              {
                foreach (PointAndElement host in validWallsForWindowsDoors)
                {
                  try
                  {
                    ElementPair point = new ElementPair(windowDoor.oElement, host.Element);

                    if (windowDoor.DocInfo.LinkDocInst != null)
                    {
                      point.CuttingElement.LinkedDocInstancesGUID = windowDoor.DocInfo.LinkDocInst.UniqueId;
                    }

                    elementPairs.Add(point);
                  }
                  catch { }
                }
              }
            }
          }
          catch (Exception)
          {
          }
        }
      }

      return elementPairs;
    }

    /// <summary>
    /// Dispatches on whether insertion settings are available; each FindValidWalls overload builds
    /// its own search box and wall filters.
    /// </summary>
    public static List<PointAndElement> FindValidWallsForCuttingWindow(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance, InsertOpeningsSettings insertionSettings)
    {
      List<PointAndElement> pointsandhosts = new List<PointAndElement>();

      if(insertionSettings == null)
      {
        pointsandhosts = FindValidWalls(currentDocument, cuttingWindow, cuttingWindowDocInstance);
      }
      else
      {
        pointsandhosts = FindValidWalls(currentDocument, cuttingWindow, cuttingWindowDocInstance, insertionSettings);
      }

      return pointsandhosts;
    }

    /// <summary>
    /// Finds walls of the current project that a window or door, possibly from a link, should cut.
    /// Its geometry is first moved into project coordinates through the link transform. A thin
    /// search box is then built around the centre of its bounding box, the walls it touches are
    /// filtered by the insertion settings, and each wall gets a point: the window location
    /// projected onto the wall's location curve. Walls that already hold a matching opening at that
    /// point are skipped. Any exception returns the walls found so far.
    /// </summary>
    public static List<PointAndElement> FindValidWalls(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance, InsertOpeningsSettings insertionSettings)
    {
      List<PointAndElement> pointsandwalls = new List<PointAndElement>();

      try
      {
        if (currentDocument != null && cuttingWindow != null)
        {
          BoundingBoxXYZ bb = cuttingWindow.get_BoundingBox(null);
          if (bb != null)
          {
            XYZ cuttingWindowPoint4Check = cuttingWindow.GetLocationPointPoint();

            if (cuttingWindowPoint4Check != null)
            {
              Transform linkedDocInstTransform = cuttingWindowDocInstance?.GetTransform();

              XYZ temp = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(cuttingWindowPoint4Check) : cuttingWindowPoint4Check;

              XYZ BBMin0 = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(bb.Min) : bb.Min;
              XYZ BBMax0 = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(bb.Max) : bb.Max;

              XYZ transformBasisZ = linkedDocInstTransform == null ? null : linkedDocInstTransform.OfVector(bb.Transform.BasisZ);

              XYZ middlePoint = PointUtils.GetMiddlePoint(BBMin0, BBMax0);

              XYZ orientation = (cuttingWindow as FamilyInstance).FacingOrientation;
              orientation = linkedDocInstTransform == null ? orientation : linkedDocInstTransform.OfVector(orientation);

              XYZ handOrientation = (cuttingWindow as FamilyInstance).HandOrientation;
              handOrientation = linkedDocInstTransform == null ? handOrientation : linkedDocInstTransform.OfVector(handOrientation);

              // Across the opening, the box spans 0.32 either side of the centre along the hand
              // orientation, regardless of the opening's actual width.
              BBMin0 = middlePoint + handOrientation.Negate() * 0.32;
              BBMax0 = middlePoint + handOrientation * 0.32;

              // The depth starts as twice the distance from the new minimum corner to the plane
              // through the centre facing the opening. It is replaced by the host wall's thickness
              // when the opening is hosted by a wall with non-zero thickness.
              double expandedDistance = ProjectionUtils.PointProjectionOnPlane(PlaneUtils.NewPlane(orientation, middlePoint), BBMin0).DistanceTo(BBMin0) * 2;

              Wall cuttingWindowHost = HostUtils.GetHost(cuttingWindow) as Wall;

              if (cuttingWindowHost != null)
              {
                double hostThickness = HostObjectUtilities.GetThickness(cuttingWindowHost);

                if (!DoubleUtilities.IsDoublesEqual(hostThickness, 0))
                {
                  expandedDistance = hostThickness;
                }
              }

              BBMin0 += orientation.Negate() * expandedDistance;
              BBMax0 += orientation * expandedDistance;

              // The allowed distance between architectural and structural walls is added on both
              // faces. For example, a wall thickness of 1.0 and a maximum distance of 0.5 make the
              // box reach 1.5 from the centre along the facing direction.
              BBMin0 += orientation.Negate() * insertionSettings.MaximumDistanceBetweenArchAndStruct;
              BBMax0 += orientation * insertionSettings.MaximumDistanceBetweenArchAndStruct;

              BBMin0 = new XYZ(BBMin0.X, BBMin0.Y, middlePoint.Z - 0.32);
              BBMax0 = new XYZ(BBMax0.X, BBMax0.Y, middlePoint.Z + 0.32);

              // Shifts along the facing vector can leave a minimum coordinate above its maximum
              // when the vector has negative components, so the corners are put back in order
              // before the Outline is built.
              BoundingBoxUtils.FixBBoxMinMax(ref BBMin0, ref BBMax0);

              BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(new Outline(BBMin0, BBMax0));

              List<Wall> walls = new FilteredElementCollector(currentDocument)
                .OfCategory(BuiltInCategory.OST_Walls)
                .WhereElementIsNotElementType()
                .WherePasses(bbFilter)
                .Cast<Wall>()
                .ToList();

              if (!CollectionUtils.IsNullOrEmptyIList(walls))
              {
                // InsertToAllFound decides how many matching walls the helper keeps; it receives
                // the negation of that setting.
                walls = CommonOpening.GetValidWallsForLinkedWindow(walls, cuttingWindowDocInstance, cuttingWindow, insertionSettings.MaximumDistanceBetweenArchAndStruct, !insertionSettings.InsertToAllFound);

                if (!CollectionUtils.IsNullOrEmpty(walls))
                {
                  FilteredElementCollector existingOpeningsCollector = new FilteredElementCollector(currentDocument);

                  // Existing windows and doors of the current project that lie in the same box are
                  // the candidates for "already opened" checks.
                  LogicalOrFilter categoryFilter = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_Windows), new ElementCategoryFilter(BuiltInCategory.OST_Doors));

                  LogicalAndFilter finalFilter = new LogicalAndFilter(categoryFilter, bbFilter);

                  IList<Element> existingOpenings = existingOpeningsCollector.WherePasses(finalFilter).ToList();

                  XYZ cuttingWindowPoint = null;
                  Line windowLine = null;

                  // Only an opening from the current project gets a line through its box centre
                  // along the facing direction. Linked openings skip this test, because
                  // cuttingWindowPoint stays null.
                  if (linkedDocInstTransform == null)
                  {
                    cuttingWindowPoint = BoundingBoxUtils.GetBoundingBoxMidPoint(bb);
                    windowLine = LineUtils.NewLineUnbound(cuttingWindowPoint, orientation);
                  }

                  foreach (Wall wall in walls)
                  {
                    if (CommonOpening.IsWallValid(wall))
                    {
                      if (cuttingWindowPoint == null || IntersectionUtils.FindIntersectionsMethod(windowLine, wall).Count != 0)
                      {
                        IntersectionResult pointOnCurveResult = wall.GetLocationCurve()?.Curve.Project(temp);

                        if (pointOnCurveResult?.XYZPoint != null)
                        {
                          PointAndElement pointAndWall = new PointAndElement(pointOnCurveResult.XYZPoint, wall, temp);

                          // The opening point takes X and Y from the projection onto the wall's
                          // location curve, and Z from the opening's own transformed location,
                          // stored in AdditionalData.
                          XYZ openingPoint = new XYZ(pointAndWall.Point.X, pointAndWall.Point.Y, (pointAndWall.AdditionalData as XYZ).Z);

                          if (!CommonOpening.CheckIfExistsGoodOpening(cuttingWindow, openingPoint, wall, existingOpenings))
                          {
                            pointsandwalls.Add(pointAndWall);
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch
      {
      }

      return pointsandwalls;
    }

    /// <summary>
    /// Variant used when no insertion settings exist. The search box comes from the opening's
    /// bounding box, with each corner moved toward the other along the Min-to-Max vector scaled by
    /// two thirds of the diagonal. The box is then expanded behind the facing direction.
    /// Current-project openings use the local-window wall filter; linked ones use the linked filter
    /// with a fixed distance of 5. Only Windows count as existing openings here. An exception
    /// returns the walls found so far.
    /// </summary>
    public static List<PointAndElement> FindValidWalls(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance)
    {
      List<PointAndElement> pointsandwalls = new List<PointAndElement>();

      try
      {
        if (currentDocument != null && cuttingWindow != null)
        {
          BoundingBoxXYZ bb = cuttingWindow.get_BoundingBox(null);
          if (bb != null)
          {
            XYZ cuttingWindowPoint4Check = cuttingWindow.GetLocationPointPoint();

            if (cuttingWindowPoint4Check != null)
            {
              Transform linkedDocInstTransform = cuttingWindowDocInstance?.GetTransform();

              XYZ temp = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(cuttingWindowPoint4Check) : cuttingWindowPoint4Check;

              XYZ BBMin0 = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(bb.Min) : bb.Min;
              XYZ BBMax0 = linkedDocInstTransform != null ? linkedDocInstTransform.OfPoint(bb.Max) : bb.Max;

              XYZ transformBasisX = linkedDocInstTransform == null ? null : linkedDocInstTransform.OfVector(bb.Transform.BasisX);
              XYZ transformBasisY = linkedDocInstTransform == null ? null : linkedDocInstTransform.OfVector(bb.Transform.BasisY);
              XYZ transformBasisZ = linkedDocInstTransform == null ? null : linkedDocInstTransform.OfVector(bb.Transform.BasisZ);

              XYZ vector = BBMin0.GetVector(BBMax0);

              double minMaxDistance = BBMin0.DistanceTo(BBMax0);

              BBMin0 = BBMin0 + vector * (minMaxDistance / 1.5);
              BBMax0 = BBMax0 + vector.Negate() * (minMaxDistance / 1.5);

              XYZ orientation = null;

              if (cuttingWindow is FamilyInstance)
              {
                orientation = (cuttingWindow as FamilyInstance).FacingOrientation;
              }

              Outline myOutLine = new Outline(BBMin0, BBMax0);

              if (orientation != null)
              {
                XYZ minMaxVectorPoint = new XYZ(myOutLine.MinimumPoint.X, myOutLine.MaximumPoint.Y, myOutLine.MinimumPoint.Z);

                // The expansion behind the opening is twice the box's extent in Y, applied against
                // the facing orientation.
                double minMaxVectorDistance = myOutLine.MinimumPoint.DistanceTo(minMaxVectorPoint) * 2;
                BoundingBoxUtils.ExpandOutline(ref myOutLine, orientation.Negate(), minMaxVectorDistance);

                // If the outline reports itself empty after the moves, its corners are reordered
                // and the outline rebuilt, so the intersection filter gets a valid box.
                if (myOutLine.IsEmpty)
                {
                  BBMin0 = myOutLine.MinimumPoint;
                  BBMax0 = myOutLine.MaximumPoint;

                  BoundingBoxUtils.FixBBoxMinMax(ref BBMin0, ref BBMax0);

                  myOutLine = new Outline(BBMin0, BBMax0);
                }
              }

              BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(myOutLine);

              List<Wall> walls = new FilteredElementCollector(currentDocument)
                .OfCategory(BuiltInCategory.OST_Walls)
                .WhereElementIsNotElementType()
                .WherePasses(bbFilter)
                .Cast<Wall>()
                .ToList();

              if (!CollectionUtils.IsNullOrEmptyIList(walls))
              {
                List<Wall> checkedWalls = null;

                if(linkedDocInstTransform == null)
                {
                  checkedWalls = CommonOpening.GetValidWallsForLocalWindow(walls, cuttingWindow);
                }
                else
                {
                  checkedWalls = CommonOpening.GetValidWallsForLinkedWindow(walls, cuttingWindowDocInstance, cuttingWindow, 5, false);
                }

                if (!CollectionUtils.IsNullOrEmpty(checkedWalls))
                {
                  IList<Element> existingOpenings = new FilteredElementCollector(currentDocument)
                    .OfCategory(BuiltInCategory.OST_Windows)
                    .WherePasses(bbFilter)
                    .ToList();

                  XYZ cuttingWindowPoint = null;
                  Line windowLine = null;

                  if (linkedDocInstTransform == null)
                  {
                    cuttingWindowPoint = BoundingBoxUtils.GetBoundingBoxMidPoint(bb);
                    windowLine = LineUtils.NewLineUnbound(cuttingWindowPoint, (cuttingWindow as FamilyInstance).FacingOrientation);
                  }

                  foreach (Wall wall in checkedWalls)
                  {
                    if (CommonOpening.IsWallValid(wall))
                    {
                      if (cuttingWindowPoint == null || IntersectionUtils.FindIntersectionsMethod(windowLine, wall).Count != 0)
                      {
                        // This check does not take the projected point, unlike the overload that
                        // has settings.
                        if (!CommonOpening.CheckIfExistsGoodOpening(cuttingWindow, wall, existingOpenings))
                        {
                          LocationCurve wallLocationCurve = wall.GetLocationCurve();

                          if (wallLocationCurve != null)
                          {
                            IntersectionResult pointOnCurveResult = wallLocationCurve.Curve.Project(temp);

                            if (pointOnCurveResult != null && pointOnCurveResult.XYZPoint != null)
                            {
                              pointsandwalls.Add(new PointAndElement(pointOnCurveResult.XYZPoint, wall, temp));
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch
      {
      }

      return pointsandwalls;
    }

    /// <summary>
    /// Returns the windows and doors that no existing pair already covers; if there are no existing
    /// pairs, the input list comes back unchanged. Entries of any other category are dropped. An
    /// opening from the current project counts as covered when its UniqueId matches a pair's GUID,
    /// a pair's cutting GUID, or either GUID of any sub-pair. A linked opening also needs a
    /// matching link instance UniqueId, compared without regard to case; its sub-pairs are checked
    /// only on joined pairs, and only by cutting GUID.
    /// </summary>
    public static List<ElementAndDocumentInformation> FilterOutExistingOpeningInfo(List<ElementAndDocumentInformation> localFileWindowsDoors, List<ElementPair> existing)
    {
      List<ElementAndDocumentInformation> list = new List<ElementAndDocumentInformation>();

      if (CollectionUtils.IsNullOrEmptyIList(existing))
      {
        return localFileWindowsDoors;
      }

      foreach (ElementAndDocumentInformation el in localFileWindowsDoors)
      {
        if (el != null && el.oElement != null && el.oElement.Category != null)
        {
          if (el.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows || el.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
          {
            if (!CollectionUtils.IsNullOrEmptyIList(existing))
            {
              if (el.DocInfo.LinkDocInst == null)
              {
                if (!existing.Any(x => x.GUID == el.oElement.UniqueId) && !existing.Any(x => x.CuttingElement.GUID == el.oElement.UniqueId) &&
                  !existing.Any(x => x.SubElementPairs != null && x.SubElementPairs.Any(sub => sub.GUID == el.oElement.UniqueId || sub.CuttingElement.GUID == el.oElement.UniqueId)))
                {
                  list.Add(el);
                }
              }
              else
              {
                if (!existing.Any(x => x.GUID == el.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == el.DocInfo.LinkDocInst.UniqueId.ToLower()) &&
                      !existing.Any(x => x.CuttingElement.GUID == el.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == el.DocInfo.LinkDocInst.UniqueId.ToLower()))
                {
                  bool addToList = true;

                  foreach (ElementPair pair in existing)
                  {
                    if (pair.IsJoined)
                    {
                      if (pair.SubElementPairs.Any(x => x.CuttingElement.GUID == el.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == el.DocInfo.LinkDocInst.UniqueId.ToLower()))
                      {
                        addToList = false;
                      }
                    }
                  }

                  if (addToList)
                  {
                    list.Add(el);
                  }
                }
              }
            }
            else
            {
              list.Add(el);
            }
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Each structural pair compares itself with the model through FindStructuralChanges.
    /// </summary>
    public void DefineStructuralOpeningsElementChanges(List<ElementPair> elementPairs)
    {
      if (!elementPairs.IsNullOrEmpty())
      {
        elementPairs.ForEach(x => x.FindStructuralChanges(DocManager));
      }
    }

    #endregion

    public CutDocumentManager DocManager
    {
      get { return _docManager; }
      set { _docManager = value; }
    }

    /// <summary>
    /// Domain name passed to TaskExecutor whenever pruned pair lists are saved back to the project.
    /// </summary>
    public string ModelessDomainName = "FE6C0A37-F059-4377-94BF-753AECBDC713";

    /// <summary>
    /// Backing list of ReadPairs. It is passed by ref to the HTML parser and to GetModelData, which
    /// can replace or shrink it.
    /// </summary>
    List<ElementPair> _readPairs = new List<ElementPair>();

    public List<ElementPair> ReadPairs
    {
      get { return _readPairs; }
      set { _readPairs = value; }
    }

    List<ElementPair> _insertedPairs = new List<ElementPair>();

    /// <summary>
    /// The getter recreates the list when it is null, so readers never get null even after a null
    /// is assigned.
    /// </summary>
    public List<ElementPair> InsertedPairs
    {
      get
      {
        if (_insertedPairs == null)
        {
          _insertedPairs = new List<ElementPair>();
        }

        return _insertedPairs;
      }
      set { _insertedPairs = value; }
    }

    List<ElementPair> _missingConfigs = new List<ElementPair>();

    /// <summary>
    /// Same null-safe pattern as InsertedPairs.
    /// </summary>
    public List<ElementPair> MissingConfigs
    {
      get
      {
        if(_missingConfigs == null)
        {
          _missingConfigs = new List<ElementPair>();
        }

        return _missingConfigs;
      }
      set { _missingConfigs = value; }
    }

    List<ElementPair> _excludedByConfig = new List<ElementPair>();

    /// <summary>
    /// Same null-safe pattern as InsertedPairs.
    /// </summary>
    public List<ElementPair> ExcludedByConfig
    {
      get
      {
        if (_excludedByConfig == null)
        {
          _excludedByConfig = new List<ElementPair>();
        }

        return _excludedByConfig;
      }
      set { _excludedByConfig = value; }
    }

    /// <summary>
    /// Every instance method depends on the document manager created here; includeDocumentInstances
    /// is passed straight to it.
    /// </summary>
    public ModelDataAnalyzer(UIApplication uiApp, bool includeDocumentInstances)
    {
      DocManager = new CutDocumentManager(uiApp, includeDocumentInstances);
    }

    #region int.rev static

    /// <summary>
    /// Merges updated pairs into an existing list, matching them by PairGuid without regard to
    /// case. A Delete update removes every entry with its PairGuid. A None update replaces the
    /// first match, or is appended when there is none, and then removes existing entries equal to
    /// any of its sub-pairs. Updates in other states are ignored. If existingPairs is null, it
    /// simply becomes the update list itself. For example, [A, B, C] with a new joined pair J built
    /// from B and C becomes [A, J].
    /// </summary>
    public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
    {
      if (!CollectionUtils.IsNullOrEmpty(elementPairs))
      {
        if (existingPairs == null)
        {
          existingPairs = elementPairs;
        }
        else
        {
          foreach (ElementPair pair in elementPairs)
          {
            if (pair.PairStateType == ElementChangeType.Delete)
            {
              existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
            }
            else if (pair.PairStateType == ElementChangeType.None)
            {
              int index = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());

              if (index > -1)
              {
                existingPairs[index] = pair;
              }
              else
              {
                existingPairs.Add(pair);
              }

              if (!CollectionUtils.IsNullOrEmpty(pair.SubElementPairs))
              {
                existingPairs.RemoveAll(x => pair.SubElementPairs.Any(subP => ElementPair.IsEqual(x, subP)));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Keeps pairs that are marked Delete or whose placed element still has a valid id after a
    /// commit. Pairs with a null element and any other state are dropped. When reading the element
    /// throws, the pair is dropped too, and with markAsAdd it is also flagged Add, unless it is
    /// marked Delete.
    /// </summary>
    public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck, bool markAsAdd = false)
    {
      List<ElementPair> checkedElementPairs = new List<ElementPair>();

      if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
      {
        foreach (ElementPair pair in elementPairsForCheck)
        {
          try
          {
            if (pair != null)
            {
              if (pair.PairStateType == ElementChangeType.Delete || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId))
              {
                checkedElementPairs.Add(pair);
              }
            }
          }
          catch
          {
            if (markAsAdd && pair.PairStateType != ElementChangeType.Delete)
            {
              pair.PairStateType = ElementChangeType.Add;
            }
          }
        }
      }

      return checkedElementPairs;
    }

    /// <summary>
    /// Overload that passes a throwaway list, for callers that do not need the pairs whose point
    /// could not be found.
    /// </summary>
    public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs)
    {
      List<ElementPair> intersectionNotFoundPair = new List<ElementPair>();

      CalculateInitialInsertionPoints(elementPairs, ref intersectionNotFoundPair);
    }

    /// <summary>
    /// Sets each pair's CalculatedInsertPoint to the midpoint of the two plane crossings of the
    /// cutting element's straight location line with the host. For example, crossings (0,0,0) and
    /// (0,1,0) give (0,0.5,0). Pairs with a non-straight location curve are skipped without a
    /// report. Pairs without exactly two crossings are marked and added to the list when it is
    /// non-null. The try wraps the whole loop, so an exception stops processing of the remaining
    /// pairs.
    /// </summary>
    public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs, ref List<ElementPair> insertionPointNotFoundPairs)
    {
      if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
      {
        try
        {
          foreach (ElementPair elementPair in elementPairs)
          {
            Line segment = _docManager.GetLocationCurveForCuttingElement(elementPair.CuttingElement.oElement) as Line;

            if (segment != null)
            {
              List<XYZ> intersectionPoints = new List<XYZ>();

              CommonForPROandSimple.FindIntersectionDataByPlanes(_docManager.UiApp, elementPair.HostElement.oElement, segment, ref intersectionPoints);

              if (!CollectionUtils.IsNullOrEmptyIList(intersectionPoints) && intersectionPoints.Count == 2)
              {
                XYZ point = (intersectionPoints[0] + intersectionPoints[1]) / 2;

                elementPair.CalculatedInsertPoint = new XYZPoint(point);
              }
              else if(insertionPointNotFoundPairs != null)
              {
                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                elementPair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;

                insertionPointNotFoundPairs.Add(elementPair);
              }
            }
          }
        }
        catch { }
      }
    }

    /// <summary>
    /// Moves read pairs whose cutting element belongs to a linked document into
    /// notSupportedElements. The removal that follows also drops, without reporting them, pairs
    /// with no resolved cutting element, but it runs only when at least one linked pair was found.
    /// </summary>
    public void FilterLinkedCuttingElements(ref List<ElementPair> notSupportedElements)
    {
      try
      {
        if (!_readPairs.IsNullOrEmptyIList())
        {
          List<ElementPair> linkedElementPairs = _readPairs.FindAll(x => x != null && x.CuttingElement != null && x.CuttingElement.oElement != null && x.CuttingElement.oElement.IsElementLinked(_docManager.CurrentProjectDocument));

          if (linkedElementPairs != null && linkedElementPairs.Count() > 0)
          {
            foreach (ElementPair pair in linkedElementPairs)
            {
              pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
              pair.ExcludeReason = ExcludeReason.LinkedCuttingElementNotSupported;

              notSupportedElements.Add(pair);
            }

            _readPairs.RemoveAll(x => x == null || x.CuttingElement == null || x.CuttingElement.oElement == null || x.CuttingElement.oElement.IsElementLinked(_docManager.CurrentProjectDocument));
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Reports read pairs whose cutting element has no category or a category outside the supported
    /// ids. Pairs considered duplicates by CuttingElementPairComparer are reported once, while
    /// every matching pair is removed from _readPairs.
    /// </summary>
    public void FilterCuttingElementsByCategory(ref List<ElementPair> notSupportedElements, List<int> supportedCuttingCategoryIds)
    {
      try
      {
        if (!_readPairs.IsNullOrEmptyIList())
        {
          List<ElementPair> categorypair = _readPairs.FindAll(x => x.CuttingElement.Category == null || !supportedCuttingCategoryIds.Any(c => c == x.CuttingElement.Category.Id));

          if (categorypair != null && categorypair.Count() > 0)
          {
            categorypair = categorypair.Distinct(new CuttingElementPairComparer()).ToList();

            foreach (ElementPair pair in categorypair)
            {
              pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
              pair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;

              notSupportedElements.Add(pair);
            }

            _readPairs.RemoveAll(x => x.CuttingElement.Category == null || !supportedCuttingCategoryIds.Any(c => c == x.CuttingElement.Category.Id));
          }
        }
      }
      catch { }
    }

    #endregion
  }
}
