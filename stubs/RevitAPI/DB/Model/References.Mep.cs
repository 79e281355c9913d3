// Stand-in for Autodesk.Revit.DB.ReferenceIntersector and ReferenceWithContext (Revit cannot be had here): the faces of
// the model's solids that a ray from a point meets, nearest first; and the references the faces of an element's
// geometry carry, as Revit gives them when the geometry is read.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The element's geometry, each face of its solids carrying a reference to the element.</summary>
        internal List<GeometryObject> WithFaceReferences()
        {
            foreach (var face in GeometryObjects.OfType<Solid>().SelectMany(s => s.Faces).Concat(GeometryObjects.OfType<Face>()).Where(f => f.Reference == null))
            {
                face.Reference = new Reference(this, face);
            }
            return GeometryObjects;
        }
    }

    public partial class ReferenceIntersector
    {
        private readonly View3D view;

        public ReferenceIntersector(View3D view3d)
        {
            view = view3d;
        }

        /// <summary>A reference to each face the ray from the origin along the direction meets, at the point met, nearest first.</summary>
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var ray = Line.CreateUnbound(origin, direction);
            var found = new List<ReferenceWithContext>();
            foreach (var element in view.Document.Elements)
            {
                foreach (var face in element.WithFaceReferences().OfType<Solid>().SelectMany(s => s.Faces).Where(f => !f.EdgeLoops.IsEmpty))
                {
                    if (face.Intersect(ray, out IntersectionResultArray results) != SetComparisonResult.Overlap)
                    {
                        continue;
                    }
                    foreach (var point in results.Select(r => r.XYZPoint).Where(p => (p - origin).DotProduct(direction) >= 0))
                    {
                        found.Add(new ReferenceWithContext(new Reference(element, face, point), point.DistanceTo(origin)));
                    }
                }
            }
            return found.OrderBy(r => r.Proximity).ToList();
        }
    }

    public partial class ReferenceWithContext
    {
        private readonly Reference reference;

        internal ReferenceWithContext(Reference reference, double proximity)
        {
            this.reference = reference;
            Proximity = proximity;
        }

        internal double Proximity { get; }

        public Reference GetReference() => reference;
    }

    public partial class ViewSchedule : View
    {
        /// <summary>A new schedule of the category (of every category for an invalid id); the document must be in a transaction.</summary>
        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            if (!document.IsModifiable)
            {
                throw new System.InvalidOperationException("The document is not in a transaction.");
            }
            return document.Add(new ViewSchedule { Definition = new ScheduleDefinition(document, categoryId) });
        }

        public ScheduleDefinition Definition { get; private set; }
    }

    public partial class ScheduleDefinition
    {
        private readonly Document document;
        private readonly ElementId categoryId;

        internal ScheduleDefinition(Document document, ElementId categoryId)
        {
            this.document = document;
            this.categoryId = categoryId;
        }

        /// <summary>A field for each parameter of the scheduled elements and of their types.</summary>
        public IList<SchedulableField> GetSchedulableFields()
        {
            var elements = document.Elements.Where(e => !(e is ElementType) && e.Category != null
                && (categoryId == ElementId.InvalidElementId || e.Category.Id == categoryId)).ToList();
            var types = elements.Select(e => document.GetElement(e.GetTypeId())).Where(t => t != null);
            return elements.Concat(types).SelectMany(e => e.parameterList).Select(p => p.Id).Distinct()
                .Select(id => new SchedulableField(id)).ToList();
        }
    }
}
