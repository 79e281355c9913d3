// Stand-in for the host elements of Autodesk.Revit.DB (Revit cannot be had here): walls, floors and roofs with
// their types, whose compound structure is a list of layers of given width and function.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class HostObject : Element
    {
        private HostObjAttributes hostType;

        protected HostObjAttributes HostType
        {
            get => hostType;
            set => Document.Change(this, () => hostType, v => hostType = v, value);
        }

        public override ElementId GetTypeId() => HostType?.Id ?? ElementId.InvalidElementId;

        internal override void ChangeType(ElementType type) =>
            HostType = type is HostObjAttributes attributes && attributes.GetType() == hostType?.GetType() ? attributes : throw new ArgumentException("The type is not of this host's kind.");

        /// <summary>The family instances the host holds (doors, windows, openings).</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Document.Elements.OfType<FamilyInstance>().Where(i => i.Host == this).Select(i => i.Id).ToList();

        /// <summary>The profile the host was created from, at the elevation of its top (floors and roofs).</summary>
        internal IList<Curve> Profile { get; set; }

        /// <summary>The planar faces of the host's solids whose normal satisfies the test.</summary>
        internal IEnumerable<PlanarFace> PlanarFaces(Func<XYZ, bool> normal) =>
            GeometryObjects.OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()).OfType<PlanarFace>().Where(f => normal(f.FaceNormal));
    }

    public partial class HostObjAttributes : ElementType
    {
        private CompoundStructure compoundStructure;

        public CompoundStructure GetCompoundStructure() => compoundStructure;

        public void SetCompoundStructure(CompoundStructure structure) => Document.Change(this, () => compoundStructure, v => compoundStructure = v, structure);
    }

    public partial class CompoundStructure
    {
        private readonly List<CompoundStructureLayer> layers;

        public CompoundStructure(IEnumerable<CompoundStructureLayer> layers)
        {
            this.layers = layers.ToList();
        }

        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();

        /// <summary>The sum of the widths of the layers.</summary>
        internal double GetWidth() => layers.Sum(l => l.Width);
    }

    public partial class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId = null)
        {
            Width = width;
            Function = function;
            MaterialId = materialId ?? ElementId.InvalidElementId;
        }

        public double Width { get; set; }

        public MaterialFunctionAssignment Function { get; set; }

        public ElementId MaterialId { get; set; }
    }

    public partial class WallType : HostObjAttributes
    {
        public WallType(string name, WallKind kind = WallKind.Basic)
        {
            Name = name;
            Kind = kind;
            Category = new Category(BuiltInCategory.OST_Walls);
        }

        public WallKind Kind { get; }

        /// <summary>The width of the type: the sum of its layers.</summary>
        public double Width => GetCompoundStructure()?.GetWidth() ?? 0.0;
    }

    public partial class Wall : HostObject
    {
        public Wall(WallType wallType)
        {
            HostType = wallType;
            Category = new Category(BuiltInCategory.OST_Walls);
        }

        public WallType WallType => (WallType)HostType;

        public double Width => WallType?.Width ?? 0.0;

        public bool Flipped { get; set; }

        /// <summary>Towards the exterior side: to the left of the location line seen from above, or to the right when flipped.</summary>
        public XYZ Orientation
        {
            get
            {
                var curve = (Location as LocationCurve)?.Curve;
                if (curve == null)
                {
                    return XYZ.BasisY;
                }
                var orientation = XYZ.BasisZ.CrossProduct(curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
                return Flipped ? orientation.Negate() : orientation;
            }
        }
    }

    public partial class CeilingAndFloor : HostObject
    {
    }

    public partial class FloorType : HostObjAttributes
    {
        public FloorType(string name, bool isFoundationSlab = false)
        {
            Name = name;
            IsFoundationSlab = isFoundationSlab;
            Category = new Category(isFoundationSlab ? BuiltInCategory.OST_StructuralFoundation : BuiltInCategory.OST_Floors);
        }

        public bool IsFoundationSlab { get; }
    }

    public partial class Floor : CeilingAndFloor
    {
        private double spanDirectionAngle;

        public Floor(FloorType floorType)
        {
            HostType = floorType;
            Category = new Category(BuiltInCategory.OST_Floors);
        }

        public FloorType FloorType => (FloorType)HostType;

        public SlabShapeEditor SlabShapeEditor { get; } = new SlabShapeEditor();

        public double SpanDirectionAngle
        {
            get => spanDirectionAngle;
            set => Document.Change(this, () => spanDirectionAngle, v => spanDirectionAngle = v, value);
        }

        /// <summary>The span direction symbols placed on the floor: the stand-in's model holds none.</summary>
        public ICollection<ElementId> GetSpanDirectionSymbolIds() => new List<ElementId>();

        private PlanarFace FaceAbove(XYZ point, FloorFace floorFace, out XYZ projected)
        {
            projected = null;
            foreach (var face in PlanarFaces(n => floorFace == FloorFace.Top ? n.Z > 1e-6 : n.Z < -1e-6))
            {
                var n = face.FaceNormal;
                var z = face.Origin.Z - (n.X * (point.X - face.Origin.X) + n.Y * (point.Y - face.Origin.Y)) / n.Z;
                var onPlane = new XYZ(point.X, point.Y, z);
                if (face.Project(onPlane) != null)
                {
                    projected = onPlane;
                    return face;
                }
            }
            return null;
        }

        /// <summary>The point of the top or bottom face straight above or below the point; null outside the floor.</summary>
        public XYZ GetVerticalProjectionPoint(XYZ point, FloorFace floorFace)
        {
            FaceAbove(point, floorFace, out var projected);
            return projected;
        }

        /// <summary>The normal of the top or bottom face straight above or below the point, pointing out of the floor.</summary>
        public XYZ GetNormalAtVerticalProjectionPoint(XYZ point, FloorFace floorFace) =>
            FaceAbove(point, floorFace, out _)?.FaceNormal ?? throw new ArgumentException("The point does not project onto the floor.");

        /// <summary>The analytical model of a floor made from a profile: the profile's curves.</summary>
        public Structure.AnalyticalModel GetAnalyticalModel() => Profile == null ? null : new Structure.AnalyticalModel(Profile);
    }

    public partial class SlabShapeEditor
    {
        /// <summary>Whether the slab's shape has been edited (points or lines added); set by the host's model.</summary>
        public bool IsEnabled { get; set; }
    }

    public partial class RoofType : HostObjAttributes
    {
        public RoofType(string name)
        {
            Name = name;
            Category = new Category(BuiltInCategory.OST_Roofs);
        }
    }

    public partial class RoofBase : HostObject
    {
        protected RoofBase(RoofType roofType)
        {
            HostType = roofType;
            Category = new Category(BuiltInCategory.OST_Roofs);
        }

        public RoofType RoofType => (RoofType)HostType;

        public SlabShapeEditor SlabShapeEditor { get; } = new SlabShapeEditor();
    }

    public partial class FootPrintRoof : RoofBase
    {
        public FootPrintRoof(RoofType roofType) : base(roofType)
        {
        }

        /// <summary>The model curves of the footprint the roof was sketched with.</summary>
        internal ModelCurveArray Footprint { get; set; } = new ModelCurveArray();

        public ModelCurveArrArray GetProfiles()
        {
            var profiles = new ModelCurveArrArray();
            profiles.Append(Footprint);
            return profiles;
        }
    }
}
