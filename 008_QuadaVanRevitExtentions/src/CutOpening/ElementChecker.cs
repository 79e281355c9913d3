using System;
using Autodesk.Revit.DB;

using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using QuadaVan.Revit.Extentions.MEP.Geometry;

namespace QuadaVan.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Classification of cutting elements, hosts and openings.
    /// </summary>
    public static class ElementChecker
    {
        /// <summary>
        /// IFC elements (family instances or direct shapes with an IFC GUID) are taken as cutting elements when their
        /// insertion data can be found.
        /// </summary>
        public static bool ENABLE_IFC_ELEMENTS = true;

        /// <summary>
        /// A cutting element of a supported category: a duct, pipe, cable tray or conduit, a structural framing, or
        /// an IFC element of those categories.
        /// </summary>
        public static bool IsTypeSupported(Element element)
        {
            if (element?.Category == null)
                return false;
            if (!GlobalParametersOpenings.predefinedCategoriesCutting.Contains(element.Category.Id.IntegerValue))
                return false;
            return element is MEPCurve || element is FamilyInstance || element is DirectShape;
        }

        /// <summary>
        /// True for an IFC element of a cutting category whose insertion data cannot be found (it cannot be used).
        /// A usable one is marked as IFC element on the legacy pair when IFC elements are enabled.
        /// </summary>
        public static bool IsElementIFCElement(Element element, PelreLiaElementPair elementPair = null)
        {
            bool result = false;
            try
            {
                if (element.GetParameter(BuiltInParameter.IFC_GUID) != null
                    && (element is FamilyInstance || element is DirectShape)
                    && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(element.Category.Id.IntegerValue))
                {
                    InsertElementData data = IfcGeometry.GetInsertElementData(element, (BuiltInCategory)element.Category.Id.IntegerValue, false, true);
                    if (data == null)
                    {
                        result = true;
                    }
                    else
                    {
                        if (ENABLE_IFC_ELEMENTS && elementPair != null)
                        {
                            elementPair.IsIFCElement = true;
                            elementPair.IFCElementData = data;
                            elementPair.IFC_GUID = element.GetParameterValueString(BuiltInParameter.IFC_GUID);
                        }
                        return false;
                    }
                }
                if (elementPair != null)
                {
                    elementPair.IsIFCElement = false;
                    elementPair.IFCElementData = null;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Floors, roofs and ceilings: hosts crossed by vertical elements.
        /// </summary>
        public static bool IsHostHorizontalCategory(Element host)
        {
            if (host?.Category == null)
                return false;
            int categoryId = host.Category.Id.IntegerValue;
            return categoryId == (int)BuiltInCategory.OST_Floors
                || categoryId == (int)BuiltInCategory.OST_Roofs
                || categoryId == (int)BuiltInCategory.OST_Ceilings;
        }

        /// <summary>
        /// An opening is round when its family has the diameter parameter.
        /// </summary>
        public static bool IsOpeningRound(Element opening)
        {
            Parameter diameter = opening?.GetParameter(GlobalParametersOpenings.D_ParameterName);
            if (diameter == null && opening != null)
                diameter = opening.GetObjectTypeAsElement()?.GetParameter(GlobalParametersOpenings.D_ParameterName);
            return diameter != null && diameter.StorageType == StorageType.Double;
        }
    }
}
