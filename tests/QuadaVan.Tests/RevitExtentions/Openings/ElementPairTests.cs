/*
 * Runs the duct-opening workflow end to end on a small model: a concrete wall 20 long on level L1
 * with one 0.6 structural layer, an opening family whose instances and type carry the width and
 * height parameters, and ducts crossing the wall. ModelDataAnalyzer fills duct–wall pairs with
 * model data and drops pairs that do not apply. ElementPair inserts or updates openings inside a
 * DocManager transaction, and ElementPairCollection or DampersCollection saves the pairs so the
 * ExtractExisting methods can read them back. Read-back pairs are bound to live elements by
 * CollectElementsFor… before DefineElementChanges or CheckDamperPosition compares them. Joining,
 * older cut data and lookups in linked models are tested on the same setup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Ac.Revit.CutOpeningPro.OpeningUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Revit.Extentions.CutOpening.PersistenceData;
using QuadaVan.Revit.Extentions.Utilities;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions.Openings
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, not in parallel.
    /// </summary>
    [Collection("Openings")]
    public class ElementPairTests
    {
        /// <summary>
        /// Returns the analyzer and hands back the document and wall through out parameters. The
        /// active UI document is set on the UI application before that application is given to
        /// ModelDataAnalyzer.
        /// </summary>
        internal static ModelDataAnalyzer Model(out Document doc, out Wall wall)
        {
            doc = new Document();
            var level = doc.Add(new Level("L1", 0));
            var type = doc.Add(new WallType("Concrete"));
            type.SetCompoundStructure(new CompoundStructure(new[] { new CompoundStructureLayer(0.6, MaterialFunctionAssignment.Structure) }));
            wall = doc.Add(new Wall(type, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), 10));
            wall.LevelId = level.Id;
            var family = doc.Add(new Family { Name = "Opening", Category = new Category(BuiltInCategory.OST_GenericModel) });
            family.InstanceParameters[GlobalParametersOpenings.b_ParameterName] = 0.0;
            family.InstanceParameters[GlobalParametersOpenings.h_ParameterName] = 0.0;
            var symbol = doc.Add(new FamilySymbol(family, "Rect"));
            symbol.AddParameter(GlobalParametersOpenings.b_ParameterName, 0.0);
            symbol.AddParameter(GlobalParametersOpenings.h_ParameterName, 0.0);
            var uiApp = new UIApplication(doc.Application);
            uiApp.ActiveUIDocument = new UIDocument(doc, uiApp);
            return new ModelDataAnalyzer(uiApp, false);
        }

        /// <summary>
        /// Duct along Y from -3 to 3 at height 4 with a fixed X. The wall lies on y=0, so the duct
        /// crosses it at (x, 0, 4).
        /// </summary>
        private static Duct Crossing(Document doc, double x) => doc.Add(new Duct(Line.CreateBound(new XYZ(x, -3, 4), new XYZ(x, 3, 4)), 1, 0.5));

        /// <summary>The openings of the ducts' pairs inserted and the pairs saved, as the openings command does.</summary>
        private static List<ElementPair> Insert(ModelDataAnalyzer analyzer, Wall wall, params Duct[] ducts)
        {
            var pairs = ducts.Select(d => new ElementPair(d, wall)).ToList();
            // GetModelData takes the list by ref and can remove pairs from it, as the first R1
            // test shows.
            analyzer.GetModelData(ref pairs);
            var result = ElementChangeTypeResult.None;
            analyzer.DocManager.StartTransaction("Openings");
            foreach (ElementPair pair in pairs)
            {
                // Every pair is marked as an addition before InsertUpdatePair, and every call must
                // return true. The pairs are saved in the same transaction as the inserts.
                pair.PairStateType = ElementChangeType.Add;
                Assert.True(pair.InsertUpdatePair(analyzer.DocManager, false, ref result, false));
            }
            ElementPairCollection.SaveElementPairs(analyzer.DocManager.CurrentProjectDocument, pairs);
            analyzer.DocManager.CommitTransaction();
            return pairs;
        }

        [Fact]
        public void R1_ADuctCrossingAWallGivesOnePairAndOneAlongItNone()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var crossing = Crossing(doc, 5);
            // Runs parallel to the wall at y=2 and never meets it, so its pair is removed and only
            // the crossing pair stays.
            var along = doc.Add(new Duct(Line.CreateBound(new XYZ(1, 2, 4), new XYZ(9, 2, 4)), 1, 0.5));
            var pairs = new List<ElementPair> { new ElementPair(crossing, wall), new ElementPair(along, wall) };

            analyzer.GetModelData(ref pairs);

            Assert.Same(crossing, pairs.Single().CuttingElement.oElement);
        }

        [Fact]
        public void R1_PairsAreGroupedByHostAndAPairWithoutAHostKeepsItsOwnGroup()
        {
            Model(out Document doc, out Wall wall);
            // The third pair has no host. GroupByHost puts the two wall pairs under the wall's
            // UniqueId, in their original order, and the hostless pair in its own group, giving
            // group sizes 1 and 2.
            var pairs = new List<ElementPair> { new ElementPair(Crossing(doc, 5), wall), new ElementPair(Crossing(doc, 9), wall), new ElementPair(Crossing(doc, 13)) };
            var groups = ElementPair.GroupByHost(pairs);
            Assert.Equal(new[] { 1, 2 }, groups.Values.Select(g => g.Count).OrderBy(c => c));
            Assert.Equal(pairs.Take(2), groups[wall.UniqueId]);
        }

        [Fact]
        public void R1_AnOpeningIsInsertedAtTheCrossingSavedReadBackAndFollowsAMovedDuct()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var duct = Crossing(doc, 5);
            var opening = (FamilyInstance)Insert(analyzer, wall, duct).Single().oElement;
            Assert.Same(wall, opening.Host);
            Assert.True(new XYZ(5, 0, 4).IsAlmostEqualTo(((LocationPoint)opening.Location).Point));

            // Reading back gives one pair whose GUID is the opening's UniqueId.
            analyzer.ExtractExistingPairsFromDocument();
            ElementPair read = analyzer.InsertedPairs.Single();
            Assert.Equal(opening.UniqueId, read.GUID);

            // The read pair is bound to live elements first; with nothing changed, the comparison
            // gives None.
            analyzer.CollectElementsForElementPairs(analyzer.InsertedPairs);
            analyzer.DefineElementChanges(analyzer.InsertedPairs);
            Assert.Equal(ElementChangeType.None, read.PairStateType);
            // After the duct moves to x=8, a fresh comparison finds a change. Updating then moves
            // the opening to (8, 0, 4) and reports Updated.
            duct.Location = new LocationCurve(Line.CreateBound(new XYZ(8, -3, 4), new XYZ(8, 3, 4)));
            analyzer.DefineElementChanges(analyzer.InsertedPairs, true);
            Assert.NotEqual(ElementChangeType.None, read.PairStateType);
            var result = ElementChangeTypeResult.None;
            analyzer.DocManager.StartTransaction("Update");
            read.InsertUpdatePair(analyzer.DocManager, false, ref result, false);
            analyzer.DocManager.CommitTransaction();
            Assert.Equal(ElementChangeTypeResult.Updated, result);
            Assert.True(new XYZ(8, 0, 4).IsAlmostEqualTo(((LocationPoint)read.oElement.Location).Point));
        }

        [Fact]
        public void R1_AStoredPairWhoseDuctIsDeletedIsReadBackAsNotInTheModel()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var deleted = Crossing(doc, 8);
            // Two openings are saved, then the duct at x=8 is deleted in its own transaction.
            // GetModelData on the read-back pairs moves that pair to _itemsNotInModel, where it is
            // identified by the deleted duct's UniqueId.
            Insert(analyzer, wall, Crossing(doc, 5), deleted);
            using (var t = new Transaction(doc, "Delete"))
            {
                t.Start();
                doc.Delete(deleted.Id);
                t.Commit();
            }

            analyzer.ExtractExistingPairsFromDocument();
            List<ElementPair> stored = analyzer.InsertedPairs;
            analyzer.GetModelData(ref stored);
            Assert.Equal(deleted.UniqueId, analyzer._itemsNotInModel.Single().CuttingElement.GUID);
        }

        [Fact]
        public void R1_UndoingATypeChangeGivesTheOpeningItsStoredTypeBack()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            // Type from a second family. Switching the opening to it is detected as
            // ChangedOpeningType, and InsertUpdatePair called with true restores the stored type
            // Rect.
            var other = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "AAA", Category = new Category(BuiltInCategory.OST_GenericModel) }), "AAA Rect"));
            ElementPair pair = Insert(analyzer, wall, Crossing(doc, 5)).Single();
            analyzer.DocManager.StartTransaction("Type");
            pair.oElement.ChangeTypeId(other.Id);
            analyzer.DefineElementChanges(new List<ElementPair> { pair });
            Assert.Equal(ElementChangeType.ChangedOpeningType, pair.PairStateType);
            var result = ElementChangeTypeResult.None;
            pair.InsertUpdatePair(analyzer.DocManager, true, ref result, false);
            analyzer.DocManager.CommitTransaction();
            Assert.Equal("Rect", ((FamilyInstance)pair.oElement).Symbol.Name);
        }

        [Fact]
        public void R3_TwoNeighbouringOpeningsAreJoinedIntoOneAndUnjoined()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            // Ducts at 5 and 6.5 are 1.5 apart; the one at 15 stands alone. Outlines must be
            // calculated before the availability check and the join with offset 1.
            var pairs = Insert(analyzer, wall, Crossing(doc, 5), Crossing(doc, 6.5), Crossing(doc, 15));
            var created = new List<ElementPair>();

            pairs.ForEach(JoineryUtils.CalculateElementPairOutlineForJoinery);
            Assert.True(JoineryUtils.CheckIfJoinAvailable(pairs, 1));
            analyzer.DocManager.StartTransaction("Join");
            Assert.True(JoineryUtils.JoinOpeningsByOffset(analyzer.DocManager, pairs, 1, ref created));
            ElementPairCollection.SaveElementPairs(doc, created);
            analyzer.DocManager.CommitTransaction();
            // One joined opening holds the two near pairs and is centred at (5 + 6.5) / 2 = 5.75.
            ElementPair joined = created.Single();
            Assert.Equal(2, joined.SubElementPairs.Count);
            Assert.Equal(5.75, ((LocationPoint)joined.oElement.Location).Point.X, 3);
            // The joined pair is saved, read back and bound like any other, and is found
            // unchanged.
            analyzer.ExtractExistingPairsFromDocument();
            analyzer.CollectElementsForElementPairs(analyzer.InsertedPairs);
            analyzer.DefineElementChanges(analyzer.InsertedPairs, true);
            Assert.Equal(ElementChangeType.None, analyzer.InsertedPairs.Single(p => p.GUID == joined.GUID).PairStateType);

            analyzer.DocManager.StartTransaction("Unjoin");
            // Unjoining clears the joined opening's element. The returned list is filtered against
            // the joined pair before the sub-openings are checked back at 5 and 6.5.
            List<ElementPair> unjoined = JoineryUtils.UnjoinOpenings(analyzer.DocManager, created);
            analyzer.DocManager.CommitTransaction();
            Assert.Null(joined.oElement);
            Assert.Equal(new[] { 5.0, 6.5 }, unjoined.Where(p => p != joined).Select(p => ((LocationPoint)p.oElement.Location).Point.X).OrderBy(x => x));
        }

        [Fact]
        public void R3_AnOpeningNeighbouringTwoOthersIsJoinedOnlyOnce()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            // Inserted out of order, the ducts sit at 12, 13.5 and 15, each 1.5 from the next. The
            // one at 13.5 could join either neighbour, yet only one joined opening is created,
            // from 12 and 13.5, centred at 12.75.
            var pairs = Insert(analyzer, wall, Crossing(doc, 13.5), Crossing(doc, 15), Crossing(doc, 12));
            var created = new List<ElementPair>();

            pairs.ForEach(JoineryUtils.CalculateElementPairOutlineForJoinery);
            analyzer.DocManager.StartTransaction("Join");
            Assert.True(JoineryUtils.JoinOpeningsByOffset(analyzer.DocManager, pairs, 1, ref created));
            analyzer.DocManager.CommitTransaction();
            ElementPair joined = Assert.Single(created);
            Assert.Equal(12.75, ((LocationPoint)joined.oElement.Location).Point.X, 3);
            // Sub-pair positions are taken from the X of each duct's start point.
            Assert.Equal(new[] { 12.0, 13.5 }, joined.SubElementPairs.Select(p => ((LocationCurve)p.CuttingElement.oElement.Location).Curve.GetEndPoint(0).X).OrderBy(x => x));
        }

        [Fact]
        public void R5_ADamperInItsDuctIsSavedReadBackAndFollowsIt()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var duct = Crossing(doc, 5);
            // Damper family in the duct accessory category, with one damper at the crossing
            // (5,0,4) and one at (9,0,4).
            var type = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Damper", Category = new Category(BuiltInCategory.OST_DuctAccessory) }), "D1"));
            var damper = doc.Add(new FamilyInstance(type) { Location = new LocationPoint(new XYZ(5, 0, 4)) });
            var gone = doc.Add(new FamilyInstance(type) { Location = new LocationPoint(new XYZ(9, 0, 4)) });
            // Each damper pair carries the damper itself as oElement, together with its id,
            // UniqueId and current point as InsertedPoint. CheckDamperPosition compares the
            // position against that stored point.
            var pairs = new[] { damper, gone }.Select(d => new ElementPair(duct, wall) { oElement = d, GUID = d.UniqueId, Id = d.Id.IntegerValue, InsertedPoint = new XYZPoint(((LocationPoint)d.Location).Point) }).ToList();
            using (var t = new Transaction(doc, "Dampers"))
            {
                t.Start();
                DampersCollection.SaveElementPairs(doc, pairs);
                // Deleted after saving, so only the pair for the first damper is read back.
                doc.Delete(gone.Id);
                t.Commit();
            }

            analyzer.ExtractExistingDampersFromDocument();
            ElementPair read = analyzer.InsertedPairs.Single();
            Assert.Equal(damper.UniqueId, read.GUID);
            analyzer.CollectElementsForDamperElementPairs(analyzer.InsertedPairs);
            // Binding gives back the same damper instance. Moving it to x=6 is then reported as
            // ChangePosition.
            Assert.Same(damper, read.oElement);
            damper.Location = new LocationPoint(new XYZ(6, 0, 4));
            Assert.Equal(ElementChangeType.ChangePosition, read.CheckDamperPosition(analyzer.DocManager));
        }
    
        [Fact]
        public void R5_ADamperMovedIntoTheWallIsSavedAndFoundUnchangedOnTheNextCheck()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            // The duct is split: `before` ends at y=-1.75 and `after` starts at y=-1.25, leaving a
            // 0.5 gap around the damper at y=-1.5.
            var before = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, -1.75, 4)), 1, 0.5));
            var after = doc.Add(new Duct(Line.CreateBound(new XYZ(5, -1.25, 4), new XYZ(5, 3, 4)), 1, 0.5));
            var type = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "Damper", Category = new Category(BuiltInCategory.OST_DuctAccessory) }), "D1"));
            var damper = doc.Add(new FamilyInstance(type) { Location = new LocationPoint(new XYZ(5, -1.5, 4)) });
            var pair = new ElementPair(after, wall) { oElement = damper, GUID = damper.UniqueId, Id = damper.Id.IntegerValue, InsertedPoint = new XYZPoint(new XYZ(5, -1.5, 4)) };
            using (var t = new Transaction(doc, "Damper"))
            {
                t.Start();
                // Connectors 0.25 either side of the damper, facing -Y and +Y, join it to the last
                // connector of `before` and the first connector of `after`.
                damper.AddConnector(ConnectorProfileType.Rectangular, new XYZ(0, -0.25, 0), new XYZ(0, -1, 0), 1, 0.5).ConnectTo(before.ConnectorManager.Connectors.Cast<Connector>().Last());
                damper.AddConnector(ConnectorProfileType.Rectangular, new XYZ(0, 0.25, 0), new XYZ(0, 1, 0), 1, 0.5).ConnectTo(after.ConnectorManager.Connectors.Cast<Connector>().First());
                // UpdatePosition moves the damper onto the wall line at (5, 0, 4). Saving comes
                // after this move, so the next check finds the damper where it was stored.
                pair.UpdatePosition(analyzer.DocManager.UiApp);
                DampersCollection.SaveElementPairs(doc, new List<ElementPair> { pair });
                t.Commit();
            }
            Assert.True(new XYZ(5, 0, 4).IsAlmostEqualTo(((LocationPoint)damper.Location).Point));

            analyzer.ExtractExistingDampersFromDocument();
            analyzer.CollectElementsForDamperElementPairs(analyzer.InsertedPairs);
            Assert.Equal(ElementChangeType.None, analyzer.InsertedPairs.Single().CheckDamperPosition(analyzer.DocManager));
        }

        [Fact]
        public void R16_OlderCutDataIsReadBackAndADeletedDuctFoundMissing()
        {
            var analyzer = Model(out Document doc, out Wall wall);
            var duct = Crossing(doc, 5);
            var deleted = Crossing(doc, 8);
            var serializer = new XmlSerializer(typeof(CORvtCut));
            var text = new StringWriter();
            // Older cut data: CORvtCut holds one PelreLiaElementPair per duct and is written as
            // XML before the duct at 8 is deleted.
            serializer.Serialize(text, new CORvtCut { Elements = new List<PelreLiaElementPair> { new PelreLiaElementPair(duct, wall), new PelreLiaElementPair(deleted, wall) } });
            using (var t = new Transaction(doc, "Delete"))
            {
                t.Start();
                doc.Delete(deleted.Id);
                t.Commit();
            }

            var cut = (CORvtCut)serializer.Deserialize(new StringReader(text.ToString()));
            // The deserialized data needs its document manager set before GetModelData. Afterwards
            // the surviving duct is bound with a location line X0 of 5, and the deleted duct is
            // listed by its integer id.
            cut.CutDocumentsManager = new CutOpeningDocumentManager(analyzer.DocManager.UiApp);
            cut.GetModelData(false);

            Assert.Same(duct, cut.Elements[0].Main.oElement);
            Assert.Equal(5, cut.Elements[0].Main.LocationLine.X0, 6);
            Assert.Equal(deleted.Id.IntegerValue, cut._itemsNotInModel.Single().Main.Id);
        }
    
        [Fact]
        public void R2_ReportRowsAreMappedToTheElementsOfTheirModelsAndExcludedOnesLogged()
        {
            Model(out Document doc, out Wall wall);
            // Second document titled MEP; it holds the duct and is linked into the host model with
            // an identity transform.
            var mep = new Document { Title = "MEP" };
            var duct = mep.Add(new Duct(Line.CreateBound(new XYZ(5, -3, 4), new XYZ(5, 3, 4)), 1, 0.5));
            doc.Add(new RevitLinkInstance(mep, Transform.Identity));
            var manager = new CutDocumentManager(new UIApplication(doc.Application) { ActiveUIDocument = new UIDocument(doc) }, true);

            bool check = true;
            // The title "MEP.rvt " is expected to find the linked document, and the flag stays
            // true. Asking the host document instead still returns the duct but clears the flag. A
            // host lookup with the duct's id returns null.
            Assert.Same(duct, manager.GetPipeFromPipeDocumentOrFallback(duct.Id, manager.GetDocumentInfoByTitleOrDefault("MEP.rvt ").Doc, ref check));
            Assert.True(check);
            Assert.Same(duct, manager.GetPipeFromPipeDocumentOrFallback(duct.Id, doc, ref check));
            Assert.False(check);
            Assert.Null(manager.GetHostFromHostDocumentOrFallback(duct.Id, doc, ref check));
            // A report file that does not exist gives false.
            Assert.False(new ModelDataAnalyzer(manager.UiApp, true).ReadHtmlAndExtractElementPairs("missing.html"));

            // With the logger initialised, a duct that misses the wall has its pair removed, and
            // an entry is logged.
            Logger.Init(false, false, false);
            var along = doc.Add(new Duct(Line.CreateBound(new XYZ(1, 2, 4), new XYZ(9, 2, 4)), 1, 0.5));
            var pairs = new List<ElementPair> { new ElementPair(along, wall) };
            new ModelDataAnalyzer(manager.UiApp, true).GetModelData(ref pairs);
            Assert.Empty(pairs);
            Assert.True(Logger.HasEntries());
        }
    }
}
