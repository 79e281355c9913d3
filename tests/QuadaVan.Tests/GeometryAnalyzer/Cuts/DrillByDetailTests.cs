using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Cuts
{
    /// <summary>A3: a CNC drill detail family hosted on the beam is found and gives its drill cut.</summary>
    public class DrillByDetailTests
    {
        /// <summary>A CNC detail family's type, named by its "CNC Type" and "CNC Command" as the detail predicates read them.</summary>
        internal static FamilySymbol DetailType(Document doc, string family, string command)
        {
            var symbol = doc.Add(new FamilySymbol(doc.Add(new Family { Name = family, Category = new Category(BuiltInCategory.OST_GenericModel) }), "BVX"));
            symbol.AddParameter("CNC Type", "BVX");
            symbol.AddParameter("CNC Command", command);
            return symbol;
        }

        [Fact]
        public void A3_ADrillDetailOnTheBeamGivesADrillCutWithItsDiameterAndPosition()
        {
            var beam = CutsParserTests.Beam(0);
            var doc = beam.Document;
            var symbol = DetailType(doc, "CNC Drill", "Drilling");
            // on the top face, 2 from the start, drilling down
            var drill = doc.Add(new FamilyInstance(symbol, StructuralType.NonStructural) { Location = new LocationPoint(new XYZ(2, 0, 0.3)), Host = beam });
            // 0.6 is the beam's full height, so the hole goes right through.
            drill.AddParameter("CNC Depth", 0.6);
            drill.AddParameter("CNC Sink hole Depth", "0");
            drill.AddParameter("CNC Splinter-Free", "No");
            drill.AddParameter("CNC Reference side", "1");
            drill.AddParameter("CNC drill diameter", 0.05);
            drill.AddParameter("CNC countersink diameter", 0.0);

            var parsed = CutsParserTests.Parse(beam);
            // This must run after Parse, because it adds the drill to parsed.Cuts. The machine
            // parser below reads that list.
            new StructuralConnectorsOnBeamCollector().SearchForStructuralConnectorsOnBeam(parsed);
            Assert.Same(drill, Assert.Single(parsed.Cuts, c => c.Type == CutType.DrillByDetail).CuttingElement);

            var cut = Assert.Single(HundeggerCutsParser.CreateHundeggerCutsParser().AnalyzeBeamForCuts(parsed).OfType<DrillCut>());
            // drilled from the top (fence) side, 2 from the start, in the middle of the 0.3 width
            Assert.Equal(CutPosition.FenceSide, cut.Position);
            Assert.Equal(0.05, cut.Diameter, 6);
            Assert.Equal(0.6, cut.Depth, 6);
            Assert.Equal(2, cut.DistanceFromStart, 6);
            // The drill at y = 0 is 0.15 from either side face of the 0.3 wide beam.
            Assert.Equal(0.15, cut.CrossMeas1, 6);
        }
    }
}
