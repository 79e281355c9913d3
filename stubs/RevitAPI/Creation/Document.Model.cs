// Stand-in for the element creation calls of Autodesk.Revit.Creation.Document (Revit cannot be had here): each adds
// the new family instance (with its family and its family's instance parameters), floor or roof to the in-memory model of the document,
// with its location and, for floors and roofs, a solid of the thickness of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        private T Add<T>(T element) where T : Element
        {
            if (!Owner.IsModifiable)
            {
                // Revit throws ModificationOutsideTransactionException here, not a plain
                // InvalidOperationException.
                throw new InvalidOperationException("The document is not in a transaction.");
            }
            return Owner.Add(element);
        }

        private FamilyInstance NewInstance(FamilySymbol symbol, StructuralType structuralType, Location location, Element host, Level level, BuiltInParameter levelParameter)
        {
            if (symbol == null || !symbol.IsActive)
            {
                throw new ArgumentException("The symbol is not active.");
            }
            var framing = structuralType == StructuralType.Beam || structuralType == StructuralType.Brace;
            if (framing && location is LocationPoint point)
            {
                // a framing member placed by a point runs one foot along X from it
                location = new LocationCurve(Line.CreateBound(point.Point, point.Point + XYZ.BasisX));
            }
            var instance = new FamilyInstance(symbol, structuralType) { Location = location, Host = host };
            if (symbol.Family != null)
            {
                instance.AddParameter(BuiltInParameter.ELEM_FAMILY_PARAM, symbol.Family.Id, "Family");
            }
            foreach (var parameter in symbol.Family?.InstanceParameters ?? new Dictionary<string, object>())
            {
                instance.AddParameter(parameter.Key, parameter.Value);
            }
            if (level != null)
            {
                instance.LevelId = level.Id;
                instance.AddParameter(location is LocationCurve ? BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM : levelParameter, level.Id);
            }
            var curve = (location as LocationCurve)?.Curve;
            if (framing)
            {
                AddFramingParameters(instance, curve, level?.Elevation ?? 0);
            }
            else if (curve != null)
            {
                instance.AddParameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM, curve.GetEndPoint(0).Z - (level?.Elevation ?? 0));
            }
            return Add(instance);
        }

        /// <summary>The parameters of a structural framing member: its section centred and hung from the location line (the
        /// vertical justification at the top too: 0 top, 1 centre, 2 bottom, 3 other), the elevations of its ends above the
        /// level (setting one moves that end), no rotation, offsets or extensions.</summary>
        private static void AddFramingParameters(FamilyInstance instance, Curve curve, double levelElevation)
        {
            instance.AddParameter(BuiltInParameter.Y_JUSTIFICATION, 2);
            instance.AddParameter(BuiltInParameter.Z_JUSTIFICATION, 0);
            instance.AddParameter(BuiltInParameter.BEAM_V_JUSTIFICATION, 0);
            instance.AddParameter(BuiltInParameter.Y_OFFSET_VALUE, 0.0);
            instance.AddParameter(BuiltInParameter.Z_OFFSET_VALUE, 0.0);
            instance.AddParameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE, 0.0).Definition.ParameterType = ParameterType.Angle;
            instance.AddParameter(BuiltInParameter.START_EXTENSION, 0.0);
            instance.AddParameter(BuiltInParameter.END_EXTENSION, 0.0);
            for (int end = 0; end < 2; end++)
            {
                var index = end;
                var elevation = instance.AddParameter(end == 0 ? BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION : BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION,
                    curve.GetEndPoint(end).Z - levelElevation);
                elevation.Changed = value => instance.MoveEndTo(index, levelElevation + (double)value);
            }
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            NewInstance(symbol, structuralType, new LocationPoint(location), null, level, BuiltInParameter.FAMILY_LEVEL_PARAM);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            NewInstance(symbol, structuralType, new LocationPoint(location), null, null, BuiltInParameter.FAMILY_LEVEL_PARAM);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            NewInstance(symbol, structuralType, new LocationPoint(location), host, level, BuiltInParameter.FAMILY_LEVEL_PARAM);

        /// <summary>A beam, brace or other curve-driven instance along the curve, referenced to the level.</summary>
        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            NewInstance(symbol, structuralType, new LocationCurve(curve), null, level, BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);

        /// <summary>An instance on the face of the referenced element, at the point, its hand along the reference direction.</summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            OnFace(NewInstance(symbol, StructuralType.NonStructural, new LocationPoint(location, Math.Atan2(referenceDirection.Y, referenceDirection.X)),
                Owner.GetElement(reference), null, BuiltInParameter.FAMILY_LEVEL_PARAM), reference, referenceDirection);

        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            OnFace(NewInstance(symbol, StructuralType.NonStructural, new LocationPoint(location, Math.Atan2(referenceDirection.Y, referenceDirection.X)),
                face.Reference == null ? null : Owner.GetElement(face.Reference), null, BuiltInParameter.FAMILY_LEVEL_PARAM), face.Reference, referenceDirection, face);

        /// <summary>The instance placed on the face keeps the reference to it, and turns to a planar face: its hand along the
        /// reference direction laid on the face, its facing square to it on the face.</summary>
        private static FamilyInstance OnFace(FamilyInstance instance, Reference face, XYZ referenceDirection, Face placedOn = null)
        {
            instance.HostFace = face;
            instance.PlaceOnFace((placedOn ?? face?.GeometryObject) as PlanarFace, referenceDirection);
            return instance;
        }

        /// <summary>The profile's curves moved to the elevation.</summary>
        private static List<Curve> AtElevation(CurveArray profile, double elevation) =>
            profile.Cast<Curve>().Select(c => c.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, elevation - c.GetEndPoint(0).Z)))).ToList();

        /// <summary>The host's sketch (a model line for each line of the profile, a model curve for another curve, deleted with it) and its solid:
        /// the profile swept down (or up) by the thickness of its type.</summary>
        private void Extrude(HostObject host, List<Curve> profile, HostObjAttributes type, XYZ direction)
        {
            host.Profile = profile;
            host.dependents.AddRange(profile.Select(c => Add(c is Line line ? new ModelLine(line) : new ModelCurve(c)).Id));
            var thickness = type?.GetCompoundStructure()?.GetWidth() ?? 0;
            if (thickness > 0)
            {
                host.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { CurveLoop.Create(profile) }, direction, thickness));
            }
        }

        /// <summary>A floor of the type whose top lies on the level; each line of its sketch has a cantilever, 0 to begin with.</summary>
        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural)
        {
            var floor = new Floor(floorType) { LevelId = level.Id };
            floor.AddParameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL, structural ? 1 : 0);
            Extrude(floor, AtElevation(profile, level.Elevation), floorType, XYZ.BasisZ.Negate());
            foreach (var id in floor.dependents)
            {
                Owner.GetElement(id).AddParameter(BuiltInParameter.CURTAIN_WALL_ANALYTICAL_OFFSET, 0.0);
            }
            return Add(floor);
        }

        /// <summary>A floor of the default floor type on the level nearest to the profile.</summary>
        public Floor NewFloor(CurveArray profile, bool structural)
        {
            var z = profile.Cast<Curve>().First().GetEndPoint(0).Z;
            var level = Owner.Elements.OfType<Level>().OrderBy(l => Math.Abs(l.Elevation - z)).FirstOrDefault()
                        ?? throw new InvalidOperationException("The document has no level.");
            return NewFloor(profile, DefaultFloorType(), level, structural);
        }

        private FloorType DefaultFloorType() =>
            Owner.Elements.OfType<FloorType>().FirstOrDefault(t => !t.IsFoundationSlab) ?? throw new InvalidOperationException("The document has no floor type.");

        /// <summary>A floor of the default type on the level, sloped along the arrow by the slope (rise over run) when it is not zero.</summary>
        public Floor NewSlab(CurveArray profile, Level level, Line slopedArrow, double slope, bool isStructural)
        {
            var floor = NewFloor(profile, DefaultFloorType(), level, isStructural);
            if (slope != 0 && slopedArrow != null)
            {
                var run = new XYZ(slopedArrow.Direction.X, slopedArrow.Direction.Y, 0).Normalize();
                var start = slopedArrow.GetEndPoint(0);
                var tilt = Transform.CreateRotationAtPoint(XYZ.BasisZ.CrossProduct(run), Math.Atan(slope), new XYZ(start.X, start.Y, level.Elevation));
                floor.TransformBy(tilt, 0);
                floor.Profile = floor.Profile.Select(c => c.CreateTransformed(tilt)).ToList();
            }
            return floor;
        }

        /// <summary>A roof of the type on the level, its footprint sketched with model curves; the roof rises by its thickness.</summary>
        public FootPrintRoof NewFootPrintRoof(CurveArray footPrint, Level level, RoofType roofType, out ModelCurveArray footPrintToModelCurvesMapping)
        {
            var curves = AtElevation(footPrint, level.Elevation);
            var roof = new FootPrintRoof(roofType) { LevelId = level.Id };
            Extrude(roof, curves, roofType, XYZ.BasisZ);
            footPrintToModelCurvesMapping = new ModelCurveArray();
            foreach (var id in roof.dependents)
            {
                footPrintToModelCurvesMapping.Append((ModelCurve)Owner.GetElement(id));
            }
            roof.Footprint = footPrintToModelCurvesMapping;
            return Add(roof);
        }
    }
}
