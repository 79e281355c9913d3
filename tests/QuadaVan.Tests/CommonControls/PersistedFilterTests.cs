/*
 * Tests filters over element parameters. Filter-by definitions are built from an ordinary or a
 * built-in parameter, each with its value provider and the criteria that suit the storage type. A
 * TypesFilter holds rows, and each row names a filter-by and a criterion by Guid string and adds a
 * term and a boolean operation. The TypesFilter is serialized to XML, read back and turned into an
 * element filter by GetTypesFilterInstance. The available filter-by list passed to that method
 * supplies the definitions the row Guids point to. Elements come from the Beam helper on the
 * test's own document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.CommonControls.Filtering.Implementations.FiltersBy;
using QuadaVan.CommonControls.Filtering.Implementations.Persistance;
using Xunit;

namespace QuadaVan.Tests.CommonControls
{
    public class PersistedFilterTests
    {
        private readonly Document _doc = new Document();

        /// <summary>
        /// Each beam gets a string Comments, a double Length and a Mark of "M-" plus the comments,
        /// so one element serves string, double and built-in parameter filters.
        /// </summary>
        private Element Beam(string comments, double length)
        {
            var beam = _doc.Add(new Element { Category = Category.GetCategory(_doc, BuiltInCategory.OST_StructuralFraming) });
            beam.AddParameter("Comments", comments);
            beam.AddParameter("Length", length);
            beam.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "M-" + comments);
            return beam;
        }

        [Fact]
        public void M1_FilterByDefinitionsAreBuiltFromAParameter()
        {
            var beam = Beam("Outer", 3.0);
            var byComments = ElementFilterByFactory.GetParameterFilter(beam.LookupParameter("Comments"), _doc);
            // An ordinary parameter's filter uses the parameter name as its Guid, while the
            // built-in one below uses the enum's integer value as text.
            Assert.Equal("Comments", byComments.Guid);
            // A string parameter gets ten criteria and a double one eight, and an ElementId
            // storage type gets a single criterion.
            Assert.Equal(10, byComments.Criterias.Count);
            Assert.Equal("Outer", byComments.ValueProvider.Provide(beam));

            var byLength = ElementFilterByFactory.GetParameterFilter(beam.LookupParameter("Length"), _doc);
            Assert.Equal(8, byLength.Criterias.Count);
            Assert.Equal(3.0, byLength.ValueProvider.Provide(beam));
            // The double filter's value checker refuses text that is not a number.
            Assert.False(byLength.CriteriaValueChecker.CheckValue("abc"));

            var byMark = ElementFilterByFactory.GetBuiltinParameterFilter(BuiltInParameter.ALL_MODEL_MARK, _doc, StorageType.String);
            Assert.Equal(((int)BuiltInParameter.ALL_MODEL_MARK).ToString(), byMark.Guid);
            Assert.Equal("M-Outer", byMark.ValueProvider.Provide(beam));
            // Reaching Mark as an ordinary parameter through get_Parameter gives the same value as
            // the built-in filter.
            var byMarkParameter = ElementFilterByFactory.GetParameterFilter(beam.get_Parameter(BuiltInParameter.ALL_MODEL_MARK), _doc);
            Assert.Equal("M-Outer", byMarkParameter.ValueProvider.Provide(beam));
            Assert.Single(ElementFilterByFactory.GetCriterias(StorageType.ElementId));
        }

        [Fact]
        public void M2_AThreeRowFilterWrittenToXmlIsReadBackIntoAFilterWithTheSameAnswers()
        {
            var elements = new[] { Beam("Outer", 3.0), Beam("Outer", 1.0), Beam("Core", 1.0), Beam("Inner", 5.0) };
            var available = new List<IFilterBy<Element, object>>
            {
                ElementFilterByFactory.GetParameterFilter(elements[0].LookupParameter("Comments"), _doc),
                ElementFilterByFactory.GetParameterFilter(elements[0].LookupParameter("Length"), _doc),
            };
            // The term "out" matches the element whose Comments is Outer, so the contains
            // criterion here ignores case. The Core and Inner beams fail on the first row, which
            // is joined with And.
            var typesFilter = new TypesFilter
            {
                Filters = new List<PersistedFilterWithBooleanOperation>
                {
                    Row("Comments", new IsStringContains().Guid, "out", FilterBooleanOperation.And),
                    Row("Length", new IsDoubleGreater().Guid, "2", FilterBooleanOperation.Or),
                    Row("Comments", new IsStringEqual().Guid, "CORE", FilterBooleanOperation.And),
                }
            };

            var serializer = new XmlSerializer(typeof(TypesFilter));
            var xml = new StringWriter();
            serializer.Serialize(xml, typesFilter);
            var readBack = (TypesFilter)serializer.Deserialize(new StringReader(xml.ToString()));

            var original = TypesFilterInstance.GetTypesFilterInstance(typesFilter, _doc, available);
            var rebuilt = TypesFilterInstance.GetTypesFilterInstance(readBack, _doc, available);
            // Outer AND (Length > 2 OR Core)
            Assert.Equal(new[] { true, false, false, false }, elements.Select(original.AllowElement));
            Assert.Equal(elements.Select(original.AllowElement), elements.Select(rebuilt.AllowElement));
            // The copy read back from XML has the same uid, so GetUid depends on the persisted
            // content. The variant with an additional filter appends its suffix, "-beams", to that
            // uid.
            Assert.Equal(typesFilter.GetUid(), readBack.GetUid());
            Assert.Equal(typesFilter.GetUid() + "-beams", new TypesFilterWithAdditionalFilter(readBack, e => true, "-beams").GetUid());

            // Converting only the second row gives a filter of its own: Length > 2 holds for the
            // 3.0 and 5.0 beams, the first and the last.
            var persisted = PersistedFilterWithBooleanOperation.ConvertToParameterValueFilter(available, readBack.Filters[1]);
            Assert.Equal(new[] { true, false, false, true }, elements.Select(persisted.Belongs));
            // A new TypesFilter starts with three rows, and the filter built from them allows the
            // Inner beam that the saved filter refused.
            Assert.Equal(3, new TypesFilter().Filters.Count);
            Assert.True(TypesFilterInstance.GetTypesFilterInstance(new TypesFilter(), _doc, available).AllowElement(elements[3]));
        }

        /// <summary>
        /// The term is stored twice, as Criteria and as CriteriaApi, and both get the same text
        /// here.
        /// </summary>
        private static PersistedFilterWithBooleanOperation Row(string filterBy, string criteria, string term, FilterBooleanOperation operation) =>
            new PersistedFilterWithBooleanOperation { FilterByGuid = filterBy, FilterCriteriaGuid = criteria, Criteria = term, CriteriaApi = term, BooleanOperation = operation };
    }
}
