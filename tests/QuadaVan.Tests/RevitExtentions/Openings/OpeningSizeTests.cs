/*
 * Checks that inserting the openings for duct/wall pairs writes the opening sizes and cut offsets
 * onto the opening elements. Insert builds one document with a layered wall, a rectangular and a
 * round opening family and two ducts crossing the wall. It lets the analyzer fill the pairs, then
 * inserts every pair inside one transaction after the test's callback has set that pair's sizes
 * and offsets. The tests read the results back from each pair's oElement, either right after
 * insertion or, in the update test, after changing a parameter on it and running the pair again
 * with a new state.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions.Openings
{
    public class OpeningSizeTests
    {
        /// <summary>An opening family of the shape whose size parameters (type parameters, by which it is found) and
        /// offsets are also instance parameters of each new opening.</summary>
        private static void OpeningFamily(Document doc, string name, params string[] sizes)
        {
            var family = doc.Add(new Family { Name = name, Category = new Category(BuiltInCategory.OST_GenericModel) });
            var symbol = doc.Add(new FamilySymbol(family, name));
            foreach (var size in sizes)
            {
                // Registered on both the symbol and the family's instance parameters, so Value can
                // read b, h or D back from a placed opening; every size starts at 0.
                symbol.AddParameter(size, 0.0);
                family.InstanceParameters[size] = 0.0;
            }
            // The three offsets exist only as instance parameters and are added to both families
            // whatever their shape, so each test can read them from either opening.
            family.InstanceParameters["Cut Offset"] = 0.0;
            family.InstanceParameters[GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset] = 0.0;
            family.InstanceParameters[GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset] = 0.0;
        }

        /// <summary>The openings of the ducts crossing a wall inserted, the pairs set up first as the settings give.</summary>
        private static List<ElementPair> Insert(System.Action<ElementPair> settings)
        {
            var doc = new Document();
            var level = doc.Add(new Level("L1", 0));
            var type = doc.Add(new WallType("Concrete"));
            // One 0.6 structural layer gives the wall its thickness; the wall runs along X from 0
            // to 20 with a height of 10.
            type.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.6, MaterialFunctionAssignment.Structure) }));
            var wall = doc.Add(new Wall(type, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
            wall.LevelId = level.Id;
            OpeningFamily(doc, "Rect", GlobalParametersOpenings.b_ParameterName, GlobalParametersOpenings.h_ParameterName);
            OpeningFamily(doc, "Round", GlobalParametersOpenings.D_ParameterName);
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            var analyzer = new ModelDataAnalyzer(uiApp, false);
            // Both ducts run along Y from -3 to 3 at height 4, so each crosses the wall line y =
            // 0: the rectangular one at x = 5 with 1 × 0.5, the round one at x = 12 with diameter
            // 0.8, the sizes R1 expects on the openings.
            var rectangular = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 3, 4)), 1, 0.5));
            var round = doc.Add(new Duct(Line.CreateBound(new XYZ(12, -3, 4), new XYZ(12, 3, 4)), 0.8));
            // The rectangular pair comes first and the round one second; the tests rely on this
            // order through pairs[0] and pairs[1].
            var pairs = new List<ElementPair> { new ElementPair(rectangular, wall), new ElementPair(round, wall) };
            // Passed by ref, so the loop below works on whatever list the analyzer leaves in
            // pairs.
            analyzer.GetModelData(ref pairs);

            var result = ElementChangeTypeResult.None;
            // One transaction wraps every insertion and is committed only after all pairs have
            // been inserted.
            analyzer.DocManager.StartTransaction("Openings");
            foreach (ElementPair pair in pairs)
            {
                // The state is set before the callback, so the callback's sizes and offsets are in
                // place when InsertUpdatePair reads the pair, and the callback could still change
                // the state.
                pair.PairStateType = ElementChangeType.Add;
                settings(pair);
                Assert.True(pair.InsertUpdatePair(analyzer.DocManager, false, ref result, false));
            }
            analyzer.DocManager.CommitTransaction();
            return pairs;
        }

        private static double Value(ElementPair pair, string name) => pair.oElement.LookupParameter(name).AsDouble();

        [Fact]
        public void R1_TheOpeningsGetTheSizesOfTheirDuctsAndTheOffsetsOfThePair()
        {
            var pairs = Insert(pair =>
            {
                pair.CutOffset = 0.1;
                pair.AdditionalTopCutOffset = 0.2;
                pair.AdditionalBottomCutOffset = 0.3;
            });

            Assert.Equal(1, Value(pairs[0], GlobalParametersOpenings.b_ParameterName), 6);
            Assert.Equal(0.5, Value(pairs[0], GlobalParametersOpenings.h_ParameterName), 6);
            Assert.Equal(0.8, Value(pairs[1], GlobalParametersOpenings.D_ParameterName), 6);
            foreach (var pair in pairs)
            {
                Assert.Equal(0.1, Value(pair, "Cut Offset"), 6);
                Assert.Equal(0.2, Value(pair, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset), 6);
                Assert.Equal(0.3, Value(pair, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset), 6);
            }
        }

        [Fact]
        public void R1_AChangedCutOffsetIsTakenOverAndTheAdditionalOffsetsKept()
        {
            ElementPair pair = Insert(p =>
            {
                p.CutOffset = 0.1;
                p.AdditionalTopCutOffset = 0.2;
                p.AdditionalBottomCutOffset = 0.3;
            })[0];
            Document doc = pair.oElement.Document;
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            var result = ElementChangeTypeResult.None;
            using (var t = new Transaction(doc, "Update"))
            {
                t.Start();
                // The new cut offset is set on the opening itself; with the ChangeCutOffset state
                // the update is expected to take 0.15 into pair.CutOffset while the additional
                // offsets stay at 0.2 and 0.3.
                pair.oElement.LookupParameter("Cut Offset").Set(0.15);
                pair.PairStateType = ElementChangeType.ChangeCutOffset;
                Assert.True(pair.InsertUpdatePair(new CutDocumentManager(uiApp, false), false, ref result, false));
                t.Commit();
            }

            Assert.Equal(0.15, pair.CutOffset, 6);
            Assert.Equal(0.2, pair.AdditionalTopCutOffset, 6);
            Assert.Equal(0.3, pair.AdditionalBottomCutOffset, 6);
        }

        [Fact]
        public void R1_APredefinedSizeGivesTheSizesOfTheSettingsAndNoOffsets()
        {
            var pairs = Insert(pair =>
            {
                pair.OpeningDimensionsType = OpeningSizeType.DefinedSize;
                pair.OpeningWidthConst = 2;
                pair.OpeningHeightConst = 1.5;
                pair.OpeningDiameterConst = 1.2;
                pair.CutOffset = 0.1;
            });

            Assert.Equal(2, Value(pairs[0], GlobalParametersOpenings.b_ParameterName), 6);
            Assert.Equal(1.5, Value(pairs[0], GlobalParametersOpenings.h_ParameterName), 6);
            Assert.Equal(1.2, Value(pairs[1], GlobalParametersOpenings.D_ParameterName), 6);
            Assert.All(pairs, pair => Assert.Equal(0, Value(pair, "Cut Offset")));
        }
    }
}
