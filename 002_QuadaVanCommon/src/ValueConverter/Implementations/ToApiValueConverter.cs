/*
 * Converts a user-visible value's text into an internal Revit API double for a document and unit
 * type, returning 0d whenever conversion is not possible.
 */
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.Common.ValueConverter.Implementations
{
    /// <summary>
    /// To ApiValue based of document and UnitType.
    /// returns 0,if not convertable
    /// </summary>
    public class ToApiValueConverter : IValueConverter<object, object>
    {
        public ToApiValueConverter(Document doc, UnitType ut)
        {
            _doc = doc;
            _ut = ut;
        }
        private Document _doc;
        private UnitType _ut = UnitType.UT_Undefined;
        public object Convert(object val)
        {
            try
            {
                if (val != null)
                {
                    // Any object is converted through its string form, so a number and its text
                    // behave alike.
                    var valAsStr = val.ToString();
                    // An invalid unit type skips conversion and returns 0d. So do a null value, a
                    // failed conversion and any exception, and none of these can be told apart
                    // from a real zero.
                    if (MyUnit.IsValidUnitType(_ut))
                    {
                        bool converted = false;
                        double valAsApi = MyUnit.ConvertToApiFromVisibleStringValue(valAsStr, _doc, _ut, ref converted);
                        if (converted)
                            return valAsApi;
                    }

                }
            }
            catch
            {
            }
            return 0d;
        }
    }
}
