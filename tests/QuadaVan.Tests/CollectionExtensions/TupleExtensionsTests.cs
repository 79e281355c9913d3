/*
 * Checks GetMin and GetMax. Each returns a pair of the winning item (Item1) and its key (Item2),
 * keeps the first item on a tie, and gives null for an empty sequence.
 */
using System.Linq;
using QuadaVan.CollectionExtensions;
using QuadaVan.CollectionExtensions.DefaultEqualityComparer;
using Xunit;

namespace QuadaVan.Tests.CollectionExtensions
{
    public class TupleExtensionsTests
    {
        [Fact]
        public void GetMinAndGetMaxGiveTheItemWithItsKey()
        {
            var words = new[] { "bb", "a", "ccc", "d" };
            var min = words.GetMin(w => w.Length);
            Assert.Equal("a", min.Item1);
            Assert.Equal(1, min.Item2);
            Assert.Equal("ccc", words.GetMax(w => w.Length).Item1);
            // DefaultEqualityComparer compares strings by value here, so Distinct drops the second
            // "a" and keeps first-seen order.
            Assert.Equal(new[] { "a", "b" }, new[] { "a", "b", "a" }.Distinct(new DefaultEqualityComparer<string>()));
        }

        [Fact]
        public void TiesKeepTheFirstItemAndAnEmptySequenceGivesNull()
        {
            // "a" and "d" both have length 1, so both searches return the earlier "a".
            Assert.Equal("a", new[] { "a", "d" }.GetMin(w => w.Length).Item1);
            Assert.Equal("a", new[] { "a", "d" }.GetMax(w => w.Length).Item1);
            Assert.Null(new string[0].GetMax(w => w.Length));
        }
    }
}
