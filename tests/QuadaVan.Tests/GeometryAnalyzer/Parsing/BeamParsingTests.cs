/*
 * Builds rectangular framing members in one in-memory document, parses them with the
 * bounding-planes parser under the identity transform, and checks what the parse gives: position
 * vectors, bounding planes, sorted faces, sizes, connected beams, rafter marking positions and the
 * parsed beam's query answers. Beam() adds a family, a symbol carrying "b" and "h", an instance on
 * the given line and a solid swept along it. Parse() wraps the parser for the tests that only need
 * the result. The position test wraps the analyzer in a transaction because it writes a parameter
 * on the beams.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.Analyzers.PositionAnalyzers.BeamPositionAnalyzer.AllRaftersByNama;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.Models;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Parsing
{
    /// <summary>The jobs A1, A4, A5 and A10 of part 007 on beams built through the Revit stand-in.</summary>
    public class BeamParsingTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test starts with its own
        /// empty document, and all beams built in one test share it, as the connection and position
        /// tests need.
        /// </summary>
        private readonly Document doc = new Document();

        private static XYZ P(double x, double y, double z) => new XYZ(x, y, z);

        /// <summary>A framing member along p0-p1, b wide and h high, its location line on its top, with the solid swept along it.</summary>
        private FamilyInstance Beam(XYZ p0, XYZ p1, double b = 0.3, double h = 0.6, string familyName = "Timber")
        {
            var family = doc.Add(new Family { Name = familyName, Category = new Category(BuiltInCategory.OST_StructuralFraming) });
            var symbol = doc.Add(new FamilySymbol(family, $"{b}x{h}"));
            symbol.AddParameter("b", b);
            symbol.AddParameter("h", h);
            var beam = doc.Add(new FamilyInstance(symbol, StructuralType.Beam) { Location = new LocationCurve(Line.CreateBound(p0, p1)) });
            // The cross-section is built from half the width along the facing orientation and is
            // swept along the hand orientation; for the beam from (0,0,3) to (5,0,3) the A1 test
            // expects a solid 5 long, 0.3 wide and 0.6 high.
            var (x, y) = (beam.HandOrientation, beam.FacingOrientation * (b / 2));
            var z = XYZ.BasisZ * h;
            // The rectangle at p0 spans b/2 to either side of the line and h down from it, so the
            // location line runs along the middle of the top face; with p0 at z 3 and h 0.6 the
            // bottom lies at 2.4.
            var corners = new[] { p0 - y, p0 + y, p0 + y - z, p0 - y - z };
            // The modulo joins the fourth corner back to the first, which closes the loop.
            var loop = CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList());
            beam.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, x, p0.DistanceTo(p1)));
            return beam;
        }

        /// <summary>
        /// The identity transform means the beam is read in its own document's coordinates, with no
        /// link transform.
        /// </summary>
        private IParsedBeam Parse(Element beam) => new BeamParserOnlyBoundigPlanesProvider().Construct().Parse(beam, Transform.Identity);

        [Fact]
        public void A1_ARectangularBeamIsParsedIntoVectorsPlanesAndFaces()
        {
            var beam = Beam(P(0, 0, 3), P(5, 0, 3));

            var parsed = new BeamParserOnlyBoundigPlanesProvider().Construct().Parse(beam, Transform.Identity);

            Assert.True(parsed.PV.Right.IsAlmostEqualTo(XYZ.BasisX) && parsed.PV.Top.IsAlmostEqualTo(XYZ.BasisZ) && parsed.PV.Back.IsAlmostEqualTo(XYZ.BasisY));
            Assert.Equal(6, parsed.Faces.Count);
            Assert.True(parsed.BP.Top.Normal.IsAlmostEqualTo(XYZ.BasisZ) && parsed.BP.Bottom.Normal.IsAlmostEqualTo(-XYZ.BasisZ));
            // The plane origins are rounded to 9 places so the pair can be compared as a tuple,
            // which Assert.Equal takes without a precision.
            Assert.Equal((3.0, 2.4), (System.Math.Round(parsed.BP.Top.Origin.Z, 9), System.Math.Round(parsed.BP.Bottom.Origin.Z, 9)));
            Assert.Equal(-0.15, parsed.BP.Front.Origin.Y, 9);
            Assert.Equal(0.15, parsed.BP.Back.Origin.Y, 9);
            Assert.Equal((5.0, 0.3, 0.6), (System.Math.Round(parsed.L_by_Solids, 9), System.Math.Round(parsed.W_by_Solids, 9), System.Math.Round(parsed.H_by_Solids, 9)));

            // the full parser, from the same parts, also sorts the faces onto the six bounding planes
            var provided = new BeamParserOnlyBoundigPlanesProvider().Construct();
            // The full parser reuses the provider's own calculators and adds a face parser and an
            // empty precollector, so faces get sorted while no cuts come in.
            var full = new BeamParser
            {
                PositionVectorsCalculatorProvider = provided.PositionVectorsCalculatorProvider, SolidsExtractor = provided.SolidsExtractor, BeamFacesCollector = provided.BeamFacesCollector,
                BoundaryPlanesParser = provided.BoundaryPlanesParser, BoundaryFacesParser = new BoundingFacesParser(), InitialCutsCollector = new CutsPrecollectorEmpty()
            }.Parse(beam, Transform.Identity);
            // a precollected cut is handed its host, the beam parsed with it
            var precollected = new CutInfo();
            var withCut = new BeamParser
            {
                PositionVectorsCalculatorProvider = provided.PositionVectorsCalculatorProvider, SolidsExtractor = provided.SolidsExtractor, BeamFacesCollector = provided.BeamFacesCollector,
                BoundaryPlanesParser = provided.BoundaryPlanesParser, BoundaryFacesParser = new BoundingFacesParser(), InitialCutsCollector = new CutsPrecollectorEmpty { Cuts = { precollected } }
            }.Parse(beam, Transform.Identity);
            // The test expects the parse to hand each precollected cut the parsed beam it returns.
            Assert.Same(withCut, precollected.HostSolidData);
            // A plain box has exactly one face on each of the six bounding planes.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { full.BF.LeftFaces, full.BF.RightFaces, full.BF.TopFaces, full.BF.BottomFaces, full.BF.FrontFaces, full.BF.BackFaces }.Select(f => f.Count));
            Assert.True(full.BF.TopFaces[0].F.ComputeNormal(new UV()).IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Empty(full.Cuts);
        }
    
        [Fact]
        public void A4_BeamsMeetingAtTheEndsAreFoundAsConnected()
        {
            // The main beam runs along X from 0 to 5 at height 3.
            var beam = Parse(Beam(P(0, 0, 3), P(5, 0, 3)));
            // This one starts at the main beam's end point and runs along Y.
            var atEnd = Parse(Beam(P(5, 0, 3), P(5, 4, 3)));
            // Parallel and 2 away, touching the main beam nowhere.
            var parallel = Parse(Beam(P(0, 2, 3), P(5, 2, 3)));
            // It crosses the main beam's line only at x 8, which is 3 past the end at 5, so
            // neither collector may return it.
            var apart = Parse(Beam(P(8, -1, 3), P(8, 3, 3)));

            var all = new List<IParsedBeam> { beam, atEnd, parallel, apart };

            Assert.Same(atEnd, Assert.Single(new ConnectedParsedBeamsCollectorByLocationLineIntersectionsAtEnds().CollectConnectedBeams(beam, all)).Beam);
            // by bounding box: the beam with an end in the main beam's box
            Assert.Same(atEnd, Assert.Single(new ConnectedParsedBeamsCollectorByBoundingBox().CollectConnectedBeams(beam, all)).Beam);
        }

        [Fact]
        public void A5_RafterMarkingPositionsAreWrittenToTheirParameter()
        {
            // The rafter and the beam on it share the family name; the purlin's differs, and the
            // test expects it treated as no rafter.
            var rafter = Beam(P(0, 0, 3), P(5, 0, 3), familyName: "Rafter 60x160");
            // It starts on the rafter, 2 from the rafter's start.
            var onIt = Beam(P(2, 0, 3), P(2, 4, 3), familyName: "Rafter 60x160");
            var purlin = Beam(P(4, 0, 3), P(4, -4, 3), familyName: "Purlin");
            foreach (var beam in new[] { rafter, onIt, purlin })
            {
                beam.StructuralMaterialType = StructuralMaterialType.Wood;
                // Each beam is given the parameter to write into, starting empty.
                beam.AddParameter("CNC Part Position", "");
            }

            using (var t = new Transaction(doc, "positions"))
            {
                t.Start();
                // The analyzer writes the parameter, so it must run inside an open transaction; it
                // is expected to report success.
                Assert.True(RaftersPositionAnalyzerFactory.Construct(doc).CalculatePositions());
                t.Commit();
            }

            // the other rafter meets the back side (reference side 3) 2 ft = 610 mm from the start; the purlin is no rafter
            Assert.Equal("3;610", rafter.LookupParameter("CNC Part Position").AsString());
            Assert.Equal("", onIt.LookupParameter("CNC Part Position").AsString());
            Assert.Equal("", purlin.LookupParameter("CNC Part Position").AsString());
        }

        [Fact]
        public void A10_AParsedBeamAnswersItsQueries()
        {
            var element = Beam(P(0, 0, 3), P(5, 0, 3));
            element.AddParameter("CNC Part Number", "12");
            // A point 0.2 below the top at (2,0,2.8) lies inside the box, which spans y -0.15 to
            // 0.15 and z 2.4 to 3.
            var inside = doc.Add(new FamilyInstance(doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Screw" }), "S")), StructuralType.NonStructural) { Location = new LocationPoint(P(2, 0, 2.8)) });
            // The same kind of element at y 1 lies outside the width and must not be found.
            doc.Add(new FamilyInstance(inside.Symbol, StructuralType.NonStructural) { Location = new LocationPoint(P(2, 1, 2.8)) });

            var beam = Parse(element);

            // Width and height come from the symbol's "b" and "h" values set in Beam().
            Assert.Equal((0.3, 0.6), (beam.b(), beam.h()));
            Assert.True(beam.LoctionLineDirection().IsAlmostEqualTo(XYZ.BasisX));
            // The points by solids sit at z 2.7, halfway between the top at 3 and the bottom at
            // 2.4, so they lie on the solid's axis and not on the location line.
            Assert.True(beam.Start_P_by_Solids().IsAlmostEqualTo(P(0, 0, 2.7)) && beam.End_P_by_Solids().IsAlmostEqualTo(P(5, 0, 2.7)));
            // The part number "12" is read both as the integer 12 and as its string.
            Assert.Equal((12, "12"), (beam.BeamCNCPartNumberOrIdInteger(), beam.BeamCNCPartNumberOrId()));
            Assert.Empty(beam.BeamMarkings());
            Assert.Same(inside, Assert.Single(beam.FindElementsByLocationPointInsideBoundary()));
            // The empty grouper is expected to put each element in a group of its own, giving two
            // groups of one.
            Assert.Equal(new[] { 1, 1 }, new ElementsGrouperEmpty().GroupElements(new List<Element> { element, inside }).Select(g => g.Count));
        }
    }
}
