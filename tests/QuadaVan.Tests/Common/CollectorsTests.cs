/*
 * Builds a document with a roof and two wood framing instances and checks the element providers
 * against it. The rafter is hosted on the roof, and each framing instance has its own family. The
 * providers collect by category, combine with a predicate or a cast, or create a drafting view
 * inside a transaction. The second test checks the ready-made element predicates on the same
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters;
using QuadaVan.Common.ValueProviders.Implementations.ElementValues;
using QuadaVan.Common.ValueProviders.Implementations.Elements;
using QuadaVan.ElementExtentions;
using Xunit;

namespace QuadaVan.Tests.Common
{
    public class CollectorsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a fresh document
        /// with these three elements.
        /// </summary>
        private readonly Document _doc = new Document();
        private readonly FamilyInstance _beam;
        private readonly FamilyInstance _rafter;
        private readonly Element _roof;

        public CollectorsTests()
        {
            _roof = Model.Add(_doc, BuiltInCategory.OST_Roofs, "Roof");
            _beam = Framing("Glulam");
            _rafter = Framing("Rafter 60x180");
            // The host is what FamilyInstanceHostIdFilter checks. Only the rafter has it, so the
            // beam must fail that filter.
            _rafter.Host = _roof;
        }

        /// <summary>
        /// Each call adds its own family and a type named 80x200. The two instances therefore share
        /// a type name and differ in family name and host.
        /// </summary>
        private FamilyInstance Framing(string familyName)
        {
            var family = _doc.Add(new Family { Category = Category.GetCategory(_doc, BuiltInCategory.OST_StructuralFraming) });
            family.Name = familyName;
            var symbol = _doc.Add(new FamilySymbol(family, "80x200"));
            family.Category = null; // a family's category is its FamilyCategory: collectors of a category do not return it
            return _doc.Add(new FamilyInstance(symbol, StructuralType.Beam) { StructuralMaterialType = StructuralMaterialType.Wood });
        }

        [Fact]
        public void K5_ElementsAreCollectedByCategoryAndFiltered()
        {
            var connection = Model.Add(_doc, BuiltInCategory.OST_StructConnections, "Plate");
            // Only the two instances come back, in the order they were added. Their families and
            // types are not returned.
            Assert.Equal(new Element[] { _beam, _rafter }, new StructuralFramingBeamsProvider().Provide(_doc));
            Assert.Equal(new[] { _roof }, new RoofProvider().Provide(_doc));
            Assert.Equal(new[] { connection }, new StructuralConnectionsProvider().Provide(_doc));
            Assert.Equal(new[] { connection }, new ElementsProviderOfCategory(BuiltInCategory.OST_StructConnections).Provide(_doc));

            // Wraps a provider and a predicate, then casts the result. Of the two framing
            // instances, only the rafter passes IsRafterByNameStart.
            var rafters = new ElementsProviderWithFiler(new StructuralFramingBeamsProvider(), new IsRafterByNameStart());
            Assert.Equal(new[] { _rafter }, new ElementProviderWithCast<FamilyInstance>(rafters).Provide(_doc));

            // This variant takes the document from DocumentContainer and collects with a Revit
            // ElementFilter before applying the predicate, so Provide() needs no document
            // argument.
            var byCollector = new ElementsProviderByElementFilerProvider(new DocumentContainer { Doc = _doc },
                new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming), new IsRafterByNameStart());
            Assert.Equal(new[] { _rafter }, byCollector.Provide());

            // Adds a drafting ViewFamilyType to the document before any drafting view is
            // requested.
            var draftingType = _doc.Add(new ViewFamilyType { ViewFamily = ViewFamily.Drafting });
            // With no open transaction the provider returns null instead of a view.
            Assert.Null(new NewDraftingViewProvider().Provide(_doc));
            using (var transaction = new Transaction(_doc, "drafting"))
            {
                transaction.Start();
                var view = new NewDraftingViewProvider().Provide(_doc);
                transaction.Commit();
                // A view made inside a transaction has scale 1 and is registered in the document
                // under its own id.
                Assert.Equal(1, view.Scale);
                Assert.Same(view, _doc.GetElement(view.Id));
            }
        }

        [Fact]
        public void ReadyMadePredicatesOfElements()
        {
            var assembly = _doc.Add(new AssemblyInstance());
            var legend = _doc.Add(new View { ViewType = ViewType.Legend });
            // The host filter takes the hosts' integer ids, not ElementIds.
            Assert.True(new FamilyInstanceHostIdFilter(new List<int> { _roof.Id.IntegerValue }).Belongs(_rafter));
            Assert.False(new FamilyInstanceHostIdFilter(new List<int> { _roof.Id.IntegerValue }).Belongs(_beam));
            Assert.True(new FamilyInstanceStructuralMaterialFilter(StructuralMaterialType.Wood).Belongs(_beam));
            // The roof is a plain Element, not a FamilyInstance, so the material filter rejects
            // it.
            Assert.False(new FamilyInstanceStructuralMaterialFilter(StructuralMaterialType.Wood).Belongs(_roof));
            Assert.True(new IsRafterByNameStart().Belongs(_rafter));
            Assert.False(new IsRafterByNameStart().Belongs(_beam));
            Assert.True(new IsAssemblyInstance().Belongs(assembly));
            Assert.False(new IsAssemblyInstance().Belongs(_beam));
            Assert.True(new IsLegendViewFilter().Belongs(legend));
            Assert.False(new IsLegendViewFilter().Belongs(new View { ViewType = ViewType.DraftingView }));
        }
    }
}
