/*
 * Checks structural openings cut into host walls for windows that come from a linked model. Model
 * builds a host document with a 20-long wall on L1, which has a numbered built-in parameter set to
 * 1 and a bounding box. It also builds a linked document with a 1000 by 1200 mm window at x=5 and
 * collects the link information. InsertOpening places the opening and records its source window in
 * OpeningsProjectInfoPersistence. OpeningsManagerWALL then compares the recorded data with the
 * model and marks each opening's row with a change type.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Openings;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    /// <summary>
    /// Shares the "Utilities" xUnit collection with ApplicationDataTests, so these tests do not run
    /// in parallel with them.
    /// </summary>
    [Collection("Utilities")]
    public class StructuralOpeningsTests
    {
        /// <summary>
        /// Revit stores lengths in feet, so one millimetre is 1/304.8 ft.
        /// </summary>
        private const double Mm = 1 / 304.8;

        private static FamilySymbol WindowType(Document doc, string family, string name)
        {
            var type = doc.Add(new FamilySymbol(doc.Add(new Family { Name = family, Category = new Category(BuiltInCategory.OST_Windows) }), name));
            type.AddParameter(BuiltInParameter.WINDOW_WIDTH, 1000 * Mm);
            type.AddParameter(BuiltInParameter.WINDOW_HEIGHT, 1200 * Mm);
            return type;
        }

        private static void Place(FamilyInstance window, double x)
        {
            // Location and bounding box are set together so they agree: 1000 mm wide centred on x,
            // from y=-0.2 to 0.2, and 1200 mm high from z=3.
            window.Location = new LocationPoint(new XYZ(x, 0, 3));
            window.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(x - 500 * Mm, -0.2, 3), Max = new XYZ(x + 500 * Mm, 0.2, 3 + 1200 * Mm) };
        }

        /// <summary>A host model with a structural wall and a linked model with a window.</summary>
        private static (Document, Wall, FamilyInstance, List<DocumentInfo>) Model()
        {
            var doc = new Document();
            var level = doc.Add(new Level("L1", 0));
            var wall = doc.Add(new Wall(doc.Add(new WallType("Concrete")), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
            wall.AddParameter((BuiltInParameter)(-1001596), 1);
            wall.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(0, -0.3, 0), Max = new XYZ(20, 0.3, 10) };
            wall.LevelId = level.Id;

            var linked = new Document();
            var window = linked.Add(new FamilyInstance(WindowType(linked, "Window", "W1")));
            Place(window, 5);
            doc.Add(new RevitLinkInstance(linked, Transform.Identity));
            return (doc, wall, window, DocumentInfo.GetLinkedDocumentsInformation(doc));
        }

        [Fact]
        public void R4_TheOpeningOfALinkedWindowIsInsertedAndAMovedWindowIsFoundAsAChange()
        {
            var (doc, wall, window, links) = Model();
            var openingType = WindowType(doc, "Opening", "1000x1200");
            var persistence = OpeningsProjectInfoPersistence.Init(doc, true);
            var info = new OpeningInfo();
            string lastSymbol = "";
            // lastSymbol and info are passed by ref. info comes back with formOpeningFromUID set
            // to the window's UniqueId.
            FamilyInstance opening = OpeningWinodwsSharedFile.InsertOpening(doc, links, openingType, null, ref lastSymbol, persistence, window, ref info);
            Assert.NotNull(opening);
            Assert.Same(wall, opening.Host);
            Assert.Equal(window.UniqueId, info.formOpeningFromUID);

            List<OpeningInfo> changed;
            DataTable relations, additional;
            // Each row pairs an opening with a data row whose change-type column holds an
            // ElementChangeType. Right after insertion it is None, and after the window moves to
            // x=8 it is ChangePosition.
            var rows = new OpeningsManagerWALL(doc).CollectInitailDataComareWithReal(links, out changed, out relations, out additional);
            Assert.Equal(ElementChangeType.None, (ElementChangeType)rows.Single(r => r.Item1.Element == opening).Item2[GlobalParametersOpenings.ChangeTypeOpeningFiledName]);

            Place(window, 8);
            rows = new OpeningsManagerWALL(doc).CollectInitailDataComareWithReal(links, out changed, out relations, out additional);
            Assert.Equal(ElementChangeType.ChangePosition, (ElementChangeType)rows.Single(r => r.Item1.Element == opening).Item2[GlobalParametersOpenings.ChangeTypeOpeningFiledName]);
        }

        [Fact]
        public void R4_AWindowThroughTwoWallsKeepsTheRecordOfTheOpeningInEach()
        {
            var (doc, wall, window, links) = Model();
            // Inner wall whose bounding box starts at y=0.2, where the window's box ends. One
            // InsertOpening call places an opening in each wall, and both openings record the
            // window's UniqueId.
            var inner = doc.Add(new Wall(wall.WallType, Line.CreateBound(new XYZ(0, 0.5, 0), new XYZ(20, 0.5, 0)), 10));
            inner.AddParameter((BuiltInParameter)(-1001596), 1);
            inner.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(0, 0.2, 0), Max = new XYZ(20, 0.8, 10) };
            inner.LevelId = wall.LevelId;
            var persistence = OpeningsProjectInfoPersistence.Init(doc, true);
            var info = new OpeningInfo();
            string lastSymbol = "";
            OpeningWinodwsSharedFile.InsertOpening(doc, links, WindowType(doc, "Opening", "1000x1200"), null, ref lastSymbol, persistence, window, ref info);
            var openings = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(o => o.Host != null).ToList();
            Assert.Equal(new Element[] { wall, inner }, openings.Select(o => o.Host).OrderBy(h => h.Id.IntegerValue));
            Assert.All(openings, o => Assert.Equal(window.UniqueId, persistence.GetOpeningInfo(o.UniqueId)?.formOpeningFromUID));
        }

        [Fact]
        public void R4_TheModelessFormOfTheLinkedWindowsIsShown()
        {
            var (doc, wall, window, links) = Model();
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            var modless = new ModlessInsertUpdate(uiApp);
            // Inspection must succeed. After an Idle pass the modeless form must be visible, and
            // the using block disposes it.
            Assert.Equal(Result.Succeeded, modless.InspectStructuralOpeningsChanges());
            uiApp.Idle();
            using (modless.modifyFormModless)
                Assert.True(modless.modifyFormModless.Visible);
        }
    }
}
