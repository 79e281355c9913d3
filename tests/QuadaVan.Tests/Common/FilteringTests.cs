/*
 * Checks filters built from element predicates and from parameter values. It covers And/Or
 * compositions and the Multi composite, parameter-value and multi-value filters, and the mark and
 * null-parameter filters. It also covers the string, double and yes/no criteria comparers, and the
 * distinct filter whose memory Reset clears. Elements come from Model.Add with a category, a name
 * and named parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Implementations;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Common.Filtering.Implementations.Filters.ElementFilters;
using QuadaVan.Common.Filtering.Implementations.Filters.ParameterFilters;
using QuadaVan.Common.Filtering.Model;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using Xunit;

namespace QuadaVan.Tests.Common
{
    public class FilteringTests
    {
        private readonly Document _doc = new Document();

        [Fact]
        public void K1_ElementFiltersCombineWithAndOr()
        {
            var wall = Model.Add(_doc, BuiltInCategory.OST_Walls, "Wall 200");
            var beam = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Wall beam");
            var rafter = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Rafter");
            var factory = new CompositionElementFilterFactory();

            // The And filter needs the framing category and a name starting with "wall". "Wall
            // beam" passes even though the criterion is lower case, "Wall 200" fails on category
            // and "Rafter" fails on name.
            var and = factory.Construct(FilterBooleanOperation.And);
            and.Filters.Add(new ElementsCategoryFilter(new List<int> { (int)BuiltInCategory.OST_StructuralFraming }));
            and.Filters.Add(new ElementNameStartWithFilter(new List<string> { "wall" }));
            Assert.Equal(new[] { beam }, new[] { wall, beam, rafter }.Where(and.Belongs));

            // The Or filter passes an element that meets either filter: the wall by category and
            // the rafter by name.
            var or = factory.Construct(FilterBooleanOperation.Or);
            or.Filters.Add(new ElementPredicateFilter(e => e.Name == "Rafter"));
            or.Filters.Add(new ElementsCategoryFilter(new List<int> { (int)BuiltInCategory.OST_Walls }));
            Assert.Equal(new[] { wall, rafter }, new[] { wall, beam, rafter }.Where(or.Belongs));

            // Every element passes only one of the two composites. The beam passes only the And,
            // and the wall and rafter pass only the Or. The empty result shows that the Multi
            // composite needs all of its filters.
            var both = new MultiCompositeElementFilter { Filters = { and, or } };
            Assert.Empty(new[] { wall, beam, rafter }.Where(both.Belongs));
            // An operation value other than And or Or gives the empty filter, not an exception.
            Assert.IsType<CompositeElementEmptyFilter>(factory.Construct((FilterBooleanOperation)2));
        }

        [Fact]
        public void K2_ParameterValueFilterComparesTheValueWithTheCriterion()
        {
            // The marked wall has Comments "Outer Wall" and Mark "W1". The unmarked one has
            // "inner" and an empty Mark.
            var marked = Model.Add(_doc, BuiltInCategory.OST_Walls, "A", ("Comments", "Outer Wall"));
            marked.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "W1");
            var unmarked = Model.Add(_doc, BuiltInCategory.OST_Walls, "B", ("Comments", "inner"));
            unmarked.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "");
            var comments = new StringByParamValueProvider(new ParameterByParameterNameProvider("Comments"));

            // "WALL" is found in "Outer Wall" only because the contains comparison ignores case.
            var filter = new ParameterValueFilter { Criteria = "WALL", ValueProvider = comments, CriteriaComparer = new IsStringContains() };
            Assert.True(filter.Belongs(marked));
            Assert.False(filter.Belongs(unmarked));

            // The multi-value filter passes when any criterion matches. "INNER" matches "inner",
            // while neither "x" nor "INNER" occurs in "Outer Wall".
            var multi = new ParameterMultiValueFilter { Criteria = new List<string> { "x", "INNER" }, ValueProvider = comments, CriteriaComparer = filter.CriteriaComparer };
            Assert.False(multi.Belongs(marked));
            Assert.True(multi.Belongs(unmarked));

            var notEmptyMark = new NotEmptyMarkFilterProvider().Construct();
            Assert.True(notEmptyMark.Belongs(marked));
            Assert.False(notEmptyMark.Belongs(unmarked));

            var byName = new ParameterByParameterNameProvider("Fire rating");
            // The elements have no "Fire rating" parameter, so the provider gives null and only
            // NullParameterFilter passes.
            Assert.True(new NullParameterFilter(byName).Belongs(marked));
            Assert.False(new NotNullParameterFilter(byName).Belongs(marked));

            // The theory below picks eight of the ten string comparers by type.
            Assert.Equal(10, CriteriaProvider.GetAllStringCriteriaComparers().Count);
            Assert.Equal(8, CriteriaProvider.GetAllDoubleCriteriaComparers().Count);
            Assert.Equal(4, CriteriaProvider.GetAllYesNoCriterias().Count);
        }

        /// <summary>
        /// Compares against the Type Mark value "Beam-12" with case ignored. For example,
        /// IsStringEqual matches "bEAM-12" but not "Beam-1", and IsStringDoesNotBeginsWith passes
        /// "12" but fails "bea".
        /// </summary>
        [Theory]
        [InlineData(typeof(IsStringEqual), "bEAM-12", "Beam-1")]
        [InlineData(typeof(IsStringNotEqual), "x", "BEAM-12")]
        [InlineData(typeof(IsStringBeginsWith), "BEA", "12")]
        [InlineData(typeof(IsStringDoesNotBeginsWith), "12", "bea")]
        [InlineData(typeof(IsStringContains), "M-1", "x")]
        [InlineData(typeof(IsStringDoesNotContains), "x", "m-1")]
        [InlineData(typeof(IsStringEndsWith), "-12", "bea")]
        [InlineData(typeof(IsStringDoesNotEndsWith), "bea", "-12")]
        public void StringComparersMatchCaseInsensitively(Type comparerType, string match, string noMatch)
        {
            var comparer = CriteriaProvider.GetAllStringCriteriaComparers().Single(c => c.GetType() == comparerType);
            var element = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "B", ("Type Mark", "Beam-12"));
            var provider = new StringByParamValueProvider(new ParameterByParameterNameProvider("Type Mark"));
            Assert.True(comparer.MeetsCriteria(element, provider, match));
            Assert.False(comparer.MeetsCriteria(element, provider, noMatch));
        }

        /// <summary>
        /// The value is 2.5, and the criterion text is parsed and compared with a tolerance of at
        /// least 0.00005. For example, IsDoubleLessOrEquals accepts "2.49995" and
        /// IsDoubleGreaterOrEqauls accepts "2.50005", while "2.6" is not equal. An empty criterion
        /// matches under every comparer.
        /// </summary>
        [Theory]
        [InlineData(typeof(IsDoubleEqual), "2.50005", "2.6")]
        [InlineData(typeof(IsDoubleNotEqual), "2.6", "2.50005")]
        [InlineData(typeof(IsDoubleLess), "3", "2.5")]
        [InlineData(typeof(IsDoubleLessOrEquals), "2.49995", "2")]
        [InlineData(typeof(IsDoubleGreater), "2", "2.5")]
        [InlineData(typeof(IsDoubleGreaterOrEqauls), "2.50005", "3")]
        public void DoubleComparersParseTheCriterionWithinAToleranceAndMatchAllWhenItIsEmpty(Type comparerType, string match, string noMatch)
        {
            var comparer = CriteriaProvider.GetAllDoubleCriteriaComparers().Single(c => c.GetType() == comparerType);
            var element = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "B", ("Length", 2.5));
            var provider = new DoubleByParamValueProvider(new ParameterByParameterNameProvider("Length"));
            Assert.True(comparer.MeetsCriteria(element, provider, match));
            Assert.False(comparer.MeetsCriteria(element, provider, noMatch));
            Assert.True(comparer.MeetsCriteria(element, provider, ""));
        }

        [Fact]
        public void ExistYesNoAndNoneComparers()
        {
            // Flag holds 1.
            var element = Model.Add(_doc, BuiltInCategory.OST_Walls, "W", ("Flag", 1));
            var flag = new IntegerByParamValueProvider(new ParameterByParameterNameProvider("Flag"));
            var missing = new StringByParamValueProvider(new ParameterByParameterNameProvider("Missing"));
            var yesNo = CriteriaProvider.GetAllYesNoCriterias();
            // With Flag = 1, the first and third yes/no comparers match. For an absent parameter
            // only the fourth matches, so the first three all need the parameter to exist. The
            // criterion is null because these comparers are called without criterion text.
            Assert.Equal(new[] { true, false, true, false }, yesNo.Select(c => c.MeetsCriteria(element, flag, null)));
            Assert.Equal(new[] { false, false, false, true }, yesNo.Select(c => c.MeetsCriteria(element, missing, null)));
            // EmptyCriteriaComparer matches whatever the criterion and even when the parameter is
            // missing.
            Assert.True(new EmptyCriteriaComparer().MeetsCriteria(element, missing, "anything"));
        }

        [Fact]
        public void DistinctFilterLetsTheFirstOfEachKeyThroughUntilReset()
        {
            // first and twin share category and name, while other has the same name in another
            // category.
            var first = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Rafter");
            var twin = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Rafter");
            var other = Model.Add(_doc, BuiltInCategory.OST_Walls, "Rafter");
            var and = new CompositionElementFilterFactory().Construct(FilterBooleanOperation.And);
            and.Filters.Add(new DistinctElementFilter());
            var or = new CompositionElementFilterFactory().Construct(FilterBooleanOperation.Or);
            or.Filters.Add(and);

            // twin is rejected as a repeat of first, and other passes because its category
            // differs. first is then rejected too, because the distinct filter remembers it.
            Assert.Equal(new[] { true, false, true }, new[] { first, twin, other }.Select(or.Belongs));
            Assert.False(or.Belongs(first));
            // Reset on the outer Or reaches the distinct filter nested in the And, so the memory
            // is cleared and twin now passes.
            or.Reset();
            Assert.True(or.Belongs(twin));
        }
    }
}
