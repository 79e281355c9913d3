using System;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils.CreateElementUtils;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Cuts
{
    /// <summary>A3: a CNC tenon detail family on the beam's end face is found at that end and gives its tenon.</summary>
    public class TenonByDetailTests
    {
        [Fact]
        public void A3_ATenonDetailOnTheBeamsEndIsFoundThereAndGivesItsTenon()
        {
            var beam = CutsParserTests.Beam(0);
            var doc = beam.Document;
            var symbol = DrillByDetailTests.DetailType(doc, "CNC Tenon", "Tenon");
            // The beam is parsed first, because the tenon is placed on the right face this parse
            // yields.
            var parsed = CutsParserTests.Parse(beam);
            FamilyInstance tenon;
            // The instance and its parameters are set inside a started transaction that is
            // committed before the collector reads them.
            using (var t = new Transaction(doc, "tenon"))
            {
                t.Start();
                // on the end face, on its bottom edge, its hand across the beam: it faces up the face
                tenon = CreateFamilyInstanceUtils.NewFamilyInstance(doc, parsed.BF.RightFaces[0].F, new XYZ(5, 0, -0.3), XYZ.BasisY, symbol);
                tenon.AddParameter("CNC Length", 0.2);
                tenon.AddParameter("CNC Width", 0.1);
                tenon.AddParameter("CNC Depth", 0.4);
                t.Commit();
            }

            // The ends collector finds the tenon on the far end face, so its cut is placed Right
            // and it is listed only among the end connectors.
            new StructuralConnectorsOnBeamEndsCollector().SearchForStructuralConnectorsOnBeamEnds(parsed);
            var cutInfo = Assert.Single(parsed.Cuts, c => c.Type == CutType.RoundedTenon);
            Assert.Same(tenon, cutInfo.CuttingElement);
            Assert.Equal(CutPosition.Right, cutInfo.Position);
            Assert.Same(tenon, Assert.Single(parsed.StructuralConnectorsOnEnd()));
            Assert.Empty(parsed.StructuralConnectorsOnStart());

            var cut = Assert.Single(HundeggerCutsParser.CreateHundeggerCutsParser().AnalyzeBeamForCuts(parsed).OfType<Tenon>());
            // square on the end, read from the bottom (its edge), in the middle of the width, standing out by its depth
            Assert.Equal(CutPosition.FenceOpSide, cut.Position);
            Assert.Equal(Math.PI / 2, cut.Angle, 6);
            Assert.Equal(5, cut.DistanceFromStart, 6);
            Assert.Equal(0.15, cut.CrossMeas, 6);
            Assert.Equal(0.2, cut.Length, 6);
            // 5.4 is the end at 5 plus the tenon's 0.4 depth, standing out along +X.
            Assert.True(cut.PointOposite.IsAlmostEqualTo(new XYZ(5.4, 0, -0.3)));
        }
    }
}
