// QuadaVan's example: what an add-in command does with these libraries, run on the Revit stand-in (stubs/RevitAPI).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;

namespace QuadaVan.Example
{
    internal static class Program
    {
        /// <summary>
        /// Labels an element by its runtime type name and integer id, e.g. a Wall with id 1003
        /// prints as "Wall 1003"; every console line below uses it.
        /// </summary>
        private static string Describe(Element e) => $"{e.GetType().Name} {e.Id.IntegerValue}";

        /// <summary>
        /// The steps depend on their order. The model is built and committed first, and the
        /// Comments and Mark parameters added in the loop below must exist before the K2 filter
        /// reads them and the R9 numbering writes marks.
        /// </summary>
        private static void Main()
        {
            // The model: two levels, a wall, a duct crossing it, a beam.
            var doc = new Document();
            // The whole model is built between Start and Commit, so all the additions below belong
            // to this one transaction.
            var transaction = new Transaction(doc, "Example model");
            transaction.Start();
            var level1 = doc.Add(new Level("Level 1", 0));
            var level2 = doc.Add(new Level("Level 2", 10));
            var wallType = doc.Add(new WallType("Concrete 200"));
            // A single structural layer 0.66 ft thick, so walls of this type are 0.66 ft thick.
            wallType.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.66, MaterialFunctionAssignment.Structure) }));
            // The wall runs along y = 0 from x 0 to 20 with height 10, and the next line places it
            // on level 1 at elevation 0.
            var wall = doc.Add(new Wall(wallType, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
            wall.LevelId = level1.Id;
            // The duct runs along y from -3 to 3 at x = 5 and z = 4, so it passes the wall's line
            // at (5, 0, 4), inside the wall's 0 to 10 height.
            var duct = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 3, 4)), 1, 0.5));
            var symbol = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Timber beam" }), "120x240"));
            // Revit requires a symbol to be active before an instance of it is placed, so
            // activation comes first.
            symbol.Activate();
            // The beam's line runs from x 0 to 12 at y = 2 and z = 10, which is level 2's
            // elevation.
            var beam = doc.Create.NewFamilyInstance(Line.CreateBound(new XYZ(0, 2, 10), new XYZ(12, 2, 10)), symbol, level2, StructuralType.Beam);
            // its solid, 0.4 ft wide and 0.8 ft high, its end cut at an angle (side view: a trapezoid swept across the beam)
            var side = new[] { new XYZ(0, 1.8, 9.6), new XYZ(12, 1.8, 9.6), new XYZ(11.5, 1.8, 10.4), new XYZ(0, 1.8, 10.4) };
            // Joins each corner to the next, and (i + 1) % 4 closes the loop: the last corner (i =
            // 3) goes back to corner 0.
            var profile = CurveLoop.Create(side.Select((c, i) => (Curve)Line.CreateBound(c, side[(i + 1) % 4])).ToList());
            // Sweeping the side profile 0.4 along +Y gives a solid spanning y 1.8 to 2.2. Its
            // right end leans back 0.5 over its 0.8 height, about 32 degrees from vertical (atan
            // 0.625).
            beam.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new[] { profile }, XYZ.BasisY, 0.4));
            // the opening family (a generic model whose type has b and h)
            var opening = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Opening", Category = new Category(BuiltInCategory.OST_GenericModel) }), "Rect"));
            // Both parameters start at 0.0, so the storage type read off the value is double.
            opening.AddParameter(GlobalParametersOpenings.b_ParameterName, 0.0);
            opening.AddParameter(GlobalParametersOpenings.h_ParameterName, 0.0);
            transaction.Commit();
            Console.WriteLine($"Model: levels {level1.Name} and {level2.Name}, {Describe(wall)}, {Describe(duct)}, {Describe(beam)}");

            // K2: the elements whose Comments contain "outer".
            var elements = new List<Element> { beam, duct, wall };
            // Zip pairs elements and texts by position: the beam gets "Roof beam", the duct
            // "Supply air" and the wall "Outer wall".
            foreach (var (e, comments) in elements.Zip(new[] { "Roof beam", "Supply air", "Outer wall" }, (e, c) => (e, c)))
            {
                e.AddParameter("Comments", comments);
                // An empty Mark still creates the parameter, because only a null value skips
                // setting it. The R9 read-back calls AsString on LookupParameter("Mark"), so every
                // element needs this parameter.
                e.AddParameter("Mark", "");
            }
            // The comparer is picked by type from the set of string comparers, and First throws if
            // that set holds no IsStringContains.
            var filter = new ParameterValueFilter
            {
                Criteria = "outer",
                ValueProvider = new StringByParamValueProvider(new ParameterByParameterNameProvider("Comments")),
                CriteriaComparer = CriteriaProvider.GetAllStringCriteriaComparers().OfType<IsStringContains>().First()
            };
            // Only the wall's comment holds these letters, and with a capital O ("Outer wall"), so
            // whether the wall is listed depends on how IsStringContains treats case.
            Console.WriteLine("K2 Comments contain \"outer\": " + string.Join(", ", elements.Where(filter.Belongs).Select(Describe)));

            // R9: sorted by their X position, numbered by their Comments and marked "M-<n>".
            var text = new SMParameter(UnitType.UT_Undefined, SMParameter.ParameterType.Parameter, SMParameter.ParameterSource.Instance,
                SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String, "Comments", "Comments", false);
            var config = new SMConfig("Example");
            config.ParamsNumberBy.Add(text);
            // Elements are ordered by the predefined X-position parameter and numbered by the
            // Comments parameter added above.
            config.ParamsSortBy.Add(config.PredefinedParameters.ParameterPositionX);
            // Points the sort mark at the Mark parameter that each element received in the loop
            // above.
            config.PredefinedParameters.ParameterSortMark.InternalName = "Mark";
            config.Mark[0].Prefix = "M-";
            // The ordered elements come back through the out list, which gives the order the next
            // line prints.
            SMNumbering.SortMarkElements(elements, config, out List<Element> sorted);
            Console.WriteLine("R9 sorted and marked: " + string.Join(", ", sorted.Select(e => $"{Describe(e)} {e.LookupParameter("Mark").AsString()}")));

            // R1: the duct/wall pairs that really cross, found by the openings' model analyzer, and their openings inserted.
            var uiApp = new UIApplication(doc.Application);
            // The analyzer below receives only the UIApplication, so the document is attached as
            // its active UIDocument first.
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            // Each pair lists the cutting element first and the host second, as CuttingElement and
            // HostElement read them back. The beam lies at y 1.8 to 2.2, clear of a wall on y = 0
            // only 0.66 thick, so the second pair does not cross.
            var pairs = new List<ElementPair> { new ElementPair(duct, wall), new ElementPair(beam, wall) };
            var analyzer = new ModelDataAnalyzer(uiApp, false) { DocManager = new CutDocumentManager(uiApp) };
            // The list is passed by ref, so the pairs inserted and printed below are whatever the
            // analyzer leaves in it.
            analyzer.GetModelData(ref pairs);
            // One result value is shared by reference across every InsertUpdatePair call.
            var result = ElementChangeTypeResult.None;
            analyzer.DocManager.StartTransaction("Openings");
            // Each pair is marked as an addition before InsertUpdatePair runs on it, inside the
            // transaction opened and committed through the analyzer's DocManager.
            pairs.ForEach(p => { p.PairStateType = ElementChangeType.Add; p.InsertUpdatePair(analyzer.DocManager, false, ref result, false); });
            analyzer.DocManager.CommitTransaction();
            Console.WriteLine("R1 openings: " + string.Join(", ", pairs.Select(p => $"{Describe(p.CuttingElement.oElement)} through {Describe(p.HostElement.oElement)}, opening {Describe(p.oElement)} at {(p.oElement?.Location as LocationPoint)?.Point}")));

            // A1, A2: the beam parsed, and its cuts recognised for a Hundegger machine.
            var parsed = new BeamParserOnlyBoundigPlanesProvider().Construct().Parse(beam, Transform.Identity);
            Console.WriteLine($"A1 beam parsed: length {parsed.L_by_Solids:0.###} ft, width {parsed.W_by_Solids:0.###} ft, height {parsed.H_by_Solids:0.###} ft, {parsed.Faces.Count} faces");
            // the faces off the beam's side planes are handed to the Hundegger parser as end cuts (angles in degrees)
            parsed.Cuts = parsed.Faces.Where(f => !parsed.BP.FaceIsOnSidePlane(f))
                .Select(f => new CutInfo { Type = CutType.EndCut, Position = CutPosition.Right, MainFace = f, CutFaces = { f }, HostSolidData = parsed }).ToList();
            // Only MachineOperation results are kept from the parser, which receives the end cuts
            // assigned just above.
            var cuts = HundeggerCutsParser.CreateHundeggerCutsParser().AnalyzeBeamForCuts(parsed).OfType<MachineOperation>();
            // Angle and Bevel are turned from radians into degrees, e.g. π/4 prints as 45.
            Console.WriteLine("A2 Hundegger cuts: " + string.Join(", ", cuts.Select(c => $"{c.Type} angle {c.Angle * 180 / Math.PI:0.#} bevel {c.Bevel * 180 / Math.PI:0.#} at {c.DistanceFromStart:0.###} ft")));
        }
    }
}
