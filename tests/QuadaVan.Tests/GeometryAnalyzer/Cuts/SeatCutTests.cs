using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Cuts
{
    /// <summary>A2: a seat cut and a bird's mouth on a beam built through the Revit stand-in, for the four machines.</summary>
    public class SeatCutTests
    {
        private static XYZ P(double x, double z) => new XYZ(x, -0.15, z);

        /// <summary>The 5 ft beam of CutsParserTests with a notch in its bottom through the points (x, z) given.</summary>
        private static FamilyInstance NotchedBeam(params XYZ[] notch)
        {
            var doc = new Document();
            var family = doc.Add(new Family { Name = "Timber", Category = new Category(BuiltInCategory.OST_StructuralFraming) });
            var beam = doc.Add(new FamilyInstance(doc.Add(new FamilySymbol(family, "100x200")), StructuralType.Beam)
            {
                Location = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(5, 0, 0))),
            });
            // The notch points sit between the bottom's start and end corners, so they must run in
            // rising x. They then go on up the far end, back across the top, and down the start.
            var points = new[] { P(0, -0.3) }.Concat(notch).Concat(new[] { P(5, -0.3), P(5, 0.3), P(0, 0.3) }).ToArray();
            // The modulo uses the point count, which changes with the notch.
            var loop = CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % points.Length])).ToList());
            // extruded toward +Y: the notch's edges across the beam run from the front side to the back
            beam.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisY, 0.3));
            return beam;
        }

        [Theory]
        [MemberData(nameof(CutsParserTests.Machines), MemberType = typeof(CutsParserTests))]
        public void A2_ASeatCutIsRecognisedWithItsDepthAndReferenceSide(string machine)
        {
            // The notch runs from x = 2 to 2.5, raised from -0.3 to -0.2, so it is 0.1 deep and
            // 0.5 long.
            var cuts = CutsParserTests.Machine(machine).AnalyzeBeamForCuts(CutsParserTests.Parse(NotchedBeam(P(2, -0.3), P(2, -0.2), P(2.5, -0.2), P(2.5, -0.3)))).ToList();
            // the two end cuts, and the notch as one seat cut on the bottom (FenceOpSide), 0.1 deep and 0.5 long
            Assert.Equal(3, cuts.Count);
            var seat = Assert.IsType<SeatCut>(Assert.Single(cuts, c => c.Type != CutType.Cut));
            Assert.Equal(CutType.SeatCut, seat.Type);
            Assert.Equal(CutPosition.FenceOpSide, seat.Position);
            Assert.Equal(0.1, seat.CutDepth, 6);
            Assert.Equal(0.5, seat.CutLenght, 6);
        }

        [Theory]
        [MemberData(nameof(CutsParserTests.Machines), MemberType = typeof(CutsParserTests))]
        public void A2_ABirdsMouthIsRecognisedWithItsDepthAndReferenceSide(string machine)
        {
            // a square notch 0.2 deep in the bottom: its faces at 45 degrees from 2 and from 2.4 meet at 2.2
            var cuts = CutsParserTests.Machine(machine).AnalyzeBeamForCuts(CutsParserTests.Parse(NotchedBeam(P(2, -0.3), P(2.2, -0.1), P(2.4, -0.3)))).ToList();
            if (machine == "Wup")
            {
                // WUP saws each face: two cuts 0.2 deep from the bottom (its side 3), where the faces leave it
                var saws = cuts.OfType<MachineOperation>().Where(c => c.Type == CutType.BirdsMouth).ToList();
                Assert.Equal(new[] { 2.0, 2.4 }, saws.Select(c => Math.Round(c.DistanceFromStart, 6)));
                Assert.All(saws, c => Assert.Equal(0.2, c.DepthV, 6));
                // Each WUP saw carries both end flags together.
                Assert.All(saws, c => Assert.Equal(CutPosition.Left | CutPosition.Right, c.CutData.Position));
                // The other machines instead give one bird's mouth at its apex, 2.2.
                return;
            }
            var birdsMouth = Assert.Single(cuts.OfType<BirdMouthSimple>());
            Assert.Equal(CutPosition.FenceOpSide, birdsMouth.Position);
            Assert.Equal(0.2, birdsMouth.DepthOfConnectionEdgeToCutPositionSide, 6);
            Assert.Equal(2.2, birdsMouth.DistanceFromStart, 6);
        }
    }
}
