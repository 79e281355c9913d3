// Stand-in for the model members of Autodesk.Revit.DB.Document (Revit cannot be had here): its units, its parameter
// bindings, its rooms and spaces by point, its location and, for a family document, its family manager.
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly Units units = new Units(UnitSystem.Metric);
        private FamilyManager familyManager;

        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;

        private BindingMap parameterBindings;

        public BindingMap ParameterBindings => parameterBindings ?? (parameterBindings = new BindingMap(this));

        public Units GetUnits() => units;

        public bool IsReadOnly { get; set; }

        public ProjectLocation ActiveProjectLocation { get; set; } = new ProjectLocation();

        public Room GetRoomAtPoint(XYZ point) => Elements.OfType<Room>().FirstOrDefault(r => r.Contains(point));

        public Room GetRoomAtPoint(XYZ point, Phase phase) => GetRoomAtPoint(point);

        public Space GetSpaceAtPoint(XYZ point) => Elements.OfType<Space>().FirstOrDefault(s => s.Contains(point));

        public Space GetSpaceAtPoint(XYZ point, Phase phase) => GetSpaceAtPoint(point);

        /// <summary>The stand-in's model has nothing to regenerate: every change is in place at once.</summary>
        public void Regenerate()
        {
        }
    }

    public partial class ProjectLocation : Element
    {
        /// <summary>Stand-in only: where the project's origin lies in the shared coordinates, and how it is turned.</summary>
        public ProjectPosition Position { get; set; } = new ProjectPosition(0, 0, 0, 0);

        /// <summary>From the project's coordinates to the shared ones: turned about Z by the angle, then moved.</summary>
        public Transform GetTotalTransform() =>
            Transform.CreateTranslation(new XYZ(Position.EastWest, Position.NorthSouth, Position.Elevation)).Multiply(Transform.CreateRotation(XYZ.BasisZ, Position.Angle));
    }

    public partial class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest;
            NorthSouth = northSouth;
            Elevation = elevation;
            Angle = angle;
        }

        public double EastWest { get; set; }

        public double NorthSouth { get; set; }

        public double Elevation { get; set; }

        public double Angle { get; set; }
    }
}
