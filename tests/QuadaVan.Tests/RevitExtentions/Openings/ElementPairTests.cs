using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions.Openings
{
    public class ElementPairTests
    {
        private static ModelDataAnalyzer Model(out Document doc, out Wall wall)
        {
            doc = new Document();
            var level = doc.Add(new Level("L1", 0));
            var type = doc.Add(new WallType("Concrete"));
            type.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.6, MaterialFunctionAssignment.Structure) }));
            wall = doc.Add(new Wall(type, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
            wall.LevelId = level.Id;
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            return new ModelDataAnalyzer(uiApp, false);
        }

        [Fact]
        public void R1_ADuctCrossingAWallGivesOnePairAndOneAlongItNone()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var crossing = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 3, 4)), 1, 0.5));
            var along = doc.Add(new Duct(Line.CreateBound(new XYZ(1, 2, 4), new XYZ(9, 2, 4)), 1, 0.5));
            var pairs = new List<ElementPair> { new ElementPair(crossing, wall), new ElementPair(along, wall) };

            analyzer.GetModelData(ref pairs);

            Assert.Same(crossing, pairs.Single().CuttingElement.oElement);
        }

        [Fact]
        public void R1_AnOpeningIsInsertedAtTheCrossingSavedReadBackAndAMovedDuctIsAChange()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var symbol = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Opening", Category = new Category(BuiltInCategory.OST_GenericModel) }), "Rect"));
            symbol.AddParameter(GlobalParametersOpenings.b_ParameterName, 0.0);
            symbol.AddParameter(GlobalParametersOpenings.h_ParameterName, 0.0);
            var duct = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 3, 4)), 1, 0.5));
            var pairs = new List<ElementPair> { new ElementPair(duct, wall) };
            analyzer.GetModelData(ref pairs);
            ElementPair pair = pairs.Single();
            pair.PairStateType = ElementChangeType.Add;
            var result = ElementChangeTypeResult.None;

            analyzer.DocManager.StartTransaction("Openings");
            Assert.True(pair.InsertUpdatePair(analyzer.DocManager, false, ref result, false));
            ElementPairCollection.SaveElementPairs(doc, pairs);
            analyzer.DocManager.CommitTransaction();
            var opening = (FamilyInstance)pair.oElement;
            Assert.Same(wall, opening.Host);
            Assert.True(new XYZ(5, 0, 4).IsAlmostEqualTo(((LocationPoint)opening.Location).Point));

            analyzer.ExtractExistingPairsFromDocument();
            ElementPair read = analyzer.InsertedPairs.Single();
            // the stand-in's families have no instance parameters: the opening family's b and h
            opening.AddParameter(GlobalParametersOpenings.b_ParameterName, 1.0);
            opening.AddParameter(GlobalParametersOpenings.h_ParameterName, 0.5);
            Assert.Equal(opening.UniqueId, read.GUID);

            analyzer.CollectElementsForElementPairs(analyzer.InsertedPairs);
            analyzer.DefineElementChanges(analyzer.InsertedPairs);
            Assert.Equal(ElementChangeType.None, read.PairStateType);
            duct.Location = new LocationCurve(Line.CreateBound(new XYZ(8, -3, 4), new XYZ(8, 3, 4)));
            analyzer.DefineElementChanges(analyzer.InsertedPairs, true);
            Assert.NotEqual(ElementChangeType.None, read.PairStateType);
        }
    }
}
