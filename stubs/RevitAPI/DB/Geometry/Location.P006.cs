// Stand-in for Autodesk.Revit.DB.LocationPoint and LocationCurve (Revit cannot be had here): where an element stands.
namespace Autodesk.Revit.DB
{
    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0)
        {
            Point = point;
            Rotation = rotation;
        }

        public XYZ Point { get; set; }

        public double Rotation { get; set; }
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; set; }
    }
}
