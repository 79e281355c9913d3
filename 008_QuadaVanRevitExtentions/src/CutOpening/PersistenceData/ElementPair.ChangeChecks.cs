/*
 * Detects how a structural opening has drifted from the element it was cut for, and inserts new
 * openings. The opening is oElement, the element it cuts for is CuttingElement, and the wall is
 * HostElement. Check methods compare the live model with the values stored when the opening was
 * placed (InsertedPoint, InsertedDimentions, Dimentions, host GUID). They return an
 * ElementChangeType and pass fresh values back through ref parameters. FindStructuralChanges
 * stores the verdict of DefineStructuralChange in PairStateType. InsertUpdateStructuralOpening
 * then acts on that state: Add goes through AddStructuralOpening, InsertStructuralOpening and
 * GetOpeningSymbol, and other states go to UpdateStructuralPair. Joined openings keep one sub-pair
 * per cutting element in SubElementPairs, and most methods swallow exceptions and return the state
 * reached so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.Common.Openings;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Utilities;
using QuadaVan.Geometry;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.ElementUtils.CreateElementUtils;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Compares the opening's current size with the size recorded at insertion, then compares
        /// the cutting element's insulation and size. A ref value is overwritten only when its
        /// parameter exists and stores a double; otherwise the caller's incoming value is what gets
        /// compared. Returns ChangeDimension for an opening or insulation change,
        /// CuttingElementChangedDimensions for a cutting element size change, else None.
        /// </summary>
        public ElementChangeType CheckDimenisons(ref double newWidthOrInnerDiameter, ref double newHeightOrOuterDiameter, ref double  newInsulationThickness, ref DimensionsInfo newDimInfo)
        {
            // None survives when the shape is neither Rectangle nor Round, when nothing differs,
            // or when an exception is swallowed below.
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                
                // Without the opening instance its own size cannot be read, but the cutting
                // element checks further down still run.
                if (oElement != null)
                {
                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter widthParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        Parameter heightParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);

                        if (widthParameter != null && widthParameter.StorageType == StorageType.Double)
                            newWidthOrInnerDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(widthParameter); 
                        
                        if (heightParameter != null && heightParameter.StorageType == StorageType.Double)
                            newHeightOrOuterDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(heightParameter);
                        
                        // Width is compared with Dim2 and height with Dim1, the same layout
                        // InsertStructuralOpening writes (Dim1 = height, Dim2 = width). For
                        // example, with Dim2 0.5 stored, reading a width of 0.6 gives
                        // ChangeDimension.
                        if (!DoubleUtilities.IsDoublesEqual(newWidthOrInnerDiameter, this.InsertedDimentions.Dim2) || 
                            !DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, this.InsertedDimentions.Dim1))
                            changeType = ElementChangeType.ChangeDimension;
                    }
                    else
                    {
                        if (CurrentElementForm == OpeningShape.Round)
                        {
                            Parameter diameterParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);

                            if (diameterParameter != null && diameterParameter.StorageType == StorageType.Double)
                                newHeightOrOuterDiameter = ParameterUtils.GetParameterValueAsDoubleNotNullable(diameterParameter);

                            // Round openings compare the diameter against ActualDim1 rather than
                            // Dim1.
                            if (!DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, this.InsertedDimentions.ActualDim1))
                                changeType = ElementChangeType.ChangeDimension;
                        }
                    }
                    
                }

                // The cutting element is examined only when the opening itself showed no change.
                // An opening size change therefore takes precedence, and newInsulationThickness
                // and newDimInfo are left unset in that case.
                if (changeType == ElementChangeType.None && CuttingElement.oElement != null)
                {
                    // The insulation thickness is read in API units, so it is comparable with the
                    // stored CuttingElement.InsulationThickness.
                    CommonOpening.GetInsullationThicknessApiUnits(CuttingElement.oElement, out newInsulationThickness);

                    // Insulation is checked first; a mismatch returns ChangeDimension and skips
                    // computing newDimInfo.
                    if (!DoubleUtilities.IsDoublesEqual(newInsulationThickness, CuttingElement.InsulationThickness))
                        changeType = ElementChangeType.ChangeDimension;
                    else
                    {
                        newDimInfo = DimensionsInfo.GetDimmensions(CuttingElement);

                        // The stored Dimentions are compared by size with freshly read ones, and a
                        // difference is reported as a cutting element change rather than an
                        // opening change.
                        if (!Dimentions.AreEqualBySizes(newDimInfo))
                            changeType = ElementChangeType.CuttingElementChangedDimensions;
                    }
                }
            }
            catch { }
            
            return changeType;
        }

        /// <summary>
        /// Reports ChangePosition when the opening's location point is more than 0.0001 away from
        /// InsertedPoint. On revision runs it also checks the cutting element's line.
        /// newLocationPoint is overwritten with the current point whenever oElement exists.
        /// </summary>
        public ElementChangeType CheckPosition(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.CutDocumentManager docManager, ref XYZ newLocationPoint, bool revision, ref Curve newLocationCurve)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    newLocationPoint = LocationUtils.GetLocationPointPoint(oElement);

                    if (!PointUtils.IsTwoPointsEqualByDoubleComparison(newLocationPoint, InsertedPoint.GetXYZ(), 0.0001))
                        changeType = ElementChangeType.ChangePosition;

                    if (revision)
                    {
                        // The intersection check runs even when the position has already changed,
                        // so its side effects still happen. These are new sub-pair states and a
                        // possibly replaced newLocationPoint and newLocationCurve. Its result is
                        // used only when no position change was found.
                        ElementChangeType mepCurveChange = CheckMepCurveIntersections(docManager, ref newLocationPoint, ref newLocationCurve);

                        if (changeType == ElementChangeType.None)
                            changeType = mepCurveChange;
                    }
                }
            }
            catch { }

            return changeType;
        }
        
        /// <summary>
        /// For a joined opening, re-evaluates each sub-pair not marked Delete and stores each
        /// outcome in that sub-pair's PairStateType. Any sub-pair that moved, was deleted, or whose
        /// cutting element moved makes the whole opening Unjoin. A single pair is delegated
        /// directly with the caller's ref parameters.
        /// </summary>
        public ElementChangeType CheckMepCurveIntersections(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.CutDocumentManager docManager, ref XYZ newLocationPoint, ref Curve newLocationCurve)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (IsJoined)
                {
                    foreach (ElementPair pair in SubElementPairs)
                    {
                        if (pair != null && pair.PairStateType != ElementChangeType.Delete)
                        {
                            // Each sub-pair gets a throwaway curve, so curves found for sub-pairs
                            // never reach the caller. newLocationPoint is shared, however, and may
                            // be overwritten by each sub-pair in turn.
                            Curve subLocationCurve = null;

                            pair.PairStateType = CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, pair, ref newLocationPoint, ref subLocationCurve);
                        }
                    }

                    // Sub-pairs already marked Delete were skipped above but still count here, so
                    // a single earlier deletion is enough to return Unjoin.
                    if (SubElementPairs.Any(x => x.PairStateType == ElementChangeType.ChangePosition ||
                                                  x.PairStateType == ElementChangeType.Delete ||
                                                  x.PairStateType == ElementChangeType.CuttingElementChangedPosition))
                        return ElementChangeType.Unjoin;
                }
                else
                {
                    return CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, this, ref newLocationPoint, ref newLocationCurve);
                }
            }
            catch { }

            return changeType;
        }
        
        /// <summary>
        /// Decides whether a cutting element's location line has moved relative to the host. If the
        /// stored and current lines differ, both are intersected with the host's planes and their
        /// mean intersection points are compared. A real move returns CuttingElementChangedPosition
        /// together with the new point and curve; a vanished intersection returns Delete.
        /// </summary>
        public ElementChangeType CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.CutDocumentManager docManager, ElementPair elementPair, ref XYZ newLocationPoint, ref Curve newLocationCurve)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                Line locationLine = elementPair.CuttingElement.LocationLine.GetGeometryLine();
                // Only straight location curves are handled; any other curve type becomes null
                // through the as cast, and the pair ends up as Delete.
                Line intersectingCurve = docManager.GetLocationCurveForCuttingElement(elementPair.CuttingElement.oElement) as Line;

                // The same line within 0.0001, in either direction, means nothing moved, and the
                // ref parameters are left untouched.
                if (intersectingCurve != null && locationLine != null && CurveUtils.IsCurvesEqualAnyDirection(locationLine, intersectingCurve, 0.0001))
                    return changeType;

                if (intersectingCurve != null && locationLine != null)
                {
                    List<XYZ> pointData = new List<XYZ>();

                    // Host plane hits are collected separately for the stored line (pointData) and
                    // for the current line (intersections).
                    CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, locationLine, ref pointData);

                    List<XYZ> intersections = new List<XYZ>();

                    CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp
                        , elementPair.HostElement.oElement, intersectingCurve, ref intersections);

                    // When either line misses the host, both are lengthened by 1000 at each end
                    // and intersected again. This lets a short segment lying just outside the host
                    // faces still produce points.
                    if (CollectionUtils.IsNullOrEmptyIList(pointData) || CollectionUtils.IsNullOrEmptyIList(intersections))
                    {
                        Line newLocationLine = LineUtils.LengthenLine(locationLine, 1000, 1000);
                        Line newIntersectinCurve = LineUtils.LengthenLine(intersectingCurve, 1000, 1000);

                        pointData = new List<XYZ>();
                        CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp, elementPair.HostElement.oElement, newLocationLine, ref pointData);

                        intersections = new List<XYZ>();
                        CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp
                            , elementPair.HostElement.oElement, newIntersectinCurve, ref intersections);
                    }
                    if (!CollectionUtils.IsNullOrEmptyIList(pointData) && !CollectionUtils.IsNullOrEmptyIList(intersections))
                    {
                        // Averaging reduces the hits on each line to one point. For example, hits
                        // at (0,0,0) and (0,0.5,0) give (0,0.25,0).
                        XYZ intersectionXYZ = PointUtils.GetMeanPoint(pointData);
                        XYZ pointIntersection = PointUtils.GetMeanPoint(intersections);
                        if (pointIntersection != null && intersectionXYZ != null)
                        {
                            // A change is reported only when the mean points differ and the old
                            // mean point lies more than 0.001 off the new line. A line that merely
                            // slid along itself, still passing through the old point, counts as
                            // unchanged.
                            if (!pointIntersection.EqualsXYZ(intersectionXYZ) && 
                                !CurveUtils.IsOnCurve(intersectingCurve, intersectionXYZ, 0.001))
                            {
                                newLocationPoint = pointIntersection;

                                newLocationCurve = intersectingCurve;

                                changeType = ElementChangeType.CuttingElementChangedPosition;
                            }
                        }
                        else
                        {
                            // Hits were found but no mean point could be formed from them, so the
                            // cutting element is treated as gone.
                            changeType = ElementChangeType.Delete;
                        }
                    }
                    else if (!CurveUtils.IsOnCurve(intersectingCurve, InsertedPoint.GetXYZ(), 0.001))
                    {
                        // With no hits even after lengthening, the pair still counts as unchanged
                        // if the originally inserted point lies on the new line within 0.001.
                        changeType = ElementChangeType.Delete;
                    }
                }
                else
                {
                    // A missing stored line, or a current curve that is absent or not a Line,
                    // means the cutting element is treated as deleted.
                    changeType = ElementChangeType.Delete;
                }
            }
            catch { }

            return changeType;
        }
        
        /// <summary>
        /// Reads the opening's current host and reports ChangeHost when its UniqueId differs from
        /// the recorded GUID. Reports NotFoundStructuralHost when no host is found and the recorded
        /// host element is also gone. Hosts from a linked document are not examined, so None is
        /// returned for them.
        /// </summary>
        public ElementChangeType CheckHost(ref ElementInfoCS newHostData)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null && HostElement.DocInfo.LinkDocInst == null)
                {
                    // newHostData is written back to the caller whenever the host is local,
                    // whether or not a change is reported.
                    newHostData = ElementInfoCS.GetHostData(oElement);
                    if (newHostData != null && newHostData.HostElement != null)
                    {
                        //host was changed
                        if (this.HostElement != null && this.HostElement.GUID != newHostData.HostElement.UniqueId)
                            changeType = ElementChangeType.ChangeHost;
                    }
                    else            //host was deleted
                    {
                        // If the opening reports no host but the recorded host element still
                        // exists, no change is reported.
                        if (this.HostElement == null || this.HostElement.oElement == null)
                            changeType = ElementChangeType.NotFoundStructuralHost;
                    }
                }
            }
            catch { }
            
            return changeType;
        }
        
        /// <summary>
        /// Detects that the family no longer exposes the parameters of its recorded shape. A
        /// rectangle missing b or h is reported as Round, and a round opening missing D as
        /// Rectangle. The new shape is inferred from the missing parameters only; the other shape's
        /// parameters are not checked.
        /// </summary>
        public ElementChangeType CheckForm(ref OpeningShape openingShape)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter parameterB = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        Parameter parameterH = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);

                        if (parameterB == null || parameterH == null)
                        {
                            openingShape = OpeningShape.Round;
                            changeType = ElementChangeType.ChangeForm;
                        }
                    }
                    else
                    {
                        if (CurrentElementForm == OpeningShape.Round)
                        {
                            if (ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName) == null)
                            {
                                openingShape = OpeningShape.Rectangle;
                                changeType = ElementChangeType.ChangeForm;
                            }
                        }
                    }
                    
                }
            }
            catch { }
            
            return changeType;
      }
        
        /// <summary>
        /// A null info object or null element yields false, as does any exception.
        /// </summary>
        public static bool IsWindowDoor(ElementInfoCS elementInfo)
        {
            try
            {
                if (elementInfo != null && elementInfo.Element != null)
                    return IsWindowDoor(elementInfo.Element);
            }
            catch { }
            
            return false;
        }
        
        public static bool IsWindowDoor(Element element)
        {
            try
            {
                // Membership is tested by the integer value of the element's category id against
                // StructuralOpeningCategories.
                if (element != null && element.Category != null && 
                    GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                    return true;
            }
            catch { }
            
            return false;
        }

        /// <summary>
        /// Recomputes PairStateType only for pairs that are not waiting for insertion or already
        /// deleted, so those states survive re-analysis until they are acted on. A null docManager
        /// leaves the state as it is.
        /// </summary>
        public  void FindStructuralChanges(CutDocumentManager docManager)
        {
            if (docManager != null && PairStateType != ElementChangeType.Add &&
                 PairStateType != ElementChangeType.Delete && PairStateType != ElementChangeType.DeletedLinkedFileInstance)
                    PairStateType = DefineStructuralChange(docManager);
        }

        /// <summary>
        /// Classifies how a structural opening relates to its cutting element and host. A joined
        /// opening resolves to Delete, Unjoin or None, and its sub-pair states are set when only
        /// some cutting elements vanished. A single opening can yield DeletedLinkedFileInstance,
        /// DeletedLinkedWindow, ChangeDimension, ChangeHost, ChangePosition, ChangePositionSize or
        /// Delete. Returns None when oElement is null, and on an exception returns whatever
        /// changeType held at that point.
        /// </summary>
        public ElementChangeType DefineStructuralChange(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.CutDocumentManager docManager)
        {
            ElementChangeType changeType = ElementChangeType.None;
            try
            {

            
            if (oElement != null)
            {
                if (IsJoined)
                {
                    // With every cutting element gone, the joined opening has nothing left to cut
                    // for.
                    if (SubElementPairs.All(x => x.CuttingElement.oElement == null))
                        return ElementChangeType.Delete;

                    // When only some are gone, each sub-pair is tagged individually. A missing
                    // link instance gives DeletedLinkedFileInstance and a missing element gives
                    // Delete. A surviving element gives Add, so it gets its own opening once the
                    // join is broken.
                    if (SubElementPairs.Any(x => x.CuttingElement.oElement == null))
                    {
                        foreach (ElementPair subPair in SubElementPairs)
                        {
                            Instance cuttingElementInstance = null;

                            if (!string.IsNullOrWhiteSpace(subPair.CuttingElement.LinkedDocInstancesGUID))
                                cuttingElementInstance = docManager.GetRVTInstanceForCuttingElement(subPair) as Instance;

                            if (!string.IsNullOrWhiteSpace(subPair.CuttingElement.LinkedDocInstancesGUID) && cuttingElementInstance == null)
                                subPair.PairStateType = ElementChangeType.DeletedLinkedFileInstance;
                            else if (subPair.CuttingElement.oElement == null)
                                subPair.PairStateType = ElementChangeType.Delete;
                            else
                                subPair.PairStateType = ElementChangeType.Add;
                        }

                        return ElementChangeType.Unjoin;
                    }

                    ElementInfoCS hostData = ElementInfoCS.GetHostData(oElement);

                    // Host identity is compared by UniqueId, ignoring case; an opening now hosted
                    // by another wall breaks the join.
                    if (hostData != null && hostData.HostElement != null && this.HostElement.oElement != null &&
                         hostData.HostElement.UniqueId.ToLower() != this.HostElement.oElement.UniqueId.ToLower())
                        return ElementChangeType.Unjoin;

                    // Without a host location curve, the per-sub-pair size and position checks are
                    // skipped and None is returned.
                    LocationCurve hostLocationCurve = LocationUtils.GetLocationCurve(this.HostElement.oElement);

                    if (hostLocationCurve != null)
                    {
                        //loop through each pair and validate the CuttingElement is still connected to the opening
                        foreach (ElementPair cuttingElementPair in SubElementPairs)
                        {
                            double width = 0.0, height = 0.0;

                            // Sizes are read from the cutting element itself and compared with the
                            // sub-pair's stored width (Dim2) and height (Dim1) within 0.001.
                            // Missing stored dimensions compare as 0.
                            CommonOpening.GetDimensionsApiUnits(cuttingElementPair.CuttingElement.oElement
                                , ref width, ref height, cuttingElementPair.CuttingElement.oElement.Document);

                            if (!DoubleUtilities.IsDoublesEqual(width, cuttingElementPair.InsertedDimentions == null ? 0.0 : cuttingElementPair.InsertedDimentions.Dim2, 0.001) ||
                                !DoubleUtilities.IsDoublesEqual(height, cuttingElementPair.InsertedDimentions == null ? 0.0 : cuttingElementPair.InsertedDimentions.Dim1, 0.001))
                                return ElementChangeType.Unjoin;

                            Instance cuttingElementInstance = null;

                            if (!string.IsNullOrWhiteSpace(cuttingElementPair.CuttingElement.LinkedDocInstancesGUID))
                                cuttingElementInstance = docManager.GetRVTInstanceForCuttingElement(cuttingElementPair) as Instance;

                            XYZ locationPoint = LocationUtils.GetLocationPointPoint(cuttingElementPair.CuttingElement.oElement);
                            // A point from a linked file is mapped through its link instance
                            // transform into project coordinates before any comparison.
                            XYZ locationXYZ = cuttingElementInstance == null ? locationPoint : cuttingElementInstance.GetTransform().OfPoint(locationPoint);

                            IntersectionResult intersactionResultProject = hostLocationCurve.Curve.Project(locationXYZ);

                            // If projecting the point onto the host curve fails, the sub-pair is
                            // treated as detached.
                            if (intersactionResultProject == null || intersactionResultProject.XYZPoint == null)
                                return ElementChangeType.Unjoin;

                            XYZ projectXYZ = new XYZ(intersactionResultProject.XYZPoint.X, intersactionResultProject.XYZPoint.Y, locationXYZ.Z);

                            // Any cutting element whose point moved more than 0.0001 from its
                            // recorded insertion point breaks the join.
                            if (!PointUtils.IsTwoPointsEqualByDoubleComparison(locationXYZ, cuttingElementPair.InsertedPoint.XYZ, 0.0001))
                                return ElementChangeType.Unjoin;
                        }
                    }

                    return ElementChangeType.None;
                }
                else
                {
                    Instance cuttingElementInstance = null;

                    // A cutting element from a linked file needs its link instance. If that
                    // instance is gone, this is reported before anything else.
                    if (!string.IsNullOrWhiteSpace(this.CuttingElement.LinkedDocInstancesGUID))
                    {
                        cuttingElementInstance = docManager.GetRVTInstanceForCuttingElement(this) as Instance;

                        if (cuttingElementInstance == null)
                            return ElementChangeType.DeletedLinkedFileInstance;
                    }
                    
                    // Reached with a null cutting element only when the link instance still
                    // resolves or there is no link at all.
                    if (this.CuttingElement.oElement == null)
                        return ElementChangeType.DeletedLinkedWindow;

                    // A size mismatch is recorded rather than returned, so it can merge with a
                    // position change further down.
                    if (!CommonOpening.CheckIfExistsGoodOpening(this.CuttingElement.oElement, new List<Element>() { oElement }))
                        changeType = ElementChangeType.ChangeDimension;

                    if (this.HostElement.oElement != null)
                    {
                        ElementInfoCS hostData = ElementInfoCS.GetHostData(oElement);

                        // A host change replaces any ChangeDimension recorded above.
                        if (hostData != null && hostData.HostElement != null && this.HostElement.oElement != null && hostData.HostElement.UniqueId.ToLower() != this.HostElement.oElement.UniqueId.ToLower())
                            changeType = ElementChangeType.ChangeHost;
                        else
                        {
                            XYZ locationPoint = LocationUtils.GetLocationPointPoint(this.CuttingElement.oElement);
                            XYZ locationXYZ = cuttingElementInstance == null ? locationPoint : cuttingElementInstance.GetTransform().OfPoint(locationPoint);

                            XYZ perpendicular;

                            // IsValidPosition judges whether the opening still fits the cutting
                            // element's point in the host wall; the perpendicular output is not
                            // used here. A failure combined with an earlier size change becomes
                            // ChangePositionSize.
                            if (!IsValidPosition(oElement, locationXYZ, this.HostElement.oElement as Wall, out perpendicular))
                            {
                                if (changeType == ElementChangeType.ChangeDimension)
                                    changeType = ElementChangeType.ChangePositionSize;

                                else
                                    changeType = ElementChangeType.ChangePosition;
                            }
                        }
                    }
                    else
                    {
                        // With the recorded host gone, ChangeHost is reported if some wall in the
                        // project still suits the cutting element, and Delete otherwise.
                        if (!CollectionUtils.IsNullOrEmptyIList(ModelDataAnalyzer.FindValidWallsForCuttingWindow(docManager.CurrentProjectDocument
                            , this.CuttingElement.oElement, cuttingElementInstance, null)))
                            changeType = ElementChangeType.ChangeHost;
                        else
                            changeType = ElementChangeType.Delete;
                    }
                }
            }
            }
            catch { }

            return changeType;
        }

        /// <summary>
        /// Acts on the PairStateType computed earlier. Add inserts a new opening and records its
        /// identity. Any state other than None and Delete is passed to UpdateStructuralPair and
        /// reported as Updated. Returns true only when one of these actions ran, and false when mda
        /// or its DocManager is null.
        /// </summary>
        public bool InsertUpdateStructuralOpening(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.ModelDataAnalyzer mda, FamilySymbol openingFs, ref ElementChangeTypeResult changeResult)
        {
            if (mda != null && mda.DocManager != null && PairStateType != ElementChangeType.None)
            {
                switch (PairStateType)
                {
                    case ElementChangeType.None:
                    case ElementChangeType.Delete:
                        return false;
                    case ElementChangeType.Add:

                        try
                        {
                            if(openingFs != null && openingFs.Category.Id.IntegerValue != this.CuttingElement.Category.Id) return false;
                        }
                        catch { }

                        // AddStructuralOpening replaces oElement with the new instance, or with
                        // null if insertion failed.
                        AddStructuralOpening(mda, openingFs);

                        // On success the pair takes on the new instance's UniqueId, family and
                        // type name, and integer id, and its state is reset to None. On failure it
                        // stays Add, and the break leads to a false return.
                        if (oElement != null)
                        {
                            PairStateType = ElementChangeType.None;
                            changeResult = ElementChangeTypeResult.Inserted;
                            GUID = oElement.UniqueId;
                            FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                            Id = oElement.Id.IntegerValue;
                            return true;
                        }
                        break;
                    default:
                        UpdateStructuralPair(mda);
                        changeResult = ElementChangeTypeResult.Updated;
                        return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// lastSymbol starts empty on every call, so a type name produced while creating types is
        /// not carried into the next insertion. A null symbol leaves oElement unchanged.
        /// </summary>
        public void AddStructuralOpening(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.ModelDataAnalyzer mda, FamilySymbol openingFs)
        {
            try
            {
            if (openingFs != null)
            {
                string lastSymbol = "";

                oElement  = InsertStructuralOpening(mda, openingFs, ref lastSymbol);
            }
            }
            catch { }
        }

        /// <summary>
        /// Places an opening family instance in the recorded host wall at the cutting element's
        /// location. Candidate walls are narrowed to the recorded host. For each one, a type of
        /// matching size is chosen or created and an instance is created inside a sub-transaction.
        /// Its facing is then set, and its size parameters, InsertedPoint and InsertedDimentions
        /// are written. Exceptions are swallowed, and the method returns null or the last opening
        /// created.
        /// </summary>
        public FamilyInstance InsertStructuralOpening(QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair.ModelDataAnalyzer mda, FamilySymbol openingFs, ref string lastSymbol)
        {
            FamilyInstance opening = null;

            if (openingFs != null)
            {
                try
                {
                    Instance cuttingElementInstance = null;

                    if (!string.IsNullOrWhiteSpace(this.CuttingElement.LinkedDocInstancesGUID))
                    {
                        cuttingElementInstance = mda.DocManager.GetRVTInstanceForCuttingElement(this) as Instance;

                        // A linked cutting element whose link instance cannot be resolved cannot
                        // be placed, so nothing is inserted.
                        if (cuttingElementInstance == null)
                        {
                            return null;
                        }
                    }


                    List<PointAndElement> walls = ModelDataAnalyzer.FindValidWallsForCuttingWindow(mda.DocManager.CurrentProjectDocument
                        , this.CuttingElement.oElement, cuttingElementInstance, mda.StructuralOpeningsInsertionConfig.InsertionSettings);

                    // Only walls whose lower-cased UniqueId equals the stored host GUID are kept.
                    walls?.RemoveAll((x) => x.Element.UniqueId.ToLower() != this.HostElement.GUID);

                    if (!CollectionUtils.IsNullOrEmptyIList(walls))
                    {

                        // If more than one entry survives the filter, each gets its own instance.
                        // The returned opening, InsertedPoint and InsertedDimentions then reflect
                        // the last one.
                        foreach (PointAndElement wall in walls)
                        {
                            try
                            {
                                // X and Y come from wall.Point and Z from AdditionalData, which
                                // must be an XYZ. Otherwise the cast yields null, and the
                                // resulting exception skips this wall.
                                XYZ p = new XYZ(wall.Point.X, wall.Point.Y, (wall.AdditionalData as XYZ).Z);

                                double width = 1.0;
                                double heigth = 1.0;

                                // width and heigth start at 1.0 and are replaced with the cutting
                                // element's size as read by GetOpeningSymbol. These values are not
                                // in API units, as the conversion below shows.
                                FamilySymbol openingFSType = GetOpeningSymbol(mda.DocManager.CurrentProjectDocument, this.CuttingElement.oElement, openingFs, ref lastSymbol, ref width, ref heigth);

                                if (openingFSType != null)
                                {
                                    try
                                    {
                                        // Revit allows a SubTransaction only inside an open
                                        // Transaction, so callers must already have one started.
                                        SubTransaction transaction = new SubTransaction(mda.DocManager.CurrentProjectDocument);
                                        transaction.Start();

                                        try
                                        {
                                            opening = CreateFamilyInstanceUtils.NewFamilyInstance(
                                                doc: mda.DocManager.CurrentProjectDocument,
                                                location: p,
                                                familySymbol: openingFSType,
                                                host: wall.Element,
                                                level: wall.Element.Level(),
                                                structuralType: StructuralType.NonStructural
                                            );
                                            try
                                            {
                                                // If the zero-vector move or resetting the location
                                                // to p throws, the sub-transaction is rolled back
                                                // and opening is set to null, so nothing is kept for
                                                // this wall.
                                                TransformationUtils.MoveElement(opening, XYZ.Zero, true);
                                                (opening.Location as LocationPoint).Point = p;
                                                transaction.Commit();
                                            }
                                            catch
                                            {
                                                transaction.RollBack();
                                                opening = null;
                                            }
                                        }
                                        catch
                                        {
                                            // A creation failure rolls back only if the
                                            // sub-transaction is still open; opening then keeps
                                            // whatever value it had before.
                                            if (transaction.GetStatus() == TransactionStatus.Started)
                                                transaction.RollBack();
                                        }
                                        if (opening != null)
                                        {
                                            try
                                            {
                                                // The document is regenerated and flipFacing is
                                                // called twice, which leaves the facing where it
                                                // was. FlipFacingIfNeeded then decides the final
                                                // facing against the host wall.
                                                TransformationUtils.MoveElement(opening, XYZ.Zero, true);
                                                mda.DocManager.RegenerateDocument();
                                                opening.flipFacing();
                                                opening.flipFacing();
                                                CommonOpening.FlipFacingIfNeeded(opening, wall.Element as Wall);
                                            }
                                            catch { }

                                            // Both sizes are converted to API length units and
                                            // written to the nominal and rough width and height
                                            // parameters alike.
                                            double heightApi = MyUnit.CovertToAPI(heigth, mda.DocManager.CurrentProjectDocument, UnitType.UT_Length);
                                            double widthApi = MyUnit.CovertToAPI(width, mda.DocManager.CurrentProjectDocument, UnitType.UT_Length);

                                            ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_HEIGHT_PARAM, heightApi);
                                            ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_WIDTH_PARAM, widthApi);
                                            ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM, heightApi);
                                            ParameterUtils.SetParameterValue(opening, BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM, widthApi);

                                            // The recorded point is the full AdditionalData point,
                                            // not p. Dimensions are stored as Dim1 = height and
                                            // Dim2 = width, the layout CheckDimenisons and
                                            // DefineStructuralChange compare against.
                                            InsertedPoint = new XYZPoint(wall.AdditionalData as XYZ);
                                            InsertedDimentions = new DimensionsInfo()
                                            {
                                                Dim1 = heightApi,
                                                Dim2 = widthApi
                                            };
                                            try
                                            {
                                                TransformationUtils.MoveElement(opening, XYZ.Zero, true);
                                            }
                                            catch { }
                                        }
                                    }
                                    catch { }

                                }

                            }
                            catch { }

                        }

                    }

                }
                catch (Exception)
                {

                }
            }

            return opening;
        }

        /// <summary>
        /// Chooses a family type for an opening sized like existingOpening. openingFs is used as is
        /// when IsDimensionsTypeParam is false for it, or when its size already equals
        /// existingOpening's. Otherwise a type of that size is looked up in the same family, and if
        /// none is found a new type is created. width and heigth start at 1 and return whatever
        /// GetDimensions reads.
        /// </summary>
        public static FamilySymbol GetOpeningSymbol(Document doc, Element existingOpening, FamilySymbol openingFs, ref String lastSymbol, ref double width, ref double heigth)
        {
            FamilySymbol openingFSType = null;

            width = 1;

            heigth = 1;

            CommonOpening.GetDimensions(existingOpening, ref width, ref heigth, existingOpening.Document, false);

            if (!CommonOpening.IsDimensionsTypeParam(openingFs))
            {
                openingFSType = openingFs;
            }
            else if (CommonOpening.IsDimensionsEqual(openingFs, existingOpening))
            {
                openingFSType = openingFs;
            }
            else
            {
                openingFSType = CommonOpening.FindFamilySymbolInFamily(openingFs.Family, width, heigth, doc);
            }

            // CreateNewType receives lastSymbol by ref, so whatever name it leaves there reaches
            // the caller's variable.
            if (openingFSType == null)
            {
                CommonOpening.CreateNewType(doc, openingFs, null, ref lastSymbol, existingOpening, width, heigth, ref openingFSType);
            }

            return openingFSType;
        }
    }
}
