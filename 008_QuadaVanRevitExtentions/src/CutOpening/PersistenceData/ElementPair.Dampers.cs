/*
 * Works out how a damper, paired with a structural host, has changed in the model, and applies the
 * matching updates. DefineDamperChange runs four checks in a fixed order: connected curves, family
 * type, position, then size. A fatal result from any check sets PairStateType and stops; the other
 * results are added to ChangeTypes, which is then put in priority order. UpdateType,
 * UpdateDamperSize and UpdatePosition each apply one kind of change inside a Revit SubTransaction,
 * so an outer Transaction must already be open. On success each removes its entry from ChangeTypes
 * and sets PairStateType to None once the list is empty; on failure it rolls back and marks the
 * pair invalid. All of them read the shared oElement, HostElement, CuttingElements, CuttingElement
 * and InsertedPoint.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.MepUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.Revit.Extentions.MEP.Common;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;
using QuadaVan.Utilities;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using DuctAccesoryUtils = QuadaVan.Revit.Extentions.MEP.DuctAccesories.Utilities;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair: IPair
    {
        /// <summary>
        /// Adds to ChangeTypes rather than replacing it, so entries from earlier calls stay. Any
        /// exception, and a null oElement, both end with PairStateType set to Delete.
        /// </summary>
        public void DefineDamperChange(CutDocumentManager docManager, MappingInfo mappingConfig)
        {
            try
            {
                if (oElement != null)
                {
                    // Exactly two curves are required, one at each damper connector; any other
                    // count, including none, marks the pair NotConnected before any other check
                    // runs.
                    List<MEPCurve> connetedFloists = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    if (CollectionUtils.IsNullOrEmptyIList(connetedFloists) || connetedFloists.Count != 2)
                    {
                        PairStateType = ElementChangeType.NotConnected;
                        return;
                    }
                    
                    // The host must be resolved before the type and position checks, because both
                    // read HostElement.oElement.
                    if (HostElement == null || HostElement.oElement == null)
                    {
                        PairStateType = ElementChangeType.NotFoundStructuralHost;
                        return;
                    }

                    #region Check Connections pipe
                    // Only INVALID and NotConnected are fatal here; ChangedConnectedElements is
                    // recorded and the remaining checks still run.
                    ElementChangeType changeTypeBasedOnConnection = CheckIfDamperIsConnectedToSameMEPCurves(connetedFloists);
                    if(changeTypeBasedOnConnection != ElementChangeType.None)
                    {
                        if(changeTypeBasedOnConnection == ElementChangeType.INVALID || changeTypeBasedOnConnection == ElementChangeType.NotConnected)
                        {
                            PairStateType = changeTypeBasedOnConnection;
                            return;
                        }
                        ChangeTypes.Add(changeTypeBasedOnConnection);
                    }
                    #endregion
                    #region Check Damper Type
                    FamilySymbol newFamilySymbol = null;
                    // Type selection depends on the profile shape of the connected curves.
                    // InvalidChangeType (no mapped symbol) and Delete (the check threw) both stop
                    // the analysis.
                    ElementChangeType changeTypeType = CheckType(docManager.CurrentProjectDocument, mappingConfig, connetedFloists, out newFamilySymbol);
                    if(changeTypeType != ElementChangeType.None)
                    {
                        if (changeTypeType == ElementChangeType.InvalidChangeType || changeTypeType == ElementChangeType.Delete)
                        {
                            PairStateType = changeTypeType;
                            return;
                        }
                        ChangeTypes.Add(changeTypeType);
                    }
                    #endregion
                    #region Check Damper position
                    // Only INVALID, meaning the host intersection could not be worked out, is
                    // fatal; ChangePosition is queued for UpdatePosition.
                    ElementChangeType changTypePosition = CheckDamperPosition(docManager);
                    if(changTypePosition != ElementChangeType.None)
                    {
                        if(changTypePosition == ElementChangeType.INVALID)
                        {
                            PairStateType = changTypePosition;
                            return;
                        }
                        ChangeTypes.Add(changTypePosition);
                    }
                    #endregion
                    #region Check Damper Size
                    // Delete here means the damper itself has no readable connectors or the check
                    // threw.
                    ElementChangeType checkDamperSize = CheckForDamperSizeChange(connetedFloists);
                    if(checkDamperSize != ElementChangeType.None)
                    {
                        if(checkDamperSize == ElementChangeType.Delete)
                        {
                            PairStateType = ElementChangeType.Delete;
                            return;
                        }
                        ChangeTypes.Add(checkDamperSize);
                    }
                    #endregion

                    // None of the checks above adds Delete to the list, so a Delete here can only
                    // be an entry left from before this call.
                    if (ChangeTypes.Any(x => x == ElementChangeType.Delete))
                    {
                        PairStateType = ElementChangeType.Delete;
                        return;
                    }

                    // None entries can likewise only be left from earlier calls. They are stripped
                    // before reordering, so the first entry is a real change.
                    if (ChangeTypes.Count > 1)
                    {
                        ChangeTypes.RemoveAll(x => x == ElementChangeType.None);
                        if(ChangeTypes.Count > 1)
                        {
                            ReorderChangeTypes();
                        }
                    }
                }
                else
                {
                    PairStateType = ElementChangeType.Delete;
                }
            }
            catch
            {
                PairStateType = ElementChangeType.Delete;
            }
        }

        /// <summary>
        /// Moves one change type to the front of ChangeTypes: the first of ChangePosition,
        /// ChangedType and ChangeDimension found, in that priority. Only that one is moved, and all
        /// of its duplicates collapse into a single entry. Everything else keeps its relative
        /// order. For example, [ChangedConnectedElements, ChangeDimension, ChangePosition] becomes
        /// [ChangePosition, ChangedConnectedElements, ChangeDimension]. [ChangeDimension,
        /// ChangedType] becomes [ChangedType, ChangeDimension], because ChangedType outranks
        /// ChangeDimension.
        /// </summary>
        private void ReorderChangeTypes()
        {
            List<ElementChangeType> tempTypes = new List<ElementChangeType>();
            if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
            {
                tempTypes.Add(ElementChangeType.ChangePosition);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangePosition);
            }
            else
            if (ChangeTypes.Contains(ElementChangeType.ChangedType))
            {
                tempTypes.Add(ElementChangeType.ChangedType);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangedType);
            }
            else
            if (ChangeTypes.Contains(ElementChangeType.ChangeDimension))
            {
                tempTypes.Add(ElementChangeType.ChangeDimension);
                ChangeTypes.RemoveAll(x => x == ElementChangeType.ChangeDimension);
            }
            // The leftover entries are appended after the chosen one; if nothing matched,
            // tempTypes is empty and the list is simply rebuilt in its old order.
            if (ChangeTypes.Count != 0)
            {
                tempTypes.AddRange(ChangeTypes);
            }
            ChangeTypes = tempTypes; ;
        }

        /// <summary>
        /// Compares the two connected curves with the cutting elements recorded for this pair,
        /// matching on UniqueId against each entry's GUID.
        /// </summary>
        public ElementChangeType CheckIfDamperIsConnectedToSameMEPCurves(List<MEPCurve> connectedCurves)
        {
            ElementChangeType changeType = ElementChangeType.None;

            try
            {
                // Each curve is tested separately. If either curve has no matching entry, the
                // result is ChangedConnectedElements, even when the other curve still matches.
                if(!CollectionUtils.IsNullOrEmptyIList(connectedCurves) && connectedCurves.Count == 2)
                {
                    foreach (MEPCurve connectedCurve in connectedCurves)
                    {
                        if (!CuttingElements.Any(x => x.GUID == connectedCurve.UniqueId))
                        {
                            changeType = ElementChangeType.ChangedConnectedElements;
                        }
                    }
                }
                else
                {
                    // An empty or null list gives NotConnected, and a list of any other length
                    // than two gives INVALID. An exception is swallowed and returns whatever value
                    // had been set so far.
                    if(CollectionUtils.IsNullOrEmptyIList(connectedCurves))
                    {
                        changeType = ElementChangeType.NotConnected;
                    }
                    else
                    {
                        changeType = ElementChangeType.INVALID;
                    }
                }
                    
            }
            catch
            {
            }
            return changeType;
        }

        /// <summary>
        /// Chooses the family symbol the mapping configuration wants for this host and the profile
        /// shape of the connected curves, and reports whether the damper's current type differs.
        /// newFamilySymbol is set only when the result is ChangedType.
        /// </summary>
        private ElementChangeType CheckType(Document doc, MappingInfo mappingConfig, List<MEPCurve> connectedElements, out FamilySymbol newFamilySymbol)
        {
            ElementChangeType changeType = ElementChangeType.None;
            newFamilySymbol = null;
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                {
                    foreach (Element connectedElement in connectedElements)
                    {
                        // The list is typed as MEPCurve, so this test passes for every non-null
                        // entry.
                        if (connectedElement is MEPCurve)
                        {
                            int profileShape = (int)HangersManager.GetShape(connectedElement, false);
                            // Case 1: the curve's shape differs from the shape stored on
                            // CuttingElement. The mapped symbol for the new shape decides the
                            // result, and the loop stops at once.
                            if (profileShape != this.CuttingElement.ProfileShape)
                            {
                                FamilySymbol newFamilyType = mappingConfig.GetFamilySymbolByConfig(doc, this.HostElement.oElement, profileShape);
                                if (newFamilyType != null)
                                {
                                    changeType = ElementChangeType.ChangedType;
                                    newFamilySymbol = newFamilyType;
                                    break;
                                }
                                else
                                {
                                    changeType = ElementChangeType.InvalidChangeType;
                                    break;
                                }
                            }
                            else
                            {
                                // Case 2: the shape is unchanged, but the mapping may now point to
                                // another symbol. The type counts as changed when either the type
                                // name or the family name differs from the damper's current
                                // symbol. This branch does not break, so the second curve can
                                // still overwrite the result.
                                FamilySymbol newFamilyType = mappingConfig.GetFamilySymbolByConfig(doc, this.HostElement.oElement, profileShape);
                                if (newFamilyType != null)
                                {
                                    if (newFamilyType.Name != (oElement as FamilyInstance).Symbol.Name ||
                                        newFamilyType.Family.Name != (oElement as FamilyInstance).Symbol.Family.Name)
                                    {
                                        changeType = ElementChangeType.ChangedType;
                                        newFamilySymbol = newFamilyType;
                                    }
                                }
                                else if (newFamilyType == null)
                                {
                                    // A missing mapping for the current shape also gives
                                    // InvalidChangeType, which DefineDamperChange treats as fatal.
                                    changeType = ElementChangeType.InvalidChangeType;
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any exception, for example oElement not being a FamilyInstance, is reported as
                // Delete.
                changeType = ElementChangeType.Delete;
            }
            return changeType;
        }

        /// <summary>
        /// Applies a type change found by CheckType. It re-reads the connected curves and re-runs
        /// CheckType, so the symbol used matches the model as it is now. If there are not exactly
        /// two connected curves, the method returns without changing any state.
        /// </summary>
        public void UpdateType(MappingInfo mappingInfo)
        {
            SubTransaction newTypeTransaction = null;
            try
            {
                List<MEPCurve> connetedFloists = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                if (!(CollectionUtils.IsNullOrEmptyIList(connetedFloists) || connetedFloists.Count != 2))
                {
                    List<MEPCurve> connectedElements = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    FamilySymbol newFamilySymbol = null;
                    ElementChangeType newChangeType = CheckType(oElement.Document, mappingInfo, connetedFloists, out newFamilySymbol);
                    // The new type is applied only if a trial placement shows that the new
                    // damper's connectors land strictly inside the span of the two connected
                    // curves.
                    if (newChangeType != ElementChangeType.InvalidChangeType && CheckIfNewTypeDamperWillFitInSamePlace(oElement.Document, newFamilySymbol, oElement, connectedElements))
                    {
                        newTypeTransaction = new SubTransaction(oElement.Document);
                        newTypeTransaction.Start();
                        bool isSucceeded = false;
                        // oElement is passed by ref, so after this call it refers to whatever
                        // element ChangeTypeId leaves in its place. The identity fields below are
                        // re-read from it for that reason.
                        ElementId msg = ElementInfoUtils.ChangeTypeId(ref oElement, newFamilySymbol.Id, out isSucceeded);
                        if (!isSucceeded && msg != null && msg != ElementId.InvalidElementId)
                        {
                            if (ChangeTypes.Contains(ElementChangeType.ChangedType))
                            {
                                ChangeTypes.Remove(ElementChangeType.ChangedType);
                            }
                            // GUID, FamilyAndType and Id are refreshed so that later lookups by
                            // this pair find the current element.
                            GUID = oElement.UniqueId;
                            FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                            Id = oElement.Id.IntegerValue;
                            if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                            {
                                PairStateType = ElementChangeType.None;
                            }
                            newTypeTransaction.Commit();
                        }
                        else
                        {
                            PairStateType = ElementChangeType.InvalidChangeType;
                            newTypeTransaction.RollBack();
                        }
                    }
                    else
                    {
                        PairStateType = ElementChangeType.InvalidChangeType;
                    }
                }
            }
            catch
            {
                // The rollback is guarded by a status check because the exception may be thrown
                // before the SubTransaction starts or after it has been committed.
                if (newTypeTransaction != null && newTypeTransaction.GetStatus() == TransactionStatus.Started)
                {
                    newTypeTransaction.RollBack();
                }
                PairStateType = ElementChangeType.InvalidChangeType;
            }
        }

        /// <summary>
        /// Compares the damper's connectors with the largest connector found across the connected
        /// curves. ChangeDimension means the sizes differ. A null largest connector leaves the
        /// result None, so that case is not treated as a change.
        /// </summary>
        private ElementChangeType CheckForDamperSizeChange(List<MEPCurve> connectedElements)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                Connector connectorBiggest = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedElements);
                if (connectorBiggest != null)
                {
                    // If the damper exposes no connectors, the result is Delete rather than a size
                    // change, and DefineDamperChange stops on it.
                    List<Connector> damperConnectors = ConnectorUtils.GetConnectors(oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                    {
                        if(!ConnectorUtils.AreDimentionsEqualByMepCurveConnector(connectorBiggest, damperConnectors))
                        {
                            changeType = ElementChangeType.ChangeDimension;
                        }
                    }
                    else
                    {
                        changeType = ElementChangeType.Delete;
                    }
                }
            }
            catch
            {
                changeType = ElementChangeType.Delete;
            }
            return changeType;
        }

        /// <summary>
        /// Resizes the damper's connectors to match the largest connector of the connected curves.
        /// The SubTransaction starts before any work, so a null doc fails without opening one.
        /// Every path that does not set isSauccesed marks the pair INVALID and rolls back,
        /// including the silently caught exceptions.
        /// </summary>
        public void UpdateDamperSize(Document doc)
        {
            bool isSauccesed = false;
            SubTransaction sizeUpdateTransaction = null;

            if(doc != null)
            {
                sizeUpdateTransaction = new SubTransaction(doc);
                sizeUpdateTransaction.Start();
                try
                {
                    List<MEPCurve> connectedCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves))
                    {
                        List<Connector> damperConenctors = ConnectorUtils.GetConnectors(oElement);
                        if(!CollectionUtils.IsNullOrEmptyIList(damperConenctors))
                        {
                            Connector biggesConenctor = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedCurves);
                            if (biggesConenctor != null)
                            {
                                try
                                {
                                    // Only a true result from the dimension setter counts as
                                    // success. A false return or an exception leaves the pair
                                    // INVALID.
                                    if (ConnectorUtils.SetDimmensionsByMepCurveConnector(biggesConenctor, damperConenctors))
                                    {
                                        isSauccesed = true;
                                        if (ChangeTypes.Contains(ElementChangeType.ChangeDimension))
                                        {
                                            ChangeTypes.Remove(ElementChangeType.ChangeDimension);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            if(!isSauccesed)
            {
                PairStateType = ElementChangeType.INVALID;
                if (sizeUpdateTransaction != null && sizeUpdateTransaction.GetStatus() == TransactionStatus.Started)
                {
                    sizeUpdateTransaction.RollBack();
                }
            }
            else
            {
                // PairStateType goes back to None only when no other pending change remains.
                // Otherwise the remaining entries still need their own update calls.
                if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                {
                    PairStateType = ElementChangeType.None;
                }
                if (sizeUpdateTransaction != null && sizeUpdateTransaction.GetStatus() == TransactionStatus.Started)
                {
                    sizeUpdateTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Detects a moved damper in two stages. First, the current location point is compared with
        /// the stored InsertedPoint. If the two match, the line through the damper's two connectors
        /// is extended by 1000 at both ends and intersected with the host. The mean of those
        /// intersection points is then compared with InsertedPoint. Either mismatch gives
        /// ChangePosition.
        /// </summary>
        public ElementChangeType CheckDamperPosition(CutDocumentManager docManager)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (!PointUtils.IsTwoPointsEqual(LocationUtils.GetLocationPointPoint(oElement), InsertedPoint.GetXYZ()))
                    {
                        changeType = ElementChangeType.ChangePosition;
                    }
                    else
                    {
                        Line connectorsGeneralLine = ConnectorUtils.GetLineBetweenTwoConnector(oElement);
                        if (connectorsGeneralLine != null)
                        {
                            Line lenghtenedLine = LineUtils.LengthenLine(connectorsGeneralLine, 1000, 1000);
                            List<XYZ> intersections = new List<XYZ>();
                            CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp, HostElement.oElement, lenghtenedLine, ref intersections);
                            // Failing to build the connector line, or getting no mean intersection
                            // point, gives INVALID. DefineDamperChange treats that as fatal.
                            XYZ meanPoint = PointUtils.GetMeanPoint(intersections);
                            if (meanPoint != null)
                            {
                                if (!PointUtils.IsTwoPointsEqual(meanPoint, InsertedPoint.GetXYZ()))
                                {
                                    changeType = ElementChangeType.ChangePosition;
                                }
                            }
                            else
                            {
                                changeType = ElementChangeType.INVALID;
                            }
                        }
                        else
                        {
                            changeType = ElementChangeType.INVALID;
                        }
                    }                  
                }
            }
            catch
            {
                changeType = ElementChangeType.INVALID;
            }
            
            return changeType;
        }

        /// <summary>
        /// Moves the damper to the mean point where its connector line crosses the host, computed
        /// in the same way as in CheckDamperPosition. The move happens only if the connected curve
        /// can absorb it.
        /// </summary>
        public void UpdatePosition(UIApplication uiApp)
        {
            bool IsSuccesed = false;
            SubTransaction transaction = null;

            try
            {
                transaction = new SubTransaction(uiApp.ActiveUIDocument.Document);
                transaction.Start();
                if (oElement != null && oElement.Id != ElementId.InvalidElementId)
                {
                    Line connectorsGeneralLine = ConnectorUtils.GetLineBetweenTwoConnector(oElement);
                    if (connectorsGeneralLine != null)
                    {
                        Line lenghtenedLine = LineUtils.LengthenLine(connectorsGeneralLine, 1000, 1000);
                        List<XYZ> intersections = new List<XYZ>();
                        CommonForPROandSimple.FindIntersectionDataByPlanes(uiApp, HostElement.oElement, lenghtenedLine, ref intersections);
                        XYZ meanPoint = PointUtils.GetMeanPoint(intersections);

                        XYZ currentOrigin = LocationUtils.GetLocationPointPoint(oElement);
                        double distanceBetweenMeanPoints = meanPoint.DistanceTo(currentOrigin);

                        // Moves shorter than Revit's ShortCurveTolerance are not made. Distances
                        // at or above it, including values equal within DoubleUtilities'
                        // tolerance, go ahead. For a distance below the tolerance, the else branch
                        // only stores the current origin as InsertedPoint and counts as success.
                        if (distanceBetweenMeanPoints > (uiApp.Application.ShortCurveTolerance) || DoubleUtilities.IsDoublesEqual(distanceBetweenMeanPoints, uiApp.Application.ShortCurveTolerance))
                        {
                            List<Connector> connectors = ConnectorUtils.GetConnectors(oElement);
                            if (!CollectionUtils.IsNullOrEmptyIList(connectors))
                            {
                                // The connector nearest the target point faces the direction of
                                // travel. The curve behind it, and any fitting between, is the run
                                // the damper slides along.
                                Connector connectorNearest = ConnectorUtils.GetConnectorNearest(connectors, meanPoint);
                                if (connectorNearest != null)
                                {
                                    List<Element> connectedElements = DamperUtils.GetMepCurveAndIntermediateFittingForConnector(connectorNearest);
                                    if (!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                                    {
                                        if (connectedElements.Any(x => x is MEPCurve))
                                        {
                                            Element mepCurve = connectedElements.Find(x => x is MEPCurve);
                                            if (mepCurve != null)
                                            {
                                                Line mepCurveLine = LocationUtils.GetLocationCurveLine(mepCurve);
                                                Line lengthendMepCurveLine = LineUtils.LengthenLine(mepCurveLine, 1000d, 1000d);
                                                // The target point must lie, within 0.001, on the
                                                // extended axis of that curve. This keeps the damper
                                                // on the duct's centre line; otherwise the move is
                                                // refused and the pair becomes INVALID.
                                                if (mepCurveLine != null && CurveUtils.IsOnCurve(lengthendMepCurveLine, meanPoint, 0.001d))
                                                {
                                                    XYZ moveVec = meanPoint - currentOrigin;
                                                    XYZ directionToArrow = (meanPoint - currentOrigin).Normalize();
                                                    double lenghtToStartConnector = 0;
                                                    if (connectedElements[0] is FamilyInstance)
                                                    {
                                                        Line elementConnectorsLine = ConnectorUtils.GetLineBetweenTwoConnector(connectedElements[0]);
                                                        if (elementConnectorsLine != null && elementConnectorsLine.IsBound)
                                                        {
                                                            lenghtToStartConnector = elementConnectorsLine.Length;
                                                        }
                                                    }
                                                    // This is the length the curve must still have past
                                                    // the damper after the move: half the spacing of the
                                                    // damper's first two connectors, plus the
                                                    // connector-to-connector length of an intermediate
                                                    // fitting when connectedElements[0] is a
                                                    // FamilyInstance. For example, connectors 2.0 apart
                                                    // and a fitting of 0.5 give 1.0 + 0.5 = 1.5.
                                                    double lengthLeftFromPositionUntillEnd = (connectors[0].Origin.DistanceTo(connectors[1].Origin) / 2) + lenghtToStartConnector;
                                                    if (DuctAccesoryUtils.CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(mepCurveLine, meanPoint, directionToArrow, lengthLeftFromPositionUntillEnd))
                                                    {
                                                        ElementTransformUtils.MoveElement(oElement.Document, oElement.Id, moveVec);
                                                        // InsertedPoint is re-read from the element after
                                                        // the move instead of being set to meanPoint. This
                                                        // way it holds the position Revit actually applied.
                                                        InsertedPoint = new XYZPoint(LocationUtils.GetLocationPointPoint(oElement));
                                                        if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
                                                        {
                                                            ChangeTypes.Remove(ElementChangeType.ChangePosition);
                                                        }
                                                        IsSuccesed = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            InsertedPoint = new XYZPoint(currentOrigin);
                            if (ChangeTypes.Contains(ElementChangeType.ChangePosition))
                            {
                                ChangeTypes.Remove(ElementChangeType.ChangePosition);
                            }
                            IsSuccesed = true;
                        }
                    }
                }
            }
            catch
            {
                IsSuccesed = false;
            }
            // Any branch that neither moved the damper nor took the short-distance path leaves
            // IsSuccesed false. That covers a missing connector line, no MEPCurve and too little
            // remaining length. It sets INVALID and rolls back.
            if(!IsSuccesed)
            {
                PairStateType = ElementChangeType.INVALID;
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }
            else
            {
                if (CollectionUtils.IsNullOrEmptyIList(ChangeTypes))
                {
                    PairStateType = ElementChangeType.None;
                }
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Tries the new type in place and always rolls the trial back, so the document is never
        /// left changed. It creates an instance at the current damper's location point. It then
        /// aligns and rotates it to the first connected curve's width and height vectors and to the
        /// overall curve direction, and sizes it from that curve's connector. Finally, it tests the
        /// connector positions against the line spanning both curves.
        /// </summary>
        private bool CheckIfNewTypeDamperWillFitInSamePlace(Document doc, FamilySymbol newDamperType, Element damperWithChange, List<MEPCurve> connectedPipes)
        {
            bool isFits = true;
            SubTransaction transactionToCheckNewDamper = new SubTransaction(doc);
            transactionToCheckNewDamper.Start();
            try
            {
                Line genenerlCurveLine = GetLineFromMepCurves(connectedPipes);
                MepCurveWHVectors pipeForNewDampers = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(connectedPipes[0]);

                XYZ lineLocationPoint = LocationUtils.GetLocationPointPoint(damperWithChange);
                FamilyInstance newDamper = CreateFamilyInstanceUtils.NewFamilyInstance(doc, lineLocationPoint, newDamperType, StructuralType.NonStructural);
                // Regenerate is needed so the new instance's connectors and geometry reflect its
                // placement before they are moved, rotated and measured.
                doc.Regenerate();

                DuctAccesoryUtils.CorrectPosition(doc, newDamper, lineLocationPoint);
                DuctAccesoryUtils.RotateAccesoryByMepCurveVectors(doc, newDamper, lineLocationPoint, pipeForNewDampers, genenerlCurveLine.Direction);
                ConnectorUtils.SetDimentionsByMepCurveConnector(newDamper, pipeForNewDampers.Connector);

                if (!ChekIfNewDamperWillFitBetweenCurrentPipes(newDamper, genenerlCurveLine))
                {
                    isFits = false;
                }
            }
            catch 
            {
                isFits = false;
            }
            // The rollback runs on success as well as on failure; only the boolean result leaves
            // this method.
            if (transactionToCheckNewDamper != null && transactionToCheckNewDamper.GetStatus() == TransactionStatus.Started)
            {
                transactionToCheckNewDamper.RollBack();
            }

            return isFits;

        }

        /// <summary>
        /// Every connector must lie on generalLine within 0.001, and must not lie within 0.001 of
        /// either end of it. A connector sitting on an end point means the damper would fill the
        /// whole span or overhang it. An exception leaves isFits as it was, so a failure before any
        /// connector is rejected returns true.
        /// </summary>
        private bool ChekIfNewDamperWillFitBetweenCurrentPipes(FamilyInstance damperElement, Line generalLine)
        {
            bool isFits = true;
            try
            {
                List<Connector> damperConnectors = ConnectorUtils.GetConnectors(damperElement);
                foreach (var conn in damperConnectors)
                {
                    if(!CurveUtils.IsOnCurve(generalLine, conn.Origin, 0.001) || conn.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 0)) < 0.001 || conn.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 1)) < 0.001)
                    {
                        isFits = false;
                        break;
                    }
                }
            }
            catch
            {

            }
            return isFits;
        }

        /// <summary>
        /// Builds one line over the full run of the connected curves, from the two end points found
        /// in two farthest-point passes over every curve end. For example, with pipes from (0,0,0)
        /// to (2,0,0) and from (3,0,0) to (5,0,0), the first pass starts at (0,0,0) and finds
        /// (5,0,0). The second pass, from (5,0,0), finds (0,0,0), giving a line from 0 to 5.
        /// </summary>
        private Line GetLineFromMepCurves(List<MEPCurve> connectedPipes)
        {
            Line bindLine = null;
            try
            {
                List<XYZ> conenctorsOrigins = new List<XYZ>();
                foreach(MEPCurve connectedPipe in connectedPipes)
                {
                    Curve connetedCureve = LocationUtils.GetLocationCurveCurve(connectedPipe);
                    if(connetedCureve != null)
                    {
                        conenctorsOrigins.Add(CurveUtils.GetEndPoint(connetedCureve, 0));
                        conenctorsOrigins.Add(CurveUtils.GetEndPoint(connetedCureve, 1));
                    }
                }

                // Curves without a location curve are skipped. If none have one, or an exception
                // occurs, the result is null.
                if (conenctorsOrigins.Count > 0)
                {
                    XYZ startPoint = PointUtils.GetMostDistantPoint(conenctorsOrigins, conenctorsOrigins[0]);
                    if (startPoint != null)
                    {
                        XYZ endPoint = PointUtils.GetMostDistantPoint(conenctorsOrigins, startPoint);
                        if (endPoint != null)
                        {
                            bindLine = LineUtils.NewLineBound(startPoint, endPoint);
                        }
                    }
                }
            }
            catch
            {
            }

            return bindLine;

        }
    }
}
