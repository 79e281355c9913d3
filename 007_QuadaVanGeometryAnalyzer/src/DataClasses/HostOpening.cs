using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.DataClasses
{
    /// <summary>
    /// Opening (door, window or opening family instance) in a wall, roof or floor: its outline and its profile in the host plane.
    /// </summary>
    public class HostOpening
    {
        public Outline OpeningOutline { get; private set; }

        /// <summary>
        /// Closed rectangular loop of the opening in the plane through its location, normal to its facing orientation.
        /// </summary>
        public List<Curve> ProfileCurves { get; private set; } = new List<Curve>();

        public HostOpening(FamilyInstance opening)
        {
            BoundingBoxXYZ box = opening?.get_BoundingBox(null);
            if (box == null) return;
            OpeningOutline = new Outline(box.Min, box.Max);

            XYZ normal = opening.FacingOrientation;
            XYZ widthDir = opening.HandOrientation;
            XYZ origin = (opening.Location as LocationPoint)?.Point ?? box.Min;
            if (normal == null || widthDir == null) return;
            XYZ heightDir = normal.CrossProduct(widthDir).Normalize();

            XYZ p1 = box.Min - normal * normal.DotProduct(box.Min - origin);
            XYZ p2 = box.Max - normal * normal.DotProduct(box.Max - origin);
            XYZ diagonal = p2 - p1;
            XYZ alongWidth = widthDir * widthDir.DotProduct(diagonal);
            XYZ alongHeight = heightDir * heightDir.DotProduct(diagonal);
            if (alongWidth.IsZeroLength() || alongHeight.IsZeroLength()) return;

            XYZ p3 = p1 + alongWidth;
            XYZ p4 = p1 + alongHeight;
            ProfileCurves = new List<Curve>
            {
                Line.CreateBound(p1, p3),
                Line.CreateBound(p3, p2),
                Line.CreateBound(p2, p4),
                Line.CreateBound(p4, p1)
            };
        }
    }
}
