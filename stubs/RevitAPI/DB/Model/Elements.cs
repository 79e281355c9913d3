// Stand-in for the element classes of Autodesk.Revit.DB (Revit cannot be had here): types and families,
// family instances that read their type parameters from their FamilySymbol, levels, phases and views.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class ElementType : Element
    {
    }

    public partial class Family : Element
    {
        public FamilyPlacementType FamilyPlacementType { get; set; } = FamilyPlacementType.WorkPlaneBased;

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public partial class FamilySymbol : ElementType
    {
        private bool isActive;

        /// <summary>Stand-in only: a type of the family, as a host loads it.</summary>
        public FamilySymbol(Family family, string name)
        {
            Family = family;
            Name = name;
            Category = family?.Category;
        }

        public Family Family { get; }

        public string FamilyName => Family?.Name;

        public bool IsActive => isActive;

        public void Activate() => Document.Change(this, () => isActive, v => isActive = v, true);
    }

    public partial class Instance : Element
    {
    }

    public partial class FamilyInstance : Instance
    {
        private bool facingFlipped;
        private bool handFlipped;

        /// <summary>Stand-in only: an instance of the type; its type parameters are the symbol's parameters.</summary>
        public FamilyInstance(FamilySymbol symbol, StructuralType structuralType = StructuralType.NonStructural)
        {
            Symbol = symbol;
            StructuralType = structuralType;
            Category = symbol?.Category;
            Name = symbol?.Name ?? string.Empty;
        }

        public FamilySymbol Symbol { get; }

        public override ElementId GetTypeId() => Symbol?.Id ?? ElementId.InvalidElementId;

        public Element Host { get; set; }

        public Element SuperComponent { get; set; }

        public StructuralType StructuralType { get; }

        public StructuralInstanceUsage StructuralUsage { get; set; }

        public StructuralMaterialType StructuralMaterialType { get; set; }

        public bool CanFlipFacing { get; set; } = true;

        public bool FacingFlipped => facingFlipped;

        public bool HandFlipped => handFlipped;

        public bool flipFacing()
        {
            if (!CanFlipFacing)
            {
                return false;
            }
            Document.Change(this, () => facingFlipped, v => facingFlipped = v, !facingFlipped);
            return true;
        }

        public void flipHand() => Document.Change(this, () => handFlipped, v => handFlipped = v, !handFlipped);
    }

    public partial class Level : Element
    {
        /// <summary>Stand-in only: a level at that elevation (internal units, feet); its name and elevation are its parameters.</summary>
        public Level(string name, double elevation)
        {
            Category = new Category(BuiltInCategory.OST_Levels);
            AddParameter(BuiltInParameter.DATUM_TEXT, name);
            AddParameter(BuiltInParameter.LEVEL_ELEV, elevation);
        }

        public override string Name
        {
            get => get_Parameter(BuiltInParameter.DATUM_TEXT).AsString();
            set => get_Parameter(BuiltInParameter.DATUM_TEXT).Set(value);
        }

        public double Elevation
        {
            get => get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();
            set => get_Parameter(BuiltInParameter.LEVEL_ELEV).Set(value);
        }

        /// <summary>The elevation from the project base point, which the stand-in keeps at the origin.</summary>
        public double ProjectElevation => Elevation;
    }

    public partial class LevelType : ElementType
    {
    }

    public partial class Phase : Element
    {
    }

    public partial class Material : Element
    {
    }

    public partial class View : Element
    {
    }

    public partial class ViewFamilyType : ElementType
    {
    }

    public partial class RevitLinkInstance : Instance
    {
    }

    public partial class BasePoint : Element
    {
    }
}
