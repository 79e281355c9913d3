/*
 * Computes elevations and plan coordinates of Revit elements in three frames: internal project
 * coordinates, shared coordinates, and heights measured against a level or the level above it.
 * Family instances in the structural or architectural column categories are measured from their
 * base and top level parameters plus offsets. Every other element falls back to its model bounding
 * box. Shared values come from the ProjectPosition read for the point (0,0,0): its Elevation is
 * added to Z, and plan points are rotated by its Angle and shifted by EastWest and NorthSouth.
 * Most failures end in 0, null or an empty string rather than an exception, and text output relies
 * on a temporary length parameter that the constructor can create.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Element-based elevation methods read from element.Document, while the point-based shared
    /// conversions and the text formatting go through the active UI document held here.
    /// </summary>
    public class CalculateCoordinates
    {
        /// <summary>
        /// Gives access to the active document and to the application factory used to build a
        /// category set.
        /// </summary>
        Autodesk.Revit.UI.UIApplication _application;
        /// <summary>
        /// True only when the constructor was asked to set up the temporary parameter and
        /// SetTmpLengthParameter reported success; while it is false, CalculateCoordinatess returns
        /// an empty string.
        /// </summary>
        bool _isSetTmpLengthParameter;
        /// <summary>
        /// Name of the length parameter on project information that CalculateCoordinatess writes
        /// values into, so AsValueString can format them in the document's length units.
        /// </summary>
        string _tmpLengthParameterName = "BID_Tmp_Length";
            
        public CalculateCoordinates(Autodesk.Revit.UI.UIApplication revitApplication, bool setLengthParameter)
        {
            _application = revitApplication;

            // Creating the parameter is optional; callers that only need numeric results skip it
            // and leave the flag false.
            if (setLengthParameter)
            {
                _isSetTmpLengthParameter = SetTmpLengthParameter();
            }
        }

        public double CalculateSharedElevationBottomBoundingBox(Element element)
        {
            // Passing null asks for the model-space bounding box rather than one for a view; it is
            // null for elements without geometry, and the method then returns 0.
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                // The project position read for the internal origin supplies the shared elevation
                // offset. Adding it turns the internal Z of the box bottom into a shared
                // elevation, for example Elevation 100 and Min.Z 3 give 103.
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

                return pp.Elevation + boundingBox.Min.Z;
            }

            return 0;
        }

        public double CalculateSharedElevationTopBoundingBox(Element element)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

                // Same as the bottom variant but using the top face of the box.
                return pp.Elevation + boundingBox.Max.Z;
            }

            return 0;
        }

        public double CalculateSharedElevationTop(Element element)
        {
            // Only family instances in the structural or architectural column categories use level
            // parameters; anything else, including instances with no category, falls back to the
            // bounding box.
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        return CalculateSharedElevationTopColumns(element);
                    }
                }
            }

            return CalculateSharedElevationTopBoundingBox(element);
        }

        public double CalculateSharedElevationCenter(Element element)
        {
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns 
                        || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        // Columns report the midpoint between their base and top constraints
                        // rather than the bounding box centre.
                        return CalculateSharedElevationCenterColumns(element);
                    }
                }
            }

            return CalculateSharedElevationCenterBoundingBox(element);
        }

        public double CalculateSharedElevationCenterColumns(Element element)
        {
            XYZ zeroPoint = new XYZ(0, 0, 0);
            ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

            // Project-space midpoint shifted by the shared elevation; when the inner call fails it
            // yields 0, so the result becomes the bare shared elevation.
            return CalculateProjectElevationCenterColumns(element) + pp.Elevation;
        }

        public double CalculateProjectElevationCenterColumns(Element element)
        {
            try
            {
                // Base and top constraints are read as level ids and resolved to Level objects; if
                // either is not a Level, the cast gives null and the exception that follows is
                // swallowed, so the method returns 0.
                ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                ElementId levelIdTop = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                Level topLevel = CollectorUtils.GetElement(element.Document, levelIdTop) as Level;

                double offsetBase = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                double offsetTop = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);

                // Averages both constrained heights, ((base+offsetBase)+(top+offsetTop))/2.
                // Example: base level 0, top level 10, offsets 1 and -1 give 5 + 0 = 5.
                return (baseLevel.Elevation + topLevel.Elevation) / 2 + (offsetBase + offsetTop) / 2;
            }
            catch (Exception e)
            {
                
            }

            return 0;
        }

        public double CalculateSharedElevationCenterBoundingBox(Element element)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

                // Midpoint of the box height in internal Z, then shifted; Min.Z 2, Max.Z 8 and
                // Elevation 100 give 105.
                return pp.Elevation + (boundingBox.Max.Z + boundingBox.Min.Z) / 2;
            }

            return 0;
        }

        public double CalculateSharedElevationBottomColumns(Element element)
        {
            XYZ zeroPoint = new XYZ(0, 0, 0);
            ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

            // Base level elevation plus base offset, moved into shared elevation by the origin's
            // project position.
            return CalculateProjectElevationBottomColumns(element) + pp.Elevation;
        }

        public double CalculateSharedElevationTopColumns(Element element)
        {
            XYZ zeroPoint = new XYZ(0, 0, 0);
            ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

            // Top level elevation plus top offset, moved into shared elevation the same way.
            return CalculateProjectElevationTopColumns(element) + pp.Elevation;
        }

        public double CalculateSharedElevationBottomByLocationPoint(Element element)
        {
            XYZ zeroPoint = new XYZ(0, 0, 0);
            ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

            double sharedElevation = pp.Elevation;

            XYZ point = null;

            // Point-based families use the Z of their insertion point, and elements without a
            // LocationPoint use the bottom of their model bounding box instead; the shared
            // elevation is added to either.
            LocationPoint locPoint = element.Location as LocationPoint;

            if (locPoint == null)
            {
                point = element.get_BoundingBox(null).Min;
            }
            else
            {
                point = locPoint.Point;
            }

            sharedElevation += point.Z;

            return sharedElevation;
        }

        /// <summary>
        /// Columns take their base constraint and all other elements the bounding box bottom;
        /// unlike the ByLocationPoint variant, no insertion point is consulted.
        /// </summary>
        public double CalculateSharedElevationBottom(Element element)
        {
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns
                        || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        return CalculateSharedElevationBottomColumns(element);
                    }
                }
            }

            return CalculateSharedElevationBottomBoundingBox(element);
        }

        public double CalculateProjectElevationTopByLocationPoint(Element element)
        {
            // The bottom follows the column or bounding-box rule, so for columns it is the base
            // constraint, not the insertion point.
            double bottom = CalculateProjectElevationBottom(element);
            double width = 0;
            double height = 0;

            // GetWidthAndHeight is an extension that fills both values by reference; they start at
            // 0, so a family it cannot size keeps height 0.
            if (element is FamilyInstance)
            {
                (element as FamilyInstance).GetWidthAndHeight(ref width, ref height);

                // A height below 0.001 internal units is treated as unknown and the box top is
                // used instead; if the box is also missing, the result falls through to bottom
                // plus that tiny height.
                if (Math.Abs(height) < 0.001)
                {
                    BoundingBoxXYZ box = element.get_BoundingBox(null);

                    if (box != null)
                        return box.Max.Z;
                }
            }

            // Elements that are not family instances reach here with height 0, so their result
            // equals the bottom elevation.
            return bottom + height;
        }

        public double CalculateProjectElevationTop(Element element)
        {
            // Project variants mirror the shared ones but omit the ProjectPosition elevation, so
            // results stay in internal Z.
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns
                        || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        return CalculateProjectElevationTopColumns(element);
                    }
                }
            }
            return CalculateProjectElevationTopBoundingBox(element);
        }

        public double CalculateProjectElevationCenter(Element element)
        {
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns
                        || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        return CalculateProjectElevationCenterColumns(element);
                    }
                }
            }

            return CalculateProjectElevationCenterBoundingBox(element);
        }

        public double CalculateProjectElevationCenterBoundingBox(Element element)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                // Midpoint of the box in internal Z, with no shared offset applied.
                return (boundingBox.Max.Z + boundingBox.Min.Z) / 2;
            }

            return 0;
        }
        
        public double CalculateProjectElevationBottomColumns(Element element)
        {
            // Returns the raw internal value; any failure to read the base level or its offset
            // yields 0, which cannot be told apart from a column sitting at 0 on a level at 0.
            try
            {
                ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                double offset = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
              
                return baseLevel.Elevation + offset;
            }
            catch (Exception e)
            {
            }

            return 0;

        }

        /// <summary>
        /// Static form of the same base level plus offset rule, usable without creating an instance
        /// or its temporary parameter.
        /// </summary>
        public static double CalculateProjectElevationBottomColumnsS(Element element)
        {
            try
            {
                ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                double offset = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);

                return baseLevel.Elevation + offset;
            }
            catch (Exception e)
            {
            }

            return 0;

        }

        public XYZ CalculateProjectCoordinatesColumns(Element element)
        {
            try
            {
                // Only point-based columns are handled. X and Y come from the insertion point and
                // Z is replaced by base level elevation plus offset, so the point sits at the
                // constrained bottom; any other location or a failed level lookup returns null.
                if (element.Location != null && element.Location is Autodesk.Revit.DB.LocationPoint)
                {
                    XYZ point = (element.Location as Autodesk.Revit.DB.LocationPoint).Point;
                    ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                    Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                    double offset = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                    double z = baseLevel.Elevation + offset;

                    return new XYZ(point.X, point.Y, z);
                }
            }
            catch (Exception e)
            {
            }

            return null;
        }

        public double CalculateProjectElevationTopColumns(Element element)
        {
            try
            {
                // Despite the variable names this reads the top level constraint and top offset,
                // giving the column's constrained top.
                ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                double offset = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);

                return baseLevel.Elevation + offset;
            }
            catch (Exception e)
            {
            }

            return 0;
        }

        /// <summary>
        /// Static form of the top level plus top offset rule, returning 0 on any failure.
        /// </summary>
        public static double CalculateProjectElevationTopColumnsS(Element element)
        {
            try
            {
                ElementId levelIdBase = element.GetParameterValueAsElementId(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                Level baseLevel = CollectorUtils.GetElement(element.Document, levelIdBase) as Level;

                double offset = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);

                return baseLevel.Elevation + offset;
            }
            catch (Exception e)
            {
            }

            return 0;
        }

        public double CalculateProjectElevationBottomByLocationPoint(Element element)
        {
            XYZ zeroPoint = new XYZ(0, 0, 0);

            double projectElevation = 0;

            XYZ point = null;

            // Returns internal Z only: the LocationPoint Z, or the bounding box Min.Z when the
            // element has no LocationPoint.
            LocationPoint locPoint = element.Location as LocationPoint;

            if (locPoint == null)
            {
                point = element.get_BoundingBox(null).Min;
            }
            else
            {
                point = locPoint.Point;
            }

            projectElevation += point.Z;
            
            return projectElevation;
        }

        /// <summary>
        /// Columns use their base constraint and other elements the bounding box bottom, both in
        /// internal Z.
        /// </summary>
        public double CalculateProjectElevationBottom(Element element)
        {
            if (element is FamilyInstance)
            {
                if (element.Category != null)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns
                        || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        return CalculateProjectElevationBottomColumns(element);
                    }
                }
            }
            return CalculateProjectElevationBottomBoundingBox(element);
        }

        public double CalculateProjectElevationBottomBoundingBox(Element element)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                // Min.Z in internal coordinates; 0 when the element has no model geometry.
                return boundingBox.Min.Z;
            }

            return 0;
        }

        public double CalculateProjectElevationTopBoundingBox(Element element)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

            if (boundingBox != null)
            {
                return boundingBox.Max.Z;
            }

            return 0;
        }

        public double CalculateLevelElevationBottomBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    // An explicit level wins; otherwise the element's own level is looked up
                    // through ElementInfoCS, and a null result makes the method return 0.
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element) : levelForReference;

                    if (referenceLevel != null)
                    {
                        // The box corner passes through the TransformPointByProjectLocation
                        // extension before the level elevation is subtracted, giving the height of
                        // the box bottom above the reference level, negative when it lies below.
                        return boundingBox.Min.TransformPointByProjectLocation(element.Document).Z - referenceLevel.Elevation;
                    }
                }
            }

            return 0;
        }

        public double CalculateLevelElevationTopBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element) : levelForReference;

                    if (referenceLevel != null)
                    {
                        return boundingBox.Max.TransformPointByProjectLocation(element.Document).Z - referenceLevel.Elevation;
                    }
                }
            }

            return 0;
        }

        public double CalculateLevelElevationCenterBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element) : levelForReference;

                    if (referenceLevel != null)
                    {
                        XYZ maxPoint = boundingBox.Max.TransformPointByProjectLocation(element.Document);
                        XYZ minPoint = boundingBox.Min.TransformPointByProjectLocation(element.Document);
                        // Averaging the transformed Z values gives the box centre relative to the
                        // level; transformed Min.Z 2 and Max.Z 6 over a level at 1 give 3.
                        return (maxPoint.Z + minPoint.Z) / 2 - referenceLevel.Elevation;
                    }
                }
            }

            return 0;
        }

        public double CalculateLevelAboveElevationBottomBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    // With no level given, the element's level is looked up and GetLevelAbove is
                    // called on it; a null from GetLevelAbove makes the method return 0.
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element).GetLevelAbove() : levelForReference;

                    if (referenceLevel != null)
                    {
                        XYZ minPoint = boundingBox.Min.TransformPointByProjectLocation(element.Document);
                        // Distance from the box bottom up to the reference level, positive when
                        // the level is above it. Example: level at 12 and transformed Min.Z 3 give
                        // 9.
                        return referenceLevel.Elevation - minPoint.Z;
                    }
                }
            }

            return 0;
        }

        public double CalculateLevelAboveElevationTopBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element).GetLevelAbove() : levelForReference;

                    if (referenceLevel != null)
                    {
                        XYZ maxPoint = boundingBox.Max.TransformPointByProjectLocation(element.Document);
                        // Clearance between the box top and the level above; it turns negative
                        // when the element reaches past that level.
                        return referenceLevel.Elevation - maxPoint.Z;
                    }
                }
            }

            return 0;
        }

        public double CalculateLevelAboveElevationCenterBoundingBox(Element element, Level levelForReference = null)
        {
            if (element != null)
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);

                if (boundingBox != null)
                {
                    Level referenceLevel = (levelForReference == null) ? ElementInfoCS.GetLevelByElementInfoCS(element).GetLevelAbove() : levelForReference;

                    if (referenceLevel != null)
                    {
                        XYZ maxPoint = boundingBox.Max.TransformPointByProjectLocation(element.Document);
                        XYZ minPoint = boundingBox.Min.TransformPointByProjectLocation(element.Document);
                        // Distance from the box centre up to the reference level; level 12 with
                        // transformed Z values 3 and 9 gives 6.
                        return referenceLevel.Elevation - (maxPoint.Z + minPoint.Z) / 2;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The tens digit groups the values: 1x asks for shared coordinates and 2x for project
        /// coordinates, while the units digit picks start, middle or end. GetPointAtProject treats
        /// both groups alike, and only CalculateCoordinatess tells them apart.
        /// </summary>
        public enum CurveCalculationtype
        {
            Undefined = 0,

            SharedStartPoint = 11,
            SharedMiddlePoint = 12,
            SharedEndPoint = 13,

            ProjectStartPoint = 21,
            ProjectMiddlePoint = 22,
            ProjectEndPoint = 23
        }

        private XYZ GetPointAtProject(Element element, CurveCalculationtype pointType)
        {
            XYZ point = null;

            if (element.Location != null)
            {
                Location location = element.Location;

                if (location != null)
                {
                    if (location is LocationPoint)
                    {
                        // Point-based elements return their insertion point whatever pointType
                        // asks for.
                        return (element.Location as LocationPoint).Point;
                    }
                    else if (location is LocationCurve)
                    {
                        Curve curve = (location as LocationCurve).Curve;
                        XYZ projectPoint = null;

                        // Normalized evaluation maps 0 to the curve start, 1 to its end and 0.5 to
                        // the parameter halfway between them; Undefined leaves projectPoint null.
                        switch (pointType)
                        {
                            case CurveCalculationtype.SharedStartPoint:
                            case CurveCalculationtype.ProjectStartPoint:
                                projectPoint = curve.Evaluate(0, true);
                                break;
                            case CurveCalculationtype.SharedMiddlePoint:
                            case CurveCalculationtype.ProjectMiddlePoint:
                                projectPoint = curve.Evaluate(0.5, true);
                                break;
                            case CurveCalculationtype.SharedEndPoint:
                            case CurveCalculationtype.ProjectEndPoint:
                                projectPoint = curve.Evaluate(1, true);
                                break;
                        }

                        return projectPoint;
                    }
                }
            }

            // Elements without a location, or with a location that is neither a point nor a curve,
            // get null.
            return point;
        }

        public XYZ CalculateSharedCoordinates(Element element, CurveCalculationtype pointType)
        {
            try
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                // The project position is read from the element's own document before the point
                // chosen by pointType is converted.
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(element.Document, zeroPoint);

                double angle = pp.Angle;
                double eastWest = pp.EastWest;
                double northSouth = pp.NorthSouth;
                double elevation = pp.Elevation;

                // A null point makes the XYZ overload throw on point.X, and the catch turns that
                // into a null result.
                XYZ pointAtProject = GetPointAtProject(element, pointType);

                return CalculateSharedCoordinates(pointAtProject, eastWest, northSouth, elevation, angle);
            }
            catch (Exception e)
            {
            }

            return null;
        }

        public XYZ CalculateSharedCoordinates(Element element, double eastWest, double northSouth, double elevation, double angle)
        {
            try
            {
                // For structural columns, reading the element's level and its elevation parameter
                // must succeed, otherwise the method returns null; an element without a category
                // also throws here and returns null.
                if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                {
                    Level topLevel = element.Level();
                    topLevel.GetParameter(BuiltInParameter.LEVEL_ELEV);
                }
            }
            catch (Exception e)
            {
                return null;
            }

            LocationPoint locationPoint = null;

            if (element.Location != null)
            {
                Location location = element.Location;
                if (location != null && location is LocationPoint)
                {
                    locationPoint = element.Location as LocationPoint;
                }
            }

            // Only point-based elements are converted; curve-based ones return null.
            if (locationPoint != null)
            {
                XYZ projectPoint = new XYZ(eastWest, northSouth, elevation);
                double radius = Math.Sqrt(Math.Pow(locationPoint.Point.X, 2) + Math.Pow(locationPoint.Point.Y, 2));
                // Same rotation as the XYZ overload below, but without its NaN fallback.
                double alpha = Math.Atan2(locationPoint.Point.X, locationPoint.Point.Y) - angle;

                double x = 0;
                double y = 0;
                double z = elevation + locationPoint.Point.Z;

                x = radius * Math.Sin(alpha) + projectPoint.X;
                y = radius * Math.Cos(alpha) + projectPoint.Y;

                return new XYZ(x, y, z);   
            }

            return null;
        }

        public XYZ CalculateSharedCoordinates(XYZ point, double eastWest, double northSouth, double elevation, double angle)
        {
            XYZ projectPoint = new XYZ(eastWest, northSouth, elevation);
            // Atan2 with X first measures the point's bearing from +Y toward +X. Subtracting the
            // angle and rebuilding X with sin and Y with cos rotates the point counterclockwise by
            // the angle about the internal origin.
            double radius = Math.Sqrt(Math.Pow(point.X, 2) + Math.Pow(point.Y, 2));
            double alpha = Math.Atan2(point.X, point.Y) - angle;

            double x = 0;
            double y = 0;
            double z = elevation + point.Z;

            x = radius * Math.Sin(alpha) + projectPoint.X;
            // Example: point (10,0,0), angle π/2, offsets 100 and 200, elevation 5 give radius 10
            // and alpha 0, so x = 0+100, y = 10+200 and z = 5.
            y = radius * Math.Cos(alpha) + projectPoint.Y;

            // A NaN falls back axis by axis to the untransformed coordinate, so the result can mix
            // shared and internal values.
            if (double.IsNaN(x))
            {
                x = point.X;
            }

            if (double.IsNaN(y))
            {
                y = point.Y;
            }

            if (double.IsNaN(z))
            {
                z = point.Z;
            }

            return new XYZ(x, y, z);
        }

        private bool SetTmpLengthParameter()
        {
            try
            {
                // If the parameter already exists on project information, nothing is created and
                // the method reports success.
                if (_application.ActiveUIDocument.Document.ProjectInformation.GetParameter(_tmpLengthParameterName) != null)
                {
                    return true;
                }

                Dictionary<string, MySharedParameters_vz.Definition> definitions = new Dictionary<string, MySharedParameters_vz.Definition>();
                Category category = _application.ActiveUIDocument.Document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
                // The new parameter is bound to the Project Information category only.
                CategorySet categorySet = _application.Application.Create.NewCategorySet();
                categorySet.Insert(category);

                if (_application.ActiveUIDocument.Document.ProjectInformation.GetParameter(_tmpLengthParameterName) == null)
                {
                    // The definition carries the parameter name, the length parameter type and the
                    // category set built above.
                    definitions[_tmpLengthParameterName] = new MySharedParameters_vz.Definition(_tmpLengthParameterName, Autodesk.Revit.DB.ParameterType.Length, categorySet, false);
                }

                if (definitions.Count > 0)
                {
                    // The definition goes into a shared parameter file and group through
                    // MySharedParameters_vz. Success is reported as soon as that call returns
                    // without an exception, and any exception gives false.
                    MySharedParameters_vz.CreateSharedParameters(_application, "BID_Coordinates.txt", "BID_Coordinates", definitions, null, false);
                    _application.ActiveUIDocument.Document.ProjectInformation.GetParameter(_tmpLengthParameterName);
                    return true;
                }
            }
            catch (Exception e)
            {
            }

            return false;
        }

        public string CalculateCoordinatess(Element element, CurveCalculationtype pointType)
        {
            try
            {
                // For point-based elements the same insertion point is used for every pointType.
                XYZ point = GetPointAtProject(element, pointType);

                if (point != null && _isSetTmpLengthParameter)
                {
                    switch (pointType)
                    {
                        case CurveCalculationtype.SharedEndPoint:
                        case CurveCalculationtype.SharedMiddlePoint:
                        case CurveCalculationtype.SharedStartPoint:
                            // Shared conversion uses the active UI document's project position,
                            // which matches element.Document only when the element belongs to the
                            // active document.
                            XYZ sPoint = CalculateSharedCoordinates(point);

                            if (sPoint != null)
                            {
                                // Each value is written into the temporary parameter and read back
                                // with AsValueString so it comes out in the document's length
                                // units. Parameter.Set changes the model, so an open transaction
                                // is needed, and an exception here ends in the empty string.
                                Parameter parameter = _application.ActiveUIDocument.Document.ProjectInformation.GetParameter(_tmpLengthParameterName);

                                if (parameter.Definition.ParameterType == ParameterType.Length)
                                {
                                    parameter.Set(sPoint.X);
                                    string tmpX = parameter.AsValueString();
                                    parameter.Set(sPoint.Y);
                                    string tmpY = parameter.AsValueString();

                                    // The result is X and Y joined by a semicolon; Z is not
                                    // reported, and the parameter is left holding the Y value.
                                    return tmpX + ";" + tmpY;
                                }
                            }
                            break;
                        case CurveCalculationtype.ProjectEndPoint:
                        case CurveCalculationtype.ProjectMiddlePoint:
                        case CurveCalculationtype.ProjectStartPoint:
                            Parameter parameter2 = _application.ActiveUIDocument.Document.ProjectInformation.GetParameter(_tmpLengthParameterName);

                            if (parameter2.Definition.ParameterType == ParameterType.Length)
                            {
                                parameter2.Set(point.X);
                                string tmpX = parameter2.AsValueString();
                                parameter2.Set(point.Y);
                                string tmpY = parameter2.AsValueString();

                                return tmpX + ";" + tmpY;
                            }

                            break;
                    }
                }
            }
            catch (Exception e)
            {
            }

            // The empty string covers a missing point, an uncreated parameter, a parameter that is
            // not of length type, Undefined pointType and any exception.
            return "";
        }

        public XYZ CalculateSharedCoordinates(XYZ coordinatesPoint, bool reverseAngle = false)
        {
            try
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                // Uses the active document, not the document of whichever element the point came
                // from.
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(_application.ActiveUIDocument.Document, zeroPoint);

                double angle = pp.Angle;

                if (reverseAngle)
                {
                    // Negating the angle reverses the direction of rotation; the east-west,
                    // north-south and elevation offsets are still added, not subtracted.
                    angle = - angle;
                }

                double eastWest = pp.EastWest;
                double northSouth = pp.NorthSouth;
                double elevation = pp.Elevation;

                return CalculateSharedCoordinates(coordinatesPoint, eastWest, northSouth, elevation, angle);
            }
            catch (Exception e)
            {
            }

            return null;
        }

        public XYZ CalculateSharedCoordinates(XYZ coordinatesPoint, ref double angle)
        {
            try
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(_application.ActiveUIDocument.Document, zeroPoint);

                // The project angle used is handed back through the ref parameter; if the position
                // lookup throws, it keeps its incoming value and the result is null.
                angle = pp.Angle;
                double eastWest = pp.EastWest;
                double northSouth = pp.NorthSouth;
                double elevation = pp.Elevation;

                return CalculateSharedCoordinates(coordinatesPoint, eastWest, northSouth, elevation, angle);
            }
            catch (Exception e)
            {
            }

            return null;
        }

        public XYZ CalculateSharedCoordinates(XYZ coordinatesPoint, Document document, double angleToMinus, bool reversedAngle = false)
        {
            try
            {
                XYZ zeroPoint = new XYZ(0, 0, 0);
                // Unlike the other point overloads, the project position comes from the document
                // passed in.
                ProjectPosition pp = LocationUtils.GetProjectPositionForPoint(document, zeroPoint);

                double angle = pp.Angle;
                // angleToMinus is subtracted before any reversal: Angle 0.5 and angleToMinus 0.2
                // give 0.3, or -0.3 when reversedAngle is true.
                angle -= angleToMinus;

                if (reversedAngle)
                {
                    angle = -angle;
                }

                double eastWest = pp.EastWest;
                double northSouth = pp.NorthSouth;
                double elevation = pp.Elevation;

                return CalculateSharedCoordinates(coordinatesPoint, eastWest, northSouth, elevation, angle);
            }
            catch (Exception e)
            {
            }

            return null;
        }
    }
}
