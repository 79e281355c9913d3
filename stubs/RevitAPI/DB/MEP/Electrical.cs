// Stand-in for the cable trays and conduits of Autodesk.Revit.DB.Electrical (Revit cannot be had here): a tray holds
// its width and height, a conduit its trade size and outer diameter.
namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTray : MEPCurve
    {
        /// <summary>Stand-in only: a cable tray of that width and height along the curve.</summary>
        public CableTray(Curve curve, double width, double height) : base(BuiltInCategory.OST_CableTray, curve, ConnectorProfileType.Rectangular)
        {
            AddWidthHeight(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, width, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, height);
        }
    }

    public partial class Conduit : MEPCurve
    {
        /// <summary>Stand-in only: a conduit of that trade size along the curve; its outer diameter defaults to it.</summary>
        public Conduit(Curve curve, double diameter, double outerDiameter = 0) : base(BuiltInCategory.OST_Conduit, curve, ConnectorProfileType.Round)
        {
            AddDiameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM, diameter);
            AddParameter(BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM, outerDiameter > 0 ? outerDiameter : diameter);
        }
    }
}
