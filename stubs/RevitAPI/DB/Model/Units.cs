// Stand-in for the units API of Autodesk.Revit.DB, 2019-2021 form (Revit cannot be had here): internal units are
// feet, square feet, cubic feet, radians and kelvin; a document's Units give the display unit of each unit type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class UnitUtils
    {
        /// <summary>How many display units make one internal unit, and the offset of the display scale (temperatures).</summary>
        private static readonly Dictionary<DisplayUnitType, (double Factor, double Offset)> factors = new Dictionary<DisplayUnitType, (double, double)>
        {
            [DisplayUnitType.DUT_MILLIMETERS] = (304.8, 0.0),
            [DisplayUnitType.DUT_CENTIMETERS] = (30.48, 0.0),
            [DisplayUnitType.DUT_METERS] = (0.3048, 0.0),
            [DisplayUnitType.DUT_DECIMAL_FEET] = (1.0, 0.0),
            [DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES] = (1.0, 0.0),
            [DisplayUnitType.DUT_DECIMAL_INCHES] = (12.0, 0.0),
            [DisplayUnitType.DUT_FRACTIONAL_INCHES] = (12.0, 0.0),
            [DisplayUnitType.DUT_DECIMAL_DEGREES] = (180.0 / Math.PI, 0.0),
            [DisplayUnitType.DUT_SQUARE_METERS] = (0.09290304, 0.0),
            [DisplayUnitType.DUT_CUBIC_METERS] = (0.028316846592, 0.0),
            [DisplayUnitType.DUT_CELSIUS] = (1.0, -273.15),
            [DisplayUnitType.DUT_GENERAL] = (1.0, 0.0),
        };

        /// <summary>
        /// A display unit type missing from this table throws an ArgumentException in this stub,
        /// whereas Revit converts many more, such as square feet or cubic feet.
        /// </summary>
        private static (double Factor, double Offset) FactorOf(DisplayUnitType displayUnitType) =>
            factors.TryGetValue(displayUnitType, out var factor) ? factor : throw new ArgumentException("The display unit type has no conversion: " + displayUnitType);

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnitType)
        {
            var (factor, offset) = FactorOf(displayUnitType);
            return (value - offset) / factor;
        }

        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnitType)
        {
            var (factor, offset) = FactorOf(displayUnitType);
            return value * factor + offset;
        }

        /// <summary>
        /// Only HVAC or Common comes back here, chosen by the name's prefix; Revit also sorts unit
        /// types into groups such as Structural, Electrical and Piping.
        /// </summary>
        public static UnitGroup GetUnitGroup(UnitType unitType) => unitType.ToString().StartsWith("UT_HVAC_") ? UnitGroup.HVAC : UnitGroup.Common;
    }

    public partial class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits)
        {
            DisplayUnits = displayUnits;
            Accuracy = displayUnits == DisplayUnitType.DUT_MILLIMETERS ? 1.0 : 0.01;
        }

        public FormatOptions(DisplayUnitType displayUnits, double accuracy)
        {
            DisplayUnits = displayUnits;
            Accuracy = accuracy;
        }

        public DisplayUnitType DisplayUnits { get; set; }

        /// <summary>The step the displayed value is rounded to, in display units.</summary>
        public double Accuracy { get; set; }

        /// <summary>The value, in internal units, as text in these display units, rounded to the accuracy.</summary>
        internal string Format(double internalValue)
        {
            var value = UnitUtils.ConvertFromInternalUnits(internalValue, DisplayUnits);
            if (Accuracy > 0)
            {
                value = Math.Round(value / Accuracy) * Accuracy;
            }
            var decimals = Accuracy > 0 && Accuracy < 1 ? (int)Math.Ceiling(-Math.Log10(Accuracy) - 1e-9) : 0;
            var text = value.ToString("F" + decimals, CultureInfo.InvariantCulture);
            // Feet-and-fractional-inch and fractional-inch values come out here as rounded
            // decimals followed by a ' or " mark, not in Revit's feet-and-inches form with
            // fractions such as 1' - 6 1/2".
            switch (DisplayUnits)
            {
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return text + "°";
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES: return text + "'";
                case DisplayUnitType.DUT_FRACTIONAL_INCHES: return text + "\"";
                default: return text;
            }
        }
    }

    public partial class Units
    {
        private readonly Dictionary<UnitType, FormatOptions> formatOptions = new Dictionary<UnitType, FormatOptions>();

        public Units(UnitSystem unitSystem)
        {
            var metric = unitSystem == UnitSystem.Metric;
            SetFormatOptions(UnitType.UT_Length, new FormatOptions(metric ? DisplayUnitType.DUT_MILLIMETERS : DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, metric ? 1.0 : 1.0 / 256));
            SetFormatOptions(UnitType.UT_Area, new FormatOptions(metric ? DisplayUnitType.DUT_SQUARE_METERS : DisplayUnitType.DUT_GENERAL));
            SetFormatOptions(UnitType.UT_Volume, new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_METERS : DisplayUnitType.DUT_GENERAL));
            SetFormatOptions(UnitType.UT_Angle, new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES));
            SetFormatOptions(UnitType.UT_Number, new FormatOptions(DisplayUnitType.DUT_GENERAL));
        }

        public FormatOptions GetFormatOptions(UnitType unitType) =>
            formatOptions.TryGetValue(unitType, out var options) ? options : throw new ArgumentException("The unit type has no format options: " + unitType);

        public void SetFormatOptions(UnitType unitType, FormatOptions options) => formatOptions[unitType] = options;

        internal static UnitType UnitTypeOf(DisplayUnitType displayUnitType)
        {
            switch (displayUnitType)
            {
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return UnitType.UT_Angle;
                case DisplayUnitType.DUT_SQUARE_METERS: return UnitType.UT_Area;
                case DisplayUnitType.DUT_CUBIC_METERS: return UnitType.UT_Volume;
                case DisplayUnitType.DUT_GENERAL: return UnitType.UT_Number;
                case DisplayUnitType.DUT_CELSIUS: return UnitType.UT_HVAC_Temperature;
                default: return UnitType.UT_Length;
            }
        }
    }

    public static partial class UnitFormatUtils
    {
        /// <summary>Unit symbols a user may type after a value, with the display unit they stand for.</summary>
        private static readonly (string Symbol, DisplayUnitType Unit)[] symbols =
        {
            ("mm", DisplayUnitType.DUT_MILLIMETERS), ("cm", DisplayUnitType.DUT_CENTIMETERS), ("m²", DisplayUnitType.DUT_SQUARE_METERS),
            ("m³", DisplayUnitType.DUT_CUBIC_METERS), ("m", DisplayUnitType.DUT_METERS), ("ft", DisplayUnitType.DUT_DECIMAL_FEET),
            ("'", DisplayUnitType.DUT_DECIMAL_FEET), ("in", DisplayUnitType.DUT_DECIMAL_INCHES), ("\"", DisplayUnitType.DUT_DECIMAL_INCHES),
            ("°", DisplayUnitType.DUT_DECIMAL_DEGREES), ("°C", DisplayUnitType.DUT_CELSIUS),
        };

        /// <summary>Parses a value as a user types it (in the display units of the unit type, or with a unit symbol) into internal units.</summary>
        public static bool TryParse(Units units, UnitType unitType, string stringToParse, out double value)
        {
            value = 0.0;
            if (string.IsNullOrWhiteSpace(stringToParse))
            {
                return false;
            }
            var text = stringToParse.Trim();
            var displayUnits = units.GetFormatOptions(unitType).DisplayUnits;
            foreach (var (symbol, unit) in symbols.OrderByDescending(s => s.Symbol.Length))
            {
                if (text.EndsWith(symbol, StringComparison.Ordinal) && Units.UnitTypeOf(unit) == Units.UnitTypeOf(displayUnits))
                {
                    text = text.Substring(0, text.Length - symbol.Length).Trim();
                    displayUnits = unit;
                    break;
                }
            }
            // Only one number with at most one trailing symbol is read here, so a feet-and-inches
            // entry such as 5' 6" fails, though Revit parses it.
            if (!double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return false;
            }
            value = UnitUtils.ConvertToInternalUnits(number, displayUnits);
            return true;
        }

        /// <summary>The value, in internal units, as text in the display units of the unit type, rounded to their accuracy.</summary>
        public static string Format(Units units, UnitType unitType, double value, bool maxAccuracy, bool forEditing)
        {
            var options = units.GetFormatOptions(unitType);
            // forEditing is ignored in this stub, while Revit uses it to choose a form that can be
            // edited.
            return maxAccuracy ? new FormatOptions(options.DisplayUnits, 1e-9).Format(value) : options.Format(value);
        }
    }

    public static partial class LabelUtils
    {
        private static readonly Dictionary<BuiltInParameter, string> parameterLabels = new Dictionary<BuiltInParameter, string>
        {
            [BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT] = "Height",
            [BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH] = "Width",
            [BuiltInParameter.RBS_CURVE_WIDTH_PARAM] = "Width",
            [BuiltInParameter.RBS_CURVE_HEIGHT_PARAM] = "Height",
            [BuiltInParameter.RBS_CURVE_DIAMETER_PARAM] = "Diameter",
            [BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM] = "Width",
            [BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM] = "Height",
            [BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM] = "Outside Diameter",
            [BuiltInParameter.RBS_PIPE_OUTER_DIAMETER] = "Outside Diameter",
            [BuiltInParameter.RBS_PIPE_SLOPE] = "Slope",
            [BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS] = "Insulation Thickness",
            [BuiltInParameter.DATUM_TEXT] = "Name",
            [BuiltInParameter.LEVEL_ELEV] = "Elevation",
            [BuiltInParameter.ALL_MODEL_MARK] = "Mark",
            [BuiltInParameter.ALL_MODEL_TYPE_NAME] = "Type Name",
            [BuiltInParameter.FAMILY_LEVEL_PARAM] = "Level",
            [BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM] = "Reference Level",
            [BuiltInParameter.ROOM_NAME] = "Name",
            [BuiltInParameter.ROOM_NUMBER] = "Number",
        };

        private static readonly Dictionary<BuiltInParameterGroup, string> groupLabels = new Dictionary<BuiltInParameterGroup, string>
        {
            [BuiltInParameterGroup.PG_GEOMETRY] = "Dimensions",
            [BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW] = "Mechanical - Flow",
        };

        /// <summary>"OST_FOO_BAR" style names as the words a user reads ("Foo Bar").</summary>
        private static string Words(string name, string prefix) =>
            CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Substring(name.StartsWith(prefix) ? prefix.Length : 0).Replace('_', ' ').ToLowerInvariant());

        /// <summary>
        /// Parameters and groups missing from these tables get a label built from the enum name
        /// here, unlike Revit, which returns its own localized label.
        /// </summary>
        public static string GetLabelFor(BuiltInParameter parameter) => parameterLabels.TryGetValue(parameter, out var label) ? label : Words(parameter.ToString(), string.Empty);

        public static string GetLabelFor(BuiltInParameterGroup group) => groupLabels.TryGetValue(group, out var label) ? label : Words(group.ToString(), "PG_");

        public static string GetLabelFor(UnitType unitType) => Words(unitType.ToString(), "UT_");

        public static string GetLabelFor(ParameterType parameterType) => parameterType == ParameterType.YesNo ? "Yes/No" : Words(parameterType.ToString(), string.Empty);
    }
}
