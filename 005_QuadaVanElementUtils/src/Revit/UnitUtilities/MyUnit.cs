using System;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.UnitUtilities
{
    /// <summary>
    /// Converts between Revit's internal units and the display units (and display strings) of a document.
    /// </summary>
    public static class MyUnit
    {
        public static double ConvertToApiFromVisibleStringValue(string text, Document doc, UnitType ut, ref bool converted)
        {
            double value = 0;
            converted = false;
            try
            {
                converted = !string.IsNullOrWhiteSpace(text) && UnitFormatUtils.TryParse(doc.GetUnits(), ut, text, out value);
            }
            catch
            {
            }
            return converted ? value : 0;
        }

        public static double ConvertToApiFromVisibleStringValue(string text, Document doc, UnitType ut)
        {
            bool converted = false;
            return ConvertToApiFromVisibleStringValue(text, doc, ut, ref converted);
        }

        /// <summary>
        /// The value as the document shows it (with the format options given, else the document's).
        /// </summary>
        public static string ConvertFromApiToVisibleStringValue(double value, Document doc, UnitType ut, bool forEditing = false, FormatOptions fo = null)
        {
            Units units = doc.GetUnits();
            if (fo != null)
            {
                units = new Units(UnitSystem.Metric);
                units.SetFormatOptions(ut, fo);
            }
            return UnitFormatUtils.Format(units, ut, value, false, forEditing);
        }

        public static string ConvertFromApiToVisibleStringValue(double value, Document doc)
        {
            return ConvertFromApiToVisibleStringValue(value, doc, UnitType.UT_Length);
        }

        public static string ConvertFromApiToVisibleStringValue(double value, Document doc, UnitType ut, ref bool converted, bool forEditing)
        {
            converted = false;
            try
            {
                string text = ConvertFromApiToVisibleStringValue(value, doc, ut, forEditing);
                converted = true;
                return text;
            }
            catch
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// The parameter's double in its display units, rounded to the accuracy of the document's format options
        /// (or, with <paramref name="fullPrecision"/>, only rid of the noise of the conversion).
        /// </summary>
        public static double CovertFromApiWithRounding(Parameter p, bool fullPrecision)
        {
            UnitType ut = p.Definition.UnitType;
            return ConvertFromApiWithRounding(p.AsDouble(), p.DisplayUnitType, ut, p.Element.Document, !fullPrecision);
        }

        /// <summary>
        /// The value in the display units, rounded to the document's accuracy for the unit type when
        /// <paramref name="useDocumentAccuracy"/>, else to 9 decimals; with <paramref name="positiveAngle"/> an angle is
        /// brought into [0, 360).
        /// </summary>
        public static double ConvertFromApiWithRounding(this double value, DisplayUnitType dut, UnitType ut, Document doc, bool useDocumentAccuracy = false, bool positiveAngle = false)
        {
            double converted = UnitUtils.ConvertFromInternalUnits(value, dut);
            if (positiveAngle && ut == UnitType.UT_Angle)
            {
                converted = ((converted % 360) + 360) % 360;
            }
            double accuracy = 0;
            if (useDocumentAccuracy && doc != null)
            {
                try
                {
                    accuracy = doc.GetUnits().GetFormatOptions(ut).Accuracy;
                }
                catch
                {
                }
            }
            return accuracy > 0 ? Math.Round(converted / accuracy) * accuracy : Math.Round(converted, 9);
        }

        public static double CovertToAPI(double value, DisplayUnitType dut)
        {
            return UnitUtils.ConvertToInternalUnits(value, dut);
        }

        public static double CovertToAPI(double value, Document doc, UnitType ut)
        {
            return CovertToAPI(value, doc.GetUnits().GetFormatOptions(ut).DisplayUnits);
        }

        public static double CovertFromAPI(Document doc, UnitType ut, double value, int decimals = 6)
        {
            return Math.Round(CovertFromAPI(doc.GetUnits().GetFormatOptions(ut).DisplayUnits, value), decimals);
        }

        public static double CovertFromAPI(DisplayUnitType dut, double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, dut);
        }

        public static bool IsValidUnitType(UnitType ut)
        {
            return ut != UnitType.UT_Undefined && Enum.IsDefined(typeof(UnitType), ut);
        }
    }
}
