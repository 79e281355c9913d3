using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.Common.ValueConverter.Implementations
{
    /// <summary>
    /// From ApiValue based of document and UnitType.
    /// Remarks!: It will return "0" for a val that could not be converted.
    /// To User it will be display "0".
    /// </summary>
    public class FromApiValueConverter : IValueConverter<object, object>
    {
        public FromApiValueConverter(Document doc, UnitType ut)
        {
            _doc = doc;
            _ut = ut;
        }
        private Document _doc;
        private UnitType _ut =  UnitType.UT_Undefined;
        public object Convert(object val)
        {
            try
            {
                double d = 0;
                // The value must parse as a double through its string form, and the unit type must
                // be valid.
                if (val != null && double.TryParse(val.ToString(), out d) && MyUnit.IsValidUnitType(_ut))
                {
                    bool converted = false;
                    string vis = MyUnit.ConvertFromApiToVisibleStringValue(d, _doc, _ut, ref converted, true);
                    if (converted)
                        return vis;
                }
            }
            catch
            {
            }
            // Every failure yields the string "0", indistinguishable from a real zero.
            return "0";
        }
    }
}
