using System;
using System.Globalization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters;

namespace QuadaVan.Revit.Extentions.InsertElements
{
    /// <summary>
    /// Placement rules of inserted elements.
    /// </summary>
    public static class RulesMain
    {
        /// <summary>
        /// Rule parameter: height of the element above the window's level, in mm.
        /// </summary>
        public static string Elevation_RuleParameterName { get { return "Elevation"; } }

        /// <summary>
        /// Rule parameter: distance of the element from the window's axis along the wall's normal, in mm.
        /// </summary>
        public static string Offset_RuleParameterName { get { return "Offset"; } }

        private static double GetMillimeters(RuleParameterSet ruleParameters, string name)
        {
            double value;
            string text = ruleParameters?.GetValueString(name);
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return 0;
            return value / 304.8;
        }

        /// <summary>
        /// Places the symbol under the window, on the window's wall, centred on the window, at the rule's elevation
        /// above the window's level and offset toward the room by the rule's offset.
        /// </summary>
        public static void InsetUnderWindow2SpatialElement(FamilySymbol symbol, FamilyInstance window, RuleParameterSet ruleParameters, ref FamilyInstance inserted)
        {
            if (symbol == null || window == null)
                return;
            Document document = symbol.Document;
            LocationPoint location = window.Location as LocationPoint;
            Level level = window.GetLevel();
            if (location == null || level == null)
                return;
            if (!symbol.IsActive)
                symbol.Activate();

            XYZ inward = window.FacingOrientation == null ? XYZ.Zero : window.FacingOrientation.Negate();
            XYZ point = new XYZ(location.Point.X, location.Point.Y, level.Elevation + GetMillimeters(ruleParameters, Elevation_RuleParameterName))
                        + inward * GetMillimeters(ruleParameters, Offset_RuleParameterName);
            inserted = CreateFamilyInstanceUtils.NewFamilyInstance(document, point, symbol, window.Host, level, StructuralType.NonStructural);
        }
    }
}
