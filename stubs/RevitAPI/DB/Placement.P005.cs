// Stand-in for the placement members of Autodesk.Revit.DB elements (Revit cannot be had here): bounding boxes read off
// the geometry (else the location), the orientation of instances and walls from their location, the project location,
// and moving and rotating elements (their location changes; a rollback restores it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            List<XYZ> points = new List<XYZ>();
            GeometryElement geometry = get_Geometry(new Options());
            if (geometry != null)
            {
                foreach (GeometryObject o in geometry.GetTransformed(Transform.Identity))
                {
                    if (o is Solid solid)
                    {
                        points.AddRange(solid.Edges.Cast<Edge>().SelectMany(e => e.Tessellate()));
                    }
                    else if (o is Curve curve)
                    {
                        points.AddRange(curve.Tessellate());
                    }
                    else if (o is GeometryInstance instance)
                    {
                        points.AddRange(instance.GetInstanceGeometry().OfType<Solid>().SelectMany(s => s.Edges.Cast<Edge>().SelectMany(e => e.Tessellate())));
                    }
                }
            }
            if (points.Count == 0 && Location is LocationCurve locationCurve)
            {
                points.AddRange(locationCurve.Curve.Tessellate());
            }
            if (points.Count == 0 && Location is LocationPoint locationPoint)
            {
                points.Add(locationPoint.Point);
            }
            if (points.Count == 0)
            {
                return null;
            }
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>
        /// The instance's coordinate system: at a point, X and Y turned by the location's rotation; along a line,
        /// X on the line and Y horizontal to its left (the project's Y for a vertical line).
        /// </summary>
        public Transform GetTransform()
        {
            if (Location is LocationCurve locationCurve)
            {
                XYZ start = locationCurve.Curve.GetEndPoint(0);
                XYZ x = (locationCurve.Curve.GetEndPoint(1) - start).Normalize();
                XYZ y = XYZ.BasisZ.CrossProduct(x);
                y = y.GetLength() < 1e-9 ? XYZ.BasisY : y.Normalize();
                return Frame(start, x, y, x.CrossProduct(y));
            }
            LocationPoint locationPoint = Location as LocationPoint;
            double rotation = locationPoint?.Rotation ?? 0;
            return Frame(locationPoint?.Point ?? XYZ.Zero, new XYZ(Math.Cos(rotation), Math.Sin(rotation), 0), new XYZ(-Math.Sin(rotation), Math.Cos(rotation), 0), XYZ.BasisZ);
        }

        private static Transform Frame(XYZ origin, XYZ x, XYZ y, XYZ z)
        {
            Transform transform = Transform.Identity;
            transform.Origin = origin;
            transform.BasisX = x;
            transform.BasisY = y;
            transform.BasisZ = z;
            return transform;
        }

        public XYZ FacingOrientation => FacingFlipped ? GetTransform().BasisY.Negate() : GetTransform().BasisY;

        public XYZ HandOrientation => HandFlipped ? GetTransform().BasisX.Negate() : GetTransform().BasisX;
    }

    public partial class Wall
    {
        /// <summary>The wall's exterior side: to the left of its location line, the other way when flipped.</summary>
        public XYZ Orientation
        {
            get
            {
                Curve curve = (Location as LocationCurve)?.Curve;
                if (curve == null)
                {
                    return XYZ.BasisY;
                }
                XYZ orientation = XYZ.BasisZ.CrossProduct(curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
                return Flipped ? orientation.Negate() : orientation;
            }
        }
    }

    public partial class ProjectLocation : Element
    {
        /// <summary>Stand-in only: the transform of the project's shared coordinates, as the host's model sets it.</summary>
        public Transform TotalTransform { get; set; } = Transform.Identity;

        public Transform GetTotalTransform() => TotalTransform;
    }

    public partial class Document
    {
        private ProjectLocation activeProjectLocation;

        public ProjectLocation ActiveProjectLocation
        {
            get => activeProjectLocation ?? (activeProjectLocation = new ProjectLocation { Document = this });
            set => activeProjectLocation = value;
        }
    }

    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            Transformed(document, elementToMove, Transform.CreateTranslation(translation), 0);

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
            Transformed(document, elementToRotate, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin), axis.Direction.Normalize().Z * angle);

        private static void Transformed(Document document, ElementId id, Transform transform, double rotation)
        {
            Element element = document.GetElement(id) ?? throw new ArgumentException("The element is not in the document.");
            if (element.Location is LocationPoint point)
            {
                element.Location = new LocationPoint(transform.OfPoint(point.Point), point.Rotation + rotation);
            }
            else if (element.Location is LocationCurve curve)
            {
                element.Location = new LocationCurve(curve.Curve.CreateTransformed(transform));
            }
        }
    }
}
