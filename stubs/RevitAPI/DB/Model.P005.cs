// Stand-in for Autodesk.Revit.DB model members that part 005's utilities call (Revit cannot be had here).
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>Passes the elements whose bounding box holds the point, widened by the tolerance.</summary>
    public partial class BoundingBoxContainsPointFilter : ElementFilter
    {
        private readonly XYZ point;
        private readonly double tolerance;

        public BoundingBoxContainsPointFilter(XYZ point, double tolerance = 0, bool inverted = false) : base(inverted)
        {
            this.point = point;
            this.tolerance = tolerance;
        }

        protected override bool Passes(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null
                && point.X >= box.Min.X - tolerance && point.X <= box.Max.X + tolerance
                && point.Y >= box.Min.Y - tolerance && point.Y <= box.Max.Y + tolerance
                && point.Z >= box.Min.Z - tolerance && point.Z <= box.Max.Z + tolerance;
        }
    }

    public static partial class UnitUtils
    {
        public static UnitGroup GetUnitGroup(UnitType unitType) =>
            unitType.ToString().StartsWith("UT_HVAC", StringComparison.Ordinal) ? UnitGroup.HVAC : UnitGroup.Common;
    }

    public static partial class LabelUtils
    {
        public static string GetLabelFor(ParameterType parameterType) => Words(parameterType.ToString(), string.Empty);
    }

    public static partial class UnitFormatUtils
    {
        /// <summary>The value, in internal units, as text in the display units of the unit type, rounded to its accuracy.</summary>
        public static string Format(Units units, UnitType unitType, double value, bool maxAccuracy, bool forEditing) =>
            units.GetFormatOptions(unitType).Format(value);
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        /// <summary>The stand-in draws nothing: there is no view to refresh.</summary>
        public void RefreshActiveView()
        {
        }
    }
}
