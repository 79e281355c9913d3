// Stand-in for Autodesk.Revit.DB.Wall (Revit cannot be had here): a wall placed along a straight line with a height has
// the geometry Revit gives it, its type's width centred on the line swept up by the height; moving the wall moves it.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Wall
    {
        private readonly double height;

        /// <summary>Stand-in only: a wall of the type along the line (at the line's elevation), of that height.</summary>
        public Wall(WallType wallType, Line line, double height) : this(wallType)
        {
            this.height = height;
            Location = new LocationCurve(line);
        }

        internal override void LocationChanged()
        {
            if (height <= 0 || !((Location as LocationCurve)?.Curve is Line line) || Width <= 0)
            {
                return;
            }
            var across = MEPCurve.CrossDirection(line.Direction) * (Width / 2);
            var start = line.GetEndPoint(0);
            var end = line.GetEndPoint(1);
            var corners = new[] { start - across, end - across, end + across, start + across };
            var profile = CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList());
            var solid = GeometryCreationUtilities.CreateExtrusionGeometry(new[] { profile }, XYZ.BasisZ, height);
            Document.Change(this, () => GeometryObjects.ToList(), v => { GeometryObjects.Clear(); GeometryObjects.AddRange(v); }, new List<GeometryObject> { solid });
        }
    }
}
