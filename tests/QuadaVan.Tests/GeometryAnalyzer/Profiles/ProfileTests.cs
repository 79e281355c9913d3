/*
 * Extrudes curve loops into solids and runs the face profile, profile transform, wall profile,
 * dimension face and roof edge analyzers on their planar faces. Loop() closes the given points
 * into a polygon, and RectXZ() lays a rectangle in the plane y 0, so extruding along +Y gives a
 * box whose face at y 0 points along -Y. The wall profile test builds a wall with a hosted window
 * inside one transaction and calculates the profile inside another, then checks that the window
 * still exists. The roof test wraps the faces as host faces with their own frame vectors before
 * handing them to the roof analyzer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.GeometryAnalyzer.Analyzers;
using QuadaVan.GeometryAnalyzer.HostModel;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Xunit;

namespace QuadaVan.Tests.GeometryAnalyzer.Profiles
{
    /// <summary>The jobs A6, A7 and A9 of part 007 on models built through the Revit stand-in.</summary>
    public class ProfileTests
    {
        private static XYZ P(double x, double y, double z) => new XYZ(x, y, z);

        /// <summary>A closed loop through the points.</summary>
        private static CurveLoop Loop(params XYZ[] points) =>
            CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % points.Length])).ToList());

        /// <summary>A rectangle in the plane y = 0 from (x0, z0) to (x1, z1).</summary>
        private static CurveLoop RectXZ(double x0, double z0, double x1, double z1) =>
            Loop(P(x0, 0, z0), P(x1, 0, z0), P(x1, 0, z1), P(x0, 0, z1));

        /// <summary>
        /// Cast then OfType keeps only planar faces, dropping any curved ones.
        /// </summary>
        private static List<PlanarFace> Faces(Solid solid) => solid.Faces.Cast<Face>().OfType<PlanarFace>().ToList();

        [Fact]
        public void A7_WallFaceWithOneOpeningGivesOuterAndInnerLoop()
        {
            // A wall 10 long and 8 high with a 2 by 3 opening from (3,2) to (5,5), 0.5 thick along
            // +Y.
            var wall = GeometryCreationUtilities.CreateExtrusionGeometry(
                new List<CurveLoop> { RectXZ(0, 0, 10, 8), RectXZ(3, 2, 5, 5) }, XYZ.BasisY, 0.5);
            // Extruding along +Y leaves the start face at y 0 with normal -Y; it carries both
            // loops.
            var face = Faces(wall).Single(f => f.FaceNormal.IsAlmostEqualTo(XYZ.BasisY.Negate()));
            // The frame reads the face left to right along X and bottom to top along Z.
            var analyzer = new FaceClosedLoopsAnalyzer(face, FrameVectorBase.Create(face.FaceNormal, XYZ.BasisX, XYZ.BasisZ));
            analyzer.Analyze();

            // Single expects the opening to give exactly one inner loop.
            var inner = analyzer.ClosedLoopsOfFace.Single().Item1;
            // AllCurves holds the four outer edges only, not the opening's.
            Assert.Equal(4, analyzer.FaceProfileModel.AllCurves.Count);
            // Bottom and top of the outer loop are each 10 long, so together 20.
            Assert.Equal(20, analyzer.FaceProfileModel.BottomCurves.Concat(analyzer.FaceProfileModel.TopCurves).Sum(c => c.Length), 6);
            // The opening's perimeter is 2 × (2 + 3) = 10.
            Assert.Equal(10, inner.Loop.Sum(c => c.Length), 6);
        }

        [Fact]
        public void A7_ProfileBroughtThroughALinkTransformKeepsItsPlane()
        {
            var pv = new PositionVectors { Top = XYZ.BasisZ, Bottom = -XYZ.BasisZ, Right = XYZ.BasisX, Left = -XYZ.BasisX, Front = -XYZ.BasisY, Back = XYZ.BasisY };
            // A 4 by 3 rectangle in the plane with normal -Y through the origin.
            var profile = ProfileByVectorsAnalyzer.GetProfileByVectors(RectXZ(0, 0, 4, 3).ToList(), Plane.CreateByNormalAndOrigin(-XYZ.BasisY, XYZ.Zero), pv);
            // the link is turned a quarter about Z and moved 10 along X
            var link = Transform.CreateRotation(XYZ.BasisZ, Math.PI / 2);
            link.Origin = P(10, 0, 0);

            profile.ApplyTransform(link);

            // A quarter turn about Z takes (0,-1,0) to (1,0,0), and the origin moves to (10,0,0),
            // so the profile's plane faces +X there.
            Assert.True(profile.P.Normal.IsAlmostEqualTo(XYZ.BasisX) && profile.P.Origin.IsAlmostEqualTo(P(10, 0, 0)));
        }

        [Fact]
        public void A7_ProfileOfWallRollsBackTheDeletionOfItsInserts()
        {
            var doc = new Document();
            var level = doc.Add(new Level("Ground", 0));
            var wallType = doc.Add(new WallType("Wall"));
            wallType.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.5, MaterialFunctionAssignment.Structure) }));
            var family = doc.Add(new Family { Name = "Window", Category = new Category(BuiltInCategory.OST_Windows) });
            var symbol = doc.Add(new FamilySymbol(family, "W1"));
            Wall wall;
            FamilyInstance window;
            using (var t = new Transaction(doc, "model"))
            {
                t.Start();
                symbol.Activate();
                // The wall is 10 long and 8 high, with one layer 0.5 thick.
                wall = doc.Add(new Wall(wallType, Line.CreateBound(P(0, 0, 0), P(10, 0, 0)), 8));
                window = doc.Create.NewFamilyInstance(P(4, 0, 3), symbol, wall, level, StructuralType.NonStructural);
                t.Commit();
            }

            CurveArray profile;
            using (var t = new Transaction(doc, "profile"))
            {
                t.Start();
                // The profile is calculated inside an open transaction.
                profile = BaseProfileManager.CalculateProfile(wall, null, null);
                t.Commit();
            }

            // 36 is 2 × (10 + 8), the wall's outline alone, with no curves around the window.
            Assert.Equal(36, profile.Cast<Curve>().Sum(c => c.Length), 6);
            // The window is still in the document, so removing inserts for the profile did not
            // last.
            Assert.Same(window, doc.GetElement(window.Id));
            Assert.Equal(new[] { window.Id }, BaseProfileManager.GetHostObjectInserts(wall));
        }

        [Fact]
        public void A9_DimensionFacesAlongDirectionAreTheOutermostFacesOrEdgeEnds()
        {
            // A box 4 along X, 3 along Z and 2 along Y: the right face lies at x 4, the left at x
            // 0.
            var box = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { RectXZ(0, 0, 4, 3) }, XYZ.BasisY, 2);
            var faces = Faces(box);
            var right = faces.Single(f => f.FaceNormal.IsAlmostEqualTo(XYZ.BasisX));
            var left = faces.Single(f => f.FaceNormal.IsAlmostEqualTo(XYZ.BasisX.Negate()));
            var t = Transform.CreateTranslation(P(10, 0, 0));

            // Given both faces across X, the left (start along X) comes first and the right
            // second, each carrying the transform t.
            var picked = new DimensionAnalyzer().GetPriorityByDirection(new Document(), t, faces.Cast<Face>().ToList(), new List<PlanarFace> { right, left }, XYZ.BasisX);
            Assert.Same(left, picked[0].Face);
            Assert.Same(right, picked[1].Face);
            Assert.Same(t, picked[1].T);

            // without a face across the direction at one end, the end point of the outermost edge stands in for it
            picked = new DimensionAnalyzer().GetPriorityByDirection(new Document(), t, faces.Cast<Face>().ToList(), new List<PlanarFace> { right }, XYZ.BasisX);
            Assert.Null(picked[0].Face);
            // The end point at x 0 is reported through t, which moves it 10 along X.
            Assert.Equal(10, picked[0].Point.Point.X, 6);
            Assert.NotNull(picked[0].Reference);
            Assert.Same(right, picked[1].Face);
        }

        /// <summary>A roof face of the layer, its profile sorted by the vectors.</summary>
        private static HostFaceM RoofFace(PlanarFace face, LayerType layer, XYZ leftToRight, XYZ bottomToTop) => new HostFaceM
        {
            FaceI = new FaceInfo(face, (Reference)null, null, null),
            HostFaceProfileByVectors = new ProfileByVectors { Profile = face.GetFaceProfileModel(leftToRight, bottomToTop) },
            FaceVectors = FrameVectorBase.Create(face.FaceNormal, leftToRight, bottomToTop),
            Layer = layer
        };

        [Fact]
        public void A6_GableRoofsEavesAreFoundWhereItsSlopesMeetTheFlatSoffit()
        {
            // a gable roof 8 wide and 10 long, its ridge 3 above the eaves, over a flat soffit
            var roof = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { Loop(P(0, 0, 0), P(8, 0, 0), P(4, 0, 3)) }, XYZ.BasisY, 10);
            var faces = Faces(roof);
            // Slopes are the faces pointing up; their bottom-to-top vector is Z with its part
            // along the normal taken off, which points up the slope within the face.
            var slopes = faces.Where(f => f.FaceNormal.Z > 0.1).Select(f => RoofFace(f, LayerType.Top, XYZ.BasisY, (XYZ.BasisZ - f.FaceNormal * f.FaceNormal.Z).Normalize()));
            // The soffit is the bottom face, its normal close to -Z.
            var soffit = RoofFace(faces.Single(f => f.FaceNormal.Z < -0.9), LayerType.ShinglesFlat, XYZ.BasisX, XYZ.BasisY);
            var host = new HostM { DocH = new DocumentContainer { Doc = new Document() }, Layer = LayerType.Top, HostAllFaces = slopes.Concat(new[] { soffit }).ToList() };

            var analyzer = new RoofAnalyzer(host);
            Assert.True(analyzer.AnalyzeLayerFacesForBeamTypes());

            // The eaves lie along the slope edges at x 0 and x 8, where each slope meets the
            // soffit.
            var eaves = analyzer.RoofEdgeBeams.Where(b => b.RoofbeamType == RoofBeamType.Eave).Select(b => b.LC.GetEndPoint(0).X).OrderBy(x => x).ToList();
            Assert.Equal(new[] { 0.0, 8.0 }, eaves.Select(x => Math.Round(x, 6)));
            // The analyzer finds three edge beams in all, two of them eaves.
            Assert.Equal(3, analyzer.RoofEdgeBeams.Count);
        }
    }
}
