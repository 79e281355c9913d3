/*
 * Creates and updates the opening family instance that belongs to a pair of a host element and a
 * cutting element, then fills that instance's parameters from the pair's stored data.
 * InsertUpdatePair is the entry point and branches on PairStateType. For Add it places the opening
 * through AddOpening and then writes identity, offsets, marking, shape, date, configuration, user,
 * host, system and export parameters onto the new instance in a fixed order. For Delete it removes
 * the instance, and any other state is passed to UpdatePair. Most setters act only when oElement
 * passes IsOpening, and they write a parameter only if it exists with the expected storage type.
 * Further helpers measure host thickness, intersect the cutting element's line with the host, move
 * and rotate the placed instance, merge export parameters across pairs and check an opening
 * against a wall's location curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using QuadaVan.Revit.Extentions.Common.Enums;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities;
using Ac.Mui;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>
    /// Class of persistence data for pair of two Revit elements
    ///  - Element1 : element with form a and geometry in registered reference of element1
    ///  - Element2 : element for that make cut in host body by element form a
    /// </summary>
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Returns true only when the element is non-null and its category id equals one of three
        /// fixed values. An exception while reading the category returns false. Every parameter
        /// setter below is gated on this test, so an instance outside those categories receives
        /// none of their values.
        /// </summary>
        public static bool IsOpening(Element element)
        {
            try
            {
                if (element != null && element.Category?.Id?.IntegerValue == -2000023
                  || element != null && element.Category?.Id?.IntegerValue == -2000151
                  || element != null && element.Category?.Id?.IntegerValue == -2000014)
                    return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Unwraps the ElementInfoCS and delegates to the Element overload. A null wrapper or a
        /// null wrapped element returns false.
        /// </summary>
        public static bool IsMepCurve(ElementInfoCS elementInfo)
        {
            try
            {
                if (elementInfo != null && elementInfo.Element != null)
                    return IsMepCurve(elementInfo.Element);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Tests the category id against the GlobalParametersOpenings.StructuralOpeningCategories
        /// collection. A null element or category, or any exception, returns false.
        /// </summary>
        public static bool IsMepCurve(Element element)
        {
            try
            {
                if (element != null && element.Category != null &&
                    GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                    return true;
            }
            catch { }
            return false;

        }

        /// <summary>
        /// Change properties of opeing cutted by element 
        /// - move element , add new element, set hosted element
        /// </summary>
        /// <param name="cutDocumentManager"></param>
        /// <param name="undo"></param>
        /// <param name="changeResult"></param>
        /// <param name="showMessage"></param>
        public bool InsertUpdatePair( CutDocumentManager cutDocumentManager, bool undo, ref ElementChangeTypeResult changeResult, bool showMessage)
        {
            // A null manager or a None state skips the switch and reaches the final return false.
            // On every false path, changeResult is left exactly as the caller passed it.
            if (cutDocumentManager != null && PairStateType != ElementChangeType.None)
                switch (PairStateType)
                {
                    // Unjoin only breaks out of the switch, so it reaches the final return false
                    // without touching the model or the pair.
                    case ElementChangeType.Unjoin:
                        break;
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                        return false;
                    case ElementChangeType.Add:
                        // AddOpening chooses the placement routine by host type. Success is judged
                        // afterwards only by oElement being non-null.
                        AddOpening(cutDocumentManager.UiApp);
                        if (oElement != null)
                        {
                            // Setting the state back to None marks the pair as processed, so a
                            // repeated call hits the None guard and does nothing.
                            PairStateType = ElementChangeType.None;
                            OpeningStatus = OpeningType.Added;
                            // The stored insertion point, GUID, family/type label and id are
                            // refreshed from the placed instance, so the persisted pair matches
                            // the model.
                            InsertedPoint = new XYZPoint(oElement.GetLocationPointPoint());
                            GUID = oElement.UniqueId;
                            FamilyAndType = oElement.GetFamilyAndTypeName(true);
                            Id = oElement.Id.IntegerValue;
                            // Offsets are written first, then the descriptive values. Each step
                            // writes only its own parameter and silently skips a parameter the
                            // family lacks.
                            SetOffsets();
                            AssignMarkingValue(cutDocumentManager.UiApp);
                            AssignShapeValue(cutDocumentManager.UiApp);
                            AssignDateCreated(cutDocumentManager.UiApp);
                            AssignConfigName(cutDocumentManager.UiApp);
                            AssignUserName(cutDocumentManager.UiApp);
                            AssignHostSharedParameter();
                            AssignMepSystemDataParameters();
                            CopyHostParameters();
                            if (!CuttingElement.ExportParameters.IsNullOrEmptyIList())
                            {
                                // Only export parameters whose names appear in
                                // ExportedOpeningApproval.ApprovalParameterNames are carried to
                                // the new opening.
                                List<ParameterInfo> approvalParameters = CuttingElement.ExportParameters.FindAll(x => ExportedOpeningApproval.ApprovalParameterNames.Any(ap => ap == x.Name));
                                if (!approvalParameters.IsNullOrEmptyIList())
                                {
                                    ExportedOpeningApproval.AssignApprovalParameters(oElement, approvalParameters, "##");
                                }
                            }

                            if (!CuttingElement.ParametersForCopy.IsNullOrEmptyIList())
                            {
                                // ParametersForCopy is applied after the approval subset with the
                                // same "##" argument. A parameter present in both lists is
                                // therefore handled twice, and this call runs last.
                                ExportedOpeningApproval.AssignApprovalParameters(oElement, CuttingElement.ParametersForCopy, "##");
                            }

                            changeResult = ElementChangeTypeResult.Inserted;
                            return true;
                        }
                        return false;
                    case ElementChangeType.Delete:
                        // When no instance is linked, deletion is skipped, yet the call still
                        // reports Updated and returns true. A pair whose opening is already gone
                        // therefore counts as processed.
                        if (oElement != null)
                            DocumentUtils.DeleteElement(oElement);
                        changeResult = ElementChangeTypeResult.Updated;
                        return true;
                    default:
                        // Any other state goes to UpdatePair. The call counts as successful only
                        // if UpdatePair leaves PairStateType at None.
                        UpdatePair(cutDocumentManager, undo, showMessage);
                        if (PairStateType == ElementChangeType.None)
                        {
                            changeResult = ElementChangeTypeResult.Updated;
                            return true;
                        }
                        return false;

                }
            return false;
        }

        /// <summary>
        /// Copy parameters from Host element to Opening
        /// </summary>
        public void CopyHostParameters()
        {
            // Copies values from the host element to the opening for parameters in one fixed
            // built-in parameter group, passing "#" to CopyParameterValues. Both
            // HostElement.oElement and oElement must be set.
            ParameterUtils.CopyParameterValues(HostElement.oElement, oElement, (BuiltInParameterGroup)(-5000103), "#");
        }



        /// <summary>
        /// Tests run in this order: walls, then Floor or CeilingAndFloor objects, then the ceiling
        /// and roof categories, then structural framing and columns. Any other host places nothing
        /// and leaves oElement unchanged here.
        /// </summary>
        private void AddOpening(UIApplication uiApp)
        {
            if (HostElement.oElement is Wall)
                AddOpeningInWall(uiApp);
            else
            if (HostElement.oElement is CeilingAndFloor || HostElement.oElement is Floor)
                AddOpeningInFloorCeilingRoof(uiApp);
            else
            if (HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings || HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                AddOpeningInFloorCeilingRoof(uiApp);
            else
            if (HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming || HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                AddOpeningInStructuralFraming(uiApp);
        }

        /// <summary>
        /// Set dimension of opening by dimension type 
        /// </summary>
        public void SetInsertedDimmensions()
        {

            // For a rectangle, both parameters must exist or neither is written; ActualDim1 goes
            // to height and Dim2 to width. For a round opening, ActualDim1 goes to the diameter.
            // Other shapes write nothing.
            if (CurrentElementForm == OpeningShape.Rectangle)
            {
                Parameter widthParam = oElement.GetParameter(GlobalParametersOpenings.b_ParameterName);
                Parameter heightParam = oElement.GetParameter(GlobalParametersOpenings.h_ParameterName);
                if (widthParam != null && heightParam != null)
                {
                    heightParam.Set(InsertedDimentions.ActualDim1);
                    widthParam.Set(InsertedDimentions.Dim2);
                }
            }
            else
            if (CurrentElementForm == OpeningShape.Round)
            {
                Parameter diameterParam = oElement.GetParameter(GlobalParametersOpenings.D_ParameterName);
                if (diameterParam != null)
                {
                    diameterParam.Set(InsertedDimentions.ActualDim1);
                }
            }
        }

        /// <summary>
        /// Set offsets
        /// </summary>
        public void SetOffsets()
        {
            // The three cut offsets apply only to opening-category instances not sized as
            // OpeningSizeType.DefinedSize. The depth offset is attempted in every case under its
            // own checks.
            if (IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                SetCutOffset();
                SetAdditionalTopCutOffset();
                SetAdditionalBottomCutOffser();
            }

            SetDepthOffset();
        }

        /// <summary>
        /// Set cut offset value to resulting opening
        /// </summary>
        public void  SetCutOffset()
        {
            if ( IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter cutOffset = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                if (cutOffset != null && cutOffset.StorageType == StorageType.Double)
                {
                    // For a round opening placed for a rectangular element the offset is scaled by
                    // √2. For example, CutOffset 0.1 becomes sqrt(0.01 + 0.01) ≈ 0.1414.
                    double value = CutOffset;
                    if (ElementForm == OpeningShape.Rectangle && CurrentElementForm == OpeningShape.Round)//for round opening in rectanvular hole, specific case
                    {
                        value = Math.Sqrt(Math.Pow(value, 2) + Math.Pow(value, 2));
                        // The scaled value is stored back into CutOffset, so the pair keeps it and
                        // any later read or call starts from the already scaled number.
                        CutOffset = value;
                    }
                    cutOffset.Set(value);
                }
            }
        }

        /// <summary>
        /// Set depth cut offset value to resulting opening
        /// </summary>
        public void SetDepthOffset()
        {
            try
            {
                // The depth offset is written only when the cutting element's category is
                // structural framing. Exceptions, such as a null CuttingElement or category, are
                // swallowed and nothing is written.
                if ( IsOpening(oElement) && CuttingElement.Category.Id == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    Parameter depthOffset = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                    if (depthOffset != null && depthOffset.StorageType == StorageType.Double)
                    {
                        depthOffset.Set(DepthOffset);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set top cut offset value to resulting opening
        /// </summary>
        public void SetAdditionalTopCutOffset()
        {
            // Uses the same gate as the cut offset and writes the stored value unchanged, only
            // into a double-typed parameter.
            if (IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter topcutOffset = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                if (topcutOffset != null && topcutOffset.StorageType == StorageType.Double)
                    topcutOffset.Set(AdditionalTopCutOffset);
            }
        }

        /// <summary>
        /// Set bottom cut offset value to resulting opening
        /// </summary>
        public void SetAdditionalBottomCutOffser()
        {
            // Mirrors the top offset setter for the bottom value, with the same gate and the same
            // double storage check.
            if (IsOpening(oElement) && OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                Parameter bottomcutOffset = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                if (bottomcutOffset != null && bottomcutOffset.StorageType == StorageType.Double)
                    bottomcutOffset.Set(AdditionalBottomCutOffset);
            }
        }

        /// <summary>
        /// Assign Host Sharedparameter with name of host
        /// </summary>
        public void AssignHostSharedParameter()
        {
            // Writes the host element's Name into the host shared parameter. HostElement.oElement
            // must be non-null.
            if (IsOpening(oElement))
            {
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_Host, HostElement.oElement.Name);
            }
        }

        /// <summary>
        /// Copies the cutting element's system classification, system name and system type name
        /// into three string shared parameters. Each one is skipped on its own if it is absent.
        /// </summary>
        public void AssignMepSystemDataParameters()
        {
            if (IsOpening(oElement))
            {
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemClassification, CuttingElement.SystemClassification);
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemName, CuttingElement.SystemName);
                AssignStringSharedParameter(GlobalParametersOpenings.ParameterName_SystemType, CuttingElement.SystemTypeName);
            }
        }

        /// <summary>
        /// Does not check IsOpening itself, because its callers do. It writes only to a shared
        /// parameter stored as a string; otherwise nothing happens.
        /// </summary>
        public void AssignStringSharedParameter(string parameterName, string value)
        {
            Parameter sharedParameter = oElement.GetMultiLanguageSharedParameter(parameterName);
            if (sharedParameter != null && sharedParameter.StorageType == StorageType.String)
                sharedParameter.Set(value);
        }

        /// <summary>
        /// Assign value of Marking for sorting and grouping
        /// </summary>
        /// <param name="uiApp"></param>
        public void AssignMarkingValue(UIApplication uiApp)
        {
            if (IsOpening(oElement))
            {
                // Unlike the string setters, this one has no storage-type check and goes through
                // SetParameterValue with MarkingValue.
                Parameter mark = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningMark);
                if (mark != null)
                    mark.SetParameterValue(MarkingValue);
            }
        }

        /// <summary>
        /// Assign Shape value
        /// </summary>
        /// <param name="uiApp"></param>
        public void AssignShapeValue(UIApplication uiApp)
        {
            if (IsOpening(oElement))
            {
                // Writes the description of CurrentElementForm, the shape actually placed, which
                // can differ from ElementForm.
                Parameter shape = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningShape);
                if (shape != null)
                    shape.SetParameterValue(CurrentElementForm.GetDescription());
            }
        }

        /// <summary>
        /// Calculate Elevation values
        /// </summary>
        /// <param name="uiApp"></param>
        /// <returns></returns>
        public double CalculateElevation(UIApplication uiApp, out string levelName)
        {
            // Returns 0.0 with an empty level name when oElement is not an opening. For an opening
            // with neither parameter, the level name ends up null.
            double result = 0.0;
            levelName = string.Empty;
            if (IsOpening(oElement))
            {
                Parameter elevation = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);
                Parameter level = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningLevel);
                Level selectedLevel = null;
                if (elevation != null || level != null)
                {
                    // Level selection depends on ElevationSystem. Level uses the opening's own
                    // level. LevelAbove tries the host's built-in level-above value, then the
                    // opening's level above. Shared looks up a level from the elevation of the
                    // project position at the model origin. Any other value looks one up at
                    // elevation 0.0.
                    if (ElevationSystem == CalculationSystem.Level)
                        selectedLevel = ElementInfoCS.GetLevelByElementInfoCS(oElement);
                    else
                    if (ElevationSystem == CalculationSystem.LevelAbove)
                        selectedLevel = HostElement.oElement.GetLevelAboveByBuiltInParameter() ?? oElement.GetLevelAbove();
                    else
                    if (ElevationSystem == CalculationSystem.Shared)
                        selectedLevel = uiApp.ActiveUIDocument.Document.GetProjectPositionForPoint(XYZ.Zero).Elevation.GetLevelByElevation(true, uiApp.ActiveUIDocument.Document);
                    else
                        selectedLevel = (0.0).GetLevelByElevation(true, uiApp.ActiveUIDocument.Document);
                }
                levelName = selectedLevel != null ? selectedLevel.Name : null;
                if (elevation != null)
                {
                    // CalculateElevationss writes the elevation into the parameter named by its
                    // definition, using ElevationCalculationCode and the selected level. The
                    // parameter is fetched again afterwards, so the returned number comes from
                    // after the calculation.
                    CalculateElevations.CalculateElevationss(ElevationCalculationCode, new List<Element>() { oElement }, elevation.Definition.Name, uiApp, false, selectedLevel);
                    elevation = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_OpeningElevation);
                    if (elevation != null)
                        result = elevation.GetParameterValueAsDoubleNotNullable();
                }

                // The level name is written only when a level was found. The elevation is still
                // calculated when selectedLevel is null.
                if (level != null && selectedLevel != null)
                {
                    level.SetParameterValue(selectedLevel.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// Assign Date created
        /// </summary>
        /// <param name="uiApp"></param>
        public void AssignDateCreated(UIApplication uiApp)
        {
            if (IsOpening(oElement))
            {
                Parameter dateCreated = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DateCreated);
                if (dateCreated != null && dateCreated.StorageType == StorageType.String)
                {
                    // Stores the current local date as text in the current short date format, only
                    // into a string parameter.
                    string dateValue = DateTime.Now.GetDateInCurrentShortDateFormate();
                    dateCreated.Set(dateValue);
                }
            }
        }

        /// <summary>
        /// Assign configuration name
        /// </summary>
        /// <param name="uiApp"></param>
        public void AssignConfigName(UIApplication uiApp)
        {
            if (IsOpening(oElement))
            {
                // Writes ProcessedByConfigName into the configuration-name parameter, only when
                // that parameter is string-typed.
                Parameter dateCreated = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_ConfigurationName);
                if (dateCreated != null && dateCreated.StorageType == StorageType.String)
                {
                    dateCreated.Set(ProcessedByConfigName);
                }
            }
        }

        /// <summary>
        /// Assign name of the user who inserted the opening
        /// </summary>
        /// <param name="uiApp"></param>
        public void AssignUserName(UIApplication uiApp)
        {
            // Writes the user name of the running Revit application. Any exception, such as a null
            // uiApp, is swallowed.
            try
            {
                if (IsOpening(oElement))
                {
                    Parameter insertedBy = oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_InsertedBy);
                    if (insertedBy != null && insertedBy.StorageType == StorageType.String)
                    {
                        insertedBy.Set(uiApp.Application.Username);
                    }
                }
            }
            catch { }
        }




        /// <summary>
        /// Get shared parameter
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="prameterInfo"></param>
        /// <returns></returns>
        private Parameter GetOrCreateSharedParameter(UIApplication uiApp, ParameterInfoBase prameterInfo)
        {
            // Returns null for non-openings. When the parameter is missing, a shared parameter
            // definition is created and bound to the opening's category, then the lookup is
            // repeated. If no definition can be created, the null lookup result is returned.
            if (IsOpening(oElement))
            {
                Parameter parameter = ParameterInfoBase.GetParameter(oElement, prameterInfo);
                if (parameter == null)
                {
                    Definition definition = prameterInfo.CreateSharedParameterDefinition(uiApp, true);
                    if (definition != null)
                    {
                        Utilities.SharedParameters.CreateSharedParameter(uiApp.ActiveUIDocument.Document, definition, true, new List<Category>() { oElement.Category });
                        return ParameterInfoBase.GetParameter(oElement, prameterInfo);
                    }
                }
                return parameter;
            }
            return null;
        }

        /// <summary>
        /// Get host thickness from host element
        /// </summary>
        /// <param name="uiApp"></param>
        /// <returns></returns>
        public double GetHostThickness(UIApplication uiApp)
        {
            // Sums compound-structure layer widths. The result stays 0.0 for hosts that match no
            // branch or have no structure; for example, wall layers 0.05, 0.6 and 0.05 give 0.7.
            double height = 0.0;
            if (HostElement.oElement is Wall)
            {
                CompoundStructure wallStructure = ((Wall)HostElement.oElement).WallType.GetCompoundStructure();
                if (wallStructure != null)
                    foreach (CompoundStructureLayer compStructLayer in wallStructure.GetLayers())
                    {
                        if (compStructLayer != null)
                            height += compStructLayer.Width;
                    }
            }
            else
            if (HostElement.oElement != null && HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings)
            {
                Element element = HostElement.oElement;
                if (element != null)
                {
                    ElementId typeId = element.GetTypeId();
                    if (typeId != null)
                    {
                        ElementType elementType = CollectorUtils.GetElement(uiApp.ActiveUIDocument.Document, typeId) as ElementType;
                        if (elementType != null)
                        {
                            HostObjAttributes hostType = elementType as HostObjAttributes;
                            if (hostType != null && hostType.GetCompoundStructure() != null && hostType.GetCompoundStructure().GetLayers() != null)
                                foreach (CompoundStructureLayer element2 in hostType.GetCompoundStructure().GetLayers())
                                {
                                    if (element2 != null)
                                        height += element2.Width;
                                }
                        }
                    }
                }
            }

            // This starts a second test chain. A wall or ceiling fails these category tests, so
            // the sum from the first chain is kept.
            if (HostElement.oElement != null && HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
            {
                Floor floor = HostElement.oElement as Floor;
                if (floor != null && floor.FloorType != null && floor.FloorType.GetCompoundStructure() != null && floor.FloorType.GetCompoundStructure().GetLayers() != null)
                    foreach (CompoundStructureLayer element in floor.FloorType.GetCompoundStructure().GetLayers())
                    {
                        height += element.Width;
                    }
            }
            else
            if (HostElement.oElement != null && HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation)
            {
                try
                {
                    // A foundation that is not a Floor makes this cast throw, and the exception is
                    // swallowed, leaving height unchanged.
                    height = (HostElement.oElement as Floor).GetFloorThickness();
                }
                catch { }
            }
            else
            if (HostElement.oElement != null && HostElement.oElement is RoofBase)
            {
                // Roofs take their thickness directly from the built-in roof thickness parameter
                // instead of summing layers.
                height = HostElement.oElement.GetParameterValueAsDoubleNotNullable(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM);
            }
            return height;
        }

        /// <summary>
        /// Find all intersection points and intersection faces for cutting element (exclude ceilings)
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="intersectingFaces"></param>
        /// <param name="intersectionPoints"></param>
        public void FindIntersectionPointAndFaces(UIApplication uiApp, ref List<Face> intersectingFaces, ref List<XYZ> intersectionPoints)
        {
            // Intersects the cutting element's location line with the host. Fewer than two points
            // triggers a second, plane-based search on a lengthened line, which fills the faces
            // and points again.
            Line cutLine = CuttingElement.LocationLine.GetGeometryLine();
            intersectionPoints = Geometry.IntersectionUtils.FindIntersectionsMethod(cutLine, HostElement.oElement, ref intersectingFaces, uiApp);
            if (intersectionPoints == null || (intersectionPoints != null && (intersectionPoints.Count == 0 || intersectionPoints.Count == 1)))
            {
                // Each end is extended by twice the host thickness, or by 1 when the thickness is
                // zero. For example, a thickness of 0.7 lengthens both ends by 1.4, giving the
                // line room to cross both host faces.
                double hostThick = GetHostThickness(uiApp) * 2;
                if (QuadaVan.Utilities.DoubleUtilities.IsDoublesEqual(0.0, hostThick))
                    hostThick = 1;
                cutLine = cutLine.LengthenLine(hostThick, hostThick);
                CommonForPROandSimple.FindIntersectionDataByPlanes(HostElement.oElement, ref intersectingFaces, cutLine, ref intersectionPoints);
            }
        }

        public static void CorrectRotationForOpeningIfNeeded(ElementPair oElementPair)
        {
            try
            {
                // Runs only when a width or height vector is stored. When both are stored, the
                // width vector decides the angle.
                if (oElementPair.WidthVector != null || oElementPair.HeightVector != null)
                {
                    FamilyInstance fi = oElementPair.oElement as FamilyInstance;
                    XYZ origin = (fi.Location as LocationPoint).Point;
                    XYZ hand = fi.HandOrientation;
                    XYZ facing = fi.FacingOrientation;
                    // facing × hand gives the instance's local normal. It serves both as the
                    // rotation axis direction and as the plane normal for measuring the angle.
                    XYZ vectZ2 = facing.CrossProduct(hand);
                    XYZ point1 = vectZ2 * 3 + origin;
                    try
                    {
                        Plane newPlane = PlaneUtils.NewPlane(vectZ2.Normalize(), origin);
                    }
                    catch { }

                    double angle = 0;
                    bool isDone = false;
                    if (oElementPair.WidthVector != null)
                    {
                        if (!isDone)
                        {
                            // Measures the angle, around that normal, from the hand direction to
                            // the reversed stored width vector. With only a height vector stored,
                            // the facing direction is compared instead.
                            angle = hand.AngleOnPlaneTo(oElementPair.WidthVector.GetXYZ().Normalize().Negate(), vectZ2);
                            isDone = true;
                        }
                    }
                    else if (oElementPair.HeightVector != null)
                    {
                        if (!isDone)
                        {
                            angle = facing.AngleOnPlaneTo(oElementPair.HeightVector.GetXYZ().Normalize().Negate(), vectZ2);
                            isDone = true;
                        }
                    }

                    // The axis is a bound line from the origin to a point 3 units along the
                    // normal. After rotating, the document is regenerated so later reads see the
                    // new orientation. Any exception, such as a non-FamilyInstance or a missing
                    // location point, silently ends the correction.
                    Line rotationLine = LineUtils.NewLineBound(origin, point1);
                    ElementTransformUtils.RotateElement(fi.Document, fi.Id, rotationLine, angle);
                    fi.Document.Regenerate();
                }
            }
            catch { }

        }

        /// <summary>
        /// correctInsertionPosition - move opening, add some function for rotating of opening element
        /// </summary>
        void CorrectOpeningsPossition(UIApplication uiApp, XYZ transitionVector)
        {
            // Moves first and regenerates, then rotates rectangles only. The rotation therefore
            // uses the moved location as its origin.
            CorrectInsertionPositionByTransitionVector(uiApp, oElement.Id, transitionVector);
            if (CurrentElementForm == OpeningShape.Rectangle)
                CorrectRotationForOpeningIfNeeded(this);
        }

        /// <summary>
        /// Correctthe insertion position of family instance by transition vector for walls
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="openingId"></param>
        /// <param name="transitionVector"></param>
        void CorrectInsertionPositionByTransitionVector(UIApplication uiApp, ElementId openingId, XYZ transitionVector)
        {
            // A null vector skips the move, but the document is still regenerated.
            if (transitionVector != null)
                ElementTransformUtils.MoveElement(uiApp.ActiveUIDocument.Document, openingId, transitionVector);

            uiApp.ActiveUIDocument.Document.Regenerate();
        }

        /// <summary>
        /// Collect all parameters for export to excel
        /// </summary>
        /// <param name="pairs"></param>
        /// <returns></returns>
        public static List<ParameterInfo> GetCommonExportParameters(List<ElementPair> pairs)
        {
            // Merges export parameters across pairs by name, cloning the first occurrence of each
            // name. When a later value differs, string or untyped entries get the localized
            // "various" caption and other storage types become empty. For example, string values
            // "A" and "B" yield one entry showing the caption. On an exception, the list built so
            // far is returned.
            List<ParameterInfo> exportParameters = new List<ParameterInfo>();
            try
            {
                if (!pairs.IsNullOrEmpty())
                {
                    foreach (ElementPair item in pairs)
                    {
                        if (item != null && item.CuttingElement != null && !item.CuttingElement.ExportParameters.IsNullOrEmpty())
                        {
                            foreach (ParameterInfo parameter in item.CuttingElement.ExportParameters)
                            {
                                if (parameter != null)
                                {
                                    string piName = ParameterInfoBase.GetParameterInfoName(parameter);
                                    if (!exportParameters.Any(x => x.Name == piName))
                                    {
                                        ParameterInfo p = new ParameterInfo();
                                        parameter.ClonePi(p);
                                        exportParameters.Add(p);
                                    }
                                    else
                                    {
                                        ParameterInfo exportedParameter = exportParameters.Find(x => x.Name == piName);
                                        if (exportedParameter != null && exportedParameter.Value != parameter.Value)
                                            switch (exportedParameter.StorageType)
                                            {
                                                case StorageType.None:
                                                case StorageType.String:
                                                    exportedParameter.Value = Localization.GetString("globalCaptionVarious");
                                                    break;
                                                default:
                                                    exportedParameter.Value = string.Empty;
                                                    break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return exportParameters;
        }

        /// <summary>
        /// Check validity of opening position
        /// </summary>
        /// <param name="opening"></param>
        /// <param name="lpWindow"></param>
        /// <param name="wall"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public static bool IsValidPosition(Element opening, XYZ lpWindow, Wall wall, out XYZ translation)
        {
            // translation stays zero unless a correction is found. A wall rejected by
            // CommonOpening.IsWallValid returns true.
            translation = XYZ.Zero;
            if (CommonOpening.IsWallValid(wall) == true)
            {
                IntersectionResult result = wall.GetLocationCurve().Curve.Project(lpWindow);
                if (result != null && result.XYZPoint != null)
                {
                    // The projected point keeps lpWindow's Z. For example, lpWindow (1,2,3), a
                    // projection at (1,2.5,·) and a current location of (1,2,3) give translation
                    // (0,0.5,0) and a return of false.
                    XYZ newLocation = new XYZ(result.XYZPoint.X, result.XYZPoint.Y, lpWindow.Z);
                    XYZ currentLot = opening.GetLocationPointPoint();
                    if (newLocation.IsAlmostEqualTo(currentLot) == false)
                    {
                        // A difference that is not almost equal but is within 0.001 falls through
                        // to the final true with zero translation. A null projection also returns
                        // true.
                        if (newLocation.DistanceTo(currentLot) > 0.001)
                        {
                            translation = newLocation - currentLot;
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Check if the current wall is host for opening
        /// </summary>
        /// <param name="element"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        private static bool IsHostValid(FamilyInstance element, Element host)
        {
            // Compares the ids of the instance's host and the given element. Any exception, such
            // as a null host argument, returns false.
            try
            {
                if(element.Host != null && element.Host.Id == host.Id)
                    return true;
            }
            catch { }
            return false;
        }

        #region damper

        public void FindDamperChanges(CutDocumentManager docManager, MappingInfo mappingConfig)
        {
            // A null manager changes nothing. A missing opening marks the pair Delete and skips
            // the damper comparison, so a later InsertUpdatePair treats it as deleted.
            if (docManager != null)
            {
                if (oElement == null)
                {
                    PairStateType = ElementChangeType.Delete;
                    return;
                }
                DefineDamperChange(docManager, mappingConfig);
            }
        }
        #endregion damper

    }// end ElementPair
}
