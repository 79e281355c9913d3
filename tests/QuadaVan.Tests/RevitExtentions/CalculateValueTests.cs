/*
 * Builds a CalculateValue over the parameters Width and Mark with one list of values per parameter
 * for two elements (Width 2.5 and 4, Mark "W1" and null), then evaluates expressions into the
 * chosen storage type. Calculate reports success, and the results per element are read from
 * SelectedCalculatedValues.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, not in parallel.
    /// </summary>
    [Collection("Utilities")]
    public class CalculateValueTests
    {
        private static QuadaVan.Revit.Extentions.CalculateValue.CalculateValue Form(StorageType resultType) =>
            new QuadaVan.Revit.Extentions.CalculateValue.CalculateValue(
                new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Width", null), new KeyValuePair<string, object>("Mark", null) },
                new List<List<object>> { new List<object> { 2.5, 4d }, new List<object> { "W1", null } },
                resultType);

        [Fact]
        public void R7_AValueIsCalculatedForEachElementFromItsParameters()
        {
            using (var form = Form(StorageType.Integer))
            {
                Assert.True(form.Calculate("[Width] * 2"));
                // 2.5 × 2 gives 5 and 4 × 2 gives 8, stored as integers.
                Assert.Equal(new List<object> { 5, 8 }, form.SelectedCalculatedValues);
            }
            using (var form = Form(StorageType.String))
            {
                // The second element's Mark is null, so ISNULL gives 'none', and the text reads
                // "none-4".
                Assert.True(form.Calculate("ISNULL([Mark], 'none') + '-' + [Width]"));
                Assert.Equal(new List<object> { "W1-2.5", "none-4" }, form.SelectedCalculatedValues);
            }
        }

        [Fact]
        public void R7_AnExpressionThatCannotBeCalculatedGivesNoValues()
        {
            using (var form = Form(StorageType.Double))
            {
                // Depth is none of the two parameters, so the calculation fails and no values are
                // set.
                Assert.False(form.Calculate("[Depth] * 2"));
                Assert.Null(form.SelectedCalculatedValues);
            }
        }
    }
}
