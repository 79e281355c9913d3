/*
 * Tests the PlaneUtils helpers against a few fixed shapes: a ground plane through the origin
 * facing +Z, a 2 by 2 square loop at a chosen height, and a unit-high box extruded from that
 * square. Each test builds its geometry with the private helpers, calls the helpers under test,
 * and checks normals, origins, distances and side values with tolerance-based comparisons. The
 * tests cover planes built from vectors, loops, faces, elements and arcs; sketch and reference
 * planes created in documents; point, curve and face checks against a plane; line keys in a hashed
 * set; the threshold boundary; and rejected input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Geometry;
using Xunit;

namespace QuadaVan.Tests.Geometry
{
    public class PlaneUtilsTests
    {
        /// <summary>
        /// The two-argument NewPlane takes the normal first and the origin second, so this plane
        /// has normal +Z and passes through the origin. The static field is shared by all tests,
        /// and none of them reassigns it.
        /// </summary>
        private static readonly Plane Ground = PlaneUtils.NewPlane(XYZ.BasisZ, XYZ.Zero);

        private static XYZ P(double x, double y, double z) => new XYZ(x, y, z);

        /// <summary>
        /// Counter-clockwise square, seen from +Z, with corners (0,0), (2,0), (2,2) and (0,2) at
        /// height z. Each line ends where the next one starts, so CurveLoop.Create receives one
        /// closed loop.
        /// </summary>
        private static CurveLoop Square(double z) => CurveLoop.Create(new List<Curve>
        {
            Line.CreateBound(P(0, 0, z), P(2, 0, z)), Line.CreateBound(P(2, 0, z), P(2, 2, z)),
            Line.CreateBound(P(2, 2, z), P(0, 2, z)), Line.CreateBound(P(0, 2, z), P(0, 0, z)),
        });

        /// <summary>
        /// Extrudes the square at z=0 by 1 along +Z. The box runs from z=0 to z=1, so its bottom
        /// face lies on Ground and its top face sits one unit above it.
        /// </summary>
        private static Solid Box() => GeometryCreationUtilities.CreateExtrusionGeometry(new[] { Square(0) }, XYZ.BasisZ, 1);

        /// <summary>
        /// Single throws unless exactly one planar face has this outward normal, which holds for
        /// each axis direction of the box.
        /// </summary>
        private static PlanarFace FaceTowards(Solid solid, XYZ normal) =>
            solid.Faces.OfType<PlanarFace>().Single(f => f.FaceNormal.IsAlmostEqualTo(normal));

        [Fact]
        public void G1_PlanesAreCreatedFromVectorsLoopsFacesElementsAndArcs()
        {
            var byNormal = XYZ.BasisZ.NewPlane(P(1, 2, 3));
            Assert.True(byNormal.Normal.IsAlmostEqualTo(XYZ.BasisZ) && byNormal.Origin.IsAlmostEqualTo(P(1, 2, 3)));
            // Builds the normal from two in-plane vectors; the expected normal X equals Y cross Z,
            // so swapping the vectors would flip its sign.
            Assert.True(PlaneUtils.NewPlane(XYZ.BasisY, XYZ.BasisZ, XYZ.Zero).Normal.IsAlmostEqualTo(XYZ.BasisX));

            // The plane fitted to the square at height 5 must have its origin at Z = 5, compared
            // to 9 decimal places.
            Assert.Equal(5, PlaneUtils.GetPlane(Square(5)).Origin.Z, 9);
            Assert.True(PlaneUtils.GetPlane(FaceTowards(Box(), XYZ.BasisZ)).Normal.IsAlmostEqualTo(XYZ.BasisZ));

            // Beam along +X at height 3. Its vertical plane must have the horizontal normal +Y,
            // perpendicular to the beam, and its origin at the beam's start point.
            var beam = new Element { Location = new LocationCurve(Line.CreateBound(P(0, 0, 3), P(4, 0, 3))) };
            var vertical = PlaneUtils.GetPlaneFromLocationCurvePerpendicularToGround(beam);
            Assert.True(vertical.Normal.IsAlmostEqualTo(XYZ.BasisY) && vertical.Origin.IsAlmostEqualTo(P(0, 0, 3)));

            // Half circle of radius 2 about the origin, through (0,2,0). At that top point the
            // tangent runs along X, so the normal only has to be parallel to X; the zero cross
            // product accepts either sign.
            var arc = Arc.Create(P(2, 0, 0), P(-2, 0, 0), P(0, 2, 0));
            var across = PlaneUtils.GetPerpendicularPlaneOnArcInPoint(arc, P(0, 2, 0));
            Assert.True(across.Normal.CrossProduct(XYZ.BasisX).IsZeroLength() && across.Origin.IsAlmostEqualTo(P(0, 2, 0)));
        }

        [Fact]
        public void G2_SketchAndReferencePlanesAreCreatedInTheDocument()
        {
            var doc = new Document();
            var view = doc.Add(new View { ViewDirection = XYZ.BasisX, Origin = P(0, 0, 1) });
            doc.ActiveView = view;
            // Calling NewSketchPlane directly is expected to return null for this document.
            Assert.Null(PlaneUtils.NewSketchPlane(doc, Ground));

            // Creates a work plane named by the last argument, registers it in the document and
            // sets it on the active view. The plane faces the view direction, +X.
            PlaneUtils.CreateAndAssignNewWorkplaneTransaction(doc, "Work plane", "WP");
            Assert.Equal("WP", view.SketchPlane.Name);
            Assert.Same(view.SketchPlane, doc.GetElement(view.SketchPlane.Id));
            Assert.True(view.SketchPlane.GetPlane().Normal.IsAlmostEqualTo(XYZ.BasisX));

            var family = new Document { IsFamilyDocument = true };
            var familyView = family.Add(new View());
            using (var t = new Transaction(family, "planes"))
            {
                t.Start();
                var host = family.FamilyCreate.NewReferencePlane(P(0, 0, 0), P(0, 4, 0), XYZ.BasisZ, familyView);
                // Offset of the host plane (0,0,0)–(0,4,0) through (1,0,0). Both ends shift by +1
                // in X, so the middle point is (1,2,0).
                var moved = PlaneUtils.CreateReferencePlane(family, host, familyView, P(1, 0, 0), XYZ.BasisZ, "Offset");
                Assert.True(moved.BubbleEnd.IsAlmostEqualTo(P(1, 0, 0)) && moved.FreeEnd.IsAlmostEqualTo(P(1, 4, 0)));
                Assert.Equal("Offset", moved.Name);
                Assert.True(PlaneUtils.GetMiddlePointOfPlane(moved).IsAlmostEqualTo(P(1, 2, 0)));

                var copy = PlaneUtils.CopyPlane(familyView, moved);
                Assert.NotSame(moved, copy);
                Assert.True(copy.BubbleEnd.IsAlmostEqualTo(moved.BubbleEnd) && copy.Direction.IsAlmostEqualTo(moved.Direction));
                t.Commit();
            }
        }

        [Fact]
        public void G3_PointsCurvesAndFacesAreTestedAgainstAPlane()
        {
            var onGround = Line.CreateBound(P(0, 0, 0), P(3, 1, 0));
            var above = Line.CreateBound(P(0, 0, 2), P(3, 0, 2));
            Assert.True(PlaneUtils.IsCurveOnPlane(Ground, onGround) && Ground.IsCurveOnPlaneEntirely(onGround));
            // A vertical line that touches the plane only at one end fails the whole-curve check
            // but passes the one-end-point check.
            Assert.False(PlaneUtils.IsCurveOnPlane(Ground, Line.CreateBound(P(0, 0, 0), P(0, 0, 1))));
            Assert.True(PlaneUtils.IsCurveOnPlaneByAtleasOneEndPoint(Ground, Line.CreateBound(P(0, 0, 0), P(0, 0, 1))));
            Assert.True(PlaneUtils.LineLiesOnThePlane(Ground, onGround) && !PlaneUtils.LineLiesOnThePlane(Ground, above));

            var box = Box();
            // The bottom face points down, yet it counts as on Ground, so the normal's sign does
            // not matter here. The top face at z=1 does not count.
            Assert.True(FaceTowards(box, XYZ.BasisZ.Negate()).IsFaceOnPlane(Ground));
            Assert.False(FaceTowards(box, XYZ.BasisZ).IsFaceOnPlane(Ground));
            // With the third argument true, the top face matches a parallel plane at height 1,
            // even though that plane's origin (7,7,1) lies outside the face.
            Assert.True(PlaneUtils.IsFaceOnPlane(FaceTowards(box, XYZ.BasisZ), PlaneUtils.NewPlane(XYZ.BasisZ, P(7, 7, 1)), true));

            // Front is the side the normal points to: z=1 is in front and z=-1 is behind.
            Assert.True(P(0, 0, 1).IsPointInFrontOfPlaneByNormal(Ground));
            Assert.False(P(0, 0, -1).IsPointInFrontOfPlaneByNormal(Ground));
            Assert.True(Ground.IsCurveInFrontOfPlaneByAnyEndPoint(Line.CreateBound(P(0, 0, -1), P(0, 0, 1))));
            // The line at z=2 gives 1 and a line in the plane gives 0. A line running from the
            // plane down to z=-1 is also expected to give 1.
            Assert.Equal(1, PlaneUtils.LineSideOfPlane(Ground, above));
            Assert.Equal(0, PlaneUtils.LineSideOfPlane(Ground, onGround));
            Assert.Equal(1, PlaneUtils.LineSideOfPlane(Ground, Line.CreateBound(P(0, 0, 0), P(0, 0, -1))));
            // Compares distances without regard to side: (9,9,1) is 1 from the plane and (0,0,-2)
            // is 2.
            Assert.True(PlaneUtils.IsPointCloserToPlaneThen(Ground, P(9, 9, 1), P(0, 0, -2)));

            var lifted = PlaneUtils.NewPlane(XYZ.BasisZ, P(5, 5, 3));
            // Same plane means the same normal and the same surface; the origins may differ, as
            // (5,5,0) does. Planes at heights 0 and 3 are different planes.
            Assert.True(PlaneUtils.IsTheSamePlane(Ground, PlaneUtils.NewPlane(XYZ.BasisZ, P(5, 5, 0))));
            Assert.False(PlaneUtils.IsTheSamePlane(Ground, lifted));
            Assert.True(PlaneUtils.IsTheSamePlane(XYZ.BasisZ, XYZ.Zero, XYZ.BasisZ, P(4, 4, 0)));
            // The signed distance is measured from the first plane along its normal, so swapping
            // the arguments turns 3 into -3. The vector between the planes is expected to be the
            // unit normal, not length 3.
            Assert.Equal(3, PlaneUtils.GetDistanceBetweenPlanes(Ground, lifted), 9);
            Assert.Equal(3, PlaneUtils.GetDistanceBetweenPlanesWithSign(Ground, lifted), 9);
            Assert.Equal(-3, PlaneUtils.GetDistanceBetweenPlanesWithSign(lifted, Ground), 9);
            Assert.True(PlaneUtils.GetVectorBetweenPlanes(Ground, lifted).IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Equal(2, PlaneUtils.DistanceToLine(Ground, above), 9);
            // A line that crosses the plane, from z=-1 to z=1, has distance 0.
            Assert.Equal(0, PlaneUtils.DistanceToLine(Ground, Line.CreateBound(P(0, 0, -1), P(1, 0, 1))), 9);
        }

        [Fact]
        public void G4_EqualLinesAreOneKeyOfAHashedCollection()
        {
            // Two lines with the same start and end make one key. The reversed line is a separate
            // key, so three lines give a count of 2.
            var lines = new HashSet<Line>(new LineComparer())
            {
                Line.CreateBound(P(0, 0, 0), P(1, 2, 3)),
                Line.CreateBound(P(0, 0, 0), P(1, 2, 3)),
                Line.CreateBound(P(1, 2, 3), P(0, 0, 0)),
            };
            Assert.Equal(2, lines.Count);
            Assert.Contains(Line.CreateBound(P(1, 2, 3), P(0, 0, 0)), lines);
        }

        [Fact]
        public void PointsJustInsideTheTresholdAreOnThePlane()
        {
            // One percent below and above TRESHOLD, probing both sides of the tolerance boundary.
            var inside = PlaneUtils.TRESHOLD * 0.99;
            var outside = PlaneUtils.TRESHOLD * 1.01;
            Assert.True(PlaneUtils.IsPointOnPlane(P(4, 4, inside), Ground));
            Assert.False(PlaneUtils.IsPointOnPlane(P(4, 4, -outside), Ground));
            // Both ends lie within the threshold, on opposite sides, so the curve counts as on the
            // plane. One end beyond the threshold fails it.
            Assert.True(PlaneUtils.IsCurveOnPlane(Ground, Line.CreateBound(P(0, 0, inside), P(1, 0, -inside))));
            Assert.False(PlaneUtils.IsCurveOnPlane(Ground, Line.CreateBound(P(0, 0, inside), P(1, 0, outside))));
            // An explicit tolerance replaces TRESHOLD: with half of `inside` as the tolerance, the
            // point at `inside` is rejected.
            Assert.False(PlaneUtils.IsPointOnPlane(P(4, 4, inside), Ground, inside / 2));

            // in front by less than the treshold: in front, unless points on the plane are asked to be left out
            Assert.True(P(0, 0, inside).IsPointInFrontOfPlaneByNormal(Ground));
            Assert.False(P(0, 0, inside).IsPointInFrontOfPlaneByNormal(Ground, true));
            Assert.True(P(0, 0, outside).IsPointInFrontOfPlaneByNormal(Ground, true));
            // By default, a point exactly on the plane counts as in front.
            Assert.True(XYZ.Zero.IsPointInFrontOfPlaneByNormal(Ground));
        }

        [Fact]
        public void PointSideOfPlaneIsInFrontOnOrBehind()
        {
            // Normal (1,1,1) through (1,0,0). Point (2,1,1) gives (1,1,1)·(1,1,1)=3, so 1. Point
            // (0,1,0) gives (-1,1,0)·(1,1,1)=0, so 0. Point (-2,0,0) gives -3, so -1.
            var tilted = PlaneUtils.NewPlane(P(1, 1, 1), P(1, 0, 0));
            Assert.Equal(1, PlaneUtils.PointSideOfPlane(tilted, P(2, 1, 1)));
            Assert.Equal(0, PlaneUtils.PointSideOfPlane(tilted, P(0, 1, 0)));
            Assert.Equal(-1, PlaneUtils.PointSideOfPlane(tilted, P(-2, 0, 0)));
        }

        [Fact]
        public void BadInputGivesNullOrMinusOne()
        {
            // A zero or null normal gives null instead of a plane.
            Assert.Null(PlaneUtils.NewPlane(XYZ.Zero, XYZ.Zero));
            Assert.Null(PlaneUtils.NewPlane(null, XYZ.Zero));
            // X cross X is zero, so there is no normal; this form throws instead of returning
            // null.
            Assert.Throws<ArgumentException>(() => PlaneUtils.NewPlane(XYZ.BasisX, XYZ.BasisX, XYZ.Zero));
            // With null, CreatePlaneLike returns the very same plane instance.
            Assert.Same(Ground, PlaneUtils.CreatePlaneLike(Ground, null));
            // A single open line gives no plane, and neither does a cylindrical face.
            Assert.Null(PlaneUtils.GetPlane(CurveLoop.Create(new List<Curve> { Line.CreateBound(XYZ.Zero, XYZ.BasisX) })));
            Assert.Null(PlaneUtils.GetPlane(new CylindricalFace(XYZ.Zero, XYZ.BasisZ, XYZ.BasisX, XYZ.BasisY, 0, 1, 0, 1)));
            Assert.Null(PlaneUtils.GetPlaneFromLocationCurvePerpendicularToGround(new Element()));
            // A null plane gives -1 as the distance's failure value, and a null face is on no
            // plane.
            Assert.Equal(-1, PlaneUtils.GetDistanceBetweenPlanes(null, Ground));
            Assert.False(PlaneUtils.IsFaceOnPlane(null, Ground));
        }
    }
}
