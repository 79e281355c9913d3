/*
 * Tests the hanger manager. From a hanger and its rule, it finds the elements above the hanger,
 * nearest first. It attaches the hanger to one of them, writes the distance into the hanger's
 * parameter and persists what the hanger is attached to. It can then resolve that stored
 * attachment back to the element and point.
 */
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using QuadaVan.Revit.Extentions.MEP.Common;
using QuadaVan.Revit.Extentions.MEP.Common.Peristance;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class HangerTests
    {
        /// <summary>
        /// Adds a family, one symbol and one instance of the given category, all named name.
        /// </summary>
        private static FamilyInstance Instance(Document doc, BuiltInCategory category, string name)
        {
            var family = doc.Add(new Family { Name = name, Category = new Category(category) });
            return doc.Add(new FamilyInstance(doc.Add(new FamilySymbol(family, name))));
        }

        [Fact]
        public void R12_AHangerIsAttachedToTheNearestDeckAboveItByItsRule()
        {
            var doc = new Document();
            var hanger = Instance(doc, BuiltInCategory.OST_PipeAccessory, "Hanger");
            hanger.Location = new LocationPoint(new XYZ(1, 1, 0));
            hanger.AddParameter(HangersManager.DistanceToDeck_ParameterName, 0.0);
            var high = Instance(doc, BuiltInCategory.OST_Floors, "Roof deck");
            // The hanger is at (1, 1, 0). The deck and the beam both cover that point in plan: the
            // beam's underside is at z 3, the deck's at 6. The other deck lies at x 10 to 12, so
            // it is not above the hanger.
            high.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(0, 0, 6), Max = new XYZ(5, 5, 7) };
            var low = Instance(doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            low.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(0, 0.5, 3), Max = new XYZ(5, 1.5, 3.5) };
            var aside = Instance(doc, BuiltInCategory.OST_Floors, "Other deck");
            aside.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(10, 10, 1), Max = new XYZ(12, 12, 2) };

            var rule = new RulesConfigurationItem { RuleParameters = new RuleParameterSet() };
            rule.RuleParameters.RuleParameters.Add(new RuleParameter { Name = HangersManager.ConnectionType_RuleParameterName, ValueString = "V" });
            var manager = new HangersManager();
            var places = manager.GetIntersectionsByRule(hanger, rule);
            // So two places are found, and the first is the beam, the nearest one above.
            Assert.Equal(2, places.Count);
            Assert.Same(low, places[0].Element);

            using (var t = new Transaction(doc, "attach"))
            {
                t.Start();
                manager.AttachHanger(hanger, null, "V", places, true);
                t.Commit();
            }
            // The distance to the deck is the beam underside 3 minus the hanger height 0.
            Assert.Equal(3, hanger.LookupParameter(HangersManager.DistanceToDeck_ParameterName).AsDouble(), 6);
            AttachedToInfo attachedTo = InsertedElementInfo.GetPersisted(hanger).AttachedTo;
            Assert.Equal(low.UniqueId, attachedTo.UID);

            Element connectTo;
            // The stored attachment resolves to the beam again, with its point on the beam's
            // underside at z 3.
            var again = manager.GetIntersection(hanger, attachedTo, null, out connectTo);
            Assert.Same(low, connectTo);
            Assert.Equal(3, again[0].Point.Z, 6);
        }
    }
}
