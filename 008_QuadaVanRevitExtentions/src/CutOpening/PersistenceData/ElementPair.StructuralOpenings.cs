/*
 * Keeps an opening family instance in step with the element that cuts through a structural host,
 * and places new openings in beams and in floors, ceilings or roofs. For an existing pair,
 * UpdateStructuralPair either deletes the opening or hands off to UpdateStructuralOpening, which
 * repairs position, size or host according to PairStateType. Placement in framing first derives
 * entry and exit points, host thickness and offsets, then picks a symbol, inserts a face-based
 * instance, writes its size parameters and corrects its position, in that order. The methods share
 * state on the pair: oElement, CuttingElement, HostElement, PairStateType, Dimentions,
 * InsertedDimentions and CalculatedInsertPoint.
 */
#region Namespaces
using System.Collections.Generic;
using System.Windows;
using System;
using System.Xml.Serialization;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;

using QuadaVan.Utilities;
using QuadaVan.Geometry;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;


#endregion // Namespaces

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair :IPair
    {
        #region Methods

        /// <summary>
        /// Returns a type of the opening family that matches the requested width and height.
        /// Families that keep their size on the instance get the passed symbol back unchanged.
        /// Type-sized families reuse the passed symbol only when both sizes already match within
        /// the DoubleUtilities tolerance; otherwise the family is searched for a matching type. If
        /// nothing is found, a new type is created, and whatever that call leaves in the ref
        /// variable is returned.
        /// </summary>
        public static FamilySymbol GetOpeningSymbol(Document doc, FamilySymbol openingFs, double width, double heigth)
        {
            FamilySymbol oOpeningFamilySymbol = null;

            // Families whose width and height are not type parameters can be resized per instance,
            // so no other type is needed.
            if (!CommonOpening.IsDimensionsTypeParam(openingFs))
            {
                oOpeningFamilySymbol = openingFs;
            }
            else
            {
                // check current width and height values and compare them with updated element parameters required.
                double actW = 0, actH = 0;
                // Reads the size currently stored on the symbol so it can be compared with the
                // requested one.
                CommonOpening.GetDimensionsSymbolDimensions(openingFs, ref actW, ref actH);

                if (DoubleUtilities.IsDoublesEqual(width, actW) && DoubleUtilities.IsDoublesEqual(heigth, actH))
                {
                    oOpeningFamilySymbol = openingFs;
                }
                else
                {
                    // Searches the symbol's own family for an existing type that already has the
                    // requested size, so that no duplicate type is made.
                    oOpeningFamilySymbol = CommonOpening.FindFamilySymbolInFamilyByApi(openingFs.Family, width, heigth, doc);
                }
            }

            // Reached when the family search found no match; the new type is built from openingFs
            // with the requested width and height.
            if (oOpeningFamilySymbol == null)
            {
                CommonOpening.CreateNewTypeOfPredefinedWH(doc, openingFs, width, heigth, ref oOpeningFamilySymbol);
            }

            return oOpeningFamilySymbol;
        }

        /// <summary>
        /// Sets the opening's "Bottom Offset" to the height of its location point above the host
        /// wall's location curve. That curve is taken at the wall's base offset and measured at its
        /// midpoint. Nothing is written when the opening has no location point, the parameter is
        /// missing, no curve is found, or the midpoint is not strictly below the opening. Example:
        /// midpoint Z = 0 and opening point Z = 3.5 gives 3.5.
        /// </summary>
        public void CalculateAndSetBottomOffset(Element opening)
        {
            if (opening != null)
            {
                XYZ opening_pnt = LocationUtils.GetLocationPointPoint(opening);
                if (opening_pnt != null)
                {
                    Parameter bottom_offset = ParameterUtils.GetMultiLanguageParameter(opening, "Bottom Offset");
                    if (bottom_offset != null)
                    {
                        Curve wall_locCurve = WallUtilities.GetLocationCurveByBaseOffset(HostElement.oElement as Wall);
                        if (wall_locCurve != null)
                        {
                            XYZ wall_curve_mp = CurveUtils.GetMiddlePointOfCurve(wall_locCurve);
                            if (wall_curve_mp != null && wall_curve_mp.Z < opening_pnt.Z)
                            {
                                // Swapping in the opening's X and Y leaves only the Z difference,
                                // so the distance below is purely vertical and ignores where along
                                // the wall the midpoint lies.
                                wall_curve_mp = new XYZ(opening_pnt.X, opening_pnt.Y, wall_curve_mp.Z);
                                ParameterUtils.SetParameterValue(bottom_offset, wall_curve_mp.DistanceTo(opening_pnt));
                            }
                        }
                    }
                }
            }
        }

        //Update One Linked Pair
        private void UpdateStructuralPair(ModelAnylyzerForElementPair.ModelDataAnalyzer mda)
        {
            #region Don't Exist Element

            //При обновлении связи конструкции  учитываются данные какого оказалась связь.
            // учитывая ущербность ссылки, в случае НЕ ALL_BUT_INSTANCE избегаем удаления окна, а только проём. 
            // такой проём по ключу окна будет вставлен заново как новый.
            //в случае ALL_BUT_INSTANCE все верно, ссылка не теряет ущерба, если окно не было создано заново, иначе начальноеокно было бы тоже удалено.
            if ((CuttingElement.oElement == null) ||
                 (PairStateType == ElementChangeType.Delete) ||
                 (PairStateType == ElementChangeType.DeletedLinkedWindow) ||
                 (PairStateType == ElementChangeType.DeletedLinkedFileInstance)
               )
            {
                // в случае с ссылками при определенных условиях, если даже не конструкция может быть.
                DocumentUtils.DeleteElement(this.oElement);
                //если окна нет (не возможно найти в модели), удаляем проем
                PairStateType = ElementChangeType.Delete;
                // The opening is removed and the pair is marked Delete, so UpdateStructuralOpening
                // is skipped for a pair whose cutting element is gone or already flagged as
                // deleted.
                return;
            }
            #endregion // Don't Exist Element

            // Reached only while the cutting element still exists and the state is none of the
            // deletion states.
            UpdateStructuralOpening(mda);
        }

        /// <summary>
        /// Dispatches on PairStateType; any state other than the four cases below leaves the
        /// opening as it is. The outer try swallows every exception, so a broken or deleted element
        /// ends the update silently and leaves the state unchanged.
        /// </summary>
        private void UpdateStructuralOpening(ModelAnylyzerForElementPair.ModelDataAnalyzer mda)
        {
            try // if element deleted or broken
            {
                switch (PairStateType)
                {
                    case ElementChangeType.ChangePosition:
                        FixPosition(mda.DocManager);
                        break;

                    // Size only: the cutting element's dimensions are copied onto the opening.
                    case ElementChangeType.ChangeDimension:
                        FixDimension(this.oElement, this.CuttingElement.oElement);
                        break;

                    // The size is fixed first, so the move below works on the element as it stands
                    // after any change of type.
                    case ElementChangeType.ChangePositionSize:
                        FixDimension(this.oElement, this.CuttingElement.oElement);
                        FixPosition(mda.DocManager);
                        break;

                    // A new host cannot be set on the existing instance here, so the opening is
                    // deleted and inserted again with the same family type.
                    case ElementChangeType.ChangeHost:

                        // Keep it for recreating the element
                        Autodesk.Revit.DB.FamilySymbol openingFamilySymbol = ((FamilyInstance)this.oElement).Symbol;

                        if (openingFamilySymbol == null)
                        {
                            // Without a symbol there is nothing to reinsert, so the old opening is
                            // kept.
                            break;
                        }

                        // Delete existing element
                        DocumentUtils.DeleteElement(oElement);
                        // Clearing the reference means a failed or throwing insertion leaves null,
                        // which the check after the inner try turns into the Delete state.
                        oElement = null;

                        try // insertion can be failed
                        {
                            String errMessage = "";
                            oElement = InsertStructuralOpening(mda, openingFamilySymbol, ref errMessage);

                            if (oElement != null)
                            {
                                // The new instance has its own UniqueId and Id, so the stored
                                // identity fields are refreshed to point at it.
                                GUID = oElement.UniqueId;
                                FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(oElement, true);
                                Id = oElement.Id.IntegerValue;

                                ElementInfoCS elInfo = ElementInfoCS.GetHostData(oElement);
                                if (elInfo != null && elInfo.HostElement != null && this.HostElement.oElement != null)
                                {
                                    // The host is replaced with the one the new instance reports,
                                    // so later updates measure against the element that now hosts
                                    // it.
                                    HostElement = new HostElement(elInfo.HostElement);
                                }
                            }
                        }
                        catch { }
                        // Either insertion threw or returned nothing, so the pair is flagged for
                        // deletion.
                        if (oElement == null)
                            PairStateType = ElementChangeType.Delete;

                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Moves the opening when its current place no longer matches the cutting element. The
        /// cutting element's location point is brought into host-document coordinates, using the
        /// link instance transform when the element sits in a linked file. IsValidPosition then
        /// reports whether the opening is placed correctly and supplies the corrected point.
        /// Returns true only when a move actually happened; any exception is swallowed and gives
        /// false.
        /// </summary>
        private bool FixPosition(CutDocumentManager cutDocumentManager)
        {
            bool isMoved = false;
            try
            {
                Instance cuttingElementDocLocTransform = null;
                if (!String.IsNullOrWhiteSpace(this.CuttingElement.LinkedDocInstancesGUID))//is cutting element in Link Document?
                {
                    cuttingElementDocLocTransform = cutDocumentManager.GetRVTInstanceForCuttingElement(this) as Instance;
                    if (cuttingElementDocLocTransform == null)
                    {
                        // The link instance is missing, so the pair is flagged, but the method
                        // goes on and uses the untransformed point below.
                        PairStateType = ElementChangeType.DeletedLinkedFileInstance;
                    }
                }

                XYZ pointToMove = LocationUtils.GetLocationPointPoint(CuttingElement.oElement);
                // Example: a link transform that shifts by (10, 0, 0) maps a cutting point at (1,
                // 2, 0) to (11, 2, 0); without a link the point is used as is.
                XYZ cuttingElementLoc = cuttingElementDocLocTransform == null ? pointToMove : cuttingElementDocLocTransform.GetTransform().OfPoint(pointToMove);

                XYZ recalcHost;
                if (!IsValidPosition(oElement, cuttingElementLoc, HostElement.oElement as Wall, out recalcHost))
                {
                    // The third argument is passed as true to MoveElement; isMoved reflects only
                    // MoveElement's own result.
                    if (TransformationUtils.MoveElement(oElement, recalcHost, true))
                    {
                        isMoved = true;
                    }
                }
            }
            catch { }

            return isMoved;
        }

        /// <summary>
        /// Makes the opening's size match the cutting element's size, both read through
        /// CommonOpening.GetDimensions. Instance-sized families get the values written straight
        /// onto the instance. Type-sized families are switched to a type with the right size, which
        /// is either found in the family or newly created. Returns false when no suitable type is
        /// obtained or the type change throws.
        /// </summary>
        private bool FixDimension(Element opening, Element window)
        {
            double w = 0, h = 0;
            CommonOpening.GetDimensions(window, ref w, ref h, opening.Document, false);
            double oW = 0, oH = 0;
            CommonOpening.GetDimensions(opening, ref oW, ref oH, opening.Document, false);

            FamilySymbol fs = null;

            if (!CommonOpening.IsDimensionsTypeParam(((FamilyInstance)opening).Symbol))
            {
                fs = ((FamilyInstance)opening).Symbol;
                // The width and height are converted through MyUnit with the length unit type
                // before they are written to the parameters.
                double curWMM = MyUnit.CovertToAPI(w, opening.Document, UnitType.UT_Length);
                double curHMM = MyUnit.CovertToAPI(h, opening.Document, UnitType.UT_Length);
                // Door and window built-in width and height parameters are all tried, so one path
                // covers either kind of family; each call reports whether it set its parameter.
                var b2 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.DOOR_WIDTH, curWMM);
                var a2 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.DOOR_HEIGHT, curHMM);
                var b3 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.WINDOW_WIDTH, curWMM);
                var a3 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.WINDOW_HEIGHT, curHMM); ;
                var b1 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.DOOR_WIDTH, curWMM);
                var a1 = ParameterUtils.SetParameterValue(opening, BuiltInParameter.DOOR_HEIGHT, curHMM);

                // Plain | makes no difference to which setters run, since all of them ran above.
                // True means at least one width and at least one height parameter were set.
                // Example: a window family that has only the window parameters gives b3 and a3
                // true, so the result is true.
                return ((b2 | b3 | b1) && (a2 | a3 | a1));
            }
            else
            {
                // The type already has the right size, so no search and no type change is needed.
                if (DoubleUtilities.IsDoublesEqual(w, oW) && DoubleUtilities.IsDoublesEqual(h, oH))
                {
                    return true;
                }
                fs = CommonOpening.FindFamilySymbolInFamily(((FamilyInstance)opening).Symbol.Family, w, h, opening.Document);
            }

            if (fs == null)
            {
                String mess = "";
                // Reached when neither path found a type. The creation call receives the current
                // symbol, the cutting element and the wanted size, and fills fs on success.
                CommonOpening.CreateNewType(opening.Document, ((FamilyInstance)opening).Symbol, null, ref mess, window, w, h, ref fs);
            }

            if (fs != null)
            {
                try
                {
                    // The document is regenerated before the type change, so it runs against
                    // current model state, including any type created just above.
                    opening.Document.Regenerate();
                    opening.ChangeTypeId(fs.Id);
                    return true;
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Places an opening where the cutting element's location line passes through the host
        /// beam. A line that runs in the same direction as the beam's own location line is skipped.
        /// When the first search finds nothing, or only one point and one face, the line is
        /// lengthened by 33.000 at both ends and searched again. An opening is placed only when
        /// exactly two points and two faces result; all exceptions are swallowed.
        /// </summary>
        public void AddOpeningInStructuralFraming(UIApplication uiApp)
        {
            try
            {
                Line beamCurve = CuttingElement.LocationLine.GetGeometryLine();

                if (!BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(beamCurve, HostElement.oElement))
                {
                    var intersectingPoints = new List<XYZ>();
                    var intersectingFaces = new List<Tuple<Face, Transform>>();

                    BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, HostElement.oElement, beamCurve, ref intersectingPoints, ref intersectingFaces);
                    if ((CollectionUtils.IsNullOrEmptyIList(intersectingPoints) && CollectionUtils.IsNullOrEmptyIList(intersectingFaces))
                        || ((intersectingPoints.Count == 1 && intersectingFaces.Count == 1)))
                    {
                        // опробована ситуация частичного захода откоса внутрь железобетонного фундамента.
                        // если только 1 точка пересечения и 1 грань, попробуем удлинить линию и находить пересечения с линией удлиненной.
                        beamCurve = LineUtils.LengthenLine(beamCurve, 33.000, 33.000);
                        // The retry writes into the same ref lists that the first search used.
                        BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, HostElement.oElement, beamCurve, ref intersectingPoints, ref intersectingFaces);

                    }

                    if (intersectingPoints != null && intersectingPoints.Count == 2 && intersectingFaces != null && intersectingFaces.Count == 2)
                    {
                        // The two points are the entry and exit of the line through the beam, and
                        // the two faces are the faces it crosses there.
                        AddOpeningInStructuralFraming(uiApp, intersectingPoints, intersectingFaces);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Measures the penetration, picks the opening type and places it. With dummyCalulate true
        /// no instance is created, so only CalculatedInsertPoint is stored. In that case sizing and
        /// position correction run only if oElement already refers to an element. Returns early
        /// without placing anything when no symbol exists for the current opening shape.
        /// </summary>
        private void AddOpeningInStructuralFraming(UIApplication uiApp, List<XYZ> intersectingPoints, List<Tuple<Face, Transform>> intersectingFaces, bool dummyCalulate = false)
        {
            try
            {
                XYZ transitionVector = null;

                double object_width = 0, object_height = 0, hostThickness = 0, horizontal_d = 0, vertical_d = 0, horizontal_delta = 0;

                // Must run first: it supplies the half sizes, host thickness and offsets that
                // every later step uses. Outputs it cannot compute stay at zero, and the
                // transition vector stays null.
                PrecalculateInitialDimmensionsData(uiApp, intersectingPoints, intersectingFaces,
                    ref transitionVector, ref object_width, ref object_height, ref hostThickness,
                    ref horizontal_d, ref vertical_d, ref horizontal_delta);

                // Can replace the width half-size worked out just above, so it has to run after
                // the precalculation and before any size is written.
                DefineIfRoundOpeningShouldBeReplacedByRectangular(horizontal_delta, vertical_d, ref object_width);

                FamilySymbol oOpeningFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(
                    uiApp.ActiveUIDocument.Document, CurrentElementForm);

                if (oOpeningFamilySymbol == null)
                {
                    return;
                }

                // Exported openings keep their stored insertion point instead of the first
                // intersection point, so they are not shifted by a new calculation.
                XYZ insertPoint = intersectingPoints[0];
                if (OpeningStatus == OpeningType.Exported)
                {
                    insertPoint = this.InsertedPoint.GetXYZ();
                }

                this.CalculatedInsertPoint = new XYZPoint(insertPoint);

                if (!dummyCalulate)
                {
                    // The first intersection face hosts the face-based instance.
                    this.oElement = (Element)InsertOpeningFaceBasedOpening(uiApp, intersectingFaces[0].Item1, oOpeningFamilySymbol, insertPoint, transitionVector);
                }

                if (oElement != null)
                {
                    // Size is written before the position is corrected, so the correction uses the
                    // final dimensions.
                    SetOpeningDimmensionsInFraming(object_width, object_height, vertical_d, horizontal_delta, hostThickness);

                    CorrectOpeningsPossition(uiApp, transitionVector);
                }
            }
            catch { }
        }

        // insertion Opening Face Based
        private FamilyInstance InsertOpeningFaceBasedOpening(UIApplication uiApp, Autodesk.Revit.DB.Face face, FamilySymbol oFamilySymbol, XYZ insertionPoint, XYZ transitionVector)
        {
            // Three paths place the instance. For a host in a linked file, the face reference is
            // turned into a link reference through the link instance, and the point is mapped from
            // link coordinates into the main document. A local face with a reference uses that
            // reference; a face without one is passed directly.
            FamilyInstance oOpening = null;
            // A zero reference direction is passed, so no rotation is requested at creation.
            XYZ startPointTangent = new XYZ(0, 0, 0);//no rotations/ should be check for Structural Connection

            if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
            {
                Reference hostFaceReference = face.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);
                insertionPoint = HostElement.DocInfo.OfPointInMainDocument(insertionPoint);
                oOpening = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, hostFaceReference, insertionPoint, startPointTangent, oFamilySymbol);
            }
            else
            {
                Reference hostFaceReference = face.Reference;
                if (hostFaceReference == null)
                {
                    oOpening = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, face, insertionPoint, startPointTangent, oFamilySymbol);
                }
                else
                {
                    oOpening = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, hostFaceReference, insertionPoint, startPointTangent, oFamilySymbol);
                }
            }

            // Regenerates, so the new instance's parameters and geometry are current before the
            // caller sets dimensions on it.
            uiApp.ActiveUIDocument.Document.Regenerate();

            return oOpening;
        }

        /// <summary>
        /// Derives the measurements for an opening through a beam from the entry point l1 and exit
        /// point l2. Host thickness is the distance from l1 to its projection on the plane built
        /// from the bottom face normal. horizontal_d is the plan distance between the points and
        /// vertical_d is their height difference. horizontal_delta is the plan offset beyond the
        /// thickness. Nothing is computed unless the bottom and insertion normals are found;
        /// exceptions are swallowed.
        /// </summary>
        private void PrecalculateInitialDimmensionsData(UIApplication uiApp, List<XYZ> intersectingPoints, List<Tuple<Face, Transform>> intersectingFaces,
            ref XYZ transitionVector, ref double object_width, ref double object_height, ref double hostThickness,
            ref double horizontal_d, ref double vertical_d, ref double horizontal_delta)
        {

            XYZ l1 = intersectingPoints[0];
            XYZ l2 = intersectingPoints[1];

            XYZ topFaceNormal = null;
            XYZ bottomFaceNormal = null;
            XYZ insertionFaceNormal = null;
            CommonForPROandSimple.ExtractTopBottomFacesForPlaneCreation(intersectingFaces, ref topFaceNormal, ref bottomFaceNormal, ref insertionFaceNormal);

            if (bottomFaceNormal != null && insertionFaceNormal != null)
            {
                try
                {
                    Plane topDownPlane = PlaneUtils.NewPlane(insertionFaceNormal, topFaceNormal);
                    Plane foundationDownPlane = PlaneUtils.NewPlane(insertionFaceNormal, bottomFaceNormal);

                    if (foundationDownPlane != null)
                    {
                        // Despite the variable name, the first intersection point is what gets
                        // projected here.
                        XYZ l2_shifted = ProjectionUtils.PointProjectionOnPlane(foundationDownPlane, intersectingPoints[0]);
                        if (l2_shifted != null)
                        {
                            XYZ foundMovedPoint = ProjectionUtils.PointProjectionOnPlane(topDownPlane, PointUtils.GetMiddlePoint(l1, l2));
                            // 0,0002614599445443209736871101668752417840368264524961945248467
                            // has 0.001 possible rounding error
                            if (foundMovedPoint != null && foundMovedPoint.DistanceTo(l1) > 0.001)
                            {
                                // The vector is set only when the projected midpoint lies more
                                // than 0.001 from l1; otherwise it stays null and no shift is
                                // applied later.
                                transitionVector = foundMovedPoint - l1;
                            }

                            hostThickness = l2_shifted.DistanceTo(l1);

                            // Sizes are kept as halves: Dim1 gives the height and Dim2 the width.
                            object_height = Dimentions.Dim1 / 2;
                            object_width = Dimentions.Dim2 / 2;

                            if (ElementForm == OpeningShape.Rectangle && CurrentElementForm == OpeningShape.Round)
                            {
                                // A rectangular cutting element served by a round opening needs a
                                // radius of half the diagonal. Example: ActualDim1 = 0.6 and Dim2
                                // = 0.8 give sqrt(0.09 + 0.16) = 0.5.
                                object_width = Math.Sqrt(Math.Pow(Dimentions.ActualDim1 / 2, 2) + Math.Pow(Dimentions.Dim2 / 2, 2));
                                object_height = object_width;
                            }

                            // Fixed sizes set on the pair override every measured value.
                            if (OpeningDimensionsType == OpeningSizeType.DefinedSize)
                            {
                                if (CurrentElementForm == OpeningShape.Round)
                                {
                                    object_height = OpeningDiameterConst / 2;
                                    object_width = OpeningDiameterConst / 2;
                                }
                                else
                                {
                                    object_height = OpeningHeightConst / 2;
                                    object_width = OpeningWidthConst / 2;
                                }
                            }

                            // Rotating the points first makes the distances below be measured as
                            // if the insertion face were vertical.
                            RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(this.HostElement.oElement, ref l1, ref l2, insertionFaceNormal);


                            XYZ h_l1 = new XYZ(l1.X, l1.Y, 0);
                            XYZ h_l2 = new XYZ(l2.X, l2.Y, 0);
                            horizontal_d = h_l1.DistanceTo(h_l2);

                            h_l1 = new XYZ(0, 0, l1.Z);
                            h_l2 = new XYZ(0, 0, l2.Z);
                            vertical_d = h_l1.DistanceTo(h_l2);

                            horizontal_delta = 0;

                            if (horizontal_d - hostThickness > 0.001)
                            {
                                // This is the other leg of the triangle whose hypotenuse is the
                                // plan distance and whose first leg is the thickness. Example:
                                // horizontal_d = 5 and hostThickness = 4 give 3. A difference of
                                // 0.001 or less counts as a straight penetration and leaves 0.
                                horizontal_delta = Math.Sqrt(Math.Pow(horizontal_d, 2) - Math.Pow(hostThickness, 2));
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The angle between the insertion face normal and its horizontal projection is the
        /// normal's tilt out of the horizontal plane. Above 0.0001 radians, both points are turned
        /// by that angle about their midpoint, around the direction of the beam's location line.
        /// The ref parameters are overwritten with the rotated points.
        /// </summary>
        private void RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(Element beam, ref XYZ l0, ref XYZ l1, XYZ insertionFaceNormal)
        {
            XYZ insertionFaceNormalProj = new XYZ(insertionFaceNormal.X, insertionFaceNormal.Y, 0);
            double angleWalls = insertionFaceNormal.AngleTo(insertionFaceNormalProj);

            if (angleWalls > 0.0001)
            {
                XYZ l0_current = PointUtils.GetMiddlePoint(l0, l1);
                XYZ axisOfRotation = BeamUtils.GetBeamLocationLineVector(beam);

                l0 = TransformUtils.GetPointRotated(l0, l0_current, axisOfRotation, angleWalls);
                l1 = TransformUtils.GetPointRotated(l1, l0_current, axisOfRotation, angleWalls);
            }
        }

        /// <summary>
        /// For an oblique penetration, where the horizontal or vertical offset exceeds 0.001, a
        /// round opening drops the half-diagonal radius. It falls back to half of ActualDim1, and
        /// the later recalculation then widens that value for the slant.
        /// </summary>
        private void DefineIfRoundOpeningShouldBeReplacedByRectangular(double horizontal_delta, double vertical_d, ref double object_width)
        {
            if (horizontal_delta > 0.001 || vertical_d > 0.001)
            {
                if (CurrentElementForm == OpeningShape.Round && CurrentElementForm == OpeningShape.Round)
                {
                    object_width = Dimentions.ActualDim1 / 2;
                }
            }
        }

        /// <summary>
        /// Writes the opening's size parameters and records the written values in
        /// InsertedDimentions. Round openings set the diameter parameter; rectangular ones set
        /// width and height. Exported openings get their stored InsertedDimentions written back
        /// instead of new values. When oElement is null, as after a dummy calculation, only
        /// InsertedDimentions is filled. The host thickness goes into the depth parameter for every
        /// shape.
        /// </summary>
        private void SetOpeningDimmensionsInFraming(double object_width, double object_height, double vertical_d, double horizontal_delta, double hostThickness)
        {
            switch (CurrentElementForm)
            {
                case OpeningShape.Round:
                    double wNew = 0, hNew = 0;
                    // Returns the width and height widened for the slant of the penetration; the
                    // larger of the two becomes the diameter below.
                    CommonForPROandSimple.GetWHRecalculated(
                        object_width, // real dimm Diameter / 2 of out original length
                        object_height, //by definition 0 
                        horizontal_delta, // hypotenuza - leg1
                        vertical_d, // by definition 0
                        hostThickness,
                        out wNew,
                        out hNew);

                    // Diameter change on operated values
                    if (oElement != null)
                    {
                        Parameter dOrigParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);
                        if (dOrigParam != null && dOrigParam.StorageType == StorageType.Double)
                        {
                            if (ElementForm == OpeningShape.Rectangle)
                            {
                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    // An exported opening keeps its stored diameter in Dim1.
                                    dOrigParam.Set(InsertedDimentions.Dim1);
                                }
                                else
                                {
                                    double maxDim = Math.Max(wNew, hNew);
                                    dOrigParam.Set(maxDim);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }
                                    InsertedDimentions.Dim1 = maxDim;
                                }
                            }
                            else
                            {
                                double maxDim = Math.Max(wNew, hNew);

                                if (OpeningStatus == OpeningType.Exported)
                                {
                                    // An exported round opening takes the larger of its stored
                                    // sizes rather than the recalculated one.
                                    maxDim = Math.Max(InsertedDimentions.Dim1, InsertedDimentions.Dim2);
                                }

                                dOrigParam.Set(maxDim);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }
                                InsertedDimentions.Dim1 = maxDim;

                            }
                        }
                    }
                    else
                    {
                        double maxDim = 0;
                        if (ElementForm == OpeningShape.Rectangle)
                        {
                            maxDim = Math.Max(wNew, hNew);
                        }
                        else
                        {
                            // With no element placed and a round cutting element, the cutting
                            // element's own Dim1 is recorded directly.
                            maxDim = Dimentions.Dim1;
                        }
                        if (InsertedDimentions == null)
                        {
                            InsertedDimentions = new DimensionsInfo();
                        }
                        InsertedDimentions.Dim1 = maxDim;
                    }
                    break;
                case OpeningShape.Rectangle:

                    if (ElementForm == OpeningShape.Round)// on the ground of previous operations
                    {
                        // A round cutting element has a single radius, which the precalculation
                        // stored in the height, so the width copies it and the opening starts out
                        // square.
                        object_width = object_height;
                    }

                    //horizontal change
                    double b_add = object_width * horizontal_delta / hostThickness;
                    // The width grows with the slant: b_add = w * Δh / t, and the half-width is
                    // the hypotenuse of w and b_add. Example: w = 0.5, Δh = 3, t = 4 give b_add =
                    // 0.375 and a half-width of 0.625.
                    double wNew_ = Math.Sqrt(
                        Math.Pow(object_width, 2) +
                        Math.Pow(b_add, 2));

                    //vertical change
                    double h_ = 0;
                    double h_add = object_height * vertical_d / hostThickness;// if vert ereror is 0 then set 0 

                    // A vertical offset of 0.001 or less counts as level, so the half-height stays
                    // unchanged.
                    if (vertical_d > 0.001)
                    {
                        h_ = Math.Sqrt(
                            Math.Pow(object_height, 2) +
                            Math.Pow(h_add, 2));
                    }
                    else
                    {
                        h_ = object_height;
                    }

                    if (oElement != null)
                    {
                        Parameter bOrigParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                        if (bOrigParam != null && bOrigParam.StorageType == StorageType.Double)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                bOrigParam.Set(InsertedDimentions.Dim2);
                            }
                            else
                            {
                                // Full width is twice the half-width plus the plan offset, so the
                                // opening spans both the entry and the exit. Example: 2 * 0.625 +
                                // 3 = 4.25.
                                double maxDim = wNew_ * 2 + horizontal_delta;
                                bOrigParam.Set(maxDim);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }
                                InsertedDimentions.Dim2 = maxDim;
                            }
                        }
                    }
                    else
                    {
                        double maxDim = wNew_ * 2 + horizontal_delta;

                        if (InsertedDimentions == null)
                        {
                            InsertedDimentions = new DimensionsInfo();
                        }
                        InsertedDimentions.Dim2 = maxDim;

                    }

                    if (oElement != null)
                    {
                        Parameter hOrigParam = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                        if (hOrigParam != null && hOrigParam.StorageType == StorageType.Double)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                hOrigParam.Set(InsertedDimentions.Dim1);
                            }
                            else
                            {
                                // Full height follows the same rule as the width. Example: a
                                // half-height of 0.4 with no vertical offset gives 0.8.
                                double maxDim = h_ * 2 + vertical_d;//based on intersection height
                                hOrigParam.Set(maxDim);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }
                                InsertedDimentions.Dim1 = maxDim;
                            }
                        }
                    }
                    else
                    {
                        double maxDim = h_ * 2 + vertical_d;
                        if (InsertedDimentions == null)
                        {
                            InsertedDimentions = new DimensionsInfo();
                        }
                        InsertedDimentions.Dim1 = maxDim;
                    }
                    break;
            }

            if (oElement != null)
            {
                //параметр для отображения удаления стены по тексту на плане .
                //описание параметра: RC_Wall_Penetration_Depth - "Wall Penetration Depth", тип "Длина", тип данных "Число с плавающей запятой", группы Конструкция.
                Parameter walldepth = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
                if (walldepth != null)
                {
                    // Written after the shape-specific sizes and only when the parameter is found.
                    walldepth.Set(hostThickness);
                }
            }
        }

        /// <summary>
        /// Places an opening where the cutting element passes through a floor, ceiling or roof. It
        /// continues with exactly two intersection points, or always for an exported opening. The
        /// first face provides the normal: FaceNormal for a planar face, the normal at UV (0, 0)
        /// for a cylindrical one, otherwise a zero vector. The insertion point starts at the
        /// midpoint of the two points and is then projected and refined. All exceptions are
        /// swallowed.
        /// </summary>
        private void AddOpeningInFloorCeilingRoof(UIApplication uiApp)
        {
            try
            {
                List<Face> intersectingFaces = new List<Face>();
                List<XYZ> intersectingPoints = new List<XYZ>();

                FindIntersectionPointAndFaces(uiApp, ref intersectingFaces, ref intersectingPoints);


                if ((intersectingPoints != null && intersectingPoints.Count == 2) || OpeningStatus == OpeningType.Exported)
                {
                    PlanarFace oPlanarFace = intersectingFaces[0] as PlanarFace;

                    XYZ faceNormal = new XYZ(0, 0, 0);

                    CylindricalFace oCylFacefaceNormal = null;
                    if (oPlanarFace == null)
                    {
                        oCylFacefaceNormal = intersectingFaces[0] as CylindricalFace;
                        if (oCylFacefaceNormal != null)
                        {
                            faceNormal = oCylFacefaceNormal.ComputeNormal(new UV());
                        }
                    }
                    if (oPlanarFace != null)
                    {
                        faceNormal = oPlanarFace.FaceNormal;
                    }

                    Face insertionFace = intersectingFaces[0];
                    XYZ insertPoint = (intersectingPoints[0] + intersectingPoints[1]) / 2.0;

                    // Can move the point and swap the face when the cutting element passes only
                    // partly through the host; the returned value is stored in FullIntersect.
                    this.FullIntersect = RecalculateInsertionPointAndFaceForNotFullIntersection(
                        intersectingFaces, intersectingPoints, ref insertPoint, ref insertionFace);


                    // Keeps the point on the insertion face whenever a projection exists;
                    // otherwise the previous point is kept.
                    XYZ projectedOnHostDim2d = ProjectionUtils.GetPointProjected(insertionFace, insertPoint);
                    if (projectedOnHostDim2d != null)
                    {
                        insertPoint = projectedOnHostDim2d;
                    }

                    // PRO
                    // The function GetPointAndFaceForRoofFloor gets projection point, using that new reference would be created
                    // and then intersection with all faces done to check if new reference intersects main opening.
                    // after that new point and face will be the only one. Script uses non-projected Host in case struct connection
                    // since at that point intersected points would be left only for the combination connection<->wall
                    // all w/o structure family elements
                    Face sideFace = CommonForPROandSimple.GetPointAndFaceForRoofFloor(intersectingFaces, intersectingPoints, ref insertPoint);
                    // A planar side face found by the call above replaces the normal taken from
                    // the first face.
                    if (sideFace != null && sideFace is PlanarFace)
                    {
                        faceNormal = (sideFace as PlanarFace).FaceNormal;
                    }

                    FamilySymbol oOpeningFamilySymbol = ModelAnylyzerForElementPair.CutDocumentManager.GetOpeningSymbolByOpeningShape(
                        uiApp.ActiveUIDocument.Document, CurrentElementForm);

                    if (oOpeningFamilySymbol == null)
                    {
                        return;
                    }

                    // Here ActualDim1 gives the half-width and Dim2 the half-height, the reverse
                    // of the pairing used in framing.
                    double object_width = Dimentions.ActualDim1 / 2;
                    double object_height = Dimentions.Dim2 / 2;

                    if (ElementForm == OpeningShape.Rectangle && CurrentElementForm == OpeningShape.Round)
                    {
                        // A rectangle served by a round opening again uses half the diagonal as
                        // its radius.
                        object_height = Math.Sqrt(Math.Pow(Dimentions.ActualDim1 / 2, 2) + Math.Pow(Dimentions.Dim2 / 2, 2));
                        object_width = object_height;
                    }

                    if (OpeningDimensionsType == OpeningSizeType.DefinedSize)
                    {
                        if (CurrentElementForm == OpeningShape.Round)
                        {
                            object_width = OpeningDiameterConst / 2;
                            object_height = OpeningDiameterConst / 2;
                        }
                        else
                        {
                            object_width = OpeningHeightConst / 2;
                            object_height = OpeningWidthConst / 2;
                        }
                    }

                    // Applied after all projections, so an exported opening always returns to its
                    // stored point.
                    if (OpeningStatus == OpeningType.Exported)
                    {
                        insertPoint = InsertedPoint.GetXYZ();
                    }

                    this.CalculatedInsertPoint = new XYZPoint(insertPoint);

                    // The slope vector is derived from the final point and the chosen normal and
                    // is handed to the placing overload.
                    XYZ slopeVector = VectorUtils.GetSlopeVector(insertPoint, faceNormal);

                    AddOpeningInFloorCeilingRoof(uiApp, insertPoint, intersectingPoints, oOpeningFamilySymbol, insertionFace, object_height, object_width, 0, sideFace, slopeVector);

                    // Runs after the placing overload, so the rotation parameter is set with the
                    // same normal that chose the placement.
                    SetRotateParameter(this, faceNormal);
                }
            }
            catch { }
        }

        #endregion // Methods
    }
}
