/*
 * Places or updates radiators under windows, then writes each radiator's flow and pressure-drop
 * parameters. Init must run first: it stores the symbol info, the family symbol, its document and
 * the related window elements that Execute reads. Execute checks project-information access and
 * metric display units, collects the windows and sets up a RadiatorParameters helper with
 * linked-document data and insertion persistence. It then picks a minimal width percentage and two
 * flags from the rule's LayoutRuleValue, inserts or looks up one radiator per found data entry,
 * sets its parameters and finally serializes the persistence data.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.Interfaces;
using QuadaVan.Revit.Extentions.Calculate.Heating;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.MepUnits.MepPiping;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using QuadaVan.Common;


namespace QuadaVan.Revit.Extentions.InsertElements.ByCategory.Rules
{
  public class UnderWindowsPower : IRule
  {
    private ElementInfoCS              _elementInfo4Symbol;
    private FamilySymbol               _familySymbol;
    private Document                   _document;
    /// <summary>
    /// Related elements are expected to hold FamilyInstance windows; Execute casts each Element to
    /// FamilyInstance.
    /// </summary>
    private List<ElementInfoCS>        _relatedElements;


    /// <summary>
    /// Returns this when every field is set, and null if any step throws, for example when the
    /// Element is not a FamilySymbol, because reading Document from a null symbol then fails.
    /// </summary>
    public IRule Init(ElementInfoCS elementInfo4Symbol, List<ElementInfoCS> relatedElements)
    {
      try
      {
        this._elementInfo4Symbol = elementInfo4Symbol;
        var ruleItem = elementInfo4Symbol.AdditionalProperties.GetValue(FamilySymbolController.SelectedConfigurationRule_ParameterName);
        this._familySymbol       = elementInfo4Symbol.Element as FamilySymbol;
        this._document           = this._familySymbol.Document;
        this._relatedElements    = relatedElements;
        return this;
      }
      catch(Exception)
      {
      }
      return null;
    }

    public bool Execute()
    {
      // Returns false without changing anything when project information cannot be accessed.
      if(!GlobalErrorHandler.IsProjectInformationAccesibile(this._familySymbol.Document, true))
      {
        return false;
      }
      // Only metric display units are handled; any other unit system makes the rule return false
      // before any insertion.
      if(_familySymbol.Document.DisplayUnitSystem != DisplayUnit.METRIC)
      {
        return false;
      }

      FamilyHostingBehavior hostingBehavior = HostUtils.GetFamilyHostingBehavior(this._familySymbol);
      List<Element>         windowList      = new List<Element>();

      foreach(var elInfo in this._relatedElements)
      {
        var window = elInfo.Element as FamilyInstance;
        // If a window is not in the active UI document and the family needs a host, the whole rule
        // returns false before any radiator is placed, even if earlier windows passed.
        if(DocumentUtils.IsActiveUIDocument(this._familySymbol.Document, window.Document) == false && hostingBehavior != FamilyHostingBehavior.None)
        {
          return false;
        }
        RadiatorParameters.AddWindow(ref windowList, window);
      }

      RadiatorParameters radiatorParameters = new RadiatorParameters(this._document);
      var linkedDocumentInformationData     = DocumentInfo.GetLinkedDocumentsInformation(this._familySymbol.Document);
      radiatorParameters.LinkedDocumentInformationData = linkedDocumentInformationData;
      radiatorParameters.InsertedRadiatorDataPersistenceData = InsertedRadiatorDataPersistence.Init(this._document, linkedDocumentInformationData, true);

      List<RadiatorParameters.InserRadiatorData> foundRadiatorData = null;
      // The selected rule item must be present in AdditionalProperties; if the cast yields null,
      // reading RuleParameters on the next lines throws out of Execute, since nothing here catches
      // it.
      var ruleItem      = this._elementInfo4Symbol.AdditionalProperties.GetValue(FamilySymbolController.SelectedConfigurationRule_ParameterName) as RulesConfiguration.RulesConfigurationItem;
      var isSE                         = hostingBehavior == FamilyHostingBehavior.Wall;
      var selectedRuleParameterSet = ruleItem.RuleParameters;
      string layMode                   = selectedRuleParameterSet.GetValueString("LayoutRuleValue");
      // LayoutRuleValue selects the mode: "2" and "3" use 75 % minimal width and "5" and "4" use
      // 65 %; "3" and "4" pass true as the last GetData flag, while "2" and "5" pass false. For
      // example, "4" gives 0.65 with flags (true, true). Any other value leaves the default width
      // and passes (false, false).
      if(layMode == "2")
      {
        radiatorParameters.MinimalRadiatorWidthPercent = 0.75;
        foundRadiatorData                              = radiatorParameters.GetData(this._familySymbol, windowList, true, false);
      }
      else if(layMode == "5")
      {
        radiatorParameters.MinimalRadiatorWidthPercent = 0.65;
        foundRadiatorData                              = radiatorParameters.GetData(this._familySymbol, windowList, true, false);
      }
      else if(layMode == "3")
      {
        radiatorParameters.MinimalRadiatorWidthPercent = 0.75;
        foundRadiatorData                              = radiatorParameters.GetData(this._familySymbol, windowList, true, true);
      }
      else if(layMode == "4")
      {
        radiatorParameters.MinimalRadiatorWidthPercent = 0.65;
        foundRadiatorData                              = radiatorParameters.GetData(this._familySymbol, windowList, true, true);
      }
      else
      {
        foundRadiatorData = radiatorParameters.GetData(this._familySymbol, windowList, false, false);
      }

      foreach(var insertedRadiatorData in foundRadiatorData)
      {
        FamilyInstance putYourFamilyInstanceHere = null;
        // An empty FoundRadiatorUid means no existing radiator was matched, so a new one is
        // inserted, but only for wall-hosted families. Otherwise the instance stays null, and
        // anything in the try block below that throws for it is caught.
        if(string.IsNullOrEmpty(insertedRadiatorData.FoundRadiatorUid))
        {
          // Insert a new radiator
          if(isSE && hostingBehavior == FamilyHostingBehavior.Wall)
          {
            RulesMain.InsetUnderWindow2SpatialElement(insertedRadiatorData.FamilySymbol as FamilySymbol, insertedRadiatorData.RelatedElement as FamilyInstance, selectedRuleParameterSet, ref putYourFamilyInstanceHere);
          }
        }
        else
        {
          // An existing radiator is looked up by its unique id string in this rule's document.
          putYourFamilyInstanceHere = this._document.GetElement(insertedRadiatorData.FoundRadiatorUid) as FamilyInstance;
        }
        try
        {
          RadiatorParameters setupRadiator = new RadiatorParameters(putYourFamilyInstanceHere, true);
          radiatorParameters.AddInsertedRadiatorData(putYourFamilyInstanceHere, insertedRadiatorData.RelatedElement, null);
          // Flow is derived from the recalculated power of this data entry, not from any value
          // already stored on the instance.
          double nRadiatorFlow    = setupRadiator.GetFlow(insertedRadiatorData.RecalculatedPower);
          try
          {
            // FactorTC is written on a best-effort basis; a failure here does not stop the flow
            // from being set.
            ElementUtils.ParameterUtils.SetParameterValue(putYourFamilyInstanceHere, RadiatorParameters.FactorTC_ParameterName, insertedRadiatorData.FactorTC);
          }
          catch(Exception)
          {
          }
          ElementUtils.ParameterUtils.SetParameterValue(putYourFamilyInstanceHere, RadiatorParameters.Flow_ParameterName, nRadiatorFlow);
          // The document is regenerated after the flow is written and before the pressure drops
          // are computed from it.
          DocumentRefreshUtils.RegenerateDocument(this._document);

          try
          {
            // Each pressure drop is computed and written in its own try block, so a failure of one
            // does not skip the other.
            double pressureDropBalancedValveInModulatedPosition = setupRadiator.GetPressureDropR(nRadiatorFlow);
            ElementUtils.ParameterUtils.SetParameterValue(putYourFamilyInstanceHere, RadiatorParameters.PressureDropR_ParameterName, pressureDropBalancedValveInModulatedPosition);
          }
          catch(Exception)
          {
          }
          try
          {
            double pressureDropOfFullyOpenBalanceValve = setupRadiator.GetPressureDropV(nRadiatorFlow);
            ElementUtils.ParameterUtils.SetParameterValue(putYourFamilyInstanceHere, RadiatorParameters.PressureDropV_ParameterName, pressureDropOfFullyOpenBalanceValve);
          }
          catch(Exception)
          {
          }
          DocumentRefreshUtils.RegenerateDocument(this._document);
        }
        catch(Exception)
        {
        }
      }

      // Persistence is serialized once after all entries, including entries whose parameter setup
      // failed.
      radiatorParameters.InsertedRadiatorDataPersistenceData.Serialize(false);
      return true;
    }
  }
}
