// Stand-in for the ducts of Autodesk.Revit.DB.Mechanical (Revit cannot be had here): round ducts hold their diameter,
// rectangular and oval ones their width and height, all with a lining thickness and a system type; insulation is an
// element on the duct.
namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Duct : MEPCurve
    {
        /// <summary>Stand-in only: a round duct of that diameter along the curve.</summary>
        public Duct(Curve curve, double diameter) : this(BuiltInCategory.OST_DuctCurves, curve, diameter)
        {
        }

        /// <summary>Stand-in only: a rectangular (or oval) duct of that width and height along the curve.</summary>
        public Duct(Curve curve, double width, double height, ConnectorProfileType shape = ConnectorProfileType.Rectangular)
            : this(BuiltInCategory.OST_DuctCurves, curve, width, height, shape)
        {
        }

        protected Duct(BuiltInCategory category, Curve curve, double diameter) : base(category, curve, ConnectorProfileType.Round)
        {
            AddDiameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, diameter);
            AddParameter(BuiltInParameter.RBS_LINING_THICKNESS, 0.0);
            AddParameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, ElementId.InvalidElementId);
        }

        protected Duct(BuiltInCategory category, Curve curve, double width, double height, ConnectorProfileType shape) : base(category, curve, shape)
        {
            AddWidthHeight(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, width, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, height);
            AddParameter(BuiltInParameter.RBS_LINING_THICKNESS, 0.0);
            AddParameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, ElementId.InvalidElementId);
        }
    }

    public partial class FlexDuct : Duct
    {
        /// <summary>Stand-in only: a round flexible duct of that diameter along the curve.</summary>
        public FlexDuct(Curve curve, double diameter) : base(BuiltInCategory.OST_FlexDuctCurves, curve, diameter)
        {
        }
    }

    public partial class DuctInsulation : InsulationLiningBase
    {
        /// <summary>Stand-in only: an insulation of that thickness on the duct.</summary>
        public DuctInsulation(ElementId ductId, double thickness) : base(BuiltInCategory.OST_DuctInsulations, ductId, thickness)
        {
        }
    }
}
