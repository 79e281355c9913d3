/*
 * Checks that a value's text converts to an internal Revit value for a given document and unit
 * type. On failure it explains the reason in CheckMessage.
 */
using QuadaVan.Common.ValueChecking.Interfaces;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.Common.ValueChecking.Implementations
{
    /// <summary>
    /// ApiValueCheker.
    /// </summary>
    public class ApiValueChecker : IValueCheckForObject
    {
        private Document _doc = null;
        private string _checkMessage = null;
        public string CheckMessage
        {
            get
            {
                return _checkMessage;
            }
            set
            {
                _checkMessage = value;
            }
        }

        private UnitType _ut = UnitType.UT_Undefined;
        public ApiValueChecker(Document doc, UnitType ut)
        {
            _doc = doc;
            _ut = ut;
        }

        public bool CheckValue(object val)
        {
            // The previous message is cleared, so a passing value leaves CheckMessage empty.
            CheckMessage = string.Empty;
            bool converted = false;
            try
            {
                // Conversion is tried only for a non-null value and a valid unit type. Otherwise
                // converted stays false and the method returns false.
                if (val != null && MyUnit.IsValidUnitType(_ut))
                    MyUnit.ConvertToApiFromVisibleStringValue(val.ToString(), _doc, _ut, ref converted);
            }
            catch (Exception ex)
            {
                // An exception from conversion returns false, with the full exception text as the
                // message.
                CheckMessage = ex.ToString();
                return false;
            }
            // With a valid unit type, a null or unconvertible value gets a message naming the
            // unit's label. An invalid unit type gets the generic text.
            if (!converted && MyUnit.IsValidUnitType(_ut))
                CheckMessage = string.Format("Value is not valid {0}", LabelUtils.GetLabelFor(_ut));
            else if (!converted)
                CheckMessage = "Value could not be converted";
            return converted;
        }
    }
}
