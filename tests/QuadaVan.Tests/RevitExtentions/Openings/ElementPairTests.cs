using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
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
            wall = doc.Add(new Wall(doc.Add(new WallType("Concrete")), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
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
    }
}
