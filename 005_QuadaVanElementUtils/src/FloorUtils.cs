/*
 * Static helpers for Revit floors. They measure floor and ceiling thickness by summing compound
 * layer widths, and they work out normals, origins and in-plane directions. They also build a
 * rotation from a pair of direction vectors, list floor types, create floors and slabs, resolve
 * picked floors and faces (including ones in linked models), and write cantilever offsets onto a
 * floor's boundary model lines. GetFloorFace chooses the top or bottom face, and both
 * GetFloorOrigin and GetFloorNormal depend on that choice. Most methods swallow exceptions and
 * return a neutral value such as XYZ.Zero, Transform.Identity, null or an empty list. Methods that
 * create, delete or set values need an open Revit transaction.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QuadaVan.CollectionExtensions;
using QuadaVan.ElementUtils.ElementFilters;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils.GeometryUtils;
using QuadaVan.Utilities;
using QuadaVan.Utilities.Comparers;
using Ac.Mui;
#endregion

namespace QuadaVan.ElementUtils
{
    public static class FloorUtils
    {

        #region GetFloorThickness
        /// <summary>
        /// Delegates to the FloorType overload. The floor itself must not be null, because its
        /// FloorType is read without a check.
        /// </summary>
        public static double GetFloorThickness(this Floor floor)
        {
            return GetFloorThickness(floor.FloorType);
        }

        /// <summary>
        /// Adds up the Width of every layer returned by CompoundStructureLayerUtils, in Revit
        /// internal units. For example, layers of 0.5 and 0.25 give 0.75. A null type, or a type
        /// with no layers, gives 0.
        /// </summary>
        public static double GetFloorThickness(this FloorType floor)
        {
            double floorThickness = 0;
            if (floor != null)
            {
                foreach (CompoundStructureLayer compoundStructureLayer in CompoundStructureLayerUtils.GetCompoundStructureLayers(floor))
                {
                    floorThickness += compoundStructureLayer.Width;
                }  
            }
            return floorThickness;
        }

        /// <summary>
        /// Measures only elements in the ceiling category. A null element, any other category, or a
        /// type without a compound structure returns 0. Unlike the floor version, it reads the
        /// layers straight from HostObjAttributes and skips null layers.
        /// </summary>
        public static double GetCeilingThickness(Element element)
        {
            double ceilingThickness = 0;
            if (element != null && element.Category != null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings)
            {
                ElementId typeId = element.GetTypeId();
                if (typeId != null)
                {
                    ElementType type = CollectorUtils.GetElement(element.Document, typeId) as ElementType;
                    if (type != null)
                    {
                        HostObjAttributes hostObjAttr = type as HostObjAttributes;
                        // GetCompoundStructure is called again at each step, and every result is
                        // null-checked before its layers are enumerated.
                        if (hostObjAttr != null && hostObjAttr.GetCompoundStructure() != null && hostObjAttr.GetCompoundStructure().GetLayers() != null)
                        {
                            foreach (CompoundStructureLayer structureLayer in hostObjAttr.GetCompoundStructure().GetLayers())
                            {
                                if (structureLayer != null) { ceilingThickness += structureLayer.Width; }
                            }
                        }
                    }
                }
            }
            return ceilingThickness;
        }

        #endregion

        /// <summary>
        /// Takes the normal at the point from GetFloorOrigin, on the face that GetFloorFace
        /// selects. When that face is the bottom, the vector is negated. Any exception, including
        /// one from GetFloorOrigin, returns XYZ.Zero, so callers must test for a zero vector rather
        /// than catch.
        /// </summary>
        public static XYZ GetFloorNormal(Floor floor)
        {
            try
            {
                FloorFace floorFace = GetFloorFace(floor);
                XYZ testPoint = GetFloorOrigin(floor);
                XYZ normal = floor.GetNormalAtVerticalProjectionPoint(testPoint, floorFace);
                if (floorFace == FloorFace.Bottom)
                { normal = normal.Negate(); }
                // Zeroes near-zero components and renormalizes. For example, (1e-9, 0, 1) becomes
                // (0, 0, 1).
                return RoundOffMicroValues(normal);
            }
            catch
            {
            }

            return XYZ.Zero;
        }

        /// <summary>
        /// Returns Bottom only when IsFloorSlabShapeEdited is true, and Top otherwise. The normal
        /// and origin calculations both follow this choice.
        /// </summary>
        public static FloorFace GetFloorFace(Floor floor)
        {
            if (IsFloorSlabShapeEdited(floor))
            {
                return FloorFace.Bottom;
            }
            return FloorFace.Top;
        }

        /// <summary>
        /// True only when the floor has a slab shape editor, that editor is enabled, and the
        /// HostObjectUtilities flag allows bottom faces in vector calculations. Any exception
        /// counts as false.
        /// </summary>
        public static bool IsFloorSlabShapeEdited(Floor floor)
        {
            try
            {
                if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled &&
                    HostObjectUtilities.Is_BottomFaceAllowedInVectorCalculations)
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Projects a plan point vertically onto the chosen face. It tries the world origin first.
        /// This method has no catch, so failures reach the caller.
        /// </summary>
        public static XYZ GetFloorOrigin(Floor floor)
        {
            FloorFace face = GetFloorFace(floor);
            XYZ zero = XYZ.Zero;
            XYZ testPoint = floor.GetVerticalProjectionPoint(zero, face);
            /************************************************
                For very narrow floors the plan view bounds may not include the 
                origin, and the test XYZ(0 0 0) point fails. If so, then obtain 
                a second test point using the bounding box information. 
            ************************************************/
            if (testPoint == null)
            {
                // Assumes the floor has a model bounding box. The centre of Min and Max becomes
                // the second projection point, for example (0,0,0) and (10,4,1) give (5,2,0.5).
                BoundingBoxXYZ bb = floor.get_BoundingBox(null);
                zero = (bb.Min + bb.Max) / 2;
                testPoint = floor.GetVerticalProjectionPoint(zero, face);
            }
            if (face == FloorFace.Bottom)
            {
                // A point found on the bottom face is moved the full layer thickness
                // (GetFloorThickness) against the bottom-face normal. For example, a thickness of
                // 0.5 moves it 0.5 along the negated normal.
                testPoint = testPoint + floor.GetNormalAtVerticalProjectionPoint(testPoint, face).Negate() * GetFloorThickness(floor);
            }
            return testPoint;
        }

        /// <summary>
        /// Each component goes through RoundOffMicroDouble before the vector is normalized. Exact
        /// zeros therefore survive in axis-aligned normals.
        /// </summary>
        public static XYZ RoundOffMicroValues(XYZ p)
        {
            return (new XYZ(
                    RoundOffMicroDouble(p.X),
                    RoundOffMicroDouble(p.Y),
                    RoundOffMicroDouble(p.Z))).Normalize();
        }

        /// <summary>
        /// Uses an absolute threshold of 0.000001. For example, -5e-7 becomes 0, while 2e-6 is
        /// returned unchanged.
        /// </summary>
        private static double RoundOffMicroDouble(double x)
        {
            double returnValue = x;
            if (Math.Abs(x) < 0.000001)
            {
                returnValue = 0;
            }
            else
            {
                returnValue = x;
            }
            return returnValue;
        }

        #region GetFloorSpanSymbols
        /// <summary>
        /// Fetches each span direction symbol of the floor through CollectorUtils. The method
        /// returns nothing, and any exception is swallowed.
        /// </summary>
        public static void GetSpanSymbols(Floor floor)
        {
            try
            {
                if (floor != null)
                {
                    List<ElementId> spanids = floor.GetSpanDirectionSymbolIds() as List<ElementId>;
                    foreach (ElementId symbolId in spanids)
                    {
                        Element spanSymbol = CollectorUtils.GetElement(floor.Document, symbolId);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region GetFloorSpanDirection

        /// <summary>
        /// Rotates world X about world Z by SpanDirectionAngle. For example, an angle of π/2 gives
        /// (0,1,0). Any exception returns XYZ.Zero.
        /// </summary>
        public static XYZ GetFloorSpanDirection(Floor floor)
        {
            try
            {
                return Transform
                  .CreateRotationAtPoint(XYZ.BasisZ, floor.SpanDirectionAngle, XYZ.Zero)
                  .OfVector(XYZ.BasisX).Normalize();
            }
            catch
            {
            }

            return XYZ.Zero;
        }
        #endregion

        #region GetFloorStartToEndDirection

        /// <summary>
        /// The cross product of span direction and floor normal gives an in-plane vector at right
        /// angles to the span. For example, span (1,0,0) with normal (0,0,1) gives (0,-1,0).
        /// </summary>
        public static XYZ GetFloorStartToEndDirection(Floor floor)
        {
            try
            {
                return GetFloorSpanDirection(floor).CrossProduct(GetFloorNormal(floor)).Normalize();
            }
            catch
            {
            }
            return XYZ.Zero;
        }
        #endregion

        #region GetFloorTransformToWall
        /// <summary>
        /// Builds a two-step rotation from a bottom-to-top and a left-to-right direction. Each step
        /// finds an unsigned angle and then picks its sign by testing the result. Any exception
        /// returns Transform.Identity. GetTransformToWallPossiton has the same body.
        /// </summary>
        public static Transform GetFloorTransformToWallPossiton(XYZ bottomToTop, XYZ leftToRight)
        {
            try
            {
                // This tolerance is passed to VectorUtils.IsVectorsEqual for both sign checks. Its
                // exact meaning is set by that helper.
                double angleTolerance = 0.008;

                //ABOUT X ANGLE
                XYZ leftToRightProjectedZ0 = PointUtils.GetXYZWithZ(leftToRight, 0);
                // Measures the tilt of leftToRight out of the XY plane, by comparing it with its
                // copy at Z = 0. For example, (1,0,1) against (1,0,0) gives π/4. AngleTo is
                // unsigned, so the sign is found by trial.
                double xTransformAngle = leftToRight.AngleTo(leftToRightProjectedZ0);
                Transform xTransform = Transform.CreateRotationAtPoint(bottomToTop, xTransformAngle, XYZ.Zero);
                // If the inverse of the +angle rotation does not lay leftToRight onto its
                // horizontal projection, the rotation is rebuilt with -angle.
                if (!VectorUtils.IsVectorsEqual(xTransform.Inverse.OfVector(leftToRight).Normalize(), leftToRightProjectedZ0, angleTolerance))
                {
                    xTransform = Transform.CreateRotationAtPoint(bottomToTop, -xTransformAngle, XYZ.Zero);
                }


                //ABOUT Y ANGLE
                XYZ bottomToTopRotatedX = xTransform.Inverse.OfVector(bottomToTop).Normalize();
                // Both vectors are taken through the inverse of the first rotation, so the second
                // axis and test vector live in that rotated frame.
                XYZ leftToRightRotatedX = xTransform.Inverse.OfVector(leftToRight).Normalize();
                // The second angle is the unsigned tilt of bottomToTop from world Z. Its sign is
                // chosen the same way, by checking whether the inverse rotation about
                // leftToRightRotatedX brings bottomToTop onto BasisZ.
                double yTransformAngle = bottomToTop.AngleTo(XYZ.BasisZ);
                Transform xTransform1 = Transform.CreateRotationAtPoint(leftToRightRotatedX, yTransformAngle, XYZ.Zero);
                if (!VectorUtils.IsVectorsEqual(xTransform1.Inverse.OfVector(bottomToTopRotatedX).Normalize(), XYZ.BasisZ, angleTolerance))
                {
                    xTransform1 = Transform.CreateRotationAtPoint(leftToRightRotatedX, -yTransformAngle, XYZ.Zero);
                }
                // The product applies xTransform1 first and then xTransform.
                xTransform1 = xTransform * xTransform1;
                return xTransform1;
            }
            catch
            {
            }
            return Transform.Identity;
        }
        #endregion


        #region GetFloorTypesDictionary
        /// <summary>
        /// Maps type names to non-foundation floor types; on a duplicate name, the first type seen
        /// is kept. The map is then rebuilt in the order of the alphanumeric comparer. It returns
        /// null if there are no floor types or an early exception occurs. If only the sort fails,
        /// the unsorted map is returned.
        /// </summary>
        public static Dictionary<string, FloorType> GetFloorTypesDictionary(Document doc)
        {
            Dictionary<string, FloorType> floorTypesDictionary = null;
            try
            {
                List<Element> allFloorTypes = FloorTypes(doc);
                if (allFloorTypes != null && allFloorTypes.Count > 0)
                {
                    floorTypesDictionary = new Dictionary<string, FloorType>();
                    foreach (FloorType floorType in allFloorTypes)
                    {
                        if (!floorType.IsFoundationSlab)
                        {
                            if (!floorTypesDictionary.ContainsKey(floorType.Name))
                            {
                                floorTypesDictionary.Add(floorType.Name, floorType);
                            }
                        }
                    }
                    if (floorTypesDictionary != null && floorTypesDictionary.Count > 0)
                    {
                        try
                        {
                            IComparer<string> compair = new AlphanumComparatorIvariantCultureInfo<string>();
                            floorTypesDictionary =
                                floorTypesDictionary.OrderBy(x => x.Key, compair).ToDictionary(x => x.Key, y => y.Value);
                        }
                        catch
                        {
                            return floorTypesDictionary;
                        }
                    }
                }
            }
            catch
            {
            }
            return floorTypesDictionary;
        }

        /// <summary>
        /// Collects every FloorType element type in the document. It never returns null; a failure
        /// yields an empty list.
        /// </summary>
        public static List<Element> FloorTypes(Document doc)
        {
            List<Element> floorTypes = null;
            try
            {
                floorTypes = new FilteredElementCollector(doc)
                    .WhereElementIsElementType()
                    .OfClass(typeof(FloorType))
                    .ToElements()
                    .ToList();
            }
            catch
            {
            }
            if (floorTypes == null)
            {
                floorTypes = new List<Element>();
            }
            return floorTypes;
        }

        #endregion


        #region "NEW PANEL COMMANDS FOR DYNAMO AND RULES INTEGRATION"

        /// <summary>
        /// Creates a 0.1 × 0.1 square structural floor at the origin, using the default floor type.
        /// Each line starts where the previous one ends, closing the loop. Any exception returns
        /// null. It needs an open transaction.
        /// </summary>
        public static Floor CreateDummyFloor(Document doc)
        {
            try
            {
                CurveArray ca = new CurveArray();

                Line line80 = LineUtils.NewLineBound(new XYZ(0, 0, 0), new XYZ(0, 0.1, 0));
                Line line70 = LineUtils.NewLineBound(new XYZ(0, 0.1, 0), new XYZ(0.1, 0.1, 0));
                Line line60 = LineUtils.NewLineBound(new XYZ(0.1, 0.1, 0), new XYZ(0.1, 0, 0));
                Line line50 = LineUtils.NewLineBound(new XYZ(0.1, 0, 0), new XYZ(0, 0, 0));

                ca.Append(line80);
                ca.Append(line70);
                ca.Append(line60);
                ca.Append(line50);

                if (ca.Size == 4)
                {
                    return doc.Create.NewFloor(ca, true);
                }


            }
            catch
            {
            }

            return null;

        }

        #endregion

        #region public static XYZ GetFloorBoundaryCurves(Floor floor)
        /// <summary>
        /// Starts from the analytical model's active curves, if there are any. It then gets
        /// boundary curves from ElementGeometryBoundaryUtils and joins them into continuous lines.
        /// The joined curves replace the analytical ones when the analytical list is empty or both
        /// lists have the same count. An exception leaves whatever the list held at that moment.
        /// </summary>
        public static List<Curve> GetFloorBoundaryCurves(Floor floor)
        {
            List<Curve> curves = new List<Curve>();
            try
            {
                Document doc = floor.Document;
                doc.Application.Create.NewGeometryOptions().DetailLevel = ViewDetailLevel.Fine;
                AnalyticalModel am = floor.GetAnalyticalModel();
                if (am != null) { curves = am.GetCurves(AnalyticalCurveType.ActiveCurves).ToList(); }

                if (curves == null) { curves = new List<Curve>(); }

                List<Curve> curvesLines = ElementGeometryBoundaryUtils.GetBoundaryCurvesByDeletingElement(floor);


                if (!CollectionUtils.IsNullOrEmptyIList(curvesLines))
                {
                    curvesLines = CurveArrayUtils.GetContinuosLinesFromCurveList(curvesLines);
                }


                if (CollectionUtils.IsNullOrEmptyIList(curves) || (!CollectionUtils.IsNullOrEmptyIList(curves) && curves.Count == curvesLines.Count))
                {
                    curves = curvesLines;
                }

            }
            catch
            {
            }

            return curves;
        }


        #endregion

        /// <summary>
        /// Resolves a picked Reference to a floor, either in the host document or through a link.
        /// The out floor is set whenever the element is in the floor category. The out transform is
        /// set only for linked picks; otherwise it is null. The returned face is null for
        /// LayerType.Undifiend or when no layer face matches.
        /// </summary>
        public static PlanarFace GetFaceAndFloorByReference(List<Document> allDocs, Reference r, LayerType layerType, out HostObject floor, out Transform t)
        {
            PlanarFace face = null;
            floor = null;
            t = null;
            try
            {
                bool isLinked = false;
                RevitLinkInstance linkInstance = null;


                //Only reflect Floors
                Element elem = CollectorUtils.GetElement(allDocs, r);
                // When the referenced element is not a floor but the reference carries a linked
                // element id, the element is treated as a RevitLinkInstance. The real element is
                // then looked up in that link's document.
                if (elem == null || elem.Category == null || elem.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Floors)
                {
                    if (r.LinkedElementId != ElementId.InvalidElementId)
                    {
                        linkInstance = elem as RevitLinkInstance;
                        elem = CollectorUtils.GetElement(linkInstance?.GetLinkDocument(), r.LinkedElementId);
                        if (elem != null) { isLinked = true; }
                    }
                }


                if (elem != null && elem.Category != null && elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
                {
                    floor = elem as Floor;
                    if (linkInstance != null)
                    {
                        t = linkInstance.GetTransform();
                    }

                    if (layerType != LayerType.Undifiend)
                    {
                        if (isLinked)
                        {
                            try
                            {
                                // For linked floors, the pick's global point is mapped into link
                                // coordinates by the inverse link transform. The first planar face
                                // of the requested layer that contains that point is returned.
                                XYZ sPTT = t.Inverse.OfPoint(r.GlobalPoint);
                                List<PlanarFace> faces = HostObjectUtilities.GetPlanarFaces(elem as HostObject, layerType);
                                if (!CollectionUtils.IsNullOrEmptyIList(faces))
                                {
                                    face = faces.Find(x => PointUtils.IsPointOnFace(x, sPTT));
                                }
                            }
                            catch
                            {
                            }

                        }
                        else
                        {
                            // For host floors, the referenced geometry itself is returned. It is
                            // accepted only if FaceUtils matches it to one of the requested
                            // layer's planar faces.
                            List<PlanarFace> faces = HostObjectUtilities.GetPlanarFaces(elem as HostObject, layerType);
                            GeometryObject selectedGeometry = elem.GetGeometryObjectFromReference(r);
                            if (selectedGeometry != null && selectedGeometry is PlanarFace && faces.Any(tf => FaceUtils.IsFacesEqual(tf, selectedGeometry as PlanarFace)))
                            {
                                face = selectedGeometry as PlanarFace;
                            }
                        }
                    }

                }
            }
            catch { }

            return face;
        }



        #region public static FaceArray GetTopOrBottomFaces(HostObject objfloor, bool top)
        /// <summary>
        /// Collects the host object's top or bottom faces, as reported by HostObjectUtils. Only
        /// Face objects with positive area are kept. On error, the faces gathered so far are
        /// returned.
        /// </summary>
        public static FaceArray GetTopOrBottomFaces(HostObject objfloor, bool top)
        {
            FaceArray fa = new FaceArray();
            try
            {


                IList<Reference> sideFaces = null;
                if (!top)
                {
                    sideFaces = HostObjectUtils.GetBottomFaces(objfloor);
                }
                else
                {
                    sideFaces = HostObjectUtils.GetTopFaces(objfloor);
                }



                foreach (Reference r in sideFaces)
                {
                    GeometryObject e = objfloor.GetGeometryObjectFromReference(r);

                    if (e is Autodesk.Revit.DB.Face)
                    {
                        Face f = e as Autodesk.Revit.DB.Face;
                        if (f != null && f.Area > 0)
                        {
                            fa.Append(f);
                        }
                    }
                }
            }
            catch
            {
            }

            return fa;

        }
        #endregion

        /// <summary>
        /// Searches the floor's inserts for an instance that uses holeSymbol and sits at holePoint
        /// (by IsAlmostEqualTo). Its length parameter must also equal length exactly, so any tiny
        /// numeric difference means no match. Any null argument returns null.
        /// </summary>
        public static FamilyInstance GetNearestFamilyInstance(Floor floor, FamilySymbol holeSymbol, XYZ holePoint, XYZ bottomToTop, XYZ leftToRight, double length)
        {
            if (floor == null || holeSymbol == null || holePoint == null || bottomToTop == null || leftToRight == null)
            {
                return null;
            }

            foreach (Element e in floor.GetInserts())
            {
                FamilyInstance fi = e as FamilyInstance;
                if (fi != null && holeSymbol.Id == fi.Symbol.Id && fi.Location is LocationPoint && ((LocationPoint)fi.Location).Point.IsAlmostEqualTo(holePoint))
                {
                    // The length parameter is looked up under three names, in this order. The
                    // first one found is the only one compared.
                    Autodesk.Revit.DB.Parameter lengthParam = ParameterUtils.GetParameter(fi, "Lenght");
                    if (lengthParam == null) { lengthParam = ParameterUtils.GetParameter(fi, "Length"); }
                    if (lengthParam == null) { lengthParam = ParameterUtils.GetParameter(fi, "lengte"); }
                    if (lengthParam != null) { if (lengthParam.AsDouble() == length) { return fi; } }
                }
            }
            return null;

        }

        #region public static List<Tuple<HostObject, Transform>> GetSelectedOrPromptIncludingLinked(UIDocument uiDoc)
        /// <summary>
        /// Uses the current selection, restricted to the floor category. If nothing usable is
        /// selected, it prompts for a point on a floor face in any open document, including linked
        /// ones. Selected elements get a null transform and are kept only if they are of class
        /// Floor. A picked floor carries its link transform.
        /// </summary>
        public static List<Tuple<HostObject, Transform>> GetSelectedOrPromptIncludingLinked(UIDocument uiDoc)
        {
            List<Tuple<HostObject, Transform>> Floors = new List<Tuple<HostObject, Transform>>();
            List<Element> selectedFloors = SelectionUtils.GetElementsFromSelection(uiDoc, new List<int> { (int)BuiltInCategory.OST_Floors });
            if (selectedFloors.Count == 0)
            {
                List<Document> alldocuments = DocumentUtils.GetAllDocuments(uiDoc.Document);
                ISelectionFilter selfilter = new FloorFaceSelectionFilter(alldocuments, LayerType.Undifiend);
                Reference selectedReference = SelectionUtils.PromptUserToSelectAndGetReference(uiDoc.Application, Autodesk.Revit.UI.Selection.ObjectType.PointOnElement, selfilter, Localization.GetString("messageSelectFloor", "Please select floor"));
                if (selectedReference != null)
                {
                    Transform ltransform = null;
                    HostObject hostObj = null;
                    // Top layer is passed so the face lookup runs. Only the out floor and
                    // transform are used here, and the face result is discarded.
                    FloorUtils.GetFaceAndFloorByReference(alldocuments, selectedReference, LayerType.Top, out hostObj, out ltransform);
                    if (hostObj != null && hostObj.Category != null && hostObj.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
                    {
                        Floors.Add(new Tuple<HostObject, Transform>(hostObj, ltransform));
                    }
                }
            }
            else
            {
                selectedFloors.OfType<Floor>().ToList().ForEach(r => Floors.Add(new Tuple<HostObject, Transform>(r, null)));
            }

            return Floors;

        }
        #endregion


        #region public static List<Floor> SortByLevelAndId(List<Floor> selectedFloors)

        /// <summary>
        /// Sorts by the elevation of each floor's level, then by element id. Because the list is
        /// reassigned only after ToList succeeds, any exception returns the input unchanged.
        /// </summary>
        public static List<Floor> SortByLevelAndId(List<Floor> selectedFloors)
        {
            try
            {
                selectedFloors =
                    selectedFloors.OrderBy(x => LevelUtils.GetLevel(x).Elevation).ThenBy(y => y.Id.IntegerValue).ToList();
            }
            catch
            {
            }

            return selectedFloors;
        }
        #endregion

        #region public static Transform GetTransformToWallPossiton(XYZ bottomToTopDir, XYZ leftToRightDir)
        /// <summary>
        /// Same algorithm as GetFloorTransformToWallPossiton, step for step: the tilt about
        /// bottomToTopDir is resolved first, then the tilt about the rotated left-to-right axis.
        /// </summary>
        public static Transform GetTransformToWallPossiton(XYZ bottomToTopDir, XYZ leftToRightDir)
        {
            try
            {
                double angleTolerance = 0.008;

                //ABOUT X ANGLE
                XYZ leftToRightProjectedZ0 = PointUtils.GetXYZWithZ(leftToRightDir, 0);
                double xTransformAngle = leftToRightDir.AngleTo(leftToRightProjectedZ0);
                Transform xTransform = Transform.CreateRotationAtPoint(bottomToTopDir, xTransformAngle, XYZ.Zero);
                if (!VectorUtils.IsVectorsEqual(xTransform.Inverse.OfVector(leftToRightDir).Normalize(), leftToRightProjectedZ0, angleTolerance))
                {
                    xTransform = Transform.CreateRotationAtPoint(bottomToTopDir, -xTransformAngle, XYZ.Zero);
                }


                //ABOUT Y ANGLE
                XYZ bottomToTopRotatedX = xTransform.Inverse.OfVector(bottomToTopDir).Normalize();
                XYZ leftToRightRotatedX = xTransform.Inverse.OfVector(leftToRightDir).Normalize();
                double yTransformAngle = bottomToTopDir.AngleTo(XYZ.BasisZ);
                Transform xTransform1 = Transform.CreateRotationAtPoint(leftToRightRotatedX, yTransformAngle, XYZ.Zero);
                if (!VectorUtils.IsVectorsEqual(xTransform1.Inverse.OfVector(bottomToTopRotatedX).Normalize(), XYZ.BasisZ, angleTolerance))
                {
                    xTransform1 = Transform.CreateRotationAtPoint(leftToRightRotatedX, -yTransformAngle, XYZ.Zero);
                }
                xTransform1 = xTransform * xTransform1;
                return xTransform1;
            }
            catch
            {
            }
            return Transform.Identity;
        }
        #endregion

        #region public static Floor NewFloor(Document doc, CurveArray footPrint, Level level, FloorType floorType, bool structural)

        /// <summary>
        /// Wraps doc.Create.NewFloor and returns null on any exception. It needs an open
        /// transaction.
        /// </summary>
        public static Autodesk.Revit.DB.Floor NewFloor(Autodesk.Revit.DB.Document doc, CurveArray footPrint, Autodesk.Revit.DB.Level level, Autodesk.Revit.DB.FloorType floorType, bool structural)
        {
            try
            {
                return doc.Create.NewFloor(footPrint, floorType, level, structural);

            }
            catch (Exception exc)
            {
                return null;
            }
        }
        
        #endregion


        #region public static Floor NewFloor(Document doc, CurveArray footPrint, Level level, Line slopeArrow, double slope, bool isStructural)
        /// <summary>
        /// Creates a sloped slab from a profile, a slope arrow line and a slope value. Any
        /// exception returns null.
        /// </summary>
        public static Autodesk.Revit.DB.Floor NewSlab(Autodesk.Revit.DB.Document doc, CurveArray profile, Autodesk.Revit.DB.Level level, Line slopeArrow, double slope, bool isStructural)
        {
            try
            {
                return doc.Create.NewSlab(profile, level, slopeArrow, slope, isStructural);

            }
            catch (Exception exc)
            {
                return null;
            }
        } 
        #endregion

        #region public static Floor NewSlab(Document doc, CurveArray profile, Level level, FloorType floorType, bool isStructural)
        /// <summary>
        /// Calls doc.Create.NewFloor with the same arguments as NewFloor; only the parameter names
        /// differ.
        /// </summary>
        public static Autodesk.Revit.DB.Floor NewSlab(Autodesk.Revit.DB.Document doc, CurveArray profile, Autodesk.Revit.DB.Level level, Autodesk.Revit.DB.FloorType floorType, bool isStructural)
        {
            try
            {
                return doc.Create.NewFloor(profile, floorType, level, isStructural);

            }
            catch (Exception exc)
            {
                return null;
            }
        }

        #endregion


        #region public static void SetConcreteCantilever(Document doc, Floor floor, List<ConcreteCantilever> cantilevers)


        /// <summary>
        /// For each boundary model line that is a straight Line, flattens it to Z = 0. It then
        /// looks for a cantilever whose line matches it in either direction within 0.0001, and
        /// writes that cantilever's Offset to CURTAIN_WALL_ANALYTICAL_OFFSET. Unmatched lines are
        /// left alone. The lookup uses a SubTransaction, so a transaction must be open.
        /// </summary>
        public static void SetConcreteCantilever(Document doc, Floor floor, List<ConcreteCantilever> cantilevers)
        {
            foreach (ModelLine modelLine in GetBoundaryModelLines(doc, floor))
            {
                Line line = modelLine.GeometryCurve as Line;
                if (line != null)
                {

                    Curve projectedLine = CurveUtils.GetHorizontalLineZ0(line);
                    ConcreteCantilever cc = cantilevers.Find(c => CurveUtils.IsCurvesEqualAnyDirection(c.Line, projectedLine, 0.0001));

                    if (cc != null)
                    {
                        modelLine.SetParameterValue(BuiltInParameter.CURTAIN_WALL_ANALYTICAL_OFFSET, cc.Offset);
                    }

                }

            }
        }
        #endregion

        #region public static void GetConcreteCantileversByAdjacentPanels(

        /// <summary>
        /// Top and bottom pass through unchanged. If spacing equals panel width, left and right
        /// also pass through. Otherwise, a side with no neighbour becomes 0, and a side with a
        /// neighbour takes the negated opposite default when that default is positive. For example,
        /// left 0.3 and right 0.2 with both neighbours give left -0.2 and right -0.3.
        /// </summary>
        public static void GetConcreteCantileversByAdjacentPanels(bool leftAdjacentPanelExists, bool rightAdjacentPanelExists, double defaultConcreteCantileverTop, double defaultConcreteCantileverBottom, double defaultConcreteCantileverLeft, double defaultConcreteCantileverRight, double panelWidth, double spacing, out double recalculatedConcreteCantileverTop, out double recalculatedConcreteCantileverBottom, out double recalculatedConcreteCantileverLeft, out double recalculatedConcreteCantileverRight)
        { 
            recalculatedConcreteCantileverTop = defaultConcreteCantileverTop;
            recalculatedConcreteCantileverBottom = defaultConcreteCantileverBottom;
            if (!DoubleUtilities.IsDoublesEqual(spacing, panelWidth))
            {
                //CC left and right equal panel width, We should recalc if there are panels at left and right side
                if (leftAdjacentPanelExists)
                {
                    if (defaultConcreteCantileverRight > 0)
                    {
                        recalculatedConcreteCantileverLeft = defaultConcreteCantileverRight * -1;
                    }
                    else
                    {
                        recalculatedConcreteCantileverLeft = defaultConcreteCantileverLeft;
                    }

                }
                else
                {
                    recalculatedConcreteCantileverLeft = 0;
                }
                if (rightAdjacentPanelExists)
                {
                    if (defaultConcreteCantileverLeft > 0)
                    {
                        recalculatedConcreteCantileverRight = defaultConcreteCantileverLeft * -1;
                    }
                    else
                    {
                        recalculatedConcreteCantileverRight = defaultConcreteCantileverRight;
                    }
                }
                else
                {
                    recalculatedConcreteCantileverRight = 0;
                }

            }
            else
            {
                recalculatedConcreteCantileverLeft = defaultConcreteCantileverLeft;
                recalculatedConcreteCantileverRight = defaultConcreteCantileverRight;
            }

        }
        #endregion

        #region public static List<ModelLine> GetBoundaryModelLines(Document doc, Floor floor)
        /// <summary>
        /// Keeps only the model lines that carry the CURTAIN_WALL_ANALYTICAL_OFFSET parameter,
        /// since SetConcreteCantilever writes that parameter.
        /// </summary>
        private static List<ModelLine> GetBoundaryModelLines(Document doc, Floor floor)
        {
            List<ModelLine> lines = new List<ModelLine>();
            return GetModelLines(doc, floor).Where(ml => ml.HasParameter(BuiltInParameter.CURTAIN_WALL_ANALYTICAL_OFFSET)).ToList();
        }


        /// <summary>
        /// Narrows the ids from GetRelatedElementIds to ModelLine elements. The floor's own id and
        /// other element kinds drop out. Null or empty ids give an empty list.
        /// </summary>
        private static List<ModelLine> GetModelLines(Document doc, Floor floor)
        {
            List<ModelLine> lines = new List<ModelLine>();
            ICollection<ElementId> ids = GetRelatedElementIds(doc, floor);
            if (!CollectionUtils.IsNullOrEmpty(ids))
            {
                foreach (ElementId id in ids)
                {
                    ModelLine line = doc.GetElement(id) as ModelLine;
                    if (line != null)
                    {
                        lines.Add(line);
                    }
                }

            }
            return lines;

        }


        /// <summary>
        /// Gets related ElementIds of related grids, ref planes, reference lines, model lines, etcetera.
        /// </summary>
        private static ICollection<ElementId> GetRelatedElementIds(Document doc, Floor floor)
        {

            // Deleting the floor inside a SubTransaction returns the ids Revit would remove along
            // with it. Rolling back then restores the model. A SubTransaction can only start
            // inside an open transaction.
            ICollection<ElementId> ids = null;

            using (SubTransaction subTransaction = new SubTransaction(doc))
            {
                subTransaction.Start();
                ids = doc.Delete(floor.Id);
                subTransaction.RollBack();
            }
            return ids;

        }
        #endregion


        #region public static void SetSharedParameters(Floor createdFloor, List<Tuple<string, double>> parameterinfos)
        /// <summary>
        /// For each name/value pair, sets the value only when the floor has that parameter and it
        /// is shared, writable and user-modifiable. Other names are skipped silently, and the floor
        /// must not be null.
        /// </summary>
        public static void SetSharedParameters(Floor createdFloor, List<Tuple<string, double>> parameterinfos)
        {
            foreach (Tuple<string, double> parameterinfo in parameterinfos)
            {
                if (createdFloor.HasParameter(parameterinfo.Item1))
                {
                    Parameter param = createdFloor.GetParameter(parameterinfo.Item1);
                    if (param.IsShared && !param.IsReadOnly && param.UserModifiable)
                    {

                        param.SetParameterValue(parameterinfo.Item2);
                    }
                }
            }

        }

        #endregion

    }
}
