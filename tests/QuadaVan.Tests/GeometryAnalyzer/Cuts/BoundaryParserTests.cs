using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BoundaryParser;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Cuts
{
    /// <summary>A8: a beam and a column parsed by their solids into bounding planes and faces.</summary>
    public class BoundaryParserTests
    {
        /// <summary>A framing or column instance on the line, its solid a rectangle (corners a, b in the plane square to the line) extruded along it.</summary>
        private static FamilyInstance Member(BuiltInCategory category, StructuralType type, XYZ start, XYZ end, XYZ a, XYZ b)
        {
            var doc = new Document();
            var family = doc.Add(new Family { Name = "Timber", Category = new Category(category) });
            var member = doc.Add(new FamilyInstance(doc.Add(new FamilySymbol(family, "T")), type) { Location = new LocationCurve(Line.CreateBound(start, end)) });
            var dir = (end - start).Normalize();
            // A line with no horizontal part (a column) takes X as the side across its section;
            // anything else takes Z, so a beam's rectangle is laid out in its vertical plane.
            var side = dir.CrossProduct(XYZ.BasisZ).IsZeroLength() ? XYZ.BasisX : XYZ.BasisZ;
            // The two other corners come from shifting a along the side by the side's share of b -
            // a. For the beam, a = (0, -0.15, -0.3), b = (0, 0.15, 0.3) and side = Z, so the shift
            // is 0.6 and the corners are (0, -0.15, 0.3) and (0, 0.15, -0.3).
            var p = new[] { a, a + side * side.DotProduct(b - a), b, b - side * side.DotProduct(b - a) };
            // (i + 1) % 4 closes the loop from the fourth corner back to the first.
            var loop = CurveLoop.Create(p.Select((q, i) => (Curve)Line.CreateBound(q, p[(i + 1) % 4])).ToList());
            member.GeometryObjects.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, dir, start.DistanceTo(end)));
            return member;
        }

        /// <summary>Each plane faces out along its position vector, at its offset from the origin, and holds its side's one face.</summary>
        private static void AssertBounds(PositionVectors pv, BoundingPlanes bp, BoundingFaces bf, params double[] offsets)
        {
            var vectors = new[] { pv.Left, pv.Right, pv.Top, pv.Bottom, pv.Back, pv.Front };
            var planes = new[] { bp.Left, bp.Right, bp.Top, bp.Bottom, bp.Back, bp.Front };
            var faces = new[] { bf.LeftFaces, bf.RightFaces, bf.TopFaces, bf.BottomFaces, bf.BackFaces, bf.FrontFaces };
            for (int i = 0; i < 6; i++)
            {
                Assert.True(planes[i].Normal.IsAlmostEqualTo(vectors[i]));
                // Normal · origin is the plane's signed distance along its outward normal. The
                // left end at x = 0 gives 0, and the bottom at z = -0.3 facing -Z gives 0.3.
                Assert.Equal(offsets[i], planes[i].Normal.DotProduct(planes[i].Origin), 6);
                // Assert.Single fails unless each side holds exactly one face.
                Assert.True(Assert.Single(faces[i]).N.IsAlmostEqualTo(vectors[i]));
            }
        }

        [Fact]
        public void A8_ABeamIsParsedIntoItsBoundingPlanesAndFaces()
        {
            var beam = Member(BuiltInCategory.OST_StructuralFraming, StructuralType.Beam, XYZ.Zero, new XYZ(5, 0, 0), new XYZ(0, -0.15, -0.3), new XYZ(0, 0.15, 0.3));
            var parser = new BeamSolidParser(beam);
            parser.ParseGeometry();
            // along X from 0 to 5, 0.6 high, 0.3 wide
            AssertBounds(parser.PV, parser.oBoundingPlanesByF, parser.oBoundingFaces, 0, 5, 0.3, 0.3, 0.15, 0.15);
        }

        [Fact]
        public void A8_AColumnIsParsedIntoItsBoundingPlanesAndFaces()
        {
            var column = Member(BuiltInCategory.OST_StructuralColumns, StructuralType.Column, XYZ.Zero, new XYZ(0, 0, 3), new XYZ(-0.2, -0.1, 0), new XYZ(0.2, 0.1, 0));
            // Only the position vectors are read from this parser. ParseGeometry is never called;
            // the column's planes and faces come from SolidParser.
            var pv = new BeamSolidParser(column).PV;
            var parser = new SolidParser(column.Document, pv, FaceInfo.GetFacesAll(column), new ColumnBoundaryParser(column.Document, pv, Transform.Identity));
            parser.AnalyzeBoundingPlanesAndFaces();
            // from the foot up to 3, 0.4 by 0.2
            AssertBounds(pv, parser.BP, parser.BF, 0, 3, 0.1, 0.1, 0.2, 0.2);
        }
    }
}
