/*
 * Tests helpers for beams, parameters, levels, floors, roofs and project coordinates, each against
 * a Document that the test fills itself. Elements are either added directly or created through API
 * calls inside a transaction. Private helpers build the recurring pieces: framing, window and
 * lintel types with known sizes, a rectangular sketch profile, and floor types made from layer
 * thicknesses. InTransaction wraps creation calls in a started and committed Transaction and
 * returns their result. Prompting helpers are driven by queuing references in the UI document's
 * selection or by setting its selected element ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Revit.UnitUtilities;
using Xunit;

namespace QuadaVan.Tests.ElementUtils
{
    /// <summary>The jobs E1-E10 of part 005 on models built through the Revit stand-in.</summary>
    public class ElementUtilsTests
    {
        private static XYZ P(double x, double y, double z) => new XYZ(x, y, z);

        /// <summary>
        /// Each call adds a new Family of the given category and one symbol of it, so repeated
        /// family names still give separate families.
        /// </summary>
        private static FamilySymbol Symbol(Document doc, string family, string name, BuiltInCategory category)
        {
            var f = doc.Add(new Family { Name = family, Category = new Category(category) });
            return doc.Add(new FamilySymbol(f, name));
        }

        /// <summary>A framing type with h = 0.6 and b = 0.3 and a beam of it from (0,0,3) to (5,0,3).</summary>
        private static FamilyInstance Beam(Document doc, StructuralType structuralType = StructuralType.Beam)
        {
            // h and b are type parameters here; tests that need instance values add them to the
            // instance afterwards.
            var symbol = Symbol(doc, "HEA", "HEA200", BuiltInCategory.OST_StructuralFraming);
            symbol.AddParameter("h", 0.6);
            symbol.AddParameter("b", 0.3);
            // The beam runs along +X at height 3, which the geometry tests below depend on.
            return doc.Add(new FamilyInstance(symbol, structuralType) { Location = new LocationCurve(Line.CreateBound(P(0, 0, 3), P(5, 0, 3))) });
        }

        /// <summary>
        /// The transaction is committed before the result is returned. If the action throws, the
        /// using block disposes the transaction without committing it.
        /// </summary>
        private static T InTransaction<T>(Document doc, Func<T> action)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                var result = action();
                t.Commit();
                return result;
            }
        }

        /// <summary>
        /// The four lines run head to tail around an x by y rectangle at z = 0, starting and ending
        /// at the origin, so the profile is closed.
        /// </summary>
        private static CurveArray Rectangle(double x, double y)
        {
            var profile = new CurveArray();
            profile.Append(Line.CreateBound(P(0, 0, 0), P(x, 0, 0)));
            profile.Append(Line.CreateBound(P(x, 0, 0), P(x, y, 0)));
            profile.Append(Line.CreateBound(P(x, y, 0), P(0, y, 0)));
            profile.Append(Line.CreateBound(P(0, y, 0), P(0, 0, 0)));
            return profile;
        }

        /// <summary>
        /// Each thickness becomes one structure layer, so the total thickness is their sum: 0.2 and
        /// 0.5 give the 0.7 checked in E8.
        /// </summary>
        private static FloorType FloorType(Document doc, params double[] layers)
        {
            var type = doc.Add(new FloorType("Slab"));
            type.SetCompoundStructure(new CompoundStructure(layers.Select(w => new CompoundStructureLayer(w, MaterialFunctionAssignment.Structure))));
            return type;
        }

        /// <summary>A window 3 wide at (2,0,1) on the level, in a wall whose structure layer is 0.8 thick.</summary>
        private static FamilyInstance Window(Document doc, Level level)
        {
            // The window is hosted by a new wall of this type, and its width 3 and height 2 are
            // built-in family parameters.
            var wallType = doc.Add(new WallType("Wall"));
            wallType.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.8, MaterialFunctionAssignment.Structure) }));
            var window = doc.Add(new FamilyInstance(Symbol(doc, "Window", "W", BuiltInCategory.OST_Windows))
            {
                Location = new LocationPoint(P(2, 0, 1)),
                LevelId = level.Id,
                Host = doc.Add(new Wall(wallType)),
            });
            // Width and height are added as built-in parameters on the instance, not on the
            // window's type.
            window.AddParameter(BuiltInParameter.FAMILY_WIDTH_PARAM, 3.0);
            window.AddParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM, 2.0);
            return window;
        }

        /// <summary>A lintel type 0.4 wide and 0.2 high of the length, resting 0.5 on each side.</summary>
        private static FamilySymbol Lintel(Document doc, string name, double length)
        {
            // Width, depth, length and minimum support are all on the type, so each lintel type
            // differs only in the Length given.
            var symbol = Symbol(doc, "Lintel", name, BuiltInCategory.OST_StructuralFraming);
            symbol.AddParameter("b", 0.4);
            symbol.AddParameter("d", 0.2);
            symbol.AddParameter("Length", length);
            symbol.AddParameter("MinSupport", 0.5);
            return symbol;
        }

        [Fact]
        public void E1_BeamSectionSizesAreReadFromTheTypeAndSwappedForARotatedSection()
        {
            var doc = new Document();
            var beam = Beam(doc);

            // h and b come from the type, and the GetH and GetB extension methods give the same
            // values.
            Assert.Equal(0.6, BeamUtils.GetBeamH(beam), 9);
            Assert.Equal(0.3, BeamUtils.GetBeamB(beam), 9);
            Assert.Equal(0.6, beam.GetH(), 9);
            Assert.Equal(0.3, beam.GetB(), 9);
            // Without a bend angle the transformed width is just b.
            Assert.Equal(0.3, BeamUtils.GetBeamBTransformed(beam), 9);

            // A bend angle of π/2 turns the section a quarter turn, so width and height swap to
            // 0.6 and 0.3.
            beam.AddParameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE, Math.PI / 2);
            Assert.Equal(0.6, BeamUtils.GetBeamBTransformed(beam), 9);
            Assert.Equal(0.3, BeamUtils.GetBeamHTransformed(beam), 9);
        }

        [Fact]
        public void E1_InstanceSizesComeBeforeTheTypeAndOtherCandidateNamesAreTried()
        {
            var doc = new Document();
            var beam = Beam(doc);
            // The instance's h of 0.8 wins over the type's 0.6 in the plain form.
            beam.AddParameter("h", 0.8);
            Assert.Equal(0.8, BeamUtils.GetBeamH(beam), 9);
            // the out form reads the type first, and says which parameter it read
            Assert.Equal(0.6, BeamUtils.GetBeamH(beam, out var h), 9);
            Assert.Same(beam.Symbol.GetParameter("h"), h);

            // This type has neither h nor b, so d and bf are read as height and width.
            var symbol = Symbol(doc, "Timber", "100x200", BuiltInCategory.OST_StructuralFraming);
            symbol.AddParameter("d", 0.2);
            symbol.AddParameter("bf", 0.1);
            var timber = doc.Add(new FamilyInstance(symbol, StructuralType.Beam));
            Assert.Equal(0.2, BeamUtils.GetBeamH(timber), 9);
            Assert.Equal(0.1, BeamUtils.GetBeamB(timber), 9);
            // A type with none of the size parameters gives 0 rather than throwing.
            Assert.Equal(0, BeamUtils.GetBeamH(doc.Add(new FamilyInstance(Symbol(doc, "X", "Y", BuiltInCategory.OST_StructuralFraming)))));
        }

        [Fact]
        public void E1_BracingSwapsWidthAndHeight()
        {
            var doc = new Document();
            var brace = Beam(doc, StructuralType.Brace);
            // A horizontally braced member has width and height swapped, as a rotated beam does,
            // so its width is the 0.6 of h.
            brace.StructuralUsage = StructuralInstanceUsage.HorizontalBracing;
            Assert.Equal(0.6, BeamUtils.GetBeamBTransformed(brace), 9);
        }

        [Fact]
        public void E2_BeamGeometryFollowsItsLocationLine()
        {
            var doc = new Document();
            var beam = Beam(doc);

            // The end of the location line comes back unchanged, at (5, 0, 3).
            Assert.True(BeamUtils.GetLocationCurveForBeam(beam).GetEndPoint(1).IsAlmostEqualTo(P(5, 0, 3)));
            // Reversing the location line leaves the positive direction at +X.
            beam.Location = new LocationCurve(Line.CreateBound(P(5, 0, 3), P(0, 0, 3)));
            Assert.True(BeamUtils.GetBeamLocationLineVectorPositive(beam).IsAlmostEqualTo(XYZ.BasisX));
            // A shorter line on the same axis counts as colinear; a parallel line moved 1 in Y
            // does not.
            Assert.True(Line.CreateBound(P(1, 0, 3), P(2, 0, 3)).CheckLocationLineColinearityWithBeamLocationLine(beam));
            Assert.False(Line.CreateBound(P(1, 1, 3), P(2, 1, 3)).CheckLocationLineColinearityWithBeamLocationLine(beam));

            XYZ side0 = null, side1 = null;
            // The side vectors come back through ref arguments and are perpendicular to the beam
            // axis and to each other.
            BeamUtils.GetSideVectors(beam, ref side0, ref side1);
            Assert.True(Math.Abs(side0.DotProduct(XYZ.BasisX)) < 1e-9 && Math.Abs(side1.DotProduct(XYZ.BasisX)) < 1e-9);
            Assert.True(Math.Abs(side0.DotProduct(side1)) < 1e-9);
        }

        [Fact]
        public void E2_ThePointIsMovedByTheBeamsJustification()
        {
            var doc = new Document();
            var beam = Beam(doc);
            // Both justifications are built-in parameters on the instance, and
            // RecalculateBeamPoint reads them there.
            beam.AddParameter(BuiltInParameter.Y_JUSTIFICATION, 2);
            beam.AddParameter(BuiltInParameter.Z_JUSTIFICATION, 0);
            // top justified, centred: the point on the axis stays (0.5 of no offset is the top)
            Assert.True(BeamUtils.RecalculateBeamPoint(beam, P(1, 0, 3)).IsAlmostEqualTo(P(1, 0, 3)));
            // Only the Z justification changes, to 3, and the point rises from z = 3 to 3.6, one
            // full h of 0.6.
            beam.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).Set(3);
            // bottom justified: the top lies a whole height above the location line
            Assert.True(BeamUtils.RecalculateBeamPoint(beam, P(1, 0, 3)).IsAlmostEqualTo(P(1, 0, 3.6)));

            // a placed beam hangs from its top: its top bound line is its location line, centred it lies half a height above
            beam.Symbol.Activate();
            // NewFamilyInstance changes the document, so it runs inside InTransaction; the symbol
            // is activated first.
            var placed = InTransaction(doc, () => doc.Create.NewFamilyInstance(Line.CreateBound(P(0, 0, 3), P(5, 0, 3)), beam.Symbol, doc.Add(new Level("L", 0)), StructuralType.Beam));
            Assert.True(BeamUtils.GetTopBoundLine(doc.Application, placed).GetEndPoint(1).IsAlmostEqualTo(P(5, 0, 3)));
            // Setting the vertical justification to 1 moves the top bound line up by half of h,
            // from 3 to 3.3.
            placed.get_Parameter(BuiltInParameter.BEAM_V_JUSTIFICATION).Set(1);
            Assert.True(BeamUtils.GetTopBoundLine(doc.Application, placed).GetEndPoint(1).IsAlmostEqualTo(P(5, 0, 3.3)));
        }

        [Fact]
        public void E3_BeamsAreInsertedOnTheLevelBelowTheCurveAndTypesSortedNaturally()
        {
            var doc = new Document();
            var ground = doc.Add(new Level("Ground", 0));
            doc.Add(new Level("First", 10));
            var symbol = Beam(doc).Symbol;
            // The curve runs from z = 3 to 4, which lies between the levels. The reference level
            // set is Ground at 0, not First at 10.
            var beam = InTransaction(doc, () => BeamUtils.Insert(doc, Line.CreateBound(P(0, 0, 3), P(5, 0, 4)), symbol));
            // With the last argument true, the element is placed as a lintel. Its curve drops to z
            // = 0, its LevelId is Ground, and the height 3 goes into the elevation parameter
            // instead.
            var lintel = InTransaction(doc, () => BeamUtils.Insert(doc, Line.CreateBound(P(0, 0, 3), P(5, 0, 3)), symbol, true));

            // Insert activates the symbol it places.
            Assert.True(symbol.IsActive);
            Assert.Equal(StructuralType.Beam, beam.StructuralType);
            Assert.Equal(ground.Id, beam.GetParameterValueAsElementId(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM));
            Assert.True(beam.GetLocationCurveCurve().GetEndPoint(1).IsAlmostEqualTo(P(5, 0, 4)));
            Assert.Equal(ground.Id, lintel.LevelId);
            Assert.True(lintel.GetLocationCurveCurve().GetEndPoint(1).IsAlmostEqualTo(P(5, 0, 0)));
            Assert.Equal(3, lintel.GetParameterValueAsDoubleNotNullable(BuiltInParameter.INSTANCE_ELEVATION_PARAM), 9);

            var family = symbol.Family;
            // The type list is checked after the family is marked as curve-driven structural, the
            // placement type GetValidBeamTypes is tested with.
            family.FamilyPlacementType = FamilyPlacementType.CurveDrivenStructural;
            doc.Add(new FamilySymbol(family, "HEA1000"));
            doc.Add(new FamilySymbol(family, "HEA300"));
            var names = BeamUtils.GetValidBeamTypes(doc, false).Select(s => s.Name).ToList();
            // Names are ordered by their numbers; plain string order would put HEA1000 first.
            Assert.Equal(new[] { "HEA200", "HEA300", "HEA1000" }, names);
        }

        [Fact]
        public void E3_NoLintelIsPlacedOverAWindowWhenEveryTypeIsTooShort()
        {
            var doc = new Document();
            var window = Window(doc, doc.Add(new Level("Ground", 0)));
            // The window is 3 wide and needs 0.5 of support on each side, 4 in all, so a 3.5 type
            // is too short.
            var shortLintel = Lintel(doc, "L3", 3.5);
            var uiApp = new UIApplication(doc.Application);
            // This Insert overload takes a UIApplication, so an active UI document on the same
            // document is set up first.
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);

            // The lambda returns the window only to fit InTransaction's Func; Insert's result is
            // not used.
            InTransaction(doc, () => { BeamUtils.Insert(uiApp, new HashSet<Element> { window }, new HashSet<FamilySymbol> { shortLintel }, "1", "L", true); return window; });
            // No framing instance exists afterwards, so nothing was placed, and the call did not
            // throw either.
            Assert.Empty(new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_StructuralFraming).OfClass(typeof(FamilyInstance)));
        }

        [Fact]
        public void E3_ThePairOfLintelsByWidthIsTheShortestLongEnough()
        {
            var doc = new Document();
            var window = Window(doc, doc.Add(new Level("Ground", 0)));
            var lintel5 = Lintel(doc, "L5", 5);
            var lintel6 = Lintel(doc, "L6", 6);

            // L5 and L6 are both long enough for the window plus its supports. The result has two
            // entries, both the shorter L5.
            var pair = BeamUtils.FindOptimalBeamSet(new UIApplication(doc.Application), window, new List<FamilySymbol> { lintel5, lintel6 }, "W");
            Assert.Equal(new[] { "L5", "L5" }, pair.Select(s => s.Name));
        }

        [Fact]
        public void E4_ParametersAreSetAndReadByNameBuiltInParameterAndDefinition()
        {
            var doc = new Document();
            var beam = Beam(doc);
            // AddParameter returns the parameter, so each lookup route below can be checked
            // against the same object by reference.
            var mark = beam.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "B1");
            beam.AddParameter("Count", 2);

            // The built-in mark is found by its name, Mark, and by its definition.
            Assert.Same(mark, beam.GetParameter("Mark"));
            Assert.Same(mark, beam.GetParameter(mark.Definition));
            Assert.Equal("B1", beam.GetParameterValueString(BuiltInParameter.ALL_MODEL_MARK));
            // h is not on the instance, so the instance-or-type lookup returns the type's
            // parameter.
            Assert.Same(beam.Symbol.GetParameter("h"), beam.GetParameter_InstanceOrType("h"));
            Assert.True(beam.SetParameterValue("Count", 5));
            Assert.Equal(5, beam.GetParameterValueAsInteger("Count", 0));
            // A YesNo parameter holding 1 reads as the integer 1, not the fallback -1.
            beam.AddParameter("Fire Rated", 1).Definition.ParameterType = ParameterType.YesNo;
            Assert.Equal(1, beam.GetParameterValueAsInteger("Fire Rated", -1));
            Assert.True(beam.SetParameterValue(BuiltInParameter.ALL_MODEL_MARK, "B2"));
            Assert.Equal("B2", ParameterUtils.GetMark(beam));
            Assert.False(beam.HasParameter("missing"));
            // A missing parameter yields the default passed in, 7.5.
            Assert.Equal(7.5, ParameterUtils.GetParameterValueAsDouble(beam, "missing", 7.5));

            var other = Beam(doc);
            other.AddParameter("Count", 0);
            // Only the names in the list are copied, so Count 5 replaces other's 0.
            ParameterUtils.CopyParameterValues(beam, other, new List<string> { "Count" });
            Assert.Equal(5, other.GetParameterValueAsInteger("Count", 0));
        }

        [Fact]
        public void E4_AValueWithUnitsIsSetAndReadBackInTheDocumentsUnits()
        {
            var doc = new Document();
            var p = Beam(doc).AddParameter("Offset", 0.0);

            // The text 250 is read in the document's length unit and stored as 250 / 304.8, that
            // is 250 mm in feet. Reading it back gives 250 again.
            Assert.True(ParameterUtils.SetParameterValueNonApi(doc, p, "250"));
            Assert.Equal(250 / 304.8, p.AsDouble(), 9);
            Assert.Equal(250.0, (double)ParameterUtils.GetParameterValueConvertedFromApi(p), 6);
            Assert.Equal("250", MyUnit.ConvertFromApiToVisibleStringValue(p.AsDouble(), doc, UnitType.UT_Length));

            bool converted = false;
            // "1.5 m" carries its own unit, so it becomes 1.5 / 0.3048 feet and converted is set
            // to true.
            Assert.Equal(1.5 / 0.3048, MyUnit.ConvertToApiFromVisibleStringValue("1.5 m", doc, UnitType.UT_Length, ref converted), 9);
            Assert.True(converted);
            // Text that can't be read leaves converted false; the returned number is not checked.
            MyUnit.ConvertToApiFromVisibleStringValue("abc", doc, UnitType.UT_Length, ref converted);
            Assert.False(converted);
        }

        [Fact]
        public void E4_FamilyParametersAreSetAndPassedToTheAssociatedElementParameters()
        {
            // FamilyManager is used on a document marked as a family document.
            var doc = new Document { IsFamilyDocument = true };
            var fm = doc.FamilyManager;
            var width = ParameterUtils.AddParameter(fm, "Width", BuiltInParameterGroup.PG_GEOMETRY, ParameterType.Length, false);
            // Depth belongs to an element of the family, and it is associated with Width below so
            // that it follows Width.
            var depth = doc.Add(new Element()).AddParameter("Depth", 0.0);

            ParameterUtils.AssociateFamilyParameter(fm, "Width", depth);
            // The value is cast to object to reach that overload. It is set on the current type
            // and passed on to the associated Depth.
            Assert.True(fm.SetParameterValue("Width", (object)2.5));
            Assert.Equal(2.5, fm.CurrentType.AsDouble(width));
            Assert.Equal(2.5, depth.AsDouble(), 9);
            // A string for a length parameter and an unknown parameter name both give false rather
            // than throwing.
            Assert.False(fm.SetParameterValue("Width", "wide"));
            Assert.False(fm.SetParameterValue("Missing", 1.0));
        }

        [Fact]
        public void E5_HostParametersAreCopiedToTheInsertedDetail()
        {
            var doc = new Document();
            var duct = doc.Add(new Element { Category = new Category(BuiltInCategory.OST_DuctCurves) });
            duct.AddParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, 1.5);
            duct.AddParameter("System", "Supply");
            var detail = doc.Add(new FamilyInstance(Symbol(doc, "Hanger", "H1", BuiltInCategory.OST_GenericModel)));
            var width = detail.AddParameter("Width", 0.0);
            var system = detail.AddParameter("#System", "");
            var other = detail.AddParameter("System", "kept");
            // Only Width and #System are put in the geometry group that the copy below is given.
            width.Definition.ParameterGroup = system.Definition.ParameterGroup = BuiltInParameterGroup.PG_GEOMETRY;

            // Width receives the duct's built-in width 1.5, and #System receives the duct's System
            // value, Supply. The detail's own System keeps its value.
            duct.CopyParametersFromConnectsToInsertedElement(detail, BuiltInParameterGroup.PG_GEOMETRY);

            Assert.Equal(1.5, width.AsDouble(), 9);
            Assert.Equal("Supply", system.AsString());
            Assert.Equal("kept", other.AsString());
            // For a duct, the English name Width translates to Width itself.
            Assert.Equal("Width", ParameterCopier.GetMepHostBuiltinParameterTranslationFromEnglishDetail(duct, "Width"));
        }

        [Fact]
        public void E6_CalculatedParametersGiveLevelRoomAndCoordinates()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            // The room's box spans 0 to 10 on each axis, so the chair is found in room 101.
            var room = doc.Add(new Room("Kitchen", "101", level) { BoundingBox = new BoundingBoxXYZ { Min = P(0, 0, 0), Max = P(10, 10, 10) } });
            var chair = doc.Add(new FamilyInstance(Symbol(doc, "Chair", "C", BuiltInCategory.OST_GenericModel))
            {
                Location = new LocationPoint(P(2, 3, 0)),
                SpatialElementCalculationPoint = P(0, 0, 1),
                LevelId = level.Id,
            });

            // Level gives the Level element itself, Room Number a Parameter, and Coordinate_Y the
            // 3.0 of the location's Y; an unknown name gives null.
            Assert.Same(level, chair.GetCalculatedParameter("Level"));
            Assert.Same(room, chair.GetRoom());
            Assert.Equal("101", ((Parameter)chair.GetCalculatedParameter("Room Number")).AsString());
            Assert.Equal(3.0, chair.GetCalculatedParameter("Coordinate_Y"));
            Assert.Null(chair.GetCalculatedParameter("Unknown"));
        }

        [Fact]
        public void E6_ADoorIsInTheRoomOnItsToSide()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            doc.Add(new Room("Kitchen", "101", level) { BoundingBox = new BoundingBoxXYZ { Min = P(0, 0, 0), Max = P(10, 10, 10) } });
            var door = doc.Add(new FamilyInstance(Symbol(doc, "Door", "D", BuiltInCategory.OST_Doors))
            {
                // in the wall south of the room: the to-side point lies in the room, the from-side one outside
                Location = new LocationPoint(P(2, -0.5, 0)),
                SpatialElementFromToCalculationPoints = new List<XYZ> { P(0, -1, 1), P(0, 1, 1) },
                LevelId = level.Id,
            });

            // The null-conditional turns a missing room into a failed comparison rather than a
            // NullReferenceException.
            Assert.Equal("101", ((Parameter)door.GetCalculatedParameter("Room Number"))?.AsString());
        }

        [Fact]
        public void E7_TheLevelIsFoundThroughTheChainOfParameters()
        {
            var doc = new Document();
            var ground = doc.Add(new Level("Ground", 0));
            var first = doc.Add(new Level("First", 10));
            // The three elements give their level in three ways: the LevelId property,
            // FAMILY_LEVEL_PARAM, and the INSTANCE_FREE_HOST_PARAM text naming the level.
            var onLevel = doc.Add(new Element { LevelId = first.Id });
            var byParameter = doc.Add(new Element());
            byParameter.AddParameter(BuiltInParameter.FAMILY_LEVEL_PARAM, ground.Id);
            var byName = doc.Add(new Element());
            byName.AddParameter(BuiltInParameter.INSTANCE_FREE_HOST_PARAM, "Level : First");

            Assert.Same(first, onLevel.Level());
            Assert.Same(first, onLevel.GetLevel());
            // Level() gives null for the element that has only the parameter, while GetLevel goes
            // on and finds Ground through it.
            Assert.Null(byParameter.Level());
            Assert.Same(ground, byParameter.GetLevel());
            // The text "Level : First" resolves to the level named First.
            Assert.Same(first, byName.GetLevel());
            Assert.Same(first, LevelUtils.GetLevelByName(doc, "First"));
            Assert.Equal(new[] { ground, first }, LevelUtils.GetDocumentLevels(doc));
        }

        [Fact]
        public void E7_GetLevelByElevationTakesTheExactNearestOrBelowLevel()
        {
            var doc = new Document();
            var ground = doc.Add(new Level("Ground", 0));
            var first = doc.Add(new Level("First", 10));

            // 10 matches First exactly. For 7, the second argument false gives null, true gives
            // the nearer First (3 away against 7), and a third argument of true gives Ground,
            // below it.
            Assert.Same(first, 10.0.GetLevelByElevation(false, doc));
            Assert.Null(7.0.GetLevelByElevation(false, doc));
            Assert.Same(first, 7.0.GetLevelByElevation(true, doc));
            Assert.Same(ground, 7.0.GetLevelByElevation(false, doc, true));
            Assert.Same(ground, 3.0.GetLevelByElevation(true, doc, true));
            Assert.Same(first, LevelUtils.GetNearestLevel(0, 9, doc));
            // The element's box runs from z = 1 to 4, so the level above it is First at 10.
            var above = doc.Add(new Element { BoundingBox = new BoundingBoxXYZ { Min = P(0, 0, 1), Max = P(1, 1, 4) } });
            Assert.Same(first, above.GetLevelAbove());
        }

        [Fact]
        public void E8_FloorThicknessNormalAndSpanComeFromItsTypeAndFaces()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            // The two layers add up to the 0.7 thickness checked below.
            var type = FloorType(doc, 0.2, 0.5);
            var floor = InTransaction(doc, () => FloorUtils.NewFloor(doc, Rectangle(10, 6), level, type, true));

            Assert.Equal(0.7, floor.GetFloorThickness(), 9);
            Assert.True(FloorUtils.GetFloorNormal(floor).IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Equal(0, FloorUtils.GetFloorOrigin(floor).Z, 9);
            // Span direction is +X along the 10-long side, and start-to-end is -Y.
            Assert.True(FloorUtils.GetFloorSpanDirection(floor).IsAlmostEqualTo(XYZ.BasisX));
            Assert.True(FloorUtils.GetFloorStartToEndDirection(floor).IsAlmostEqualTo(XYZ.BasisY.Negate()));
            // The boundary call also runs inside a transaction and returns the rectangle's four
            // lines.
            Assert.Equal(4, InTransaction(doc, () => FloorUtils.GetFloorBoundaryCurves(floor)).Count);
            Assert.Same(floor, doc.GetElement(floor.Id));
            // Only one floor type exists in the document, so the dictionary has a single entry.
            Assert.Single(FloorUtils.GetFloorTypesDictionary(doc));

            // a cantilever on the south edge (given the other way round) is set on that sketch line only
            var south = new ConcreteCantilever { Line = Line.CreateBound(P(10, 0, 0), P(0, 0, 0)), Offset = 0.35 };
            InTransaction(doc, () => { FloorUtils.SetConcreteCantilever(doc, floor, new List<ConcreteCantilever> { south }); return floor; });
            // Each model line's analytical offset is read in turn: 0.35 on the first sketch line,
            // (0,0)-(10,0), and 0 on the other three.
            Assert.Equal(new[] { 0.35, 0, 0, 0 }, new FilteredElementCollector(doc).OfClass(typeof(ModelLine))
                .Select(l => l.get_Parameter(BuiltInParameter.CURTAIN_WALL_ANALYTICAL_OFFSET).AsDouble()));
        }

        [Fact]
        public void E8_AFloorIsTakenFromTheSelectionOrPickedByItsTopFace()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            var floor = InTransaction(doc, () => FloorUtils.NewFloor(doc, Rectangle(10, 6), level, FloorType(doc, 0.5), true));
            var uiApp = new UIApplication(doc.Application);
            var uiDoc = uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            // The top face is the one planar face of the floor's single solid whose normal points
            // up.
            var top = floor.GeometryObjects.OfType<Solid>().Single().Faces.OfType<PlanarFace>().Single(f => f.FaceNormal.Z > 0.5);
            var wall = doc.Add(new Wall(doc.Add(new WallType("Wall"))));

            // the pick on the wall is refused, the one on the floor's top face taken
            uiDoc.Selection.PendingPicks.Enqueue(new Reference(wall));
            uiDoc.Selection.PendingPicks.Enqueue(new Reference(floor, top, P(1, 1, 0)));
            // Nothing is selected, so the helper prompts. The wall pick is refused and the next
            // queued pick, on the top face, returns the floor as Item1.
            Assert.Same(floor, FloorUtils.GetSelectedOrPromptIncludingLinked(uiDoc).Single().Item1);
            // the user cancels
            Assert.Empty(FloorUtils.GetSelectedOrPromptIncludingLinked(uiDoc));
            // With a selection present nothing is prompted, and the wall in it is left out,
            // leaving the floor alone.
            uiDoc.Selection.SetElementIds(new List<ElementId> { floor.Id, wall.Id });
            Assert.Same(floor, FloorUtils.GetSelectedOrPromptIncludingLinked(uiDoc).Single().Item1);
        }

        [Fact]
        public void E9_TheRoofsVectorsFollowItsTopFace()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            var type = doc.Add(new RoofType("Roof"));
            type.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.3, MaterialFunctionAssignment.Structure) }));
            // The out value from NewFootPrintRoof is not needed.
            var roof = InTransaction(doc, () => RoofUtilities.NewFootPrintRoof(doc, Rectangle(8, 4), level, type, out _));

            Assert.True(RoofUtilities.GetRoofNormal(roof).IsAlmostEqualTo(XYZ.BasisZ));
            // The origin is at z = 0.3, the structure layer's thickness above the level at 0.
            Assert.Equal(0.3, RoofUtilities.GetRoofOrigin(roof).Z, 9);
            Assert.NotNull(RoofUtilities.GetBottomToTopVector(roof));
            // This flat footprint roof has no slope arrow and no shape edits.
            Assert.Null(RoofUtilities.FindSlopeArrowCurve(roof));
            Assert.False(RoofUtilities.IsRoofSlabShapeEdited(roof));

            var uiApp = new UIApplication(doc.Application);
            var uiDoc = uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            // The level pick is refused and the roof pick taken, and the chosen roof is also
            // written into the selection.
            uiDoc.Selection.PendingPicks.Enqueue(new Reference(level));
            uiDoc.Selection.PendingPicks.Enqueue(new Reference(roof));
            Assert.Same(roof, RoofUtilities.GetSelectedOrPrompt(uiDoc).Single());
            Assert.Equal(new[] { roof.Id }, uiDoc.Selection.GetElementIds());

            // an in-place roof in the selection is no roof element and is left out
            var inPlace = doc.Add(new FamilyInstance(Symbol(doc, "In-place roof", "R", BuiltInCategory.OST_Roofs)));
            uiDoc.Selection.SetElementIds(new List<ElementId> { inPlace.Id, roof.Id });
            Assert.Same(roof, RoofUtilities.GetSelectedOrPrompt(uiDoc).Single());
        }

        [Fact]
        public void E10_TheProjectBasePointIsAddedToTheProjectLocation()
        {
            var doc = new Document();
            // The expected result is the project position (10, 20, 30) plus the base point built
            // with false, (3, 4, 5); the one at (100, 100, 100) plays no part.
            doc.Add(new BasePoint(true, 100, 100, 100));
            doc.Add(new BasePoint(false, 3, 4, 5));
            doc.ActiveProjectLocation.Position = new ProjectPosition(10, 20, 30, 0);

            Assert.True(ProjectBasePointUtils.GetProjectBaseCoordinate(doc).IsAlmostEqualTo(P(14, 23, 35)));
        }
    }
}
