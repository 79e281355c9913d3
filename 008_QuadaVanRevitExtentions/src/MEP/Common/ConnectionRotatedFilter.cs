/*
 * Acts as a Revit selection filter that accepts MEP curves outside one excluded category and
 * generic models that have a recalculable location curve. When enabled, it also accepts elements
 * whose instance or type carries an angle-typed connection-rotated parameter. Hangers are tested
 * only when that parameter check is off, and then by looking for a distance-to-wall or
 * distance-to-deck parameter. References are never accepted.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.GeometryUtils;

namespace QuadaVan.Revit.Extentions.MEP.Common
{
    public class ConnectionRotatedFilter : ISelectionFilter
    {
        private const int ExcludedCurveCategoryId = -2008124;
        private const int HangerCategoryId = -2009030;

        protected BuiltInCategory[] _allowedCategories;
        protected bool _checkIfElementIsInstance;

        private bool _checkConnectionRotatedParameter = true;
        private bool _checkIfIsSmatHanger = true;
        /// <summary>
        /// Passing false skips the parameter branch, so the hanger-category branch becomes
        /// reachable.
        /// </summary>
        public ConnectionRotatedFilter(bool checkConnectionRotatedParameter = true)
        {
            _checkConnectionRotatedParameter = checkConnectionRotatedParameter;
        }

        public virtual bool AllowElement(Element element)
        {
            try
            {
                // Branch order decides the outcome: an MEP curve or generic model is judged only
                // by its own branch, and failing it returns false without trying the later
                // branches.
                if (element is MEPCurve)
                {
                    if (element.Category.Id.IntegerValue != ExcludedCurveCategoryId)
                    {
                        return true;
                    }
                }
                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                {
                    if (element.GetLocationCurveCurveRecalculated() != null)
                    {
                        return true;
                    }
                }
                else if (_checkConnectionRotatedParameter)
                {
                    bool isShared = false;
                    // The isShared value from the helper is not used. The parameter must have
                    // double storage and Angle type, so a length or text parameter with the same
                    // name is rejected.
                    Parameter parameter = element.GetParameter_InstanceOrType(HangersManager.ConnectionRotated_ParameterName, ref isShared);
                    if (parameter != null && parameter.StorageType == StorageType.Double && parameter.Definition.ParameterType == ParameterType.Angle)
                    {
                        return true;
                    }
                }
                else if (element.Category.Id.IntegerValue == HangerCategoryId)
                {
                    if (_checkIfIsSmatHanger)
                    {
                        return IsSmartHanger(element);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception above, such as a null Category, lands here as a rejection.
            return false;
        }
        /// <summary>
        /// Either parameter alone is enough. A null element or a lookup that throws returns false.
        /// </summary>
        private bool IsSmartHanger(Element element)
        {
            try
            {
                if (element != null)
                {
                    if (element.GetParameter(HangersManager.DistanceToWall_ParameterName) != null)
                    {
                        return true;
                    }
                    if (element.GetParameter(HangersManager.DistanceToDeck_ParameterName) != null)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returning false blocks picking of faces, edges or points.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
