/*
 * Tracks one opening element paired with the element that cuts it (or, when joined, with several
 * sub-pairs), keeps the state that was recorded for it, and decides what has changed since then.
 * Fields without XmlIgnore are the ones written by XML serialization; the XmlIgnore ones hold live
 * Revit objects. FindChanges and DefineChange compare the recorded values with the element's
 * current type, MEP system data, offsets, dimensions, position, host and form, then reduce the
 * results to one state in PairStateType. UpdatePair later reads that state: it either pushes the
 * recorded values back onto the element (undo) or copies the element's current values into the
 * record, and then clears the state. CheckForMepSystemChange and CheckForCutOffset serve both the
 * detection path and the update path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Repository;
using QuadaVan.Revit.Extentions.CutOpening.HelperClasses;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.Revit.Extentions.Common;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.MepUtils;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using System.Windows.Forms;
using Ac.Revit.CutOpeningPro.OpeningUtils;
using AcElementExtentions = QuadaVan.ElementExtentions;
using System.Data;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        #region Public fields

        /// <summary>
        /// Live opening element in the model. FindChanges marks the pair as Add when it is null,
        /// and DefineChange treats null as a deletion unless the pair is joined.
        /// </summary>
        [XmlIgnore]
        public Element oElement;

        [XmlIgnore]
        public bool changedInSession;

        public bool LockOpeningShape;

        [XmlIgnore]
        public AcElementExtentions.ParameterInfoBase MarkingParameter;

        [XmlIgnore]
        public AcElementExtentions.ParameterInfoBase ElevationParameter;

        [XmlIgnore]
        public AcElementExtentions.ParameterInfoBase ShapeParameter;

        /// <summary>
        /// Sizing mode. Under DefinedSize, CheckForCutOffset expects every offset parameter on the
        /// element to be zero. Under any other mode it compares each parameter with the recorded
        /// offset. Accepting a changed offset in UpdatePair switches the mode to ByOffset.
        /// </summary>
        public OpeningSizeType OpeningDimensionsType;

        /// <summary>
        /// Recorded cut offset. CheckForCutOffset compares it with the element parameter only when
        /// the mode is not DefinedSize.
        /// </summary>
        public double CutOffset;

        /// <summary>
        /// Recorded depth offset. It is checked the same way as CutOffset and is overwritten from
        /// the element when UpdatePair accepts an offset change.
        /// </summary>
        public double DepthOffset;

        public double AdditionalTopCutOffset;

        public double AdditionalBottomCutOffset;

        /// <summary>
        /// UpdatePair sets this constant and OpeningHeightConst to the same new height value.
        /// </summary>
        public double OpeningDiameterConst;

        public double OpeningWidthConst;

        public double OpeningHeightConst;

        /// <summary>
        /// Dimensions taken from the cutting element. UpdatePair overwrites Dim1, Dim2 and DimOD
        /// when it accepts a dimension change that supplies new dimensions.
        /// </summary>
        public DimensionsInfo Dimentions;

        /// <summary>
        /// Dimensions applied to the opening. SetInsertedDimmensions pushes them to the element on
        /// undo and after an accepted change.
        /// </summary>
        public DimensionsInfo InsertedDimentions;

        public XYZPoint WidthVector;

        public XYZPoint HeightVector;

        public string LevelName;

        public double LevelElementElevetion;

        public string PairGuid;

        /// <summary>
        /// Host of the opening. UpdatePair replaces it whenever CheckHost reports a different host,
        /// and then reassigns the host shared parameter.
        /// </summary>
        public HostElement HostElement;

        #endregion

        #region Private fields

        private bool _isSelected;

        private OpeningType _openingStatus;

        private XYZPoint _insertedPoint;

        private XYZPoint _calculatedInsertPoint;
       
        private List<CuttingElement> _cuttingElements;

        /// <summary>
        /// Sub-pairs of a joined opening. CheckForMepSystemChange and
        /// DefineIfUnjoinOrDeleteForJoinedOpening iterate over them.
        /// </summary>
        private List<ElementPair> _subPairs;

        private List<ElementChangeType> _changeTypes;

        [XmlIgnore]
        public JoineryData JoinerySettings;

        [XmlIgnore]
        public Outline OpeningOutlineForJoin;

        private ExcludeCategory _excludeCategory;

        private ExcludeReason _excludeReason;
        
        #endregion

        /// <summary>
        /// Reconciles the pair with its element one aspect at a time: type and form, position,
        /// dimensions, offsets and host. With undo true the recorded values are written back to the
        /// element; with undo false the element's current values are stored in the record. The
        /// position step depends on PairStateType having been set by FindChanges beforehand. Any
        /// exception ends the method silently: steps already applied stay in place and
        /// PairStateType is not reset.
        /// </summary>
        private void UpdatePair(CutDocumentManager cutDocumentManager, bool undo, bool showMessage)
        {
            try
            {
                // These receive the comparison results. With update = !undo, accepting also
                // refreshes the stored system data, while undo only compares.
                ElementChangeType systemClassificationChange = ElementChangeType.None;
                ElementChangeType systemNameChange = ElementChangeType.None;
                ElementChangeType systemTypeNameChange = ElementChangeType.None;
                this.CheckForMepSystemChange(ref systemClassificationChange, ref systemNameChange, ref systemTypeNameChange, !undo);
                // The opening type counts as changed when the recorded "Family:Type" text differs
                // from the element's current name. Unlike DefineChange, an empty recorded name
                // also counts as a change here.
                ElementChangeType openingSymbolChange = (FamilyAndType != ElementInfoUtils.GetFamilyAndTypeName(oElement, true)) ? ElementChangeType.ChangedOpeningType : ElementChangeType.None;

                // openingForm starts as CurrentElementForm and is passed by ref to CheckForm.
                // Whatever value it holds afterwards is what the accepting branch stores.
                OpeningShape openingForm = CurrentElementForm;
                if (CheckForm(ref openingForm) != ElementChangeType.None || openingSymbolChange != ElementChangeType.None)
                {
                    if (undo)
                    {
                        // Symbol to restore on undo. First try the recorded family and type names,
                        // then fall back to the symbol for the current form.
                        Autodesk.Revit.DB.FamilySymbol document = null;
                        if (!string.IsNullOrWhiteSpace(FamilyAndType))
                        {
                            // The recorded text is split on ":". Only exactly two parts are used,
                            // for example "Opening : Round" gives family "Opening" and type
                            // "Round" after Trim. A name that contains a second colon gives three
                            // parts and skips this lookup.
                            string[] names = FamilyAndType.Split(new string[] { ":" }, StringSplitOptions.None);
                            if (names != null && names.Length == 2)
                            {
                                // The search is limited to Generic Model family symbols in the
                                // opening's own document.
                                IList<Element> list = CollectorUtils.GetFamilySymbolsOfCategory(oElement.Document, BuiltInCategory.OST_GenericModel);
                                if (!CollectionUtils.IsNullOrEmpty(list))
                                {
                                    document = CollectorUtils.GetFamilySymbolByNameAndFamilyName(names[1].Trim(), names[0].Trim(), list, true);
                                }
                            }
                        }

                        if (document == null)
                        {
                            // Fallback used when the names are missing or malformed, or when no
                            // matching symbol was found: the opening symbol for the recorded
                            // CurrentElementForm in the current project document.
                            document = CutDocumentManager.GetOpeningSymbolByOpeningShape(cutDocumentManager.CurrentProjectDocument, CurrentElementForm);
                        }

                        if (document != null)
                        {
                            oElement.ChangeTypeId(document.Id);
                        }
                        else
                        {
                            // With no symbol found, the method returns early. Position,
                            // dimensions, offsets and host are left untouched and PairStateType
                            // keeps its value. The warning appears only when showMessage is set
                            // and a recorded name exists.
                            if (showMessage && !string.IsNullOrWhiteSpace(FamilyAndType))
                            {
                                MessageBoxUtilities.ShowMessage1(string.Format(Ac.Mui.Localization.GetString("messageCouldNotFindPreviousFamilySymbol"), FamilyAndType), MessageBoxIcon.Warning, true, false);
                            }

                            return;
                        }
                    }
                    else
                    {
                        // Accepting stores the element's current family and type and the detected
                        // form, in both ElementForm and CurrentElementForm.
                        FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                        ElementForm = openingForm;
                        CurrentElementForm = openingForm;
                    }
                }

                XYZ point = new XYZ();
                Curve locationCurve = null;
                // CheckPosition receives true when the pending state is a position change of the
                // opening or of its cutting element. It fills point with the target location and
                // locationCurve with the cutting element's curve.
                ElementChangeType positionChange = CheckPosition(cutDocumentManager, ref point, (this.PairStateType == ElementChangeType.ChangePosition || this.PairStateType == ElementChangeType.CuttingElementChangedPosition), ref locationCurve);

                // Both branches assume the opening has a point location.
                if (positionChange == ElementChangeType.ChangePosition)
                {
                    if (undo)
                    {
                        (oElement.Location as LocationPoint).Point = this.InsertedPoint.GetXYZ();
                    }
                    else
                    {
                        (oElement.Location as LocationPoint).Point = point;
                        ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);
                        // The point is read back from the element after the zero move, so
                        // InsertedPoint records what the element itself reports.
                        InsertedPoint = new XYZPoint((oElement.Location as LocationPoint).Point);
                        // Records the cutting element's location curve that CheckPosition
                        // returned, together with the accepted opening point.
                        this.CuttingElement.LocationLine = new LinePoints(locationCurve);
                    }
                }

                // A move of the cutting element is handled only when accepting; on undo the
                // opening stays where it is.
                if (!undo && positionChange == ElementChangeType.CuttingElementChangedPosition)
                {
                    (oElement.Location as LocationPoint).Point = point;
                    ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);
                    InsertedPoint = new XYZPoint((oElement.Location as LocationPoint).Point);
                    this.CuttingElement.LocationLine = new LinePoints(locationCurve);
                }

                double newWidth = 0.0;
                double newHeight = 0.0;
                double newInsulation = 0.0;
                DimensionsInfo newDimensions = null;
                // The out values hold the new width, height, insulation thickness and, when
                // available, the full dimension set.
                ElementChangeType dimensionChange = CheckDimenisons(ref newWidth, ref newHeight, ref newInsulation, ref newDimensions);

                if (dimensionChange != ElementChangeType.None)
                {
                    // Only a plain ChangeDimension is reverted on undo. Any other dimension change
                    // kind, even with undo true, falls through to the accepting branch.
                    if (undo && dimensionChange == ElementChangeType.ChangeDimension)
                    {
                        SetInsertedDimmensions();
                    }
                    else
                    {
                        // Height feeds both the diameter and the height constants. For example,
                        // newHeight 0.5 and newWidth 0.8 give OpeningDiameterConst 0.5,
                        // OpeningHeightConst 0.5, OpeningWidthConst 0.8, InsertedDimentions.Dim1
                        // 0.5 and Dim2 0.8.
                        OpeningDiameterConst = newHeight;
                        OpeningHeightConst = newHeight;
                        OpeningWidthConst = newWidth;
                        InsertedDimentions.Dim1 = newHeight;
                        InsertedDimentions.Dim2 = newWidth;
                        CuttingElement.InsulationThickness = newInsulation;

                        // When the cutting element exists and full dimensions came back, they
                        // replace the values just set. The mode becomes ByOffset before
                        // SetInsertedDimmensions and SetCutOffset write the result to the element,
                        // so those calls see the updated fields.
                        if (CuttingElement.oElement != null && newDimensions != null)
                        {
                            Dimentions.Dim1 = newDimensions.Dim1;
                            Dimentions.Dim2 = newDimensions.Dim2;
                            Dimentions.DimOD = newDimensions.DimOD;

                            InsertedDimentions.Dim1 = newDimensions.Dim1;
                            InsertedDimentions.Dim2 = newDimensions.Dim2;
                            InsertedDimentions.DimOD = newDimensions.DimOD;
                            OpeningDimensionsType = OpeningSizeType.ByOffset;

                            SetInsertedDimmensions();
                            SetCutOffset();
                        }
                    }
                }

                double cutOffset = 0.0;
                double cutAdditionalTopOffset = 0.0, cutAdditionalBottomOffset = 0.0;
                double depthoffset = 0.0;
                // A parameter that is missing or not a double leaves its ref value at 0.0. When
                // accepting, that zero is stored as the recorded offset.
                ElementChangeType offset = CheckForCutOffset(ref cutOffset, ref cutAdditionalTopOffset, ref cutAdditionalBottomOffset, ref depthoffset);
                if (offset != ElementChangeType.None)
                {
                    if (undo)
                    {
                        // A DefinedSize pair is restored with all cut offsets at zero. The mode is
                        // switched to ByOffset only for the SetOffsets call and set back
                        // afterwards. This matches CheckForCutOffset, which expects zero offsets
                        // under DefinedSize.
                        if(OpeningDimensionsType == OpeningSizeType.DefinedSize)
                        {
                            this.CutOffset = 0;
                            this.AdditionalTopCutOffset = 0;
                            this.AdditionalBottomCutOffset = 0;
                            this.OpeningDimensionsType = OpeningSizeType.ByOffset;
                            SetOffsets();
                            this.OpeningDimensionsType = OpeningSizeType.DefinedSize;
                        }
                        else
                        {
                            SetOffsets();
                        }                       
                    }
                    else
                    {          
                        // Accepting adopts the element's offsets and switches the pair to
                        // ByOffset, even if it was DefinedSize before.
                        this.OpeningDimensionsType = OpeningSizeType.ByOffset;
                        CutOffset = cutOffset;
                        AdditionalTopCutOffset = cutAdditionalTopOffset;
                        AdditionalBottomCutOffset = cutAdditionalBottomOffset;
                      
                        DepthOffset = depthoffset;
                    }
                }

                AcElementExtentions.ElementInfoCS newHost = null;
                // When CheckHost reports a change, newHost is expected to be filled, because its
                // Element is read unguarded.
                ElementChangeType hostChange = CheckHost(ref newHost);
                if (hostChange != ElementChangeType.None)
                {
                    this.HostElement = new HostElement(newHost.Element);
                    AssignHostSharedParameter();
                }

                // A final zero-length move of the opening, after which the pending state is
                // cleared.
                ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, XYZ.Zero);
                PairStateType = ElementChangeType.None;
            }
            catch
            {
            }
        }

        /// <summary>
        /// If there is mep system data change, it is marked and assigned.
        /// </summary>
        private void CheckForMepSystemChange(ref ElementChangeType systemClassificationChange, ref ElementChangeType systemNameChange, ref ElementChangeType systemTypeNameChange, bool update)
        {
            // For a joined opening, each sub-pair whose cutting element exists overwrites the
            // three ref results with its own comparison.
            if (this.IsJoined)
            {
                bool changeInJoinedCuttingElement = false;
                foreach (ElementPair subPair in this.SubElementPairs)
                {
                    if (subPair.CuttingElement.oElement != null)
                    {
                        systemClassificationChange = subPair.CuttingElement.SystemClassification != QuadaVan.MepUtils.MepSystemUtils.GetSystemClassification(subPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemClassification : ElementChangeType.None;
                        systemNameChange = subPair.CuttingElement.SystemName != QuadaVan.MepUtils.MepSystemUtils.GetSystemName(subPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemName : ElementChangeType.None;
                        systemTypeNameChange = subPair.CuttingElement.SystemTypeName != QuadaVan.MepUtils.MepSystemUtils.GetSystemTypeName(subPair.CuttingElement.oElement) ? ElementChangeType.ChangedSystemType : ElementChangeType.None;
                    }

                    // In detect-only mode, the loop stops at the first sub-pair that shows any
                    // system change, so the caller sees that sub-pair's results.
                    if (!update)
                    {
                        if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                        {
                            return;
                        }
                    }

                    // In update mode the loop visits every sub-pair and refreshes the stored
                    // system data of each one that changed.
                    if (update)
                    {
                        if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                        {
                            changeInJoinedCuttingElement = true;
                            subPair.CuttingElement.AssignMepSystemData();
                        }
                    }
                }

                if (changeInJoinedCuttingElement)
                {
                    // The system data is gathered from all sub-pairs into this joined pair and its
                    // parameters are written once, after the loop, and only if some sub-pair
                    // changed.
                    JoineryUtils.CollectMepSystemsData(this.SubElementPairs, this);
                    this.AssignMepSystemDataParameters();
                }
            }
            else
            {
                // A single opening compares its one cutting element. The results stay None when
                // that element is null.
                if (CuttingElement.oElement != null)
                {
                    systemClassificationChange = CuttingElement.SystemClassification != QuadaVan.MepUtils.MepSystemUtils.GetSystemClassification(CuttingElement.oElement) ? ElementChangeType.ChangedSystemClassification : ElementChangeType.None;
                    systemNameChange = CuttingElement.SystemName != QuadaVan.MepUtils.MepSystemUtils.GetSystemName(CuttingElement.oElement) ? ElementChangeType.ChangedSystemName : ElementChangeType.None;
                    systemTypeNameChange = CuttingElement.SystemTypeName != QuadaVan.MepUtils.MepSystemUtils.GetSystemTypeName(CuttingElement.oElement) ? ElementChangeType.ChangedSystemType : ElementChangeType.None;
                }

                if (update)
                {
                    if (systemClassificationChange != ElementChangeType.None || systemNameChange != ElementChangeType.None || systemTypeNameChange != ElementChangeType.None)
                    {
                        CuttingElement.AssignMepSystemData();
                        this.AssignMepSystemDataParameters();
                    }
                }
            }
        }

        /// <summary>
        /// Sets PairStateType from the current model. A null manager leaves the state unchanged. A
        /// missing opening element means the opening still has to be added.
        /// </summary>
        public void FindChanges(CutDocumentManager docManager, bool revision)
        {
            if (docManager == null)
                return;

            if (this.oElement == null)
            {
                PairStateType = ElementChangeType.Add;
                return;
            }

            PairStateType = DefineChange(docManager, revision);
        }

        /// <summary>
        /// Returns a single change kind for the pair. During revision, deleted cutting elements are
        /// checked first and can return Delete or Unjoin at once. Otherwise every check runs, and
        /// DefineChangeTypeByPriority picks one result. An exception returns None.
        /// </summary>
        public ElementChangeType DefineChange(CutDocumentManager docManager, bool revision)
        {
            ElementChangeType changeType = ElementChangeType.None;

            try
            {
                if (this.oElement != null)
                {
                    if (revision)
                    {
                        if (this.IsJoined)
                        {
                            // Only Delete or Unjoin end the revision early; otherwise the joined
                            // opening goes on to the normal checks.
                            ElementChangeType joinedChangeType = DefineIfUnjoinOrDeleteForJoinedOpening();

                            if (joinedChangeType == ElementChangeType.Delete || joinedChangeType == ElementChangeType.Unjoin)
                                return joinedChangeType;
                        }
                        else
                        {
                            if (this.CuttingElement.oElement == null)
                                return ElementChangeType.Delete;
                        }
                    }

                    // Here an empty recorded family and type name is not treated as a type change.
                    ElementChangeType openingSymbolchange = (!string.IsNullOrWhiteSpace(FamilyAndType) && FamilyAndType != ElementInfoUtils.GetFamilyAndTypeName(oElement, true)) ? ElementChangeType.ChangedOpeningType : ElementChangeType.None;

                    ElementChangeType systemClassificationChange = ElementChangeType.None;
                    ElementChangeType systemNameChange = ElementChangeType.None;
                    ElementChangeType systemTypeNameChange = ElementChangeType.None;
                    // Detect-only call: stored system data is not modified while defining changes.
                    this.CheckForMepSystemChange(ref systemClassificationChange, ref systemNameChange, ref systemTypeNameChange, false);

                    double newCutOffset = 0.0;
                    double newCutAdditionalTopOffset = 0.0, newCutAdditionalBottomOffset = 0.0;
                    double newDeph = 0.0;
                    ElementChangeType cutOffsetChange = CheckForCutOffset(ref newCutOffset, ref newCutAdditionalTopOffset, ref newCutAdditionalBottomOffset, ref newDeph);

                    double newWidth = 0.0;
                    double newHeight = 0.0;
                    double newInsulation = 0.0;
                    DimensionsInfo newDimensions = null;
                    ElementChangeType dimensionsChange = CheckDimenisons(ref newWidth, ref newHeight, ref newInsulation, ref newDimensions);

                    XYZ point = new XYZ();
                    Autodesk.Revit.DB.Curve curveForLocation = null;
                    // revision is passed to CheckPosition as its third argument.
                    ElementChangeType positionChange = CheckPosition(docManager, ref point, revision, ref curveForLocation);

                    AcElementExtentions.ElementInfoCS newHost = null;
                    ElementChangeType hostChange = CheckHost(ref newHost);

                    ElementChangeType formChange = ElementChangeType.None;
                    // Joined openings skip the form check, so formChange stays None for them.
                    if (this.IsJoined == false)
                    {
                        OpeningShape shapeInDb = this.CurrentElementForm;
                        formChange = CheckForm(ref shapeInDb);
                    }
                    
                    if (openingSymbolchange != ElementChangeType.None ||
                        systemClassificationChange != ElementChangeType.None ||
                        systemNameChange != ElementChangeType.None ||
                        systemTypeNameChange != ElementChangeType.None ||
                        cutOffsetChange != ElementChangeType.None ||
                        dimensionsChange != ElementChangeType.None ||
                        positionChange != ElementChangeType.None ||
                        hostChange != ElementChangeType.None ||
                        formChange != ElementChangeType.None)
                    {
                        changeType = DefineChangeTypeByPriority(openingSymbolchange,
                            systemClassificationChange,
                            systemNameChange,
                            systemTypeNameChange,
                            cutOffsetChange,
                            dimensionsChange,
                            positionChange,
                            hostChange,
                            formChange);
                    }
                }
                else
                {
                    // Reached when the method is called directly with no opening element. A joined
                    // pair reports Delete or Unjoin based on its sub-pairs, or None if they all
                    // still exist; a single pair is Delete.
                    if (this.IsJoined)
                    {
                        ElementChangeType joinedChangeType = DefineIfUnjoinOrDeleteForJoinedOpening();
                        
                        if (joinedChangeType == ElementChangeType.Delete || joinedChangeType == ElementChangeType.Unjoin)
                            return joinedChangeType;
                    }
                    else
                    {
                        return ElementChangeType.Delete;
                    }
                }
            }
            catch
            {
            }

            return changeType;
        }

        /// <summary>
        /// A joined opening whose sub-pairs have all lost their cutting elements is deleted; a
        /// partial loss unjoins it. An empty sub-pair list also yields Delete, because All is true
        /// for an empty sequence.
        /// </summary>
        public ElementChangeType DefineIfUnjoinOrDeleteForJoinedOpening()
        {
            if (this.IsJoined)
            {
                if (this.SubElementPairs.All(x => x.CuttingElement.oElement == null))
                {
                    return ElementChangeType.Delete;
                }
                else if (this.SubElementPairs.Any(x => x.CuttingElement.oElement == null))
                {
                    // Each sub-pair is marked for the unjoin. For example, with three sub-pairs
                    // where one cutting element is gone, that one is marked Delete, the other two
                    // Add, and the result is Unjoin.
                    foreach (ElementPair pair in this.SubElementPairs)
                    {
                        if (pair.CuttingElement.oElement == null)
                            pair.PairStateType = ElementChangeType.Delete;
                        else
                            pair.PairStateType = ElementChangeType.Add;
                    }

                    return ElementChangeType.Unjoin;
                }
            }

            return ElementChangeType.None;
        }

        /// <summary>
        /// Reduces the separate results to one, using the first non-None in this order: opening
        /// type, dimensions, position, host, form, offsets, system type name, system name, system
        /// classification.
        /// </summary>
        public static ElementChangeType DefineChangeTypeByPriority(ElementChangeType openingSymbolChange
            , ElementChangeType systemClassificationChange
            , ElementChangeType systemNameChange
            , ElementChangeType systemTypeNameChange
            , ElementChangeType offsetChange
            , ElementChangeType dimmensionChange
            , ElementChangeType positionChange
            , ElementChangeType hostChange
            , ElementChangeType formChange)
        {
            ElementChangeType changeType = ElementChangeType.None;

            if (openingSymbolChange != ElementChangeType.None)
            {
                changeType = openingSymbolChange;
            }

            if (changeType == ElementChangeType.None)
            {
                if (dimmensionChange != ElementChangeType.None)
                {
                    // Dimension and position changes together become ChangePositionSize. For
                    // example, dimension plus host gives the dimension result, while position plus
                    // offset gives the position result.
                    if (positionChange != ElementChangeType.None)
                    {
                        changeType = ElementChangeType.ChangePositionSize;
                    }
                    else
                    {
                        changeType = dimmensionChange;
                    }
                }

                if (changeType == ElementChangeType.None)
                {
                    if (positionChange != ElementChangeType.None)
                    {
                        changeType = positionChange;
                    }

                    if (changeType == ElementChangeType.None)
                    {
                        if (hostChange != ElementChangeType.None)
                        {
                            changeType = hostChange;
                        }

                        if (changeType == ElementChangeType.None)
                        {
                            if (dimmensionChange != ElementChangeType.None)
                            {
                                changeType = dimmensionChange;
                            }

                            if (changeType == ElementChangeType.None)
                            {
                                if (formChange != ElementChangeType.None)
                                {
                                    changeType = formChange;
                                }
                                
                                if (changeType == ElementChangeType.None)
                                {
                                    if (formChange != ElementChangeType.None)
                                    {
                                        changeType = formChange;
                                    }
                                }

                                if (changeType == ElementChangeType.None)
                                {
                                    if (offsetChange != ElementChangeType.None)
                                    {
                                        changeType = offsetChange;
                                    }

                                    if (changeType == ElementChangeType.None)
                                    {
                                        if (systemTypeNameChange != ElementChangeType.None)
                                        {
                                            changeType = systemTypeNameChange;
                                        }

                                        if (changeType == ElementChangeType.None)
                                        {
                                            if (systemNameChange != ElementChangeType.None)
                                            {
                                                changeType = systemNameChange;
                                            }

                                            if (changeType == ElementChangeType.None && systemClassificationChange != ElementChangeType.None)
                                            {
                                                changeType = systemClassificationChange;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return changeType;
        }

        /// <summary>
        /// Reads the cut, additional top, additional bottom and depth offset parameters of the
        /// opening. Every available one is read without stopping early, so the caller receives all
        /// current values. Under DefinedSize any non-zero value counts as a change; otherwise any
        /// value that differs from the recorded one does. For example, a recorded CutOffset of 0.2
        /// with a parameter value of 0.2 is unchanged under ByOffset but changed under DefinedSize.
        /// </summary>
        public ElementChangeType CheckForCutOffset(ref double newCutOffset
            , ref double newCutAdditionalTopOffset
            , ref double newCutAdditionalBottomOffset
            , ref double newDepthOffset)
        {
            var returnType = ElementChangeType.None;

            try
            {
                if (oElement != null)
                {
                    // A parameter that is missing or not stored as a double leaves its ref value
                    // as the caller set it and adds no change.
                    Parameter param = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_CutOffset);
                    if (param != null && param.StorageType == StorageType.Double)
                    {
                        newCutOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(param);

                        if (!DoubleUtilities.IsDoublesEqual(CutOffset, newCutOffset) && this.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                        {
                            returnType = ElementChangeType.ChangeCutOffset;
                        }
                        else if (this.OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0.0, newCutOffset))
                        {
                            returnType = ElementChangeType.ChangeCutOffset;
                        }
                    }

                    {
                        // The additional top offset follows the same rule, against
                        // AdditionalTopCutOffset.
                        param = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                        if (param != null && param.StorageType == StorageType.Double)
                        {
                            newCutAdditionalTopOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(param);

                            if (!DoubleUtilities.IsDoublesEqual(AdditionalTopCutOffset, newCutAdditionalTopOffset) && this.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (this.OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0.0, newCutAdditionalTopOffset))
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    {
                        // The additional bottom offset follows the same rule, against
                        // AdditionalBottomCutOffset.
                        param = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                        if (param != null && param.StorageType == StorageType.Double)
                        {
                            newCutAdditionalBottomOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(param);

                            if (!DoubleUtilities.IsDoublesEqual(AdditionalBottomCutOffset, newCutAdditionalBottomOffset) && this.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (this.OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0.0, newCutAdditionalBottomOffset))
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    {
                        // The depth offset follows the same rule, against DepthOffset.
                        param = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_DepthOffset);
                        if (param != null && param.StorageType == StorageType.Double)
                        {
                            newDepthOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(param);

                            if (this.OpeningDimensionsType != OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(DepthOffset, newDepthOffset))
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                            else if (this.OpeningDimensionsType == OpeningSizeType.DefinedSize && !DoubleUtilities.IsDoublesEqual(0.0, newDepthOffset))
                            {
                                returnType = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // The result is ChangeCutOffset if any of the four parameters differed, otherwise
            // None. An exception keeps whatever was found before it.
            return returnType;
        }
    }
}
