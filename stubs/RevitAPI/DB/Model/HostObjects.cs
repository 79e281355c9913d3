// Stand-in for the host elements of Autodesk.Revit.DB (Revit cannot be had here): walls, floors and roofs with
// their types, whose compound structure is a list of layers of given width and function.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class HostObject : Element
    {
        public HostObjAttributes HostType { get; protected set; }

        public override ElementId GetTypeId() => HostType?.Id ?? ElementId.InvalidElementId;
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

        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers) => new CompoundStructure(layers);

        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();

        /// <summary>The sum of the widths of the layers.</summary>
        public double GetWidth() => layers.Sum(l => l.Width);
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
    }
}
