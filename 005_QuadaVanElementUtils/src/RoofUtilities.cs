/*
 * Static helpers for Revit roofs: they turn a picked reference, which may point into a linked
 * model, into a roof, its link transform and a planar face of a requested layer. They also collect
 * top or bottom faces, take roofs from the selection or a prompt, sort roofs, create footprint
 * roofs, and derive a roof's normal, origin, slope direction and start-to-end direction.
 * GetStartToEndDirection combines GetBottomToTopVector with GetRoofNormal. A roof counts as
 * slab-shape edited only when the shared bottom-face flag is on, and such roofs take their normal
 * and origin from bottom faces. Many methods swallow exceptions and return null, an empty result
 * or the identity transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using Ac.Mui;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Stateless; every member is static and reads only its arguments and the shared
    /// Is_BottomFaceAllowedInVectorCalculations flag.
    /// </summary>
    public class RoofUtilities
    {
        /// <summary>
        /// Sets roof and t as soon as a roof is found, so callers can get the roof even when the
        /// returned face is null. t stays null for roofs in the host document. The optional
        /// callback receives the last document in allDocs, the roof's UniqueId and the requested
        /// layer, and may replace the layer. Any exception leaves whatever roof and t were already
        /// assigned and returns null.
        /// </summary>
        public static PlanarFace GetFaceAndRoofByReference(List<Document> allDocs, Reference r, LayerType layerType, out HostObject roof, out Transform t,
            Func<Document, string, LayerType, LayerType> extractPersistedLayerType = null)
        {
            PlanarFace face = null;
            roof = null;
            t = null;
            try
            {
                bool fromLink = false;
                RevitLinkInstance rli = null;
                var element = CollectorUtils.GetElement(allDocs, r);
                // A reference into a link first resolves to the RevitLinkInstance, not to a roof,
                // so this fallback then looks the element up inside the link's document.
                if (element == null || element.Category == null || element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Roofs)
                {
                    //Reference points to a linked element
                    if (r.LinkedElementId != ElementId.InvalidElementId)
                    {
                        rli = element as RevitLinkInstance;
                        element = CollectorUtils.GetElement(rli?.GetLinkDocument(), r.LinkedElementId);
                        if (element != null)
                        {
                            // fromLink is true only when the linked lookup found an element; the
                            // face search below depends on it.
                            fromLink = true;
                        }
                    }
                }
                if (element != null && element.Category != null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                {
                    roof = element as RoofBase;
                    if (rli != null)
                    {
                        t = rli.GetTransform();
                    }
                    var foundPersistedLayerType = layerType;
                    if (extractPersistedLayerType != null)
                    {
                        foundPersistedLayerType = extractPersistedLayerType(allDocs.Last(), roof.UniqueId, layerType);
                    }
                    // An undefined layer still reports the roof and transform but skips the face
                    // search entirely.
                    if (foundPersistedLayerType != LayerType.Undifiend)
                    {
                        if (fromLink)
                        {
                            try
                            {
                                // GlobalPoint is in host coordinates while the linked roof's faces
                                // are in link coordinates, so the inverse link transform moves the
                                // point into the faces' space first.
                                var transformedPoint = t.Inverse.OfPoint(r.GlobalPoint);
                                var faces = (element as HostObject).GetPlanarFaces(foundPersistedLayerType);
                                if (!faces.IsNullOrEmptyIList())
                                {
                                    // Find yields the first face of the layer that contains the
                                    // point, or null if none does.
                                    face = faces.Find(x => x.IsPointOnFace(transformedPoint));
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            var faces = (element as HostObject).GetPlanarFaces(foundPersistedLayerType);
                            var geometryObject = element.GetGeometryObjectFromReference(r);
                            if (geometryObject != null)
                            {
                                // The picked face is accepted only if it matches one of the faces
                                // of the requested layer. A bottom face picked while asking for
                                // the top layer therefore returns null.
                                if (geometryObject is PlanarFace && faces.Any(tf => tf.IsFacesEqual(geometryObject as PlanarFace)))
                                {
                                    face = geometryObject as PlanarFace;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return face;
        }

        /// <summary>
        /// Faces come from the Revit top or bottom face references, and only faces with positive
        /// area are kept. If an exception occurs midway, the faces gathered so far are returned.
        /// </summary>
        public static FaceArray GetTopOrBottomFaces(HostObject objRoof, bool top)
        {
            FaceArray outPutList = new FaceArray();
            try
            {
                IList<Reference> refs = null;
                if (top == false)
                {
                    refs = HostObjectUtils.GetBottomFaces(objRoof);
                }
                else
                {
                    refs = HostObjectUtils.GetTopFaces(objRoof);
                }
                foreach (Reference r in refs)
                {
                    GeometryObject objGeometryObject = objRoof.GetGeometryObjectFromReference(r);
                    if (objGeometryObject is Autodesk.Revit.DB.Face)
                    {
                        Autodesk.Revit.DB.Face objFace = objGeometryObject as Autodesk.Revit.DB.Face;
                        if (objFace != null && objFace.Area > 0)
                        {
                            outPutList.Append(objFace);
                        }
                    }
                }
            }
            catch { }
            return outPutList;
        }

        /// <summary>
        /// The current selection, filtered to the roof category, wins. The user is prompted only
        /// when it holds no roofs. Roof-category elements that are not RoofBase are dropped by
        /// OfType, and the method returns null rather than an empty list when nothing is found.
        /// </summary>
        public static List<RoofBase> GetSelectedOrPrompt(UIDocument uiDoc)
        {
            List<Element> selectedRoofs = SelectionUtils.GetElementsFromSelection(uiDoc, new List<int>() { (int)BuiltInCategory.OST_Roofs });
            if (selectedRoofs.Count == 0)
            {
                var element = SelectionUtils.PromptUserToSelectInModel(uiDoc,
                    ObjectType.Element,
                    new SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_Roofs }, false, null),
                    "Please select roof",
                    true);
                if (element != null && element != null && element is RoofBase)
                {
                    selectedRoofs.Add(element);
                }
            }

            if (!selectedRoofs.IsNullOrEmptyIList())
            {
                return selectedRoofs.OfType<RoofBase>().ToList();
            }

            return null;
        }

        /// <summary>
        /// Returns an empty list, never null, when nothing is chosen. Selected roofs come from the
        /// host document, so they are paired with a null transform. A prompted pick may be a linked
        /// roof, which is paired with its link transform.
        /// </summary>
        public static List<Tuple<HostObject, Transform>> GetSelectedOrPromptIncludingLinked(UIDocument uiDoc)
        {
            var roofs = new List<Tuple<HostObject, Transform>>();
            List<Element> selectedRoofs = SelectionUtils.GetElementsFromSelection(uiDoc, new List<int>() { (int)BuiltInCategory.OST_Roofs });

            if (selectedRoofs.Count == 0)
            {
                var documents = uiDoc.Document.GetAllDocuments();
                // The filter is built with an undefined layer, so it works on roofs and not on a
                // particular face layer.
                var filter = new RoofFaceSelectionFilter(documents, LayerType.Undifiend, null);
                var roofRef = SelectionUtils.PromptUserToSelectAndGetReference(uiDoc.Application,
                    ObjectType.LinkedElement,
                    filter,
                    Localization.GetString("messageSelectRoof", "Please select roof"));

                if (roofRef != null)
                {
                    Transform transform = null;
                    HostObject roof = null;
                    // Only the out values are used. The roof is assigned even when the picked face
                    // is not a top face, so the Top layer here does not restrict which roof is
                    // accepted.
                    GetFaceAndRoofByReference(documents, roofRef, LayerType.Top, out roof, out transform);
                    if (roof != null && roof.Category != null && roof.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                    {
                        roofs.Add(new Tuple<HostObject, Transform>(roof, transform));
                    }
                }
            }
            else
            {
                selectedRoofs.OfType<HostObject>().ToList().ForEach(r => roofs.Add(new Tuple<HostObject, Transform>(r, null)));
            }
            return roofs;
        }

        /// <summary>
        /// Sorts by the elevation of each roof's level, then by element id. If any step throws, the
        /// input list is returned in its original order, because the reassignment happens only
        /// after ToList completes.
        /// </summary>
        public static List<RoofBase> SortByLevelAndId(List<RoofBase> selectedFloors)
        {
            try
            {
                selectedFloors = selectedFloors.OrderBy(x => LevelUtils.GetLevel(x).Elevation).ThenBy(y => y.Id.IntegerValue).ToList();
            }
            catch { }
            return selectedFloors;
        }

        /// <summary>
        /// AngleTo returns an unsigned angle, so each of the two rotations is first tried with the
        /// positive angle and checked, with tolerance 0.008, against its target. If the check
        /// fails, the angle is flipped. The first rotation is about bottomToTopDir. The second is
        /// about the rotated leftToRightDir and brings bottomToTopDir onto BasisZ. The two are
        /// composed, and the identity is returned on any exception.
        /// </summary>
        public static Transform GetTransformToWallPossiton(XYZ bottomToTopDir, XYZ leftToRightDir)
        {
            try
            {
                var coef = 0.008;
                var verticalLineProjectedOnPlane = leftToRightDir.GetXYZWithZ(0);
                var firstAngle = leftToRightDir.AngleTo(verticalLineProjectedOnPlane);
                var transform = Transform.CreateRotationAtPoint(bottomToTopDir, firstAngle, XYZ.Zero);
                if (!transform.Inverse.OfVector(leftToRightDir).Normalize().IsVectorsEqual(verticalLineProjectedOnPlane, coef))
                {
                    transform = Transform.CreateRotationAtPoint(bottomToTopDir, -firstAngle, XYZ.Zero);
                }
                var tranformedBottomToTopDir = transform.Inverse.OfVector(bottomToTopDir).Normalize();
                var secondAngle = bottomToTopDir.AngleTo(XYZ.BasisZ);
                var secondTransform = Transform.CreateRotationAtPoint(transform.Inverse.OfVector(leftToRightDir).Normalize(), secondAngle, XYZ.Zero);
                if (!secondTransform.Inverse.OfVector(tranformedBottomToTopDir).Normalize().IsVectorsEqual(XYZ.BasisZ, coef))
                {
                    secondTransform = Transform.CreateRotationAtPoint(transform.Inverse.OfVector(leftToRightDir).Normalize(), -secondAngle, XYZ.Zero);
                }
                // In this product, secondTransform is applied first and transform second.
                secondTransform = transform * secondTransform;
                return secondTransform;
            }
            catch { }
            return Transform.Identity;
        }

        /// <summary>
        /// The out array is initialised first, so callers always receive a non-null array. Creation
        /// needs an open transaction; without one, or with any other failure, null is returned.
        /// </summary>
        public static FootPrintRoof NewFootPrintRoof(Document doc, CurveArray footPrint, Level level, RoofType roofType, out ModelCurveArray footPrintToModelCurvesMapping)
        {
            footPrintToModelCurvesMapping = new ModelCurveArray();
            try
            {
                return doc.Create.NewFootPrintRoof(footPrint, level, roofType, out footPrintToModelCurvesMapping);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Scans every model curve in the roof's document named "Slope Arrow". It keeps those with
        /// an endpoint on one of this roof's profile curves, because the collector is not limited
        /// to this roof.
        /// </summary>
        public static ModelCurve FindSlopeArrowCurve(FootPrintRoof host)
        {
            try
            {
                if (host != null)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(host.Document);
                    CurveElementFilter filter = new CurveElementFilter(CurveElementType.ModelCurve);
                    List<ModelCurve> modelCurves = new List<ModelCurve>();
                    var elements = collector.OfClass(typeof(CurveElement)).WherePasses(filter).Where(x => x.Name == "Slope Arrow");
                    if (elements != null && elements.Count() > 0)
                    {
                        List<ModelCurve> profileCurves = host.GetProfiles().ToList();
                        foreach (ModelCurve mCurve in elements)
                        {
                            XYZ startPoint = CurveUtils.GetEndPoint(mCurve.GeometryCurve, 0);
                            XYZ endPoint = CurveUtils.GetEndPoint(mCurve.GeometryCurve, 1);
                            if (profileCurves.Any(x => x.GeometryCurve.IsPointOnCurve(startPoint) || x.GeometryCurve.IsPointOnCurve(endPoint)))
                            {
                                modelCurves.Add(mCurve);
                            }
                        }
                    }
                    // Zero or several matching arrows are both treated as no arrow, so an
                    // ambiguous roof yields null.
                    if (modelCurves.Count == 1)
                    {
                        return modelCurves[0];
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Picks the planar face with the largest area, starting from double.MinValue so the first
        /// planar face always qualifies. For edited roofs the bottom faces are used and their
        /// normal is negated, so the result points to the side opposite the bottom face's outward
        /// normal. Returns null when no planar face exists or on an exception.
        /// </summary>
        public static XYZ GetRoofNormal(RoofBase roof)
        {
            try
            {
                var topFaces = HostObjectUtils.GetTopFaces(roof);
                if (IsRoofSlabShapeEdited(roof))
                {
                    topFaces = HostObjectUtils.GetBottomFaces(roof);
                }
                PlanarFace pFace = null;
                if (topFaces != null && topFaces.Count > 0)
                {
                    var maxArea = double.MinValue;
                    foreach (Reference r in topFaces)
                    {
                        GeometryObject objGeometryObject = roof.GetGeometryObjectFromReference(r);
                        if (objGeometryObject != null && objGeometryObject is PlanarFace && (objGeometryObject as PlanarFace).Area > maxArea)
                        {
                            pFace = objGeometryObject as PlanarFace;
                            maxArea = pFace.Area;
                        }
                    }
                    if (pFace != null)
                    {
                        if (IsRoofSlabShapeEdited(roof))
                        {
                            return pFace.FaceNormal.Negate();
                        }
                        else
                        {
                            return pFace.FaceNormal;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The result is not exception-guarded. For edited roofs it takes the first bottom face's
        /// origin and shifts it along the roof normal by the roof thickness. Otherwise it takes the
        /// first top face's origin and falls back to the bottom faces. The first face in the list
        /// is used, not the largest.
        /// </summary>
        public static XYZ GetRoofOrigin(RoofBase roof)
        {
            if (IsRoofSlabShapeEdited(roof))
            {
                var faces = roof.GetPlanarFaces(LayerType.Bottom);
                if (faces != null && faces.Count > 0)
                {
                    return faces[0].Origin + GetRoofNormal(roof) * roof.GetThickness();
                }
            }
            else
            {
                var faces = roof.GetPlanarFaces(LayerType.Top);
                if (faces == null || faces.Count == 0)
                {
                    faces = roof.GetPlanarFaces(LayerType.Bottom);
                }
                if (faces != null && faces.Count > 0)
                {
                    return faces[0].Origin;
                }
            }
            return null;
        }

        /// <summary>
        /// Crossing the slope direction with the normal gives a direction lying in the roof
        /// surface, across the slope. If a vector cannot be found, the resulting exception is
        /// caught and null is returned.
        /// </summary>
        public static XYZ GetStartToEndDirection(RoofBase roof)
        {
            try
            {
                return GetBottomToTopVector(roof).CrossProduct(GetRoofNormal(roof));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Footprint roofs with exactly one matching slope arrow use that arrow's direction. When
        /// the slab shape editor is enabled, the bottom-face flag is off and there is exactly one
        /// top face, the arrow is first projected onto that face's plane so the vector follows the
        /// edited surface. Other roofs fall back to the YVector of the largest planar top face. The
        /// method is not exception-guarded.
        /// </summary>
        public static XYZ GetBottomToTopVector(RoofBase roof)
        {
            if (roof is FootPrintRoof)
            {
                ModelCurve mCurve = FindSlopeArrowCurve(roof as FootPrintRoof);
                if (mCurve != null &&
                    roof.SlabShapeEditor != null && roof.SlabShapeEditor.IsEnabled && !HostObjectUtilities.Is_BottomFaceAllowedInVectorCalculations)
                {
                    var faces = GetTopOrBottomFaces(roof, true);
                    if (faces.Size == 1)
                    {
                        var face = faces[0];
                        var transformedCurve = mCurve.GeometryCurve.CurveProjectionOnPlane(PlaneUtils.NewPlane(FaceUtils.GetNormal(face), FaceUtils.GetNotTransformedOrigin(face)));
                        if (transformedCurve != null)
                        {
                            return transformedCurve.GetVectorOfCurve();
                        }
                    }
                }
                // The unprojected arrow is used when the projection conditions fail or the
                // projection yields null.
                if (mCurve != null)
                {
                    return mCurve.GeometryCurve.GetVectorOfCurve();
                }
            }

            IList<Reference> topFaces;
            topFaces = HostObjectUtils.GetTopFaces(roof);

            if (topFaces != null && topFaces.Count > 0)
            {
                PlanarFace pFace = null;
                var maxArea = double.MinValue;
                foreach (Reference r in topFaces)
                {
                    GeometryObject objGeometryObject = roof.GetGeometryObjectFromReference(r);
                    if (objGeometryObject != null && objGeometryObject is PlanarFace && (objGeometryObject as PlanarFace).Area > maxArea)
                    {
                        pFace = objGeometryObject as PlanarFace;
                        maxArea = pFace.Area;
                    }
                }
                if (pFace != null)
                {
                    // The largest top face's YVector is taken as the bottom-to-top direction when
                    // no slope arrow applies.
                    return pFace.YVector;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the slab shape editor exists and is enabled and the shared
        /// bottom-face flag is also on. With the flag off, edited roofs are treated as unedited by
        /// GetRoofNormal and GetRoofOrigin. An exception yields false.
        /// </summary>
        public static bool IsRoofSlabShapeEdited(RoofBase roof)
        {
            try
            {
                if (roof.SlabShapeEditor != null && roof.SlabShapeEditor.IsEnabled &&
                HostObjectUtilities.Is_BottomFaceAllowedInVectorCalculations)
                {
                    return true;
                }
            }
            catch { }
            return false;
        }
    }
}
