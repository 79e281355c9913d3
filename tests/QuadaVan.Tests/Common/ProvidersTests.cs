/*
 * Checks reading and writing parameter values by name, by built-in id and through the element's
 * type. It also checks criterion text: validation, conversion to and from the document's length
 * units, and a failed parse. The last test groups elements by a composite text key and orders them
 * by id, by mark and by a lambda-provided value.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Common.Grouping;
using QuadaVan.Common.Ordering.Implementations;
using QuadaVan.Common.Ordering.Providers;
using QuadaVan.Common.ValueChecking.Implementations;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueProviders.Implementations;
using QuadaVan.Common.ValueProviders.Implementations.ElementUniqueIds;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using Xunit;

namespace QuadaVan.Tests.Common
{
    public class ProvidersTests
    {
        private readonly Document _doc = new Document();

        [Fact]
        public void K3_ValuesAreReadAndWrittenByStorageType()
        {
            // Length is stored as a double, Count as an int and Comments as a string, one for each
            // value provider.
            var beam = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "B", ("Length", 2.0), ("Count", 3), ("Comments", "old"));
            beam.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "M1");

            var length = new DoubleByParamValueProvider(new ParameterByParameterNameProvider("Length"));
            Assert.Equal(2.0, length.Provide(beam));
            // SetValue reports success with true, and the new value can be read back at once.
            Assert.True(length.SetValue(beam, 4.5));
            Assert.Equal(4.5, length.Provide(beam));

            var count = new IntegerByParamValueProvider(new ParameterByParameterNameProvider("Count"));
            Assert.Equal(3, count.Provide(beam));

            var comments = new StringByParamValueProvider(new ParameterByParameterNameProvider("Comments"));
            Assert.True(comments.SetValue(beam, "new"));
            Assert.Equal("new", comments.Provide(beam));

            Assert.Equal("M1", new StringByParamValueProvider(new ParameterByBuiltInProvider(BuiltInParameter.ALL_MODEL_MARK)).Provide(beam));
            // A parameter name the element lacks gives a null parameter, not an exception.
            Assert.Null(new ParameterByParameterNameProvider("Missing").Provide(beam));

            // Width is set only on the type. The type-parameter provider follows the instance to
            // its FamilySymbol to read it.
            var symbol = _doc.Add(new FamilySymbol(_doc.Add(new Family()), "80x200"));
            symbol.AddParameter("Width", 0.26);
            var instance = _doc.Add(new FamilyInstance(symbol));
            Assert.Equal(0.26, new DoubleByParamValueProvider(new ParameterByTypeParameterNameProvider("Width")).Provide(instance));
        }

        [Fact]
        public void K4_CriterionTextIsCheckedAndConverted()
        {
            var doubles = new DoubleValueChecker();
            Assert.True(doubles.CheckValue("1.5"));
            Assert.False(doubles.CheckValue("abc"));
            // A failed check leaves its reason in CheckMessage.
            Assert.Equal("Value is not a number", doubles.CheckMessage);

            var integers = new IntegerValueChecker();
            Assert.True(integers.CheckValue("12"));
            // Integer checking rejects text with a fraction such as "1.5".
            Assert.False(integers.CheckValue("1.5"));

            // ApiValueChecker parses the text as a length in the document's units, and a failed
            // parse leaves a non-empty message.
            var length = new ApiValueChecker(_doc, UnitType.UT_Length);
            Assert.True(length.CheckValue("300"));
            Assert.False(length.CheckValue("abc"));
            Assert.NotEmpty(length.CheckMessage);

            // "300" converts to a non-zero internal value, and FromApiValueConverter turns that
            // value back into "300". Text that does not parse converts to 0.
            var toApi = (double)new ToApiValueConverter(_doc, UnitType.UT_Length).Convert("300");
            Assert.NotEqual(0d, toApi);
            Assert.Equal("300", new FromApiValueConverter(_doc, UnitType.UT_Length).Convert(toApi)?.ToString());
            Assert.Equal(0d, new ToApiValueConverter(_doc, UnitType.UT_Length).Convert("abc"));
        }

        [Fact]
        public void K6_ItemsAreGroupedByACompositeKeyAndOrdered()
        {
            var b2 = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            var w1 = Model.Add(_doc, BuiltInCategory.OST_Walls, "Wall");
            var b1 = Model.Add(_doc, BuiltInCategory.OST_StructuralFraming, "Beam");
            b2.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "B");
            w1.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "C");
            b1.AddParameter(BuiltInParameter.ALL_MODEL_MARK, "A");
            var elements = new List<Element> { b2, w1, b1 };

            // b2 and b1 share the framing category and the name "Beam", so they form the first
            // group of 2 and w1 forms a group of 1. Groups keep first-seen order.
            var groups = new Grouper<Element>(new ElementCategoryFamilyAssemblyGroupKeyProvider()).Group(elements);
            Assert.Equal(new[] { 2, 1 }, groups.Select(g => g.Count()));
            // The expected key is the category's number, the name "Beam" and an empty part, each
            // followed by a hyphen.
            Assert.Equal($"{(int)BuiltInCategory.OST_StructuralFraming}-Beam--", groups[0].Key);

            var key = new GroupKeyConstructor<Element>(new List<IKeyProvider<Element>> { new EmptyGenericKeyProvider<Element>(), new EmptyGenericKeyProvider<Element>() });
            // Two empty key parts give "--", so each part contributes its text and a hyphen.
            Assert.Equal("--", key.Provide(b1));

            var orderings = new ElementIdAndMarkOrderingProvider().Provide();
            // The first ordering keeps the id order, which here is the order the elements were
            // added. The second sorts by Mark: A, B, C gives b1, b2, w1.
            Assert.Equal(new[] { b2, w1, b1 }, orderings[0].Order(elements));
            Assert.Equal(new[] { b1, b2, w1 }, orderings[1].Order(elements));
            Assert.IsType<OrderByElementMark>(orderings[1]);
            var byCategory = new OrderByValueProvider { ValueProvider = new FucValueProvider<Element, object>(e => e.Category.Name) };
            // b2 and b1 have the same category name and stay in their input order, so the ordering
            // keeps ties stable.
            Assert.Equal(new[] { b2, b1, w1 }, byCategory.Order(elements));
        }
    }
}
