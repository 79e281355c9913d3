/*
 * Checks two element helpers on a Document built up in the test. The first is a pick filter that
 * refuses elements without a category, elements rejected by its predicate, and elements whose
 * UniqueId is already in AlreadySelectedGuids. The second is a provider that reads a typed object
 * from an element's extensible storage by deserializing XML kept in a string field of a schema.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters;
using QuadaVan.Common.Filtering.SelectionFilters;
using QuadaVan.Common.Persistance.ExtendedData;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils.PersistanceUtils;
using Xunit;

namespace QuadaVan.Tests.Common
{
    public class SelectionTests
    {
        private readonly Document _doc = new Document();

        [Fact]
        public void K8_PickingIsLimitedToElementsOfACategoryThatBelongAndAreNotPickedYet()
        {
            var wall = Model.Add(_doc, BuiltInCategory.OST_Walls, "Wall");
            var beam = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            var noCategory = _doc.Add(new Element());
            // The predicate refuses only elements named Beam, so when the wall is refused later it
            // is because of the already-selected set.
            var selection = new SelectionFilterWithIFilter(new ElementPredicateFilter(e => e.Name != "Beam"));

            Assert.True(selection.AllowElement(wall));
            Assert.False(selection.AllowElement(beam));
            // The element without a category has a name that passes the predicate and is still
            // refused, so a category is needed as well.
            Assert.False(selection.AllowElement(noCategory));
            // Adding the wall's UniqueId makes the same wall refused, and AllowReference applies
            // the same rule to a reference to it.
            selection.AlreadySelectedGuids.Add(wall.UniqueId);
            Assert.False(selection.AllowElement(wall));
            Assert.False(selection.AllowReference(new Reference(wall), null));
        }

        public class BeamInfo
        {
            public string Position { get; set; }
        }

        private class SchemaProvider : IProvider<GeneralElementSchema<BeamInfo>>
        {
            /// <summary>
            /// The GUID must match the one the test below uses with Schema.Lookup, and Info is the
            /// field that holds the serialized BeamInfo.
            /// </summary>
            public GeneralElementSchema<BeamInfo> Provide() =>
                new GeneralElementSchema<BeamInfo>("BeamInfo", Guid.Parse("5E0B0C1E-3A52-4C66-9E52-7E7B4B1C2A01"), "Info");
        }

        [Fact]
        public void K8_TypedInfoIsReadFromTheElementsExtensibleStorage()
        {
            var beam = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            var plain = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            var provider = new InfoFromExtendedDataSchemaProvider<BeamInfo>(new SchemaProvider());
            // With no entity on the element the provider returns null, not an empty BeamInfo.
            Assert.Null(provider.Provide(beam));

            var xml = new StringWriter();
            // XmlSerializer writes BeamInfo as text, because the schema field holds a string that
            // the provider turns back into a BeamInfo.
            new XmlSerializer(typeof(BeamInfo)).Serialize(xml, new BeamInfo { Position = "P3" });
            var entity = new Entity(Schema.Lookup(Guid.Parse("5E0B0C1E-3A52-4C66-9E52-7E7B4B1C2A01")));
            entity.Set("Info", xml.ToString());
            beam.SetEntity(entity);

            Assert.Equal("P3", provider.Provide(beam).Position);
            // plain has the same category and name but no entity, so it still gives null: the
            // value belongs to each element.
            Assert.Null(provider.Provide(plain));
        }
    }
}
