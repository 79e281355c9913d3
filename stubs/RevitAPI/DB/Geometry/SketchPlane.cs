// Stand-in for Autodesk.Revit.DB.SketchPlane, ReferencePlane, ModelCurve, ModelLine and ModelCurveArray (Revit cannot
// be had here): plane and curve elements of the in-memory model.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class SketchPlane : Element
    {
        private readonly Plane plane;

        private SketchPlane(Plane plane)
        {
            this.plane = plane;
        }

        /// <summary>A work plane element in the document; the document must be in a transaction.</summary>
        public static SketchPlane Create(Document document, Plane plane)
        {
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }
            return document.Add(new SketchPlane(plane ?? throw new ArgumentNullException(nameof(plane))));
        }

        public Plane GetPlane() => plane;
    }

    public partial class ReferencePlane : Element
    {
        private XYZ freeEnd;

        internal ReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVector)
        {
            var direction = (freeEnd - bubbleEnd).Normalize();
            if (direction.IsZeroLength() || direction.CrossProduct(cutVector).IsZeroLength())
            {
                throw new ArgumentException("The ends coincide or the cut vector is parallel to the plane's direction.");
            }
            BubbleEnd = bubbleEnd;
            this.freeEnd = freeEnd;
            CutVector = cutVector.Normalize();
        }

        public XYZ BubbleEnd { get; }

        public XYZ FreeEnd => freeEnd;

        public XYZ CutVector { get; }

        /// <summary>From the bubble end to the free end; setting it turns the free end about the bubble end.</summary>
        public XYZ Direction
        {
            get => (freeEnd - BubbleEnd).Normalize();
            set => Document.Change(this, () => freeEnd, v => freeEnd = v, BubbleEnd + value.Normalize() * BubbleEnd.DistanceTo(freeEnd));
        }

        public XYZ Normal => Direction.CrossProduct(CutVector).Normalize();

        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, BubbleEnd);
    }

    public partial class ModelCurve : CurveElement
    {
        /// <summary>Stand-in only: a model curve drawn on a sketch plane.</summary>
        public ModelCurve(Curve curve, SketchPlane sketchPlane = null)
        {
            GeometryCurve = curve;
            SketchPlane = sketchPlane;
        }

        public SketchPlane SketchPlane { get; set; }
    }

    public partial class ModelLine : ModelCurve
    {
        public ModelLine(Line line, SketchPlane sketchPlane = null) : base(line, sketchPlane)
        {
        }
    }

    public partial class ModelCurveArray : IEnumerable<ModelCurve>
    {
        private readonly List<ModelCurve> curves = new List<ModelCurve>();

        public int Size => curves.Count;

        public bool IsEmpty => curves.Count == 0;

        public ModelCurve this[int index] => curves[index];

        public void Append(ModelCurve item) => curves.Add(item);

        public IEnumerator<ModelCurve> GetEnumerator() => curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
