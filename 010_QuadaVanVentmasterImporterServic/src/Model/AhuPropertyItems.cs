/*
 * Typed wrappers for the property items of an export: each class names one property and carries
 * its value as a number, a number with a display unit, a text or a flow direction, so a mapper can
 * tell the items apart by their type.
 */
using Autodesk.Revit.DB;

namespace QuadaVan.VentmasterImporter.Model
{
    // The property items of the export. An item with a unit (u) gets its Value converted to Revit internal units when it is mapped.

    public abstract class NumberItem
    {
        public double Value { get; set; }
    }

    public abstract class UnitItem : NumberItem
    {
        /// <summary>
        /// The display unit Value is given in, which the conversion to internal units needs.
        /// </summary>
        public DisplayUnitType u { get; set; }
    }

    public abstract class TextItem
    {
        public string Value { get; set; }
    }

    public class Height : UnitItem { }

    public class Width : UnitItem { }

    public class Length : UnitItem { }

    public class Diameter : UnitItem { }

    /// <summary>
    /// This item and the others up to Flow are plain numbers without a unit, so no conversion
    /// applies to them.
    /// </summary>
    public class Weight : NumberItem { }

    public class SupportFrameHeight : NumberItem { }

    public class AhuSfp : NumberItem { }

    public class SumCurrent : NumberItem { }

    public class SumPower : NumberItem { }

    public class ExhaustAirFlow : NumberItem { }

    public class ExhaustPressure : NumberItem { }

    public class SupplyAirFlow : NumberItem { }

    public class SupplyPressure : NumberItem { }

    public class AirFlow : NumberItem { }

    public class PressureLoss : NumberItem { }

    public class Flow : NumberItem { }

    /// <summary>
    /// The items from here on hold text, including Price and the Ecodesign values.
    /// </summary>
    public class AhuType : TextItem { }

    public class Name : TextItem { }

    public class Price : TextItem { }

    public class SoundGenerationDB : TextItem { }

    public class Ecodesign2016 : TextItem { }

    public class Ecodesign2018 : TextItem { }

    public class SystemType : TextItem { }

    public class EnergyClass : TextItem { }

    public class OfferNumber : TextItem { }

    /// <summary>
    /// Direction alone holds an enum value rather than a number or a text.
    /// </summary>
    public class Direction
    {
        public Enums.FlowDirection Value { get; set; }
    }
}
