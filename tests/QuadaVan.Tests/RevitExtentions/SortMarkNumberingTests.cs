/*
 * Checks sort-mark numbering at two levels. The first tests call SMNumbering's table functions on
 * a DataTable built here, numbering rows per group by a value column and building mark strings
 * from parameter columns. The later ones run SortMarkElements on in-memory elements configured
 * through SMConfig to group, sort, number and write the Mark parameter. Numbers reads the numbers
 * back as 0 where a row was left without one, and the previous-state columns feed the non-compact
 * mode that keeps earlier numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class SortMarkNumberingTests
    {
        /// <summary>
        /// Rows of (group, number value, last group, last number value, last number), numbered into "Nr".
        /// </summary>
        private static DataTable Table(params object[][] rows)
        {
            // All inputs are strings; Nr is an int column that starts as DBNull in every row, so a
            // row NumberTableRows leaves unnumbered reads back as 0 in Numbers.
            var table = new DataTable();
            foreach (string column in new[] { "Group", "Value", "LastGroup", "LastValue", "LastNr" })
                table.Columns.Add(column, typeof(string));
            table.Columns.Add("Nr", typeof(int));
            foreach (object[] row in rows)
                table.Rows.Add(row[0], row[1], row[2], row[3], row[4], DBNull.Value);
            return table;
        }

        /// <summary>
        /// Missing previous values go in as DBNull, so a row without earlier numbering has no last
        /// group, value or number.
        /// </summary>
        private static object[] Row(string group, string value, string lastGroup = null, string lastValue = null, string lastNr = null) =>
            new object[] { group, value, (object)lastGroup ?? DBNull.Value, (object)lastValue ?? DBNull.Value, (object)lastNr ?? DBNull.Value };

        private static int[] Numbers(DataTable table, bool doNotNumberTheOnlyItem = false, bool nonCompact = false)
        {
            // Column names go in as group, value and result, then the two flags, then the previous
            // group, value and number columns.
            SMNumbering.NumberTableRows(table, "Group", "Value", "Nr", doNotNumberTheOnlyItem, nonCompact, "LastGroup", "LastValue", "LastNr");
            var numbers = new int[table.Rows.Count];
            for (int i = 0; i < numbers.Length; i++)
                numbers[i] = table.Rows[i]["Nr"] is int n ? n : 0;
            return numbers;
        }

        [Fact]
        public void R9_EachGroupIsNumberedFromOneAndEqualValuesShareANumber()
        {
            DataTable table = Table(Row("A", "x"), Row("A", "y"), Row("B", "x"), Row("A", "x"), Row("B", "z"));
            // In A, x gets 1 and y gets 2, and the later A x reuses 1; in B, x gets 1 and z gets
            // 2.
            Assert.Equal(new[] { 1, 2, 1, 1, 2 }, Numbers(table));
        }

        [Fact]
        public void R9_AGroupWithASingleNumberIsLeftWithoutNumberWhenAsked()
        {
            DataTable table = Table(Row("A", "x"), Row("A", "x"), Row("B", "x"), Row("B", "y"));
            // Group A holds only the value x, so its two rows would share number 1 and are left at
            // 0; B has two values and keeps 1 and 2.
            Assert.Equal(new[] { 0, 0, 1, 2 }, Numbers(table, doNotNumberTheOnlyItem: true));
        }

        [Fact]
        public void R9_NonCompactNumberingKeepsTheNumbersOfUnchangedElements()
        {
            DataTable table = Table(Row("A", "new"), Row("A", "kept", "A", "kept", "5"), Row("A", "moved", "B", "moved", "2"));
            // The kept row keeps 5 because its last group and value match; the moved row came from
            // group B, so its old 2 is not reused, and the new and moved rows get 6 and 7 in row
            // order after the highest kept number.
            Assert.Equal(new[] { 6, 5, 7 }, Numbers(table, nonCompact: true));
        }

        [Fact]
        public void R9_TheMarkJoinsItsPartsWithPrefixLettersPaddingAndStartNumber()
        {
            var number = new SMParameter(UnitType.UT_Undefined, SMParameter.ParameterType.Calculated, SMParameter.ParameterSource.Instance,
                SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.Integer, "Nr", "Nr", true);
            var text = new SMParameter(UnitType.UT_Undefined, SMParameter.ParameterType.Parameter, SMParameter.ParameterSource.Type,
                SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String, "Code", "Code", true);
            var table = new DataTable();
            // Values are stored under each parameter's ID rather than its name.
            table.Columns.Add(number.ID().Value, typeof(int));
            table.Columns.Add(text.ID().Value, typeof(string));
            DataRow row = table.Rows.Add(28, "W");

            var padded = new SMMark { new SMMarkPart { Parameter = text, Suffix = "-" }, new SMMarkPart { Parameter = number, Prefix = "N", Spaces = 3, StartNr = 10 } };
            var letters = new SMMark { new SMMarkPart { Parameter = number, Letters = true } };

            // 28 with start number 10 becomes 28 + 10 − 1 = 37, padded to three digits and
            // prefixed with N after the code W and its "-" suffix.
            Assert.Equal("W-N037", SMNumbering.BuildMark(padded, row));
            // As letters 28 becomes AB: A to Z cover 1 to 26, so 27 is AA and 28 is AB.
            Assert.Equal("AB", SMNumbering.BuildMark(letters, row));
        }

        [Fact]
        public void R9_ParametersAreTheSameByTheirSourceKindAndName()
        {
            var config = new SMConfig("Walls");
            // The copy matches the predefined sort-mark number in source, kind and name but has no
            // display name; AddIfNotContains still treats it as present and == returns true.
            var copy = new SMParameter(UnitType.UT_Undefined, SMParameter.ParameterType.Calculated, SMParameter.ParameterSource.Instance,
                SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.Integer, "BID_SortMarkNumber", null, true);
            var parameters = new SMParameters { config.PredefinedParameters.ParameterSortMarkNumber };
            parameters.AddIfNotContains(copy);

            Assert.Single(parameters);
            Assert.True(copy == config.PredefinedParameters.ParameterSortMarkNumber);
            Assert.True(config.IsConfigurableParameter(config.PredefinedParameters.ParameterFunction));
        }

        private static Element Element(Document document, double x, string group, string size)
        {
            // Each element gets a generic-model category, a point location whose X the sort uses,
            // its group in Comments, its number-by value in Size and an empty Mark.
            Element element = document.Add(new Element());
            element.Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_GenericModel);
            element.Location = new LocationPoint(new XYZ(x, 0, 0));
            element.AddParameter("Comments", group);
            element.AddParameter("Size", size);
            element.AddParameter("Mark", "");
            return element;
        }

        private static SMParameter Text(string name) => new SMParameter(UnitType.UT_Undefined, SMParameter.ParameterType.Parameter,
            SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String, name, name, false);

        [Fact]
        public void R9_ElementsAreGroupedSortedNumberedAndMarked()
        {
            var document = new Document();
            Element e1 = Element(document, 3, "A", "10");
            Element e2 = Element(document, 1, "A", "20");
            Element e3 = Element(document, 2, "B", "10");
            Element e4 = Element(document, 4, "A", "10");
            var config = new SMConfig("Generic Models");
            config.ParamsGroupBy.Add(Text("Comments"));
            config.ParamsNumberBy.Add(Text("Size"));
            config.ParamsSortBy.Add(config.PredefinedParameters.ParameterPositionX);
            config.PredefinedParameters.ParameterSortMark.InternalName = "Mark";
            config.Mark[0].Prefix = "M-";

            // Group A sorted by X is e2 (20), e1 (10), e4 (10), so e2 gets 1 and e1 and e4 share
            // 2; e3 alone in B gets 1. The sorted list follows X across the groups.
            SMNumbering.SortMarkElements(new List<Element> { e1, e2, e3, e4 }, config, out List<Element> sorted);

            Assert.Equal(new[] { "M-1", "M-2", "M-1", "M-2" }, new[] { e2, e1, e3, e4 }.Select(x => x.LookupParameter("Mark").AsString()));
            Assert.Equal(new[] { e2, e3, e1, e4 }, sorted);
        }

        [Fact]
        public void R9_ADescendingSortSortsEverySortParameterDescending()
        {
            var document = new Document();
            Element a1 = Element(document, 1, "A", "10");
            Element a3 = Element(document, 3, "A", "10");
            Element b2 = Element(document, 2, "B", "10");
            var config = new SMConfig("Generic Models");
            // With DescendingSort both Comments and X sort descending: B before A, then A at X 3
            // before X 1.
            config.ParamsSortBy.Add(Text("Comments"));
            config.ParamsSortBy.Add(config.PredefinedParameters.ParameterPositionX);
            config.DescendingSort = true;
            config.PredefinedParameters.ParameterSortMark.InternalName = "Mark";

            SMNumbering.SortMarkElements(new List<Element> { a1, a3, b2 }, config, out List<Element> sorted);

            Assert.Equal(new[] { "B 2", "A 3", "A 1" }, sorted.Select(x => x.LookupParameter("Comments").AsString() + " " + ((LocationPoint)x.Location).Point.X));
        }

        [Fact]
        public void R9_NonCompactRenumberingKeepsTheNumbersKeptOnTheElements()
        {
            var document = new Document();
            Element e1 = Element(document, 1, "A", "20");
            Element e2 = Element(document, 2, "A", "10");
            Element e3 = Element(document, 3, "A", "10");
            var config = new SMConfig("Generic Models");
            config.ParamsGroupBy.Add(Text("Comments"));
            config.ParamsNumberBy.Add(Text("Size"));
            config.ParamsSortBy.Add(config.PredefinedParameters.ParameterPositionX);
            config.PredefinedParameters.ParameterSortMark.InternalName = "Mark";
            // The first, compact pass marks e1 (size 20) as 1 and e2 and e3 (size 10) as 2.
            SMNumbering.SortMarkElements(new List<Element> { e1, e2, e3 }, config, out _);

            e1.LookupParameter("Size").Set("10");
            config.NonCompactSorting = true;
            // After e1 also has size 10, the non-compact pass gives it the 2 that e2 and e3
            // already hold instead of renumbering from 1.
            SMNumbering.SortMarkElements(new List<Element> { e1, e2, e3 }, config, out _);

            Assert.Equal(new[] { "2", "2", "2" }, new[] { e1, e2, e3 }.Select(x => x.LookupParameter("Mark").AsString()));
        }

        [Fact]
        public void R9_AConfigurationWithOneFilterRuleMarksOnlyTheElementsItKeeps()
        {
            var document = new Document();
            Element e1 = Element(document, 1, "A", "10");
            Element e2 = Element(document, 2, "B", "10");
            var config = new SMConfig("Generic Models");
            config.ParamsSortBy.Add(config.PredefinedParameters.ParameterPositionX);
            config.PredefinedParameters.ParameterSortMark.InternalName = "Mark";
            // The filter keeps elements whose Comments equal "A"; e2 is skipped and keeps its
            // empty Mark.
            config.ElementsFilter[0].FilterByGuid = Text("Comments").ID().Value;
            config.ElementsFilter[0].FilterCriteriaGuid = new IsStringEqual().Guid;
            config.ElementsFilter[0].CriteriaApi = "A";

            SMNumbering.SortMarkElements(new List<Element> { e1, e2 }, config, out _);

            Assert.Equal(new[] { "1", "" }, new[] { e1, e2 }.Select(x => x.LookupParameter("Mark").AsString()));
        }
    }
}
