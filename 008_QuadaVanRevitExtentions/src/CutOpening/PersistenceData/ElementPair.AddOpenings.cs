/*
 * Places opening family instances in walls and in floors, ceilings and roofs, sizes them from the
 * cutting element's dimensions, and holds the serialized state of an element pair. Both placement
 * paths create the instance on a host face, using a link reference when the host sits in a linked
 * document. They then regenerate and write diameter or b/h parameters and a depth, after which
 * CalculateAndSetDepthForNotFullInterference may overwrite that depth for beams that only partly
 * cross the host. The methods share the oElement field, which placement sets and each later step
 * reads, and InsertedDimentions, which records the written sizes so an Exported pair reuses them
 * instead of recalculating. SetRotateParameter and SetSlope run separately on a placed pair to
 * write its slope and rotation parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.Revit.Extentions.CutOpening.Interfaces;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Element = Autodesk.Revit.DB.Element;
using Face = Autodesk.Revit.DB.Face;
using Line = Autodesk.Revit.DB.Line;
using Plane = Autodesk.Revit.DB.Plane;
using XYZ = Autodesk.Revit.DB.XYZ;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.CutOpening;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;
using System.Xml.Serialization;
using QuadaVan.CollectionExtensions;
using QuadaVan.Repository;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.CommonControls.HelperClasses;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Добавление отверстия в перекрытия / покрытия / кровлю
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="point">Точка вставки отверстия</param>
        /// <param name="intersectingPoints">Точки пересечения в 3D виде</param>
        /// <param name="oFamilySymbol">Тип отверстия</param>
        /// <param name="insertionFace">Грань, в которую необходимо вставить отверстие</param>
        /// <param name="object_width">Ширина объекта вставки</param>
        /// <param name="object_height">Высота объекта вставки</param>
        /// <param name="horizontal_delta">Горизонтальный зазор отверстия</param>
        private void AddOpeningInFloorCeilingRoof(UIApplication uiApp, XYZ point, List<XYZ> intersectingPoints, FamilySymbol oFamilySymbol,
                                                  Face insertionFace, double object_width, double object_height,
                                                  double horizontal_delta, Autodesk.Revit.DB.Face neededFace = null, XYZ slopeUpVector = null)
        {
            // A zero vector is passed as the reference direction to each instance creation in this
            // method; any orientation change is applied afterwards by the explicit rotation below.
            var referenceDirection = new XYZ(0, 0, 0);

            // Read before placement so the depth parameter can be set to the host's thickness once
            // the instance exists.
            var hostThicness = GetHostThickness(uiApp);

            // The normal of insertionFace, not of neededFace, is what the final
            // partial-intersection depth check measures against.
            var normal = FaceUtils.GetNormal(insertionFace);

            // neededFace, when given, replaces insertionFace as the placement reference;
            // insertionFace stays the source for the normal and for the linked-host path.
            var needReference = insertionFace.Reference;
            if (neededFace != null)
            {
                needReference = neededFace.Reference;
            }

            // Host in a linked document: the face reference is turned into a link reference and
            // the point is moved from link coordinates into the active document's coordinates,
            // because the instance is created in the active document.
            if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
            {
                var linkedReference = insertionFace.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);
                point = HostElement.DocInfo.OfPointInMainDocument(point);
                oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, linkedReference, point, referenceDirection, oFamilySymbol);
            }
            else
            {
                // Without any reference the face-based overload is used instead.
                if (needReference == null)
                {
                    oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, insertionFace, point, referenceDirection, oFamilySymbol);
                }
                else
                {
                    // Stays zero when neededFace is null or not a PlanarFace, because the failing
                    // access throws and the exception is swallowed; the rotation below checks the
                    // same conditions and is skipped in that case.
                    var needFaceNormal = XYZ.Zero;
                    try
                    {
                        needFaceNormal = ((neededFace as Autodesk.Revit.DB.PlanarFace).FaceNormal);
                    }
                    catch
                    {
                    }

                    // Regeneration after creation makes FacingOrientation reflect the placed
                    // instance before the angle is measured.
                    oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, needReference, point, referenceDirection, oFamilySymbol);
                    DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);
                    try
                    {
                        // Rotates the opening about an axis through the insertion point along the
                        // face normal, by the counter-clockwise angle from its facing direction to
                        // slopeUpVector measured on that plane; e.g. facing +X, slopeUpVector +Y
                        // and normal +Z give π/2. Any failure leaves the instance unrotated.
                        if (neededFace != null && neededFace is Autodesk.Revit.DB.PlanarFace && slopeUpVector != null)
                        {
                            DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);

                            var axis = Geometry.LineUtils.NewLineUnbound(point, needFaceNormal);
                            var angle = (oElement as Autodesk.Revit.DB.FamilyInstance).FacingOrientation.AngleOnPlaneTo(slopeUpVector, needFaceNormal);
                            ElementTransformUtils.RotateElement(uiApp.ActiveUIDocument.Document, oElement.Id, axis, angle);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // After regeneration the placed location can differ from the requested point; for
            // point-based instances off by more than 0.001 internal units, the instance is moved
            // by the difference vector so its location point matches point.
            DocumentRefreshUtils.RegenerateDocument(uiApp.ActiveUIDocument.Document);

            if ((oElement as FamilyInstance).Location != null && (oElement as FamilyInstance).Location is LocationPoint)
            {
                var moveFamilyPoint = ((oElement as FamilyInstance).Location as LocationPoint).Point;
                if (moveFamilyPoint.DistanceTo(point) > 0.001)
                {
                    var offsetVector = point - moveFamilyPoint;
                    ElementTransformUtils.MoveElement(uiApp.ActiveUIDocument.Document, oElement.Id, offsetVector);
                }
            }

            // Size and depth are written only after the position is final.
            SetOpeningDimmensionsAndParametersInFloorCeilingRoof(
                object_width,
                object_height,
                horizontal_delta,
                hostThicness);
            // FullIntersect is not recalculated on this path, so the check uses whatever value the
            // pair already holds.
            CalculateAndSetDepthForNotFullInterference(point, normal);
        }

        /// <summary>
        /// Установка размеров создаваемого отверстия, а также параметров
        /// </summary>
        /// <param name="object_width"></param>
        /// <param name="object_height"></param>
        /// <param name="horizontal_delta"></param>
        /// <param name="hostThicness"></param>
        private void SetOpeningDimmensionsAndParametersInFloorCeilingRoof(double object_width, double object_height, double horizontal_delta, double hostThicness)
        {
            // CurrentElementForm also selects the family symbol in AddOpeningInWall, so it is the
            // shape of the opening instance; ElementForm is checked inside each branch to handle a
            // shape change. An Exported pair copies stored sizes from InsertedDimentions instead
            // of computing them.
            switch (CurrentElementForm)
            {
                case OpeningShape.Round:
                    var parameterDiameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);
                    if (parameterDiameter != null &&
                        parameterDiameter.StorageType == StorageType.Double)
                    {
                        if (OpeningStatus == OpeningType.Exported)
                        {
                            // Reuses the diameter recorded in Dim1 by an earlier calculation.
                            parameterDiameter.Set(InsertedDimentions.Dim1);
                        }
                        else
                        {
                            // A rectangular ElementForm takes the larger of the two passed sizes,
                            // e.g. width 0.4 and height 0.3 give 0.4; any other ElementForm uses
                            // Dimentions.ActualDim1. The initial object_height value is always
                            // overwritten.
                            var max = object_height;
                            if (ElementForm == OpeningShape.Rectangle)
                            {
                                max = Math.Max(object_width, object_height);
                            }
                            else
                            {
                                max = Dimentions.ActualDim1;
                            }
                            parameterDiameter.Set(max);
                            // Recorded in Dim1, the same slot the Exported branch reads back.
                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }
                            InsertedDimentions.Dim1 = max;
                        }
                    }

                    break;

                case OpeningShape.Rectangle:

                    // A round source feeding a rectangular opening uses the height for both sides,
                    // giving a square.
                    if (ElementForm == OpeningShape.Round)
                    {
                        object_width = object_height;
                    }

                    // The b parameter receives the width-derived size and is stored as Dim2;
                    // read-only or non-double parameters are skipped.
                    var parameterHeight = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName);
                    if (parameterHeight != null &&
                        parameterHeight.StorageType == StorageType.Double &&
                        !parameterHeight.IsReadOnly)
                    {
                        if (OpeningStatus == OpeningType.Exported)
                        {
                            parameterHeight.Set(InsertedDimentions.Dim2);
                        }
                        else
                        {
                            // Doubles the passed width and adds the gap once, e.g. object_width
                            // 0.5 and horizontal_delta 0.1 give 1.1.
                            var newObject_width = object_width * 2 + horizontal_delta;
                            parameterHeight.Set(newObject_width);
                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }
                            InsertedDimentions.Dim2 = newObject_width;
                        }
                    }

                    // The h parameter receives the height-derived size and is stored as Dim1,
                    // using the same horizontal_delta gap; e.g. object_height 0.25 with
                    // horizontal_delta 0.1 gives 0.6.
                    var parameterWidth = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                    if (parameterWidth != null &&
                        parameterWidth.StorageType == StorageType.Double &&
                        !parameterWidth.IsReadOnly)
                    {
                        if (OpeningStatus == OpeningType.Exported)
                        {
                            parameterWidth.Set(InsertedDimentions.Dim1);
                        }
                        else
                        {
                            var newObject_height = object_height * 2 + horizontal_delta;
                            parameterWidth.Set(newObject_height);
                            if (InsertedDimentions == null)
                            {
                                InsertedDimentions = new DimensionsInfo();
                            }
                            InsertedDimentions.Dim1 = newObject_height;
                        }
                    }

                    break;
            }

            // Depth is set to the host thickness for every shape, including when the switch
            // matched no case.
            var depth = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
            if (depth != null)
            {
                depth.Set(hostThicness);
            }
        }

        /// <summary>
        /// Установить у отверстия Slope и Rotate в зависимости от типа вырезающих элементов.
        /// </summary>
        /// <param name="oElementPair"></param>
        /// <param name="faceNormal">
        /// Нормаль грани, если ==null => от стену.
        /// Если != null => нормаль грани в которую вырезаем отверстие.
        /// </param>
        public static void SetRotateParameter(ElementPair oElementPair, XYZ faceNormal)
        {
            // Exceptions are swallowed at two levels, so a failure keeps whatever parameters were
            // written before it and skips the regeneration.
            try
            {
                if (oElementPair != null && oElementPair.oElement != null)
                {
                    try
                    {
                        // SetSlope writes the slope first, and only a non-zero slope leads to
                        // writing Rotate. The angle comes from the pair's own WidthVector when
                        // both vectors exist, otherwise from the width/height vectors of a first
                        // cutting element that is an MEPCurve; if neither applies, Rotate is not
                        // written.
                        if (!DoubleUtilities.IsDoublesEqual(SetSlope(oElementPair.oElement, faceNormal), 0))
                        {
                            if (oElementPair.WidthVector != null && oElementPair.HeightVector != null)
                            {
                                try
                                {
                                    {
                                        double faceRotateAngle = 0;
                                        faceRotateAngle = CommonForPROandSimple.GetFamilyRotateAngle(oElementPair.WidthVector.GetXYZ(), oElementPair.oElement as FamilyInstance);
                                        ParameterUtils.SetParameterValue(oElementPair.oElement, Constants.ParameterName_Rotate, faceRotateAngle);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                //Если первый элемент пересечения - воздуховод или трубопровод, то задаем угол поворота семейства по оси, параллельной оси трубопровода
                                if (oElementPair.CuttingElement.oElement != null &&
                                    oElementPair.CuttingElement.oElement is MEPCurve)
                                {
                                    // A null result leaves Rotate unwritten.
                                    var mepCurveWHVectors = MepCurveWidthHeightVectors.GetMepCurveWHVectors(oElementPair.CuttingElement.oElement as MEPCurve);
                                    if (mepCurveWHVectors != null)
                                    {
                                        var faceRotateAngle = CommonForPROandSimple.GetFamilyRotateAngle(mepCurveWHVectors, oElementPair.oElement as FamilyInstance);
                                        ParameterUtils.SetParameterValue(oElementPair.oElement, Constants.ParameterName_Rotate, faceRotateAngle);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A zero slope, from a face normal along +Z or -Z, takes a separate
                            // correction path instead of setting Rotate here.
                            CorrectRotationForOpeningIfNeeded(oElementPair);
                        }
                        // Regenerates so the written Slope and Rotate take effect on the geometry
                        // before the caller continues.
                        oElementPair.oElement.Document.Regenerate();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        public static double SetSlope(Element element, XYZ faceNormal)
        {
            // AngleTo yields a value from 0 to π and the modulo folds π to 0, so normals (0,0,1)
            // and (0,0,-1) both give slope 0 while (1,0,0) gives π/2. The returned value is what
            // SetRotateParameter tests against zero.
            double angle = faceNormal.AngleTo(XYZ.BasisZ);
            angle = Math.Abs(angle);
            angle %= Math.PI;
            ParameterUtils.SetParameterValue(element, Constants.ParameterName_Slope, angle);
            return angle;
        }

        /// <summary>
        /// Добавление отверстия в стену
        /// </summary>
        /// <param name="uiApp"></param>
        private void AddOpeningInWall(UIApplication uiApp)
        {
            // Both lists are filled by FindIntersectionPointAndFaces through ref.
            var intersectingFaces = new List<Face>();
            var intersectingPoints = new List<XYZ>();

            FindIntersectionPointAndFaces(uiApp, ref intersectingFaces, ref intersectingPoints);

            // A calculated placement needs exactly two intersection points; an Exported pair
            // continues regardless, because its point comes from InsertedPoint.
            if ((intersectingPoints == null || intersectingPoints.Count != 2) &&
                OpeningStatus != OpeningType.Exported)
            {
                return;
            }

            // The thickness feeds both the slant calculations and the depth parameter.
            var hostThicness = GetHostThickness(uiApp);

            XYZ point = null;
            // The first intersecting face is the default insertion face; a partial intersection
            // may replace it.
            var insertionFace = intersectingFaces[0];

            if (OpeningStatus == OpeningType.Exported)
            {
                point = InsertedPoint.GetXYZ();
            }
            else
            {
                // Midpoint of the two intersection points, e.g. (0,0,0) and (0.3,0.4,1) give
                // (0.15,0.2,0.5). FullIntersect records whether both points lie on the cutting
                // element's line; if not, point and face move to the one that does.
                point = (intersectingPoints[0] + intersectingPoints[1]) / 2;
                FullIntersect = RecalculateInsertionPointAndFaceForNotFullIntersection(intersectingFaces, intersectingPoints, ref point, ref insertionFace);
            }
            var distance = intersectingPoints[0].DistanceTo(intersectingPoints[1]);
            // distanceXY is the plan distance between the two points and distanceZ their vertical
            // separation; with the points above, distanceXY is 0.5 and distanceZ is 1.
            var tempP1 = new XYZ(intersectingPoints[0].X, intersectingPoints[0].Y, 0);
            var tempP2 = new XYZ(intersectingPoints[1].X, intersectingPoints[1].Y, 0);
            var distanceXY = tempP1.DistanceTo(tempP2);
            var tmpP1 = new XYZ(0, 0, intersectingPoints[0].Z);
            var tmpP2 = new XYZ(0, 0, intersectingPoints[1].Z);
            var distanceZ = tmpP1.DistanceTo(tmpP2);
            // When the plan distance exceeds the thickness by more than 0.001, the excess leg of
            // the right triangle is taken: distanceXY 0.5 and thickness 0.3 give sqrt(0.25 - 0.09)
            // = 0.4. Otherwise it stays 0.
            var vertical_d = 0d;
            if (distanceXY - hostThicness > 0.001)
                vertical_d = Math.Sqrt(Math.Pow(distanceXY, 2) - Math.Pow(hostThicness, 2));

            // Half-sizes are used from here on: ActualDim1 for width and Dim2 for height, while a
            // round opening uses half of ActualDim1 for both.
            var object_width = Dimentions.ActualDim1 / 2;
            var object_height = Dimentions.Dim2 / 2;

            if (CurrentElementForm == OpeningShape.Round)
            {
                object_height = Dimentions.ActualDim1 / 2;
            }

            // A rectangular source cut by a round opening uses half the rectangle's diagonal as
            // radius, so the circle encloses it; e.g. 0.6 by 0.8 gives 0.5.
            if (ElementForm == OpeningShape.Rectangle && CurrentElementForm == OpeningShape.Round)
            {
                object_height = Math.Sqrt(Math.Pow(Dimentions.ActualDim1 / 2, 2) + Math.Pow(Dimentions.Dim2 / 2, 2));
                object_width = object_height;
            }

            // DefinedSize replaces every computed half-size with fixed constants; the rectangular
            // case puts half of OpeningHeightConst into object_width and half of OpeningWidthConst
            // into object_height.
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
            // Without a family symbol for the shape no opening is placed here and oElement keeps
            // its previous value.
            var oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);

            if (oFamilySymbol == null)
            {
                return;
            }

            // Recorded before the linked-document transform, so for a linked host it stays in the
            // link's coordinates; XmlIgnore keeps it out of serialization.
            CalculatedInsertPoint = new XYZPoint(point);
            var axis = new XYZ(0, 0, 0);

            // Normal of the final insertion face, which after a partial intersection is the face
            // holding the on-line point.
            var normal = FaceUtils.GetNormal(insertionFace);
            //ДОБАВЛЕНИЕ ОТВЕРСТИЯ В СТЕНУ
            try
            {
                // Same linked-host handling as the floor path: link reference plus a point moved
                // into the active document's coordinates.
                if (HostElement != null && HostElement.DocInfo != null && HostElement.DocInfo.LinkDocInst != null)
                {
                    var linkedReference = insertionFace.Reference.CreateLinkReference(HostElement.DocInfo.LinkDocInst as RevitLinkInstance);
                    point = HostElement.DocInfo.OfPointInMainDocument(point);
                    oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, linkedReference, point, axis, oFamilySymbol);
                }
                else
                {
                    //!!! В точке пересечения пытаемся добавить отверстие
                    oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, insertionFace, point, axis, oFamilySymbol);
                }
            }
            catch
            {
                // A failed creation leaves oElement null, which skips sizing below.
                oElement = null;
            }

            //!!! Добавляем параметры семейства, устанавливая размеры семейства
            if (oElement != null)
            {
                // Arguments are positional: object_height lands in the callee's object_width,
                // object_width in its object_height, vertical_d in its horizontal_delta and
                // distanceZ in its vertical_d.
                DocumentRefreshUtils.RegenerateDocument(uiApp);
                SetOpeningDimmensionsAndParametersInWall((oElement as FamilyInstance), object_height, object_width, vertical_d, distanceZ, hostThicness);
                CalculateAndSetDepthForNotFullInterference(point, normal);
            }
        }

        /// <summary>
        /// При частичном пересечении воздуховода (например, угол воздуховода пересекает ребро стены) - для вставки отверстия 
        /// ищем точку пересечения вырезающего элемента и грани.
        /// </summary>        
        /// <param name="insertionPoint">Точка в центре пересечения вырезающего элемента и стены</param>
        /// <param name="insertionFaceNormal">Нормаль грани, в которую вставляется отверстие</param>
        private void CalculateAndSetDepthForNotFullInterference(XYZ insertionPoint, XYZ insertionFaceNormal)
        {
            // Runs only for a beam that does not fully cross the host and has both direction
            // vectors; otherwise the depth written earlier, the host thickness, remains.
            if (FullIntersect == false && this.CuttingElement.ElementCategory == ElementCategory.Beams)
            {
                if (HeightVector != null && WidthVector != null)
                {
                    // Projects the insertion point onto the beam's location line to get the centre
                    // of its cross-section there.
                    var projectedPoint = PointUtils.GetNearestPoint(this.CuttingElement.LocationLine.GetGeometryLine(), insertionPoint);
                    if (projectedPoint != null)
                    {
                        // Nine sample points cover the section: the centre, plus or minus Dim1/2
                        // along HeightVector, plus or minus Dim2/2 along WidthVector, and the four
                        // corners combining both offsets.
                        var upPoint = projectedPoint.OffsetPoint(Dimentions.Dim1 / 2, HeightVector.GetXYZ());
                        var downPoint = projectedPoint.OffsetPoint(Dimentions.Dim1 / 2, HeightVector.GetXYZ().Negate());

                        var rightPoint0 = projectedPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                        var leftPoint0 = projectedPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());

                        var rightPoint1 = upPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                        var leftPoint1 = upPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());

                        var rightPoint2 = downPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ());
                        var leftPoint2 = downPoint.OffsetPoint(Dimentions.Dim2 / 2, WidthVector.GetXYZ().Negate());

                        var points = new List<XYZ> { projectedPoint, upPoint, downPoint, rightPoint0, leftPoint0, rightPoint1, leftPoint1, rightPoint2, leftPoint2 };

                        var plane = PlaneUtils.NewPlane(insertionFaceNormal, insertionPoint);
                        // Points on the normal side of the insertion face plane are dropped, so
                        // only points behind the face are measured.
                        points.RemoveAll(x => PlaneUtils.IsPointInFrontOfPlaneByNormal(x, plane, true));
                        if (!CollectionUtils.IsNullOrEmptyIList(points))
                        {
                            // The largest perpendicular distance of a remaining point from the
                            // plane becomes the depth, e.g. a corner 0.15 behind the face with the
                            // rest nearer gives 0.15; if no point remains or all lie on the plane,
                            // depth is not changed.
                            var maxDist = double.MinValue;
                            foreach (var point in points)
                            {
                                var projectionPoint = ProjectionUtils.PointProjectionOnPlane(plane, point);
                                var distance = point.DistanceTo(projectionPoint);

                                if (DoubleUtilities.IsMoreOrEqual(distance, maxDist))
                                    maxDist = distance;
                            }

                            if (maxDist > 0)
                            {
                                var depth = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Depth);
                                if (depth != null)
                                {
                                    depth.Set(maxDist);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool RecalculateInsertionPointAndFaceForNotFullIntersection(List<Face> intersectingFaces, List<XYZ> intersectingPoints, ref XYZ insertionPoint, ref Face insertionFace)
        {
            // A partial intersection is one where some but not all intersection points lie on the
            // cutting element's location line within 0.001; with both or neither on it the
            // midpoint and first face stand and true is returned.
            var oLine = CuttingElement.LocationLine.GetGeometryLine();
            if (!intersectingPoints.All(p => oLine.IsOnCurve(p, 0.001)) &&
                 intersectingPoints.Any(p => oLine.IsOnCurve(p, 0.001)))
            {
                // The first point on the line is taken, point 0 before point 1, and the face whose
                // plane contains it becomes the insertion face; List.Find yields null when no face
                // plane contains it.
                var insertionPointTmp = oLine.IsOnCurve(intersectingPoints[0], 0.001) ? intersectingPoints[0] : intersectingPoints[1];
                insertionFace = intersectingFaces.Find(x => PlaneUtils.IsPointOnPlane(insertionPointTmp, PlaneUtils.GetPlane(x)));
                insertionPoint = insertionPointTmp;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Установка размеров создаваемого отверстия, а также параметров
        /// </summary>
        /// <param name="oFamilyInstance"></param>
        /// <param name="object_width"></param>
        /// <param name="object_height"></param>
        /// <param name="horizontal_delta"></param>
        /// <param name="vertical_d"></param>
        /// <param name="hostThickness"></param>
        public void SetOpeningDimmensionsAndParametersInWall(FamilyInstance oFamilyInstance, double object_width, double object_height, double horizontal_delta, double vertical_d, double hostThickness)
        {
            // Any exception ends sizing silently, leaving later parameters, including depth,
            // unwritten.
            try
            {
                switch (CurrentElementForm)
                {
                    case OpeningShape.Round:
                        var parameterDiameter = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.D_ParameterName);
                        if (parameterDiameter != null &&
                            parameterDiameter.StorageType == StorageType.Double)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                parameterDiameter.Set(InsertedDimentions.Dim1);
                            }
                            else
                            {
                                // GetWHRecalculated returns the full width and height of the
                                // slanted pass and the diameter is the larger, e.g. 0.5 and 0.2
                                // give 0.5.
                                var d = 0d;
                                double tmpWidthV, tmpHeightV;
                                GetWHRecalculated(object_width, object_height, horizontal_delta, vertical_d, hostThickness, out tmpWidthV, out tmpHeightV);
                                d = Math.Max(tmpWidthV, tmpHeightV);
                                parameterDiameter.Set(d);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }
                                InsertedDimentions.Dim1 = d;
                            }
                        }
                        break;

                    case OpeningShape.Rectangle:

                        if (ElementForm == OpeningShape.Round)
                        {
                            object_width = object_height;
                        }

                        // Horizontal slant lengthens the half-width by the ratio
                        // horizontal_delta/hostThickness: object_width 0.25, horizontal_delta 0.4
                        // and thickness 0.2 give horLength 0.5 and width sqrt(0.0625 + 0.25),
                        // about 0.559.
                        var horLength = object_width * horizontal_delta / hostThickness;

                        var width = Math.Sqrt(Math.Pow(object_width, 2) + Math.Pow(horLength, 2));

                        //Вычисления для вертикального параметра получаем на плоскости ZX, смотря на плоскость XY
                        var height = 0d;
                        //Часть высоты, которая получается путем поворота воздуховода
                        var verLength = object_height * vertical_d / hostThickness;

                        //Проверка необходимости вычисления высоты отверстия с учетом наклона
                        if (vertical_d > 0.01 || OpeningStatus == OpeningType.Exported)
                        {
                            // The vertical stretch is applied the same way only when vertical_d
                            // exceeds 0.01 or the pair is Exported; with vertical_d 0 the height
                            // equals object_height.
                            height = Math.Sqrt(Math.Pow(object_height, 2) + Math.Pow(verLength, 2));
                        }
                        else height = object_height;

                        var parameterHeight = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.b_ParameterName);


                        if (parameterHeight != null && parameterHeight.StorageType == StorageType.Double)
                        {
                            var newWidth = 0d;
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                parameterHeight.Set(InsertedDimentions.Dim2);
                            }
                            else
                            {
                                // Full b size is twice the slanted half-width plus the offset,
                                // e.g. 2 × 0.559 + 0.4, about 1.518; stored as Dim2.
                                newWidth = width * 2 + horizontal_delta;
                                parameterHeight.Set(newWidth);
                                if (InsertedDimentions == null)
                                {
                                    InsertedDimentions = new DimensionsInfo();
                                }
                                InsertedDimentions.Dim2 = newWidth;
                            }
                        }

                        var parameterWidth = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.h_ParameterName);
                        if (parameterWidth != null)
                        {
                            if (OpeningStatus == OpeningType.Exported)
                            {
                                parameterWidth.Set(InsertedDimentions.Dim1);
                            }
                            else
                            {
                                var newHeight = 0d;
                                if (parameterWidth.StorageType == StorageType.Double)
                                {
                                    // Full h size is twice the slanted half-height plus
                                    // vertical_d, stored as Dim1; the Exported branch above writes
                                    // Dim1 without the storage-type check.
                                    newHeight = height * 2 + vertical_d;
                                    parameterWidth.Set(newHeight);
                                    if (InsertedDimentions == null)
                                    {
                                        InsertedDimentions = new DimensionsInfo();
                                    }
                                    InsertedDimentions.Dim1 = newHeight;
                                }
                            }
                        }
                        break;
                }

                // As on the floor path, depth starts as the host thickness and may be replaced by
                // the partial-intersection depth afterwards.
                var depth = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_Depth);
                if (depth != null)
                {
                    depth.Set(hostThickness);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same formula as the wall rectangle case, returned as full sizes: each half-size is
        /// stretched by its offset-to-thickness ratio, doubled, and the offset added once. E.g.
        /// width 0.25, height 0.1, both deltas 0 and thickness 0.2 give 0.5 and 0.2, and with
        /// horizontal_delta 0.4 the width becomes about 1.518.
        /// </summary>
        public static void GetWHRecalculated(double width, double height, double horizontal_delta, double vertical_delta, double hostThickness, out double widthRecalculated, out double heightRecalculated)
        {

            var horLength = width * horizontal_delta / hostThickness;

            var tmpWidth = Math.Sqrt(Math.Pow(width, 2) + Math.Pow(horLength, 2));

            //Вычисления для вертикального параметра получаем на плоскости ZX, смотря на плоскость XY
            var tmpHeight = 0d;

            //Часть высоты, которая получается путем поворота воздуховода
            var verLength = height * vertical_delta / hostThickness;

            //Проверка необходимости вычисления высоты отверстия с учетом наклона
            if (vertical_delta > 0.01)
            {
                tmpHeight = Math.Sqrt(Math.Pow(height, 2) + Math.Pow(verLength, 2));
            }
            else tmpHeight = height;
            widthRecalculated = tmpWidth * 2 + horizontal_delta;
            heightRecalculated = tmpHeight * 2 + vertical_delta;
        }

        /// <summary>
        /// Выбрано?
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            // XmlIgnore keeps this selection flag out of the serialized pair, so it is not
            // persisted.
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }
        public string GUID { get; set; }

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// Номер Family&amp;Type для совместимости со старыми версиями
        /// </summary>
        [XmlAttribute]
        public string FamilyAndType { get; set; }
        /// <summary>
        /// Exported makes the placement methods take InsertedPoint and InsertedDimentions instead
        /// of computing point and sizes.
        /// </summary>
        public OpeningType OpeningStatus
        {
            get
            {
                return _openingStatus;
            }
            set
            {
                _openingStatus = value;
            }
        }
        public List<ElementChangeType> ChangeTypes
        {
            // Created on first read, so this getter never returns null, even after a null was
            // assigned.
            get
            {
                if (_changeTypes == null)
                {
                    _changeTypes = new List<ElementChangeType>();
                }
                return _changeTypes;
            }
            set
            {
                _changeTypes = value;
            }
        }
        /// <summary>
        /// Инициализировано в Plugin'е
        /// </summary>
        [XmlIgnore]
        public ElementChangeType PairStateType
        {
            // Reports only the first change type and stores Add as the default when the list is
            // empty; the setter replaces the whole list with that single value, discarding any
            // others.
            get
            {
                if (_changeTypes.IsNullOrEmptyIList())
                {
                    _changeTypes = new List<ElementChangeType>
                        {
                            ElementChangeType.Add
                        };
                }
                return _changeTypes[0];
            }
            set
            {
                _changeTypes = new List<ElementChangeType>()
				{value};
            }
        }

        /// <summary>
        /// проверяет, требуется ли изменение;
        /// используется в разных местах в плагине;
        /// </summary>
        [XmlIgnore]
        public bool UpdateRequiredForOpening
        {
            get
            {
                // True for thirteen change kinds; Add and any other value give false. Only the
                // first change type is checked, through PairStateType, whose getter may insert Add
                // into an empty list.
                return PairStateType == ElementChangeType.ChangeCutOffset ||
                       PairStateType == ElementChangeType.ChangeDimension ||
                       PairStateType == ElementChangeType.ChangedType ||
                       PairStateType == ElementChangeType.ChangeForm ||
                       PairStateType == ElementChangeType.ChangeHost ||
                       PairStateType == ElementChangeType.ChangeInsulationThickness ||
                       PairStateType == ElementChangeType.ChangePosition ||
                       PairStateType == ElementChangeType.ChangePositionSize ||
                       PairStateType == ElementChangeType.ChangePositionType ||
                       PairStateType == ElementChangeType.ChangedOpeningType ||
                       PairStateType == ElementChangeType.ChangedSystemClassification ||
                       PairStateType == ElementChangeType.ChangedSystemName ||
                       PairStateType == ElementChangeType.ChangedSystemType;
            }
        }

        public string ProcessedByConfigName { get; set; }

        [XmlIgnore]
        public string ElevationCalculationCode
        {
            get
            {
                // Concatenation of the system code and the position code, e.g. "LA" followed by
                // the position letter when ElevationSystem is LevelAbove.
                return ElevationSystemString + ElevationPositionString;
            }
        }

        [XmlIgnore]
        public  String ElevationSystemString
        {
            get
            {
                // LevelAbove gets a two-letter code; every other system is shortened to the
                // upper-cased first letter of its enum name.
                if (ElevationSystem == CalculationSystem.LevelAbove)
                    return "LA";
                return Enum.GetName(typeof(CalculationSystem), ElevationSystem).Substring(0, 1).ToUpper();
            }
        }
        [XmlIgnore]
        public  String ElevationPositionString
        {
            get
            {
                // Upper-cased first letter of the position's enum name.
                return Enum.GetName(typeof(CalculationType), ElevationPosition).Substring(0, 1).ToUpper();
            }
        }

        /// <summary>
        /// Точка вставки отверстия, полученная из Excel
        /// </summary>
        public XYZPoint InsertedPoint
        {
            // Read by AddOpeningInWall as the insertion point when OpeningStatus is Exported.
            get
            {
                return _insertedPoint;
            }
            set
            {
                _insertedPoint = value;
            }
        }
        /// <summary>
        /// Точка вставки отверстия, рассчитанная в плагине
        /// </summary>
        [XmlIgnore]
        public XYZPoint CalculatedInsertPoint
        {
            get
            {
                return _calculatedInsertPoint;
            }
            set
            {
                _calculatedInsertPoint = value;
            }
        }
        /// <summary>
        /// Список элементов из которых была получена информация об отверстии.
        /// Например, в случае трубопровод-воздуховод трубопровод находится в нулевом адресе,
        /// воздуховод в первом.
        /// </summary>
        public List<CuttingElement> CuttingElements
        {
            // Created on first read, so this getter never returns null.
            get
            {
                if (_cuttingElements == null)
                {
                    _cuttingElements = new List<CuttingElement>();
                }
                return _cuttingElements;
            }
            set
            {
                _cuttingElements = value;
            }
        }
        /// <summary>
        /// Первый элемент из списка элементов пересечения.
        /// </summary>
        [XmlIgnore]
        public CuttingElement CuttingElement
        {
            get
            {
                // Null when the list is null or empty; the setter replaces the list with a
                // one-item list, dropping any other cutting elements.
                if (_cuttingElements.IsNullOrEmptyIList())
                {
                    return null;
                }
                return _cuttingElements[0];
            }
            set
            {
                _cuttingElements = new List<CuttingElement> { value };
            }
        }

        public List<ElementPair> SubElementPairs
        {
            get
            {
                return _subPairs;
            }
            set
            {
                _subPairs = value;
            }
        }

        public bool IsJoined
        {
            // A pair counts as joined when it holds at least one sub-pair.
            get { return !SubElementPairs.IsNullOrEmptyIList(); }
        }


        /// <summary>
        /// Габариты отверстия
        /// </summary>
        [XmlIgnore]
        public Outline BBoxOutline
        {
            get
            {
                // Returns null when there is no opening instance or its bounding box cannot be
                // read.
                try
                {
                    if (oElement != null)
                    {
                        return BoundingBoxUtils.GetOutline(BoundingBoxUtils.GetBoundingBox(oElement));
                    }
                }
                catch
                {
                }
                return null;
            }
        }

        [XmlIgnore]
        public string CuttingElementCategoryName
        {
            get
            {
                // Prefers the live cutting element's category description, then the stored name,
                // then the None description; the setter only fills the stored name, so it shows
                // only when no category is known.
                if ((CuttingElement != null) && (CuttingElement.ElementCategory != ElementCategory.None))
                {
                    return CuttingElement.ElementCategory.GetDescription();
                }
                else if (!string.IsNullOrWhiteSpace(_cuttingElementCategoryName))
                {
                    return _cuttingElementCategoryName;
                }
                return ElementCategory.None.GetDescription();
            }
            set
            {
                _cuttingElementCategoryName = value;
            }
        }
        [XmlIgnore]
        public bool IsNotExcluded
        {
            get
            {
                // Both a zero exclude category and ExcludeReason.NotExcluded are needed; either
                // alone still counts as excluded.
                return _excludeCategory == 0 && _excludeReason == ExcludeReason.NotExcluded;
            }
        }
        [XmlIgnore]
        public ExcludeCategory ExcludeCategory
        {
            get
            {
                return _excludeCategory;
            }
            set
            {
                _excludeCategory = value;
            }
        }
    }
}
