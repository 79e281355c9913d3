// Stand-in for the model members of Autodesk.Revit.DB.Element (Revit cannot be had here): its level, phase, materials
// and type, its bounding box from its geometry or location, and moving it with its geometry.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private ElementId levelId = ElementId.InvalidElementId;

        /// <summary>The level the element stands on (set by the creation calls, or by a test as the host loads a model).</summary>
        public ElementId LevelId
        {
            get => levelId;
            set => Document.Change(this, () => levelId, v => levelId = v, value);
        }

        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;

        /// <summary>Stand-in only: the box the host gives the element; without it the box is that of its geometry or location.</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }

        public IList<Parameter> GetOrderedParameters() => parameterList.Where(p => (p.Definition as InternalDefinition)?.Visible ?? (p.Definition as ExternalDefinition)?.Visible ?? true).ToList();

        /// <summary>The materials of the element's layers and of the faces of its geometry.</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            var type = Document?.GetElement(GetTypeId()) as HostObjAttributes;
            var layers = type?.GetCompoundStructure()?.GetLayers().Select(l => l.MaterialId) ?? Enumerable.Empty<ElementId>();
            var faces = GeometryObjects.OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()).Select(f => f.MaterialElementId);
            return returnPaintMaterials ? new List<ElementId>() : layers.Concat(faces).Where(id => id != ElementId.InvalidElementId).Distinct().ToList();
        }

        /// <summary>Gives the element another type of its kind; returns the id of the element, unchanged.</summary>
        public ElementId ChangeTypeId(ElementId typeId)
        {
            ChangeType(Document.GetElement(typeId) as ElementType);
            return Id;
        }

        internal virtual void ChangeType(ElementType type) => throw new System.InvalidOperationException("The element has no type to change.");

        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (BoundingBox != null)
            {
                return BoundingBox;
            }
            var points = GeometryObjects.OfType<Solid>().SelectMany(s => new[] { s.GetBoundingBox() }).SelectMany(b => new[] { b.Transform.OfPoint(b.Min), b.Transform.OfPoint(b.Max) }).ToList();
            if (points.Count == 0)
            {
                switch (Location)
                {
                    case LocationPoint locationPoint: points.Add(locationPoint.Point); break;
                    case LocationCurve locationCurve: points.AddRange(locationCurve.Curve.Tessellate()); break;
                }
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

        /// <summary>Moves the element's geometry and location by the transform, turning a point location by the angle (the location
        /// last, so that geometry derived from it is made anew).</summary>
        internal void TransformBy(Transform transform, double rotation)
        {
            MoveGeometry(transform);
            switch (Location)
            {
                case LocationPoint locationPoint:
                    Location = new LocationPoint(transform.OfPoint(locationPoint.Point), locationPoint.Rotation + rotation);
                    (this as FamilyInstance)?.TurnOnFace(transform);
                    break;
                case LocationCurve locationCurve:
                    Location = new LocationCurve(locationCurve.Curve.CreateTransformed(transform));
                    break;
            }
        }

        /// <summary>Moves the element's geometry and the box the host gave it by the transform.</summary>
        internal void MoveGeometry(Transform transform)
        {
            if (GeometryObjects.Count > 0)
            {
                var moved = new GeometryElement(GeometryObjects.ToList()).GetTransformed(transform).ToList();
                Document.Change(this, () => GeometryObjects.ToList(), v => { GeometryObjects.Clear(); GeometryObjects.AddRange(v); }, moved);
            }
            if (BoundingBox != null)
            {
                var box = BoundingBox;
                Document.Change(this, () => BoundingBox, v => BoundingBox = v, new BoundingBoxXYZ { Min = box.Min, Max = box.Max, Transform = transform.Multiply(box.Transform) });
            }
        }
    }
}
