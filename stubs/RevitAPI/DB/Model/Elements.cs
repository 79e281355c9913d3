// Stand-in for the element classes of Autodesk.Revit.DB (Revit cannot be had here): types and families,
// family instances that read their type parameters from their FamilySymbol and get their family's instance parameters,
// levels, phases and views.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class ElementType : Element
    {
        public virtual string FamilyName => string.Empty;
    }

    public partial class Family : Element
    {
        public FamilyPlacementType FamilyPlacementType { get; set; } = FamilyPlacementType.WorkPlaneBased;

        public StructuralMaterialType StructuralMaterialType { get; set; }

        /// <summary>Stand-in only: the family has void forms that cut the elements its instances meet.</summary>
        public bool HasUnattachedVoids { get; set; }

        /// <summary>Stand-in only: the instance parameters the family defines, by name with their default value (whose type
        /// gives the storage type); each new instance gets its own copy of them.</summary>
        public IDictionary<string, object> InstanceParameters { get; } = new Dictionary<string, object>();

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

        public override string FamilyName => Family?.Name;

        public bool IsActive => isActive;

        public void Activate() => Document.Change(this, () => isActive, v => isActive = v, true);
    }

    public partial class Instance : Element
    {
        public virtual Transform GetTransform() => Transform.Identity;
    }

    public partial class FamilyInstance : Instance
    {
        private FamilySymbol symbol;
        private bool facingFlipped;
        private bool handFlipped;
        private XYZ faceNormal;
        private XYZ faceHand;
        private IExtension extension;
        internal readonly bool[] joinDisallowed = new bool[2];

        /// <summary>Stand-in only: an instance of the type; its type parameters are the symbol's parameters.</summary>
        public FamilyInstance(FamilySymbol symbol, StructuralType structuralType = StructuralType.NonStructural)
        {
            this.symbol = symbol;
            StructuralType = structuralType;
            Category = symbol?.Category;
            Name = symbol?.Name ?? string.Empty;
        }

        public FamilySymbol Symbol => symbol;

        public override ElementId GetTypeId() => Symbol?.Id ?? ElementId.InvalidElementId;

        internal override void ChangeType(ElementType type)
        {
            var newSymbol = type as FamilySymbol ?? throw new ArgumentException("The type is not a family symbol.");
            Document.Change(this, () => symbol, v => symbol = v, newSymbol);
        }

        public Element Host { get; set; }

        public Element SuperComponent { get; set; }

        public ICollection<ElementId> GetSubComponentIds() =>
            Document.Elements.OfType<FamilyInstance>().Where(i => i.SuperComponent == this).Select(i => i.Id).ToList();

        public StructuralType StructuralType { get; }

        public StructuralInstanceUsage StructuralUsage { get; set; } = StructuralInstanceUsage.Undefined;

        public StructuralMaterialType StructuralMaterialType { get; set; }

        /// <summary>The ends of a structural framing member can be extended and mitered; other instances have no such ends.</summary>
        public IExtension ExtensionUtility => StructuralType == StructuralType.Beam || StructuralType == StructuralType.Brace
            ? extension ?? (extension = new FramingExtension(this))
            : null;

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

        /// <summary>Stand-in only: placed on a planar face, the instance's own Z axis is the face's normal and its hand the
        /// reference direction laid on the face; a direction square to the face leaves it turned about the vertical only.</summary>
        internal void PlaceOnFace(PlanarFace face, XYZ referenceDirection)
        {
            var hand = face == null ? XYZ.Zero : referenceDirection - face.FaceNormal * referenceDirection.DotProduct(face.FaceNormal);
            if (!hand.IsZeroLength())
            {
                faceNormal = face.FaceNormal;
                faceHand = hand.Normalize();
            }
        }

        /// <summary>Turns the face the instance was placed on with the instance.</summary>
        internal void TurnOnFace(Transform transform)
        {
            if (faceHand != null)
            {
                Document.Change(this, () => faceHand, v => faceHand = v, transform.OfVector(faceHand));
                Document.Change(this, () => faceNormal, v => faceNormal = v, transform.OfVector(faceNormal));
            }
        }

        /// <summary>Moves an end of the location line to the elevation.</summary>
        internal void MoveEndTo(int end, double elevation)
        {
            if (Location is LocationCurve locationCurve && locationCurve.Curve is Line line)
            {
                var points = new[] { line.GetEndPoint(0), line.GetEndPoint(1) };
                points[end] = new XYZ(points[end].X, points[end].Y, elevation);
                Location = new LocationCurve(Line.CreateBound(points[0], points[1]));
            }
        }

        /// <summary>Along the location curve, as placed on a face, or turned by the rotation of the location point; negated when flipped.</summary>
        public XYZ HandOrientation
        {
            get
            {
                XYZ hand;
                switch (Location)
                {
                    case LocationCurve locationCurve:
                        hand = (locationCurve.Curve.GetEndPoint(1) - locationCurve.Curve.GetEndPoint(0)).Normalize();
                        break;
                    case LocationPoint _ when faceHand != null:
                        hand = faceHand;
                        break;
                    case LocationPoint locationPoint:
                        hand = new XYZ(Math.Cos(locationPoint.Rotation), Math.Sin(locationPoint.Rotation), 0);
                        break;
                    default:
                        hand = XYZ.BasisX;
                        break;
                }
                return handFlipped ? hand.Negate() : hand;
            }
        }

        /// <summary>Square to the hand orientation in the horizontal plane, or on the face the instance was placed on; negated when flipped.</summary>
        public XYZ FacingOrientation
        {
            get
            {
                var hand = handFlipped ? HandOrientation.Negate() : HandOrientation;
                var facing = (faceNormal ?? XYZ.BasisZ).CrossProduct(hand);
                facing = facing.IsZeroLength() ? XYZ.BasisX : facing.Normalize();
                return facingFlipped ? facing.Negate() : facing;
            }
        }

        /// <summary>From the instance's own coordinates to the model's: at its location, turned to its hand and facing orientations.</summary>
        public override Transform GetTransform()
        {
            var hand = HandOrientation;
            var facing = FacingOrientation;
            var origin = Location is LocationPoint locationPoint ? locationPoint.Point
                : Location is LocationCurve locationCurve ? locationCurve.Curve.GetEndPoint(0)
                : XYZ.Zero;
            return new Transform(Transform.Identity) { Origin = origin, BasisX = hand, BasisY = facing, BasisZ = hand.CrossProduct(facing).Normalize() };
        }

        /// <summary>Stand-in only: the points, in the instance's own coordinates, from which the host finds the rooms it joins
        /// (the "from" and "to" sides of a door) or the room it stands in; none unless the family defines them.</summary>
        public IList<XYZ> SpatialElementFromToCalculationPoints { get; set; }

        public XYZ SpatialElementCalculationPoint { get; set; }

        public bool HasSpatialElementFromToCalculationPoints => SpatialElementFromToCalculationPoints?.Count == 2;

        public IList<XYZ> GetSpatialElementFromToCalculationPoints() =>
            HasSpatialElementFromToCalculationPoints ? SpatialElementFromToCalculationPoints.Select(GetTransform().OfPoint).ToList() : new List<XYZ>();

        public bool HasSpatialElementCalculationPoint => SpatialElementCalculationPoint != null;

        public XYZ GetSpatialElementCalculationPoint() => HasSpatialElementCalculationPoint ? GetTransform().OfPoint(SpatialElementCalculationPoint) : null;

        private XYZ RoomPoint => GetSpatialElementCalculationPoint() ?? (Location as LocationPoint)?.Point;

        public Architecture.Room Room => RoomPoint == null ? null : Document.GetRoomAtPoint(RoomPoint);

        public Architecture.Room get_Room(Phase phase) => Room;

        public Mechanical.Space Space => RoomPoint == null ? null : Document.GetSpaceAtPoint(RoomPoint);

        private class FramingExtension : IExtension
        {
            private readonly FamilyInstance instance;
            private readonly bool[] extended = new bool[2];
            private readonly bool[] miterLocked = new bool[2];

            public FramingExtension(FamilyInstance instance)
            {
                this.instance = instance;
            }

            public bool get_Extended(int end) => extended[end];

            public void set_Extended(int end, bool value) => Document.Change(instance, () => extended[end], v => extended[end] = v, value);

            public bool get_IsMiterLocked(int end) => miterLocked[end];

            public void set_IsMiterLocked(int end, bool value) => Document.Change(instance, () => miterLocked[end], v => miterLocked[end] = v, value);
        }
    }

    /// <summary>The ends (0 and 1) of a structural framing member: extended to the members it meets, and their miters locked.</summary>
    public partial interface IExtension
    {
        bool get_Extended(int end);

        void set_Extended(int end, bool value);

        bool get_IsMiterLocked(int end);

        void set_IsMiterLocked(int end, bool value);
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
        public ViewFamily ViewFamily { get; set; }
    }

    public partial class RevitLinkInstance : Instance
    {
        /// <summary>Stand-in only: a link to another document, placed by the transform.</summary>
        public RevitLinkInstance(Document linkDocument, Transform transform)
        {
            LinkDocument = linkDocument;
            Transform = transform;
            Category = new Category(BuiltInCategory.OST_RvtLinks);
        }

        private Document LinkDocument { get; }

        private Transform Transform { get; }

        public Document GetLinkDocument() => LinkDocument;

        public override Transform GetTransform() => Transform;
    }

    public partial class BasePoint : Element
    {
        /// <summary>Stand-in only: the project base point, or the survey point when shared, at its coordinates (feet).</summary>
        public BasePoint(bool isShared, double northSouth, double eastWest, double elevation)
        {
            IsShared = isShared;
            Category = new Category(BuiltInCategory.OST_ProjectBasePoint);
            AddParameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM, northSouth);
            AddParameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM, eastWest);
            AddParameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM, elevation);
        }

        public bool IsShared { get; }
    }
}
