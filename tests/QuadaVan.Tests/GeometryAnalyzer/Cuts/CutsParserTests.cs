using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Cuts
{
    /// <summary>A2: the cut parsers of the four machines on a beam built through the Revit stand-in.</summary>
    public class CutsParserTests
    {
        /// <summary>
        /// Every profile point sits at y = -0.15, and the 0.3 extrusion toward +Y spans -0.15 to
        /// 0.15, centred on the location line.
        /// </summary>
        private static XYZ P(double x, double z) => new XYZ(x, -0.15, z);

        /// <summary>A 5 ft beam along X, 0.3 wide and 0.6 high about its location line; its end square or leaning back by the angle (degrees).</summary>
        internal static FamilyInstance Beam(double endAngle)
        {
            var doc = new Document();
            var family = doc.Add(new Family { Name = "Timber", Category = new Category(BuiltInCategory.OST_StructuralFraming) });
            var beam = doc.Add(new FamilyInstance(doc.Add(new FamilySymbol(family, "100x200")), StructuralType.Beam)
            {
                Location = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(5, 0, 0))),
            });
            // The top edge stops short of the bottom's 5. At 30 degrees this is 5 - 0.6 · tan 30°
            // ≈ 4.6536; at 0 degrees it is 5, a square end.
            var top = 5 - 0.6 * Math.Tan(endAngle * Math.PI / 180);
            var points = new[] { P(0, -0.3), P(5, -0.3), P(top, 0.3), P(0, 0.3) };
            var loop = CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % 4])).ToList());
            beam.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisY, 0.3));
            return beam;
        }

        /// <summary>The beam parsed by its solid (BeamSolidParser), as the cut parsers read it.</summary>
        internal static ParsedBeam Parse(FamilyInstance beam)
        {
            var parser = new BeamSolidParser(beam);
            parser.ParseGeometry();
            // the distances are measured from the left end, as BoundingPlanesParser sets them
            BoundingPlanes.SetStartPlaneAsLeft(parser.oBoundingPlanesByF);
            var parsed = new ParsedBeam { Beam = beam, T = Transform.Identity, PV = parser.PV, BP = parser.oBoundingPlanesByF, BF = parser.oBoundingFaces, Faces = parser.FacesAll, Cuts = parser.Cuts };
            // the machine's caller hands in the frame vectors (WUP reads them)
            parsed.FrameVectors(parser.PV.FrameVectorsBase);
            // and sets each cut's host, as nothing in the parsers does
            parsed.Cuts.ForEach(c => c.HostSolidData = parsed);
            return parsed;
        }

        /// <summary>
        /// Machines are passed by name so each theory case is listed by its machine.
        /// </summary>
        public static IEnumerable<object[]> Machines() => new[]
        {
            new object[] { "Hundegger" }, new object[] { "BTLX" }, new object[] { "RCS" }, new object[] { "Wup" },
        };

        /// <summary>
        /// Any name other than the first three gives the WUP parser.
        /// </summary>
        internal static IChainedCutsParser Machine(string name) =>
            name == "Hundegger" ? HundeggerCutsParser.CreateHundeggerCutsParser()
            : name == "BTLX" ? BTLXCutsParser.CreateBTLXCutsParser()
            : name == "RCS" ? RCSCutsParser.CreateRCSCutsParser()
            : WupCutsParser.CreateWupCutsParser();

        [Theory]
        [MemberData(nameof(Machines))]
        public void A2_AnEndCutAtAnAngleGivesItsCleanCutWithThatAngle(string machine)
        {
            var cuts = Machine(machine).AnalyzeBeamForCuts(Parse(Beam(30))).Cast<MachineOperation>().ToList();
            // The start end comes first, then the far end.
            Assert.Equal("Left,Right", string.Join(",", cuts.Select(c => c.CutData.Position)));
            Assert.All(cuts, c => Assert.Equal(CutType.Cut, c.Type));
            // the square start, the end leaning back by 30 degrees: 120 degrees to the bottom, read at its top
            Assert.Equal(Math.PI / 2, cuts[0].Angle, 6);
            Assert.Equal(0, cuts[0].DistanceFromStart, 6);
            // 90 + 30 degrees, that is 120 degrees, in radians.
            Assert.Equal(Math.PI / 2 + Math.PI / 6, cuts[1].Angle, 6);
            // The end is square across the width; only its angle along the beam leans.
            Assert.Equal(Math.PI / 2, cuts[1].Bevel, 6);
            // Measured at the top edge, about 4.6536 rather than the bottom's 5.
            Assert.Equal(5 - 0.6 * Math.Tan(Math.PI / 6), cuts[1].DistanceFromStart, 6);
        }

        [Fact]
        public void A2_AWupEndCutIsAsDeepAndAsWideReadFromEitherSide()
        {
            var end = Machine("Wup").AnalyzeBeamForCuts(Parse(Beam(30))).Cast<MachineOperation>().Last();
            // through the 0.3 of the beam's width and the 0.6 of its height, from the top and from the bottom alike
            Assert.Equal(new[] { 0.3, 0.3, 0.6, 0.6 }, new[] { end.Depth, end.DepthByOppositeSide, end.CutWidth, end.CutWidthByOppositeSide }.Select(d => Math.Round(d, 6)));
        }

        [Theory]
        [MemberData(nameof(Machines))]
        public void A2_ABeamWithNoCutGivesOnlyItsEndOperations(string machine)
        {
            var cuts = Machine(machine).AnalyzeBeamForCuts(Parse(Beam(0))).Cast<MachineOperation>().ToList();
            // the two ends, square, at the beam's ends
            Assert.Equal("Left,Right", string.Join(",", cuts.Select(c => c.CutData.Position)));
            Assert.All(cuts, c => Assert.Equal(Math.PI / 2, c.Angle, 6));
            // Rounded to 6 places for the exact array comparison.
            Assert.Equal(new[] { 0.0, 5.0 }, cuts.Select(c => Math.Round(c.DistanceFromStart, 6)));
        }
    }
}
