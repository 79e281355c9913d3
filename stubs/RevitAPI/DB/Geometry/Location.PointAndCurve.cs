// Stand-in for Autodesk.Revit.DB.LocationPoint and LocationCurve (Revit cannot be had here): where an element stands.
// Setting the point, rotation or curve of an element's location moves the element (its geometry with it) and is
// recorded in the document's undo log.
namespace Autodesk.Revit.DB
{
    public partial class LocationPoint : Location
    {
        private XYZ point;
        private double rotation;

        public LocationPoint(XYZ point, double rotation = 0)
        {
            this.point = point;
            this.rotation = rotation;
        }

        public XYZ Point
        {
            get => point;
            set => Move(point == null || value == null ? null : Transform.CreateTranslation(value - point), () => point, v => point = v, value);
        }

        public double Rotation
        {
            get => rotation;
            set => Move(point == null ? null : Transform.CreateRotationAtPoint(XYZ.BasisZ, value - rotation, point), () => rotation, v => rotation = v, value);
        }

        private void Move<T>(Transform transform, System.Func<T> get, System.Action<T> set, T value)
        {
            if (transform != null)
            {
                Owner?.MoveGeometry(transform);
            }
            Document.Change(Owner, get, set, value);
            Owner?.LocationChanged();
        }
    }

    public partial class LocationCurve : Location
    {
        private Curve curve;

        public LocationCurve(Curve curve)
        {
            this.curve = curve;
        }

        public Curve Curve
        {
            get => curve;
            set
            {
                Document.Change(Owner, () => curve, v => curve = v, value);
                Owner?.LocationChanged();
            }
        }
    }
}
