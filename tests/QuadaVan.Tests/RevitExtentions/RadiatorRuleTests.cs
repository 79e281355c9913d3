/*
 * Checks placing radiators under windows and the numbers behind the choice of radiator. Model
 * builds a wall along X with one hosted 1200 × 1500 mm window and a wall-hosted radiator family
 * with 600, 1000 and 1400 mm types whose power equals their length in millimetres. The first test
 * runs the UnderWindowsPower rule with a configuration stored on the symbol's info. The second
 * calls the type selection directly, and the third checks the flow and pressure formulas without a
 * document.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters;
using QuadaVan.Revit.Extentions.InsertElements;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.Rules;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using QuadaVan.Revit.Extentions.MepUnits.MepPiping;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class RadiatorRuleTests
    {
        /// <summary>
        /// One millimetre in feet, the unit the model's lengths use.
        /// </summary>
        private const double Mm = 1 / 304.8;

        private static FamilySymbol Radiator(Document doc, Family family, string name, double length, double power)
        {
            var symbol = doc.Add(new FamilySymbol(family, name));
            symbol.AddParameter(RadiatorParameters.Length_ParameterName, length);
            symbol.AddParameter(RadiatorParameters.Power_ParameterName, power);
            return symbol;
        }

        /// <summary>A level, a wall along X and a 1.2 m wide window in it at (2, 0); a wall-hosted radiator family of 0.6, 1.0 and 1.4 m.</summary>
        private static (Document, FamilyInstance, FamilySymbol) Model()
        {
            var doc = new Document();
            var level = doc.Add(new Level("L1", 0));
            var wall = doc.Add(new Wall(doc.Add(new WallType("W")), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)), 10));
            var windowFamily = doc.Add(new Family { Name = "Window", Category = new Category(BuiltInCategory.OST_Windows) });
            var windowType = doc.Add(new FamilySymbol(windowFamily, "1200"));
            windowType.AddParameter(BuiltInParameter.WINDOW_WIDTH, 1200 * Mm);
            windowType.AddParameter(BuiltInParameter.WINDOW_HEIGHT, 1500 * Mm);
            var window = doc.Add(new FamilyInstance(windowType) { Host = wall, Location = new LocationPoint(new XYZ(2, 0, 3)) });
            window.LevelId = level.Id;

            var family = doc.Add(new Family { Name = "Radiator", Category = new Category(BuiltInCategory.OST_MechanicalEquipment) });
            // Wall hosting, so the placed radiator can share the window's host, as the first test
            // checks.
            family.AddParameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR, (int)FamilyHostingBehavior.Wall);
            Radiator(doc, family, "600", 600 * Mm, 600);
            var symbol = Radiator(doc, family, "1000", 1000 * Mm, 1000);
            Radiator(doc, family, "1400", 1400 * Mm, 1400);
            return (doc, window, symbol);
        }

        /// <summary>
        /// The elevation "150" is read in millimetres, as the first test expects the radiator at
        /// 150 * Mm.
        /// </summary>
        private static RuleParameterSet Rule(string layMode) => new RuleParameterSet
        {
            RuleParameters =
            {
                new RuleParameter { Name = "LayoutRuleValue", ValueString = layMode },
                new RuleParameter { Name = RulesMain.Elevation_RuleParameterName, ValueString = "150" }
            }
        };

        [Fact]
        public void R12_ARadiatorIsPlacedUnderTheWindowByItsRuleAndItsInsertionIsKept()
        {
            var (doc, window, symbol) = Model();
            var symbolInfo = new ElementInfoCS(symbol, false);
            // The rule reaches UnderWindowsPower inside the symbol info's AdditionalProperties
            // under the selected-rule key.
            symbolInfo.AdditionalProperties[FamilySymbolController.SelectedConfigurationRule_ParameterName] =
                new RulesConfigurationItem { RuleParameters = Rule("2") };

            using (var t = new Transaction(doc, "insert"))
            {
                t.Start();
                Assert.True(new UnderWindowsPower().Init(symbolInfo, new List<ElementInfoCS> { new ElementInfoCS(window, false) }).Execute());
                t.Commit();
            }

            // Single also proves that exactly one radiator instance was placed.
            FamilyInstance radiator = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(x => x.Symbol.Family.Name == "Radiator");
            Assert.Equal("1000", radiator.Symbol.Name);
            Assert.Same(window.Host, radiator.Host);
            XYZ point = ((LocationPoint)radiator.Location).Point;
            // The radiator gets the window's X of 2 and the rule's elevation as Z.
            Assert.Equal(2, point.X, 6);
            Assert.Equal(150 * Mm, point.Z, 6);

            // Reading the persistence back from the document shows the insertion was recorded
            // against the window by the radiator's UniqueId.
            var persisted = InsertedRadiatorDataPersistence.Init(doc, null, false);
            Assert.Equal(radiator.UniqueId, persisted.GetRadiatorUid(window));
        }

        [Fact]
        public void R12_TheRadiatorTypeFitsTheWindowWidthAndCoversTheHeatLoad()
        {
            var (doc, window, symbol) = Model();
            var parameters = new RadiatorParameters(doc) { MinimalRadiatorWidthPercent = 0.65 };
            var windows = new List<Element>();
            // Adding the same window twice leaves one entry.
            RadiatorParameters.AddWindow(ref windows, window);
            RadiatorParameters.AddWindow(ref windows, window);
            Assert.Single(windows);

            // 0.65 of the 1200 mm window is 780 mm, and the test expects the 1000 mm type; with
            // the third argument false the 1400 mm type passed in comes back even though it is
            // wider than the window.
            Assert.Equal("1000", parameters.GetData(symbol, windows, true, false).Single().FamilySymbol.Name);
            Assert.Equal("1400", parameters.GetData(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(s => s.Name == "1400"), windows, false, false).Single().FamilySymbol.Name);
            // At 1.5 the bound is 1800 mm, above every type, and no result is expected.
            parameters.MinimalRadiatorWidthPercent = 1.5;
            Assert.Empty(parameters.GetData(symbol, windows, true, false));
        }

        [Fact]
        public void R12_FlowAndPressureDropsFollowThePowerAndTheValves()
        {
            Assert.Equal(1, RadiatorParameters.GetFactorTC(75, 65, 20), 6);
            Assert.True(RadiatorParameters.GetFactorTC(55, 45, 20) < 0.6);
            var parameters = new RadiatorParameters(null, true);
            // The expected flow is the power divided by 4186 × 10, about 0.0239 for 1000.
            Assert.Equal(1000 / (4186.0 * 10), parameters.GetFlow(1000), 9);
            // At the same flow of 0.1 the R drop is expected to be four times the V drop.
            Assert.Equal(parameters.GetPressureDropV(0.1) * 4, parameters.GetPressureDropR(0.1), 6);
        }
    }
}
