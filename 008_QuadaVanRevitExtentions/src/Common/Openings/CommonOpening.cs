/*
 * Static helpers for making openings that mirror window and door family instances, which are often
 * read from linked documents. Width and height are read from built-in window, door or generic
 * parameters with a fixed priority, instance first and then type. They are returned either raw or
 * converted and rounded to project display units. These sizes drive duplicate checks against
 * existing openers, searches for a matching family type, equality tests and the creation of new
 * types inside a SubTransaction. Wall candidates for a window are found by projecting its location
 * onto wall location curves and comparing wall orientation with the window facing. Most helpers
 * swallow exceptions and return false, null, zero or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.GeometryAnalyzer;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils.SelectionFilter;
using QuadaVan.ElementUtils;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.Forms;
using QuadaVan.Revit.UnitUtilities;
using Ac.Mui;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Holds no state. Every helper except GetWindowsDoors is static, and results pass between them
    /// only through parameters and return values.
    /// </summary>
    public class CommonOpening
    {
        /// <summary>
        /// Reads the built-in parameter given by the numeric id in the cast and returns its raw
        /// double in internal units. It returns true only when the parameter exists and has double
        /// storage. A null element, a missing or non-double parameter, or any exception leaves the
        /// out value at 0 and returns false.
        /// </summary>
        public static bool GetInsullationThicknessApiUnits(Element element, out double insulationThicknes)
        {
            // The out value is set before the try so that the catch path and the false path both
            // return 0.
            insulationThicknes = 0;

            try
            {
                if (element != null)
                {
                    Parameter p = element.GetParameter((BuiltInParameter)(-1150431));

                    if (p != null && p.StorageType == StorageType.Double)
                    {
                        insulationThicknes = p.AsDouble();
                        return true;
                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// When the wall is not flipped, the instance is flipped if its facing already matches
        /// wall.Orientation. When the wall is flipped, the instance is flipped if its facing does
        /// not match. Facing and hand are always flipped together so the handedness follows the
        /// facing. A null wall does nothing. fi is dereferenced without a check, so it must not be
        /// null when a wall is given.
        /// </summary>
        public static void FlipFacingIfNeeded(FamilyInstance fi, Wall wallObj)
        {
            if (wallObj != null)
            {
                if (!wallObj.Flipped)
                {
                    
                    if (fi.FacingOrientation.IsAlmostEqualTo(wallObj.Orientation))
                    {
                        fi.flipFacing();
                        fi.flipHand();
                    }
                }
                else
                {
                    if (!fi.FacingOrientation.IsAlmostEqualTo(wallObj.Orientation))
                    {
                        fi.flipFacing();
                        fi.flipHand();
                    }
                }
            }
        }

        /// <summary>
        /// Validity is the same as the boolean parameter test in IsWallStructural.
        /// GetValidWallsForLocalWindow uses it to prune candidates when more than one wall remains.
        /// </summary>
        public static bool IsWallValid(Wall wall)
        {
            if (wall != null && IsWallStructural(wall)) return true;
            return false;
        }

        public static bool IsWallStructural(Wall wall)
        {
            // Reads a boolean built-in parameter identified by the numeric id in the cast. A null
            // wall returns false without reading anything.
            if (wall != null && wall.GetParameterValueAsBooleanNotNullable((BuiltInParameter)(-1001596))) return true;
            return false;
        }

        /// <summary>
        /// Walks the ids in list order. For each id it tries the instance parameter first and falls
        /// back to the same id on the type element, and the first parameter accepted by
        /// IsValidSizeParameter wins. Example: for a door with no WINDOW_WIDTH on the instance or
        /// its type, the loop moves on to DOOR_WIDTH. It returns null when nothing qualifies, when
        /// el is null, or when an exception occurs.
        /// </summary>
        public static Parameter GetValidBuiltinParameter(Element el, List<BuiltInParameter> parametrsByPriorty)
        {
            try
            {
                if (el != null)
                {
                    // The type element is looked up once and reused for every fallback. When it is
                    // null, only instance parameters are ever checked.
                    Element typeElement = el.GetObjectTypeAsElement(null);

                    foreach (BuiltInParameter bip in parametrsByPriorty)
                    {
                        Parameter p = el.GetParameter(bip);

                        // When the instance value is invalid and there is no type element, the
                        // else-if tests the same invalid parameter again and fails, so the loop
                        // moves to the next id.
                        if (!IsValidSizeParameter(p) && typeElement != null)
                        {
                            // search in type
                            p = typeElement.GetParameter(bip);
                            if (!IsValidSizeParameter(p))
                            {
                                continue;
                            }
                            else
                            {
                                return p;
                            }
                        }
                        else if (IsValidSizeParameter(p))
                        {
                            return p;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Accepts a parameter only when its raw double is greater than 0.01. Zero, negative and
        /// very small values are rejected. A null parameter or any exception from reading it also
        /// gives false.
        /// </summary>
        public static bool IsValidSizeParameter(Parameter p)
        {
            try
            {
                if (p != null && p.GetParameterValueAsDoubleNotNullable() > 0.01)
                {
                    return true;
                }
            }
            catch
            {

            }

            return false;
        }
        /// <summary>
        /// Width and height are resolved separately, each with window, door, generic priority, and
        /// both must resolve. returnValue never changes, so every path other than the inner return
        /// yields false.
        /// </summary>
        public static bool HasValidBuiltinWidthAndHeigthParameters(Element el)
        {
            bool returnValue = false;
            try
            {
                if (el != null)
                {
                    Parameter wpr = CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH });
                    Parameter hpr = CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT });
                    if (wpr != null && hpr != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Uses the same two lookups as HasValidBuiltinWidthAndHeigthParameters. The value check
        /// comes from IsValidSizeParameter inside GetValidBuiltinParameter.
        /// </summary>
        public static bool HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(Element el)
        {
            bool returnValue = false;
            try
            {
                if (el != null)
                {
                    Parameter wpr = CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH });
                    Parameter hpr = CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT });

                    if (wpr != null && hpr != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return returnValue;
        }
        /// <summary>
        /// For a FamilyInstance, width and height are read from the instance and from its symbol.
        /// The symbol values are used only when both instance values are exactly 0. With asApi
        /// false, each pair is replaced by GetWidthAndHeightAsProjectUnits, which repeats the
        /// lookup, converts and rounds. For a FamilySymbol, the same lookup runs without fallback
        /// and outside any try. Any other element type leaves Width and Height untouched.
        /// </summary>
        public static void GetDimensions(Element el, ref double Width, ref double Height, Document doc, bool asApi = false)
        {
            if (el is FamilyInstance)
            {
                FamilySymbol fsi = (el as FamilyInstance).Symbol;
                try
                {
                    // GetParameterValue returns an object, and the unboxing cast to double throws
                    // when it is null. The catch below then reports 0 x 0.
                    double wiValue = (double)ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    double heValue = (double)ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    // This branch is empty, so the raw internal values are kept. The else branch
                    // overwrites wiValue and heValue through out parameters with a fresh converted
                    // lookup.
                    if (asApi)
                    {
                        // hold value as double
                    }
                    else
                    {
                        // convert to project units
                        CommonOpening.GetWidthAndHeightAsProjectUnits(el, out wiValue, out heValue, doc);
                    }


                    // The symbol is read with the same priority lists. The instance lookup already
                    // falls back to type parameters id by id, so the two results can differ only
                    // in which id wins.
                    double wiValue2 = (double)ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(fsi, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    double heValue2 = (double)ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(fsi, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    if (asApi)
                    {
                        // hold value as double
                    }
                    else
                    {
                        // convert to project units
                        CommonOpening.GetWidthAndHeightAsProjectUnits(fsi, out wiValue2, out heValue2, doc);
                    }

                    // The symbol values win only when both instance values are exactly zero.
                    // Example: instance 0 x 0 and symbol 3.0 x 4.0 gives 3.0 x 4.0. Instance 0 x
                    // 2.0 keeps 0 x 2.0.
                    if (wiValue == 0 && heValue == 0)
                    {
                        Width = wiValue2;
                        Height = heValue2;
                    }
                    else
                    {
                        Width = wiValue;
                        Height = heValue;
                    }

                }
                catch (Exception)
                {
                    // Any failure in the instance branch, including a missing size parameter,
                    // reports 0 x 0 rather than leaving the caller's previous values.
                    Width = 0;
                    Height = 0;
                }
            }
            else if (el is FamilySymbol)
            {
                FamilySymbol fs = (FamilySymbol)el;

                // In the symbol path there is no try, so exceptions from the lookup or conversion
                // reach the caller.
                Width = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                Height = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                if (asApi)
                {
                    // hold value as double
                }
                else
                {
                    // convert to project units
                    CommonOpening.GetWidthAndHeightAsProjectUnits(fs, out Width, out Height, doc);
                }

            }
        }
        /// <summary>
        /// Returns raw internal values with no unit conversion or rounding.
        /// FindFamilySymbolInFamilyByApi relies on this so both sides of its comparison stay in the
        /// same units.
        /// </summary>
        public static void GetDimensionsSymbolDimensions(FamilySymbol fs, ref double w, ref double h)
        {
            w = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
            h = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));
        }

        /// <summary>
        /// Works like GetDimensions in raw internal units, but a null parameter value becomes 0
        /// instead of throwing. The symbol fallback is therefore reached when the instance has no
        /// size parameters. A FamilyInstance or FamilySymbol always gets assigned values, while any
        /// other element leaves the ref values as the caller set them. IsDimensionsEqual uses that
        /// last case as a sentinel.
        /// </summary>
        public static void GetDimensionsApiUnits(Element el, ref double Width, ref double Height, Document doc)
        {
            if (el is FamilyInstance)
            {
                FamilySymbol fsi = (el as FamilyInstance).Symbol;
                try
                {
                    object wiValue = ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    object heValue = ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    double width = 0;
                    double height = 0;

                    if (wiValue != null)
                    {
                        width = (double)wiValue;
                    }

                    if (heValue != null)
                    {
                        height = (double)heValue;
                    }

                    object wiValue2 = ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(fsi, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    object heValue2 = ParameterUtils.GetParameterValue(CommonOpening.GetValidBuiltinParameter(fsi, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    double width2 = 0;
                    double height2 = 0;

                    if (wiValue2 != null)
                    {
                        width2 = (double)wiValue2;
                    }

                    if (heValue2 != null)
                    {
                        height2 = (double)heValue2;
                    }

                    // Same fallback rule as GetDimensions. Example: instance 0 x 0 with symbol 2.5
                    // x 4.0 yields 2.5 x 4.0, while instance 2.5 x 0 is kept as 2.5 x 0.
                    if (width == 0 && height == 0)
                    {
                        Width = width2;
                        Height = height2;
                    }
                    else
                    {
                        Width = width;
                        Height = height;
                    }
                }
                catch (Exception)
                {
                    Width = 0;
                    Height = 0;
                }
            }
            else if (el is FamilySymbol)
            {
                FamilySymbol fs = (FamilySymbol)el;

                Width = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                Height = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(fs, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));
            }
        }
        /// <summary>
        /// Reads raw width and height, converts them as lengths to project units with
        /// MyUnit.CovertFromAPI, and rounds to 2 decimals with Math.Round's default
        /// midpoint-to-even rule. When the length display unit is millimetres, the rounded value is
        /// then floored to a whole number. Example: 1199.996 mm rounds to 1200.00 and stays 1200,
        /// while 1199.994 mm rounds to 1199.99 and floors to 1199. In other units 3.14159 becomes
        /// 3.14.
        /// </summary>
        private static void GetWidthAndHeightAsProjectUnits(Element el, out double width, out double height, Document doc)
        {
            Units projectUnits = doc.GetUnits();
            double wiValue = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
            double heValue = ParameterUtils.GetParameterValueAsDoubleNotNullable(CommonOpening.GetValidBuiltinParameter(el, new List<BuiltInParameter> { BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

            width = MyUnit.CovertFromAPI(doc, UnitType.UT_Length, wiValue);
            height = MyUnit.CovertFromAPI(doc, UnitType.UT_Length, heValue);

            double w = Math.Round(width, 2);
            double h = Math.Round(height, 2);

            // The display unit is read from the document's current length format options, so the
            // same raw value can come back rounded differently in projects with different unit
            // settings.
            if (doc.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits == DisplayUnitType.DUT_MILLIMETERS)
            {
                width = Math.Floor(w);
                height = Math.Floor(h);
            }
            else
            {
                width = w;
                height = h;
            }
        }
        /// <summary>
        /// Writes FAMILY_HEIGHT_PARAM and FAMILY_WIDTH_PARAM in internal units. Revit allows such
        /// changes only inside an open transaction, and any exception is swallowed. If the height
        /// write succeeds and the width write throws, the height change stays.
        /// </summary>
        public static void SetDimensions(Element el, double apiWidth, double apiHeigth)
        {
            try
            {
                if (el is FamilyInstance)
                {
                    FamilySymbol fsi = (el as FamilyInstance).Symbol;
                    if (fsi != null)
                    {
                        // When the symbol carries both size values, the type is changed, which
                        // resizes every instance of that type. Otherwise the values go onto the
                        // instance itself.
                        if (CommonOpening.IsDimensionsTypeParam(fsi))
                        {
                            fsi.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, apiHeigth);
                            fsi.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, apiWidth);
                        }
                        else
                        {
                            el.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, apiHeigth);
                            el.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, apiWidth);
                        }
                    }
                }
                else if (el is FamilySymbol)
                {
                    // The as-cast cannot give null here because the type was checked above. The
                    // null test only guards the writes.
                    FamilySymbol fsi = (el as FamilySymbol);
                    if (fsi != null)
                    {
                        fsi.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, apiHeigth);
                        fsi.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, apiWidth);
                    }
                    
                }
                else
                {
                    el.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, apiHeigth);
                    el.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, apiWidth);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Keeps only top-level family instances, those with a null SuperComponent. Null entries,
        /// elements that are not FamilyInstance and nested components are dropped. A new list is
        /// returned in the input order, and the input list is not changed.
        /// </summary>
        public static List<Element> FilterOutNestedWindows(List<Element> allLinkedWindowsRaw)
        {
            List<Element> copy = new List<Element>();

            foreach (Element el in allLinkedWindowsRaw)
            {
                if (el != null && el is FamilyInstance)
                {
                    FamilyInstance flInst = el as FamilyInstance;
                    if (flInst != null && flInst.SuperComponent == null)
                    {
                        copy.Add(el);
                    }
                }
            }



            return copy;
        }

        /// <summary>
        /// Returns true when any existing opener has the same width and height as the linked window
        /// under DoubleUtilities.IsDoublesEqual. Both are measured in project units of their own
        /// documents through GetDimensions. Position and host are ignored. An empty opener list
        /// returns false without measuring anything.
        /// </summary>
        public static bool CheckIfExistsGoodOpening(Element linkedWindow, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double allLinkedWindowsWidth = 0;
                double allLinkedWindowsHeight = 0;

                CommonOpening.GetDimensions(linkedWindow, ref allLinkedWindowsWidth, ref allLinkedWindowsHeight, linkedWindow.Document);

                foreach (Element localWindow in existingOpeners)
                {
                    double localWindowWidth = 0;
                    double localWindowHeight = 0;
                    CommonOpening.GetDimensions(localWindow, ref localWindowWidth, ref localWindowHeight, localWindow.Document);

                    if (DoubleUtilities.IsDoublesEqual(allLinkedWindowsWidth, localWindowWidth) && DoubleUtilities.IsDoublesEqual(localWindowHeight,allLinkedWindowsHeight))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only considers openers hosted by hostElement, matched by Id. Each candidate's location
        /// point and insertionPoint are projected onto a copy of the host's location curve, and the
        /// two projections must agree within 0.0001 per coordinate before sizes are compared. A
        /// null projection of insertionPoint returns false. A candidate without a location point or
        /// projection is skipped.
        /// </summary>
        public static bool CheckIfExistsGoodOpening(Element linkedWindow, XYZ insertionPoint, Element hostElement, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double allLinkedWindowsWidth = 0;
                double allLinkedWindowsHeight = 0;

                CommonOpening.GetDimensions(linkedWindow, ref allLinkedWindowsWidth, ref allLinkedWindowsHeight, linkedWindow.Document);

                Curve locationCurve = hostElement.GetLocationCurveCurveAsCopy();
                XYZ projectedPointOnCurve = locationCurve.GetPointProjectedPerpendicular(insertionPoint);

                if (projectedPointOnCurve != null)
                {


                    foreach (Element localWindow in existingOpeners)
                    {
                        FamilyInstance fi = localWindow as FamilyInstance;
                        if (fi != null && hostElement != null && fi.Host != null && fi.Host.Id == hostElement.Id)
                        {
                            XYZ localWindowInstertionPoint = fi.GetLocationPointPoint();
                            if (localWindowInstertionPoint != null)
                            {
                                XYZ projectedPointOnCurveLocalWindow = locationCurve.GetPointProjectedPerpendicular(localWindowInstertionPoint);
                                if (projectedPointOnCurveLocalWindow != null)
                                {
                                    if (projectedPointOnCurveLocalWindow.IsTwoPointsEqualByDoubleComparison(projectedPointOnCurve, 0.0001))
                                    {
                                        double localWindowWidth = 0;
                                        double localWindowHeight = 0;
                                        CommonOpening.GetDimensions(localWindow, ref localWindowWidth, ref localWindowHeight, localWindow.Document);

                                        if (DoubleUtilities.IsDoublesEqual(allLinkedWindowsWidth, localWindowWidth) && DoubleUtilities.IsDoublesEqual(localWindowHeight, allLinkedWindowsHeight))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Like the size-only overload, but only openers hosted by hostElement, matched by Id, are
        /// compared. Their position on the host is not checked.
        /// </summary>
        public static bool CheckIfExistsGoodOpening(Element linkedWindow, Element hostElement, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double allLinkedWindowsWidth = 0;
                double allLinkedWindowsHeight = 0;

                CommonOpening.GetDimensions(linkedWindow, ref allLinkedWindowsWidth, ref allLinkedWindowsHeight, linkedWindow.Document);

                foreach (Element localWindow in existingOpeners)
                {
                    FamilyInstance fi = localWindow as FamilyInstance;
                    if (fi != null && hostElement != null && fi.Host != null && fi.Host.Id == hostElement.Id)
                    {

                        double localWindowWidth = 0;
                        double localWindowHeight = 0;

                        CommonOpening.GetDimensions(localWindow, ref localWindowWidth, ref localWindowHeight, localWindow.Document);

                        if (DoubleUtilities.IsDoublesEqual(allLinkedWindowsWidth, localWindowWidth) && DoubleUtilities.IsDoublesEqual(localWindowHeight, allLinkedWindowsHeight))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only when foundType is null. It duplicates openingFs inside a SubTransaction, which
        /// Revit allows only inside an already started Transaction. Width and heigth are in project
        /// units and are converted to internal units before being written. The regeneration at the
        /// end runs even when a type was passed in and nothing was created.
        /// </summary>
        public static void CreateNewType(Document currentDocument, FamilySymbol openingFs, Forms.NewTypeNaming ntn, ref string lastSymbol, Element linkedWindow, double width, double heigth, ref FamilySymbol foundType)
        {
            // make new type with new dimensions
            if (foundType == null)
            {
                SubTransaction t2 = new SubTransaction(currentDocument);
                t2.Start();

                string newtTypeName = "";

                if (ntn == null)
                {
                    // Without naming options, the name comes from
                    // CategoryBrowserController.FormatDefaultName based on the source and linked
                    // window, with 0 passed for both size arguments.
                    newtTypeName = CategoryBrowserController.FormatDefaultName(openingFs, linkedWindow, openingFs.Family, currentDocument, 0, 0);
                }
                else
                {
                    // lastSymbol is a ref, so the caller's counter persists across calls. It is
                    // stepped with getNextSymbolFromSymbol until isValidSymbol accepts it for this
                    // family, then stepped once more after use so the next call starts past the
                    // symbol just taken.
                    while (!ElementNamingUtils.isValidSymbol(ntn.Separator, lastSymbol, openingFs.Family))
                    {
                        lastSymbol = StringUtils.getNextSymbolFromSymbol(lastSymbol);
                    }

                    newtTypeName = ntn.Name + ntn.Separator + lastSymbol;
                    lastSymbol = StringUtils.getNextSymbolFromSymbol(lastSymbol);
                }

                // When the name is taken in the family, a numeric suffix is appended. Example: if
                // "Opening" and "Opening 1" exist, the new type becomes "Opening 2".
                if (FamilySymbolUtilities.IsFamilyTypeNameValid(newtTypeName, openingFs.Family))
                {
                    foundType = openingFs.Duplicate(newtTypeName) as FamilySymbol;
                }
                else
                {
                    int i = 1;
                    string newtTypeName2 = newtTypeName;
                    newtTypeName2 = newtTypeName2 + " " + i;
                    while (!FamilySymbolUtilities.IsFamilyTypeNameValid(newtTypeName2, openingFs.Family))
                    {
                        // The name is rebuilt from the base on every pass, so suffixes give "Name
                        // 2" rather than "Name 1 2".
                        newtTypeName2 = newtTypeName;
                        i = i + 1;
                        newtTypeName2 = newtTypeName2 + " " + i;
                    }

                    foundType = openingFs.Duplicate(newtTypeName2) as FamilySymbol;
                }

                try
                {
                    // Revit requires a symbol to be active before instances of it can be placed. A
                    // failure here is swallowed and the type is still returned.
                    if (!foundType.IsActive) foundType.Activate();
                }
                catch
                {

                }

                try
                {
                    // A failed commit is swallowed, and the parameter writes below still run on
                    // foundType.
                    t2.Commit();
                }
                catch
                {

                }

                // using common method so rounding will be same as in final window size
                double wii1 = MyUnit.CovertToAPI(width, currentDocument, UnitType.UT_Length);
                double hh1 = MyUnit.CovertToAPI(heigth, currentDocument, UnitType.UT_Length);

                // Both the door and window variants of each size are written, so the type gets its
                // size whichever of these parameters the family defines.
                foundType.SetParameterValue(BuiltInParameter.DOOR_HEIGHT, hh1);
                foundType.SetParameterValue(BuiltInParameter.WINDOW_HEIGHT, hh1);

                foundType.SetParameterValue(BuiltInParameter.DOOR_WIDTH, wii1);
                foundType.SetParameterValue(BuiltInParameter.WINDOW_WIDTH, wii1);
            }

            ElementUtils.DocumentRefreshUtils.RegenerateDocument(currentDocument);
        }

        /// <summary>
        /// Uses the same flow as CreateNewType, but the name comes from FormatDefaultName with the
        /// given sizes, and width and heigth are written unchanged. Callers must therefore pass
        /// internal units. The name suffixing and activation rules are the same as in
        /// CreateNewType.
        /// </summary>
        public static void CreateNewTypeOfPredefinedWH(Document currentDocument, FamilySymbol openingFs, double width, double heigth, ref FamilySymbol foundType)
        {
            // make new type with new dimensions
            if (foundType == null)
            {
                SubTransaction t2 = new SubTransaction(currentDocument);
                t2.Start();

                string newtTypeName = "";

                newtTypeName = CategoryBrowserController.FormatDefaultName(openingFs, openingFs.Family, currentDocument, width, heigth);



                if (FamilySymbolUtilities.IsFamilyTypeNameValid(newtTypeName, openingFs.Family))
                {
                    foundType = openingFs.Duplicate(newtTypeName) as FamilySymbol;
                }
                else
                {
                    int i = 1;
                    string newtTypeName2 = newtTypeName;
                    newtTypeName2 = newtTypeName2 + " " + i;
                    while (!FamilySymbolUtilities.IsFamilyTypeNameValid(newtTypeName2, openingFs.Family))
                    {
                        newtTypeName2 = newtTypeName;
                        i = i + 1;
                        newtTypeName2 = newtTypeName2 + " " + i;
                    }

                    foundType = openingFs.Duplicate(newtTypeName2) as FamilySymbol;
                }

                try
                {
                    if (!foundType.IsActive) foundType.Activate();
                }
                catch
                {

                }

                try
                {
                    t2.Commit();
                }
                catch
                {

                }

                // Unlike CreateNewType, no conversion happens before these writes.
                foundType.SetParameterValue(BuiltInParameter.DOOR_HEIGHT, heigth);
                foundType.SetParameterValue(BuiltInParameter.WINDOW_HEIGHT, heigth);

                foundType.SetParameterValue(BuiltInParameter.DOOR_WIDTH, width);
                foundType.SetParameterValue(BuiltInParameter.WINDOW_WIDTH, width);

            }

            ElementUtils.DocumentRefreshUtils.RegenerateDocument(currentDocument);
        }

        /// <summary>
        /// Collects window and door instances, not types, from every document in the list and
        /// concatenates them in list order. Nested components are then removed by
        /// FilterOutNestedWindows. An empty list gives an empty result.
        /// </summary>
        public static List<Element> GetAllLinkedWindowsAndDoors(List<DocumentInfo> LinkedDocumentInformationData)
        {
            List<Element> allInteractableWindows = new List<Element>();

            foreach (DocumentInfo di in LinkedDocumentInformationData)
            {
                //Find Windows
                FilteredElementCollector windowCollectorGeometricCollector = new FilteredElementCollector(di.Doc);
                // One multicategory filter covers windows and doors in a single collector pass for
                // each document.
                ElementMulticategoryFilter windowFilter = new ElementMulticategoryFilter(new List<BuiltInCategory> { BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors });
                IList<Element> atiTemp = windowCollectorGeometricCollector.WherePasses(windowFilter).WhereElementIsNotElementType().ToList();

                allInteractableWindows.AddRange(atiTemp);
            }

            return FilterOutNestedWindows(allInteractableWindows);
        }

        /// <summary>
        /// Uses the current selection filtered to window and door categories. If that is empty, it
        /// asks the user to pick one window or door, selects it, and reads the selection again so
        /// the result goes through the same category filtering. If nothing is picked, the list
        /// stays empty.
        /// </summary>
        private void GetWindowsDoors(UIDocument uiDocument, out List<Element> selectedWindowsDoors)
        {
            selectedWindowsDoors = SelectionUtils.GetElementsFromSelection(uiDocument, new List<int>() { (int)BuiltInCategory.OST_Windows, (int)BuiltInCategory.OST_Doors });

            if (selectedWindowsDoors.Count == 0)
            {
                ISelectionFilter wallSelFilter = new QuadaVan.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors }, false);

                Element el = SelectionUtils.PromptUserToSelectInModel(uiDocument, ObjectType.Element, wallSelFilter, Localization.GetString("messageSelectFileOrElements"), true);

                if (el != null)
                {
                    SelectionUtils.SelectElement(uiDocument, el, true);
                    selectedWindowsDoors = SelectionUtils.GetElementsFromSelection(uiDocument, new List<int>() { (int)BuiltInCategory.OST_Windows, (int)BuiltInCategory.OST_Doors });
                }

            }
        }

        /// <summary>
        /// Returns true when the symbol exposes both FAMILY_WIDTH_PARAM and FAMILY_HEIGHT_PARAM
        /// with values. SetDimensions treats that as the sizes being type-driven. A null symbol
        /// gives false.
        /// </summary>
        public static bool IsDimensionsTypeParam(FamilySymbol openingFs)
        {
            if (openingFs != null)
            {
                Parameter widthParameter = openingFs.GetParameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
                Parameter heigthParameter = openingFs.GetParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);

                if (widthParameter != null && heigthParameter != null && widthParameter.HasValue && heigthParameter.HasValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first symbol in the family whose project-unit width and height, rounded and
        /// floored by GetWidthAndHeightAsProjectUnits, are each within 0.0001 of the required
        /// values. It returns null if none matches. The required sizes must use the same rounding.
        /// Example: in millimetres, a required 1200 matches a symbol whose converted width is
        /// 1199.996, because that value becomes 1200.
        /// </summary>
        public static FamilySymbol FindFamilySymbolInFamily(Family assemblyFamily, double requiredWidth, double requiredHeight, Document doc)
        {
            // Find existing family symbols with needed width and heigth
            FamilySymbol closestMatchSofar = null;

            foreach (FamilySymbol fs in assemblyFamily.Symbols())
            {
                double wiValue2 = (double)fs.GetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM);
                double heValue2 = (double)fs.GetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM);

                // The comparison uses only the out values from this call, which repeats the
                // window, door, generic lookup and converts the result.
                CommonOpening.GetWidthAndHeightAsProjectUnits(fs, out wiValue2, out heValue2, doc);

                FilteredElementCollector elementCollectorGeometricCollector = new FilteredElementCollector(doc);

                if (Math.Abs(requiredWidth - wiValue2) <= 0.0001 && Math.Abs(requiredHeight - heValue2) <= 0.0001)
                {
                    closestMatchSofar = fs;
                    break;
                }
            }

            if (closestMatchSofar != null)
            {

                return closestMatchSofar;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Compares raw internal widths and heights from GetDimensionsSymbolDimensions using
        /// DoubleUtilities.IsDoublesEqual, so the required sizes must be in internal units. The
        /// first matching symbol is returned, or null if none matches.
        /// </summary>
        public static FamilySymbol FindFamilySymbolInFamilyByApi(Family assemblyFamily, double requiredWidth, double requiredHeight, Document doc)
        {
            // Find existing family symbols with needed width and heigth
            FamilySymbol closestMatchSofar = null;

            foreach (FamilySymbol fs in assemblyFamily.Symbols())
            {
                double wiValue2 = 0;
                double heValue2 = 0;
                CommonOpening.GetDimensionsSymbolDimensions(fs, ref wiValue2, ref heValue2);

                FilteredElementCollector elementCollectorGeometricCollector = new FilteredElementCollector(doc);

                if (DoubleUtilities.IsDoublesEqual(requiredWidth, wiValue2) && DoubleUtilities.IsDoublesEqual(requiredHeight, heValue2))
                {
                    closestMatchSofar = fs;
                    break;
                }
            }

            if (closestMatchSofar != null)
            {

                return closestMatchSofar;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Maps the window's location and facing from link coordinates into host coordinates
        /// through the instance transform. The point is projected onto each wall's location curve.
        /// A wall is kept when its orientation is parallel or antiparallel to the facing within
        /// 0.0001 per coordinate, and the horizontal distance to the projection is below distance,
        /// given in internal units with a default of 5. linkedWindow is cast to FamilyInstance
        /// without a check. With onlyNearest, one closest wall is returned. With no match, the list
        /// is empty.
        /// </summary>
        public static List<Wall> GetValidWallsForLinkedWindow(IList<Wall> walls, Instance instance, Element linkedWindow, double distance = 5, bool onlyNearest = false)
        {
            List<Tuple<double, Wall>> foundWalls = new List<Tuple<double, Wall>>();

            if (walls != null && walls.Count > 0)
            {
                if (linkedWindow != null)
                {
                    XYZ lpWindowInLinkCoords = linkedWindow.GetLocationPointPoint();
                    // With a null instance, the null-conditional chain yields null and the link
                    // coordinates are used as they are, which suits walls and windows from the
                    // same document.
                    XYZ lpWindow = instance?.GetTransform().OfPoint(lpWindowInLinkCoords) ?? lpWindowInLinkCoords;
                    XYZ facingWindow = instance?.GetTransform().OfVector(((FamilyInstance)linkedWindow).FacingOrientation).Normalize() ?? ((FamilyInstance)linkedWindow).FacingOrientation.Normalize();



                    foreach (Wall wall in walls)
                    {
                        Curve c = wall.GetLocationCurveCurve();

                        if (c != null)
                        {
                            XYZ projectedPoint = c.GetPointProjected(lpWindow);


                            if (projectedPoint != null && facingWindow != null)
                            {
                                if (wall.Orientation.IsTwoPointsEqualByDoubleComparison(facingWindow, 0.0001) ||
                                    wall.Orientation.IsTwoPointsEqualByDoubleComparison(facingWindow.Negate(), 0.0001)
                                    )
                                {
                                    // Both points are flattened to Z = 0, so the window's
                                    // elevation does not count. Example: window at (3,4,10) and
                                    // projection at (0,4,0) give a distance of 3.
                                    double dist = ((PointUtils.GetXYZWithZ(projectedPoint, 0)).DistanceTo(PointUtils.GetXYZWithZ(lpWindow, 0)));

                                    if (dist < distance)
                                    {
                                        foundWalls.Add(Tuple.Create<double, Wall>(dist, wall));
                                    }
                                }
                            }
                        }
                    }
                }

            }

            if (!foundWalls.IsNullOrEmptyIList())
            {
                if (onlyNearest)
                {
                    double smallestDist = foundWalls.Min(x => x.Item1);
                    // Find returns the first entry within IsDoublesEqual tolerance of the minimum,
                    // so ties keep the earliest wall in input order.
                    foundWalls = new List<Tuple<double, Wall>>() { foundWalls.Find(x => DoubleUtilities.IsDoublesEqual(x.Item1, smallestDist)) };
                }

                return foundWalls.Select(x => x.Item2).ToList();
            }

            return new List<Wall>();
        }

        /// <summary>
        /// Picks walls in front of or behind a window in the same document. A wall is a candidate
        /// when the horizontal vector from the window location to its projection on the wall curve
        /// is zero length, or matches the facing or its negation. The window's own host is removed.
        /// If more than one wall remains, only IsWallValid walls are kept. If more than one still
        /// remains, the nearest wall that passes the facing test alone is returned. Otherwise the
        /// remaining list is returned, whether empty, one wall or several.
        /// </summary>
        public static List<Wall> GetValidWallsForLocalWindow(IList<Wall> walls, Element localWindow)
        {
            List<Wall> foundWalls = new List<Wall>();

            if (walls != null && walls.Count > 0)
            {
                if (localWindow != null)
                {
                    XYZ lpWindow = localWindow.GetLocationPointPoint();
                    XYZ facingWindow = ((FamilyInstance)localWindow).FacingOrientation;

                    foreach (Wall wall in walls)
                    {
                        Curve c = wall.GetLocationCurveCurve();

                        if (c != null)
                        {
                            XYZ projectedPoint = c.GetPointProjected(lpWindow);
                            if (projectedPoint != null)
                            {
                                // The projection gets the window's Z, so the vector has no
                                // vertical part and only plan direction is compared with the
                                // facing.
                                XYZ projectedPointReset = new XYZ(projectedPoint.X, projectedPoint.Y, lpWindow.Z);
                                XYZ vector = VectorUtils.GetVector(lpWindow, projectedPointReset);

                                if (vector != null)
                                {
                                    // A zero-length vector means the window point lies on the
                                    // wall's curve in plan, so the wall counts even though no
                                    // direction can be compared.
                                    if (vector.IsZeroLength() || facingWindow.IsAlmostEqualTo(vector) || facingWindow.IsAlmostEqualTo(vector.Negate()))
                                    {
                                        foundWalls.Add(wall);
                                    }
                                }
                            }
                        }
                    }

                    Element hostLocalWindow = localWindow.GetHostElement();
                    if (hostLocalWindow != null)
                    {
                        try
                        {
                            // The host is removed by Id, so only walls other than the one the
                            // window sits in are returned.
                            foundWalls.RemoveAll(x => x.Id == hostLocalWindow.Id);
                        }
                        catch
                        {

                        }
                    }

                    if (foundWalls.Count > 1)
                    {
                        try
                        {
                            // The IsWallValid filter runs only when there is ambiguity. A single
                            // non-valid candidate is kept as it is.
                            foundWalls.RemoveAll(x => !IsWallValid(x));
                        }
                        catch
                        {

                        }

                    }

                    if (foundWalls.Count > 1)
                    {
                        try
                        {
                            // The projection is recomputed for each wall, and only walls whose
                            // vector matches the facing or its negation pass. Zero-length vectors
                            // fail that test. The query is deferred, so Count() and First() each
                            // enumerate it, and an exception during enumeration is caught below,
                            // leaving foundWalls unchanged.
                            var openingWall = foundWalls
                            .Select(wall => new { wall, projectedPoint = wall.GetLocationCurveCurve().GetPointProjected(lpWindow) })
                            .Select(ap => new { ap, projectedPointReset = new XYZ(ap.projectedPoint.X, ap.projectedPoint.Y, lpWindow.Z) })
                            .Select(aph => new { aph, vector = VectorUtils.GetVector(lpWindow, aph.projectedPointReset) })
                            .Where(a => a.vector.IsAlmostEqualTo(facingWindow) || a.vector.IsAlmostEqualTo(facingWindow.Negate()))
                            .Select(a => new { a, distane = lpWindow.DistanceTo(a.aph.projectedPointReset) })
                            .OrderBy(a => a.distane)
                            .Select(a => a.a.aph.ap.wall);

                            if (openingWall != null && openingWall.Count() > 0)
                            {
                                return new List<Wall>() { openingWall.First() };
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }

            return foundWalls;
        }

        /// <summary>
        /// Keeps window and door elements whose UniqueId appears in no OpeningInfo, either as
        /// openingUID or as formOpeningFromUID. Elements already tied to an opening record on
        /// either side are therefore dropped. Null and uncategorized elements are also dropped.
        /// Each element scans the opening list up to twice.
        /// </summary>
        public static List<Element> FilterOutOpeningInfo(List<Element> localFileWindowsDoors, List<OpeningInfo> allOpenings)
        {
            List<Element> copy = new List<Element>();

            foreach (Element el in localFileWindowsDoors)
            {
                if (el != null)
                {
                    if (el.Category != null)
                    {
                        if (el.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows || el.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                        {
                            if (!allOpenings.Any(x => x.openingUID == el.UniqueId) &&
                                !allOpenings.Any(x => x.formOpeningFromUID == el.UniqueId)
                                )
                            {
                                copy.Add(el);
                            }
                        }
                    }
                }
            }

            return copy;
        }



        /// <summary>
        /// Creates a temporary 3D view, because ReferenceIntersector needs one, and casts a ray
        /// from startPoint along dirVec. It keeps only hits on hostElementId. Two hits give their
        /// midpoint, for example (0,0,0) and (0.5,0,0) give (0.25,0,0). One hit is returned as it
        /// is. Any other count, or any exception, gives null.
        /// </summary>
        public static XYZ FindIntersections(Document doc, int hostElementId, XYZ startPoint, XYZ dirVec)
        {


            try
            {
                XYZ viewDirection = new XYZ(1, 0, 0);
                // Revit throws when a Transaction starts while another is open in the document.
                // That exception is swallowed, so inside a caller's transaction this returns null.
                Transaction t = new Transaction(doc, "name");
                try
                {
                    t.Start();

                    View3D v3d = ViewUtils.NewView3D(doc, viewDirection);

                    ReferenceIntersector ref3Dtoo = new ReferenceIntersector(v3d);
                    IList<ReferenceWithContext> alleRes = ref3Dtoo.Find(startPoint, dirVec);

                    List<XYZ> intersections = new List<XYZ>();

                    foreach (ReferenceWithContext res in alleRes)
                    {
                        Reference refer = res.GetReference();
                        if (refer != null && refer.ElementId != null && refer.ElementId.IntegerValue == hostElementId && refer.GlobalPoint != null)
                        {
                            intersections.Add(refer.GlobalPoint);
                        }
                    }

                    if (intersections.Count == 2)
                    {
                        return (intersections[0] + intersections[1]) / 2;
                    }
                    else if (intersections.Count == 1)
                    {
                        return intersections[0];
                    }
                }
                finally
                {
                    // The rollback runs even on the early returns above, so the temporary view
                    // never stays in the model.
                    t.RollBack();
                }
            }
            catch
            {

            }

            

            return null;
        }

        /// <summary>
        /// Returns the Parameters list of the entry with the most items. The strict greater-than
        /// keeps the earlier entry on ties. Null entries and null lists are skipped. The entry's
        /// own list object is returned and not a copy. Null input, empty input or only empty lists
        /// give a new empty list.
        /// </summary>
        public static List<CORvtSelectedGroupParameters> GetLongestParameterList(List<PelreLia_CutOut> list)
        {
            List<CORvtSelectedGroupParameters> usedParam = new List<CORvtSelectedGroupParameters>();

            if (list != null && list.Count > 0)
            {

                int maxi = 0;

                foreach(PelreLia_CutOut aco in list)
                {
                    if (aco != null)
                    {
                        if (aco.ElementPair.Main.Parameters != null)
                            if (aco.ElementPair.Main.Parameters.Count > maxi)
                            {
                                maxi = aco.ElementPair.Main.Parameters.Count;
                                usedParam = aco.ElementPair.Main.Parameters;
                            }
                    }

                }
            }

            return usedParam;
        }

        /// <summary>
        /// Same selection rule as GetLongestParameterList, applied to ExportParameters.
        /// </summary>
        public static List<ParameterInfo> GetLongestParameterListParameterInfo(List<PelreLia_CutOut> list)
        {
            List<ParameterInfo> usedParam = new List<ParameterInfo>();

            if (list != null && list.Count > 0)
            {

                int maxi = 0;

                foreach (PelreLia_CutOut aco in list)
                {
                    if (aco != null)
                    {
                        if (aco.ElementPair.Main.ExportParameters != null)
                            if (aco.ElementPair.Main.ExportParameters.Count > maxi)
                            {
                                maxi = aco.ElementPair.Main.ExportParameters.Count;
                                usedParam = aco.ElementPair.Main.ExportParameters;
                            }
                    }

                }
            }

            return usedParam;
        }

        /// <summary>
        /// Measures both elements in raw internal units with GetDimensionsApiUnits, so elements
        /// from documents with different display units can still be compared. The widths start at
        /// -1, and GetDimensionsApiUnits leaves them there for elements that are neither
        /// FamilyInstance nor FamilySymbol. The extra check on first_w then stops two such elements
        /// from comparing equal. Null arguments or exceptions return false.
        /// </summary>
        public static bool IsDimensionsEqual(Element first, Element second)
        {
            try
            {
                if (first != null && second != null)
                {
                    double first_w = -1;
                    double first_h = -1;
                    CommonOpening.GetDimensionsApiUnits(first, ref first_w, ref first_h, first.Document);

                    double second_w = -1;
                    double second_h = -1;
                    CommonOpening.GetDimensionsApiUnits(second, ref second_w, ref second_h, second.Document);

                    if (DoubleUtilities.IsDoublesEqual(first_w, second_w) &&
                        DoubleUtilities.IsDoublesEqual(first_h, second_h) && first_w != -1)
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }

            return false;
        }
    }
}
